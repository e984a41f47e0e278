using UnityEngine;

/// <summary>
/// For web purchase connection.
/// </summary>
public class WebPurchaseData
{
    public int runeAddition;
}
