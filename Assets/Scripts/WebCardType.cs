/// <summary>
/// Card kind as the server names it in its JSON.
/// </summary>
public enum WebCardType{
	Monster,
	MonsterFire,
	MonsterWater,
	MonsterWoods,
	TacticsMagic,
	TacticsItem
}
