using UnityEngine;

/// <summary>
/// For web rest parsing
/// </summary>
public class WebAuthData
{
    public string userToken;
}
