/// <summary>
/// Two card kinds; MonsterCard is value 0, so it is the default.
/// </summary>
public enum CardType{
	MonsterCard,
	TacticsCard
}
