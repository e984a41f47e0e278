/// <summary>
/// System captions of the duel; the values are the indices of their texts.
/// </summary>
public enum DuelSystemTextType{
	Start = 0,
	Turn = 1
}
