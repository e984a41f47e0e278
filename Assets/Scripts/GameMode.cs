/// <summary>
/// Whom the duel is played against.
/// </summary>
public enum GameMode{
	AI,
	Network
}
