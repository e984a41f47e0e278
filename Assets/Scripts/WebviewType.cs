/// <summary>
/// The web pages of the game, as WebviewManager opens them.
/// </summary>
public enum WebviewType{
	None,
	Avatar,
	Login,
	Info,
	Store,
	Inventory,
	Help,
	Gift
}
