/// <summary>
/// How a duel UI element animates.
/// </summary>
public enum UIAnimationMode{
	MOVE_AND_ZOOM
}
