/// <summary>
/// Damage effects; their names are matched against the effect scripts.
/// </summary>
public enum DuelEffectDamageType{
	None,
	Brand,
	GreatTriumph,
	PostFightDamage,
	PostFightDamageMultiply,
	PowerAttack,
	Tanking
}
