/// <summary>
/// What the duel waits for from both players before the turn goes on.
/// </summary>
public enum WaitUserReason{
	DeckInfo,
	MonsterSelect,
	TacticsSelect,
	RetreatSelect
}
