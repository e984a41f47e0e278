/// <summary>
/// Kind of a card pack, as the server names it.
/// </summary>
public enum PackageType{
	Normal,
	Premium
}
