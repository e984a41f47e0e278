/// <summary>
/// Outcome of a fortification, as the server names it.
/// </summary>
public enum FortificationResultType{
	UPGRADE_SUCCESS,
	UPGRADE_FAILURE,
	UPGRADE_FAILURE_DECREASE,
	UPGRADE_FAILURE_MIN,
	UPGRADE_FAILURE_DESTROY,
	UPGRADE_ERROR_SID
}
