/// <summary>
/// Store and device family; its name is sent as the Dof-platform header.
/// </summary>
public enum Platform{
	Dev,
	SK,
	KT,
	LG,
	GP,
	iOS,
	Ralratia
}
