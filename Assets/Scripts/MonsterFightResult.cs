/// <summary>
/// Outcome of two monsters fighting, seen from the left one.
/// </summary>
public enum MonsterFightResult{
	Draw,
	LeftWin,
	RightWin
}
