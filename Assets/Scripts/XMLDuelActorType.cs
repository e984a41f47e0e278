/// <summary>
/// Actor an effect script names as its target.
/// </summary>
public enum XMLDuelActorType{
	None,
	BattleZone,
	Deck,
	DeckDead,
	Hand,
	Judge,
	Player
}
