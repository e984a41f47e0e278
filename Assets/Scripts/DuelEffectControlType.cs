/// <summary>
/// Control effects; their names are matched against the effect scripts.
/// </summary>
public enum DuelEffectControlType{
	None,
	RandomFromHandMonsterCard,
	RandomFromHandTacticsCard,
	RandomMonster,
	ReverseMonster
}
