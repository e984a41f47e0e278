using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// For web rest parsing
/// </summary>
public class WebRewardData
{
    public int resultScore;
    public List<string> rewardImageList;
    public List<string> rewardTextList;
    public string packageID = string.Empty;
}
