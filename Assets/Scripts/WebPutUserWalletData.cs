using UnityEngine;
/// <summary>
/// For web rest parsing
/// </summary>
public class WebPutUserWalletData
{
    public int rune;
    public int gold;
}
