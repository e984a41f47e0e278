using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// For web rest parsing
/// </summary>
public class WebUserAndCardData
{
	public string battleToken;
    public WebUserData myUserData;
    public WebUserData yourUserData;
	public List<WebCardData> myCardData;
    public List<WebCardData> yourCardData;
}
