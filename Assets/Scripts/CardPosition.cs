/// <summary>
/// Where a card sits; most places come in a My and Your pair.
/// </summary>
public enum CardPosition{
	None,
	MyDeck,
	YourDeck,
	MyHand,
	YourHand,
	MyMonsterZone,
	YourMonsterZone,
	MyMagicZone,
	YourMagicZone,
	MyAnimationZone,
	YourAnimationZone,
	MyDeadDeck,
	YourDeadDeck,
	CardsHome,
}
