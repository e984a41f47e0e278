/// <summary>
/// Result codes of an RPC reply besides 0 (success).
/// </summary>
public static class Result{
	public const int FAIL_REQUIRE_UPDATE = 2;
}
