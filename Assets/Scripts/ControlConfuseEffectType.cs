/// <summary>
/// Targets of a confusion effect: hand monsters, hand tactics, or battlezone monsters.
/// </summary>
public enum ControlConfuseEffectType{
	HandMonster,
	HandTactics,
	BattlezoneMonster
}
