/// <summary>
/// Card effects; their names are matched against the effect scripts.
/// </summary>
public enum DuelEffectCardType{
	None,
	CardPower,
	CardPowerExchange,
	CardPowerupFire,
	CardPowerupWater,
	CardPowerupWood,
	CardTypeExchange,
	CardTypeToFire,
	CardTypeToWater,
	CardTypeToWood,
	Curse,
	CurseRemove,
	DispelMagic,
	GrandPurification,
	Holy,
	Weaken
}
