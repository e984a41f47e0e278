/// <summary>
/// Actor effects; their names are matched against the effect scripts.
/// </summary>
public enum DuelEffectActorType{
	None,
	Bleeding,
	BleedingRemove,
	Blessing,
	BloodSucking,
	Castration,
	DestroyCard,
	DestroyCardMonster,
	DestroyCardTactics,
	DestroyRetreatingCard,
	Heal,
	HPChange,
	HPChangeDecrease,
	Poison,
	PoisonRemove,
	Sacrifice,
	SuicideBothDamage,
	SuicideOtherDamage,
	TakeOpponentMonsterToHP,
	Tanking,
	TSSGS
}
