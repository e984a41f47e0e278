/// <summary>
/// Lasting status effects shown by icons over a player.
/// </summary>
public enum StatusEffectType{
	Poison,
	Bleeding,
	Fire,
	Water,
	Wood
}
