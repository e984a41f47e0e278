/// <summary>
/// Size of a card pack, as the server names it.
/// </summary>
public enum PackageSize{
	Small,
	Medium,
	Large
}
