/// <summary>
/// Sound kinds of a card; their names are the keys of its sound list.
/// </summary>
public enum ResourceSoundType{
	Idle,
	Attack,
	Hit
}
