using UnityEngine;

/// <summary>
/// For web rest parsing
/// </summary>
public class WebEffectData
{
    public int effectPower;
    public int effectDuration;
    public string resourceName;
    public string description;
    public string name;
}
