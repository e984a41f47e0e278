/// <summary>
/// Card rarity with fixed values 0 to 3, rising from Normal to Unique.
/// </summary>
public enum CardRankType{
	Normal	=	0,
	Rare	=	1,
	Epic	=	2,
	Unique	=	3
}
