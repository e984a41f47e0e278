/// <summary>
/// Display languages; the name is the language code.
/// </summary>
public enum Language{
	en,
	ko,
	ja
}
