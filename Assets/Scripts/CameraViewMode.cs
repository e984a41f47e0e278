/// <summary>
/// Camera views: own hand, other hand, battlefield, large scene, monster animation.
/// </summary>
public enum CameraViewMode{
	SeeMyHand,
	SeeYourHand,
	SeeBattleField,
	LargeScene,
	MonsterAnimationMode,
    SeeMyHandSeeingOther,
}
