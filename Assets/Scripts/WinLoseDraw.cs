/// <summary>
/// How a duel ended for this player.
/// </summary>
public enum WinLoseDraw{
	Win,
	Lose,
	Draw,
	Disconnect
}
