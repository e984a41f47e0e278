/// <summary>
/// Image kinds of a card; their names are the keys of its image list.
/// </summary>
public enum ResourceImageType{
	Illust,
	AnimationResourceName
}
