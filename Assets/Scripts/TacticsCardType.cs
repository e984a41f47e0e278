/// <summary>
/// Kind of a tactics card; None for a card without one.
/// </summary>
public enum TacticsCardType{
	None,
	MagicCard,
	ItemCard
}
