/// <summary>
/// Effect kind named in an effect script.
/// </summary>
public enum XMLDuelEffectType{
	None,
	Actor,
	Card,
	Control,
	Damage,
	Judge
}
