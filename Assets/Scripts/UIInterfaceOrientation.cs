/// <summary>
/// Screen orientations with explicit values: LandscapeRight is 3 and LandscapeLeft is 4, reversing
/// declaration order.
/// </summary>
public enum UIInterfaceOrientation
{
	Portrait					= 1,
	PortraitUpsideDown	= 2,
	LandscapeLeft			= 4,
	LandscapeRight		= 3,
}
