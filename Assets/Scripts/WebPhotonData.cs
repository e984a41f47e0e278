using UnityEngine;

/// <summary>
/// Web photon data for token-changing. Not in use for now.
/// </summary>
public class WebPhotonData
{
    public string level;
    public string nickname;
}
