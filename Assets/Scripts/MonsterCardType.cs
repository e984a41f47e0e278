/// <summary>
/// Element of a monster card; None for a card without one.
/// </summary>
public enum MonsterCardType{
	None,
	Fire,
	Water,
	Woods
}
