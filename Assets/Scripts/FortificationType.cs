/// <summary>
/// Fusion or evolvement, as the server names it.
/// </summary>
public enum FortificationType{
	FUSION,
	EVOLVE
}
