/// <summary>
/// Judge effects; their names are matched against the effect scripts.
/// </summary>
public enum DuelEffectJudgeType{
	None,
	JudgeEvenWin,
	JudgeOddWin,
	JudgeWithOutPower,
	JudgeWithOutType,
	StopFight
}
