/// <summary>
/// Which game server the client talks to; Test is the dev server under its other name.
/// </summary>
public enum ServerType{
	Dev,
	Test = Dev,
	Stage,
	Real
}
