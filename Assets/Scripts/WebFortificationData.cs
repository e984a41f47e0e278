using UnityEngine;

/// <summary>
/// For web rest parsing
/// </summary>
public class WebFortificationData
{    
	public FortificationType type; ///< Fusion or evolvement. /// @see FortificationType
	public FortificationResultType result; ///< Success or fail. /// @see FortificationResultTYpe
	public int rank; ///< Not used for now.
    
    public WebCardData prevCardInfo; ///< The card right before some change.
    public WebCardData currentCardInfo; ///< The card after the change.
}
