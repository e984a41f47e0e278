/*
 * Holds one card as parsed from the web service. The image, sound and effect collections start
 * empty, so a card with none of them still has non-null collections unless parsing replaces them.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// For web rest parsing
/// </summary>
public class WebCardData
{
    public string cardName;
    public string description;
    public WebCardType webCardType;
    public string monsterAnimation;
    public int cardPower;
    public string unique_id;
    
    public Dictionary<string, string> imageList = new Dictionary<string, string>();
    public Dictionary<string, string> soundList = new Dictionary<string, string>();
    public List<WebEffectData> effectsList = new List<WebEffectData>();
    
    public bool IsMonsterCard() {
        return (webCardType == WebCardType.Monster || webCardType == WebCardType.MonsterFire || webCardType == WebCardType.MonsterWater || webCardType == WebCardType.MonsterWoods)? true: false;
    }
    
    /// <summary>
    /// Exact negation of IsMonsterCard: every type outside the four monster types counts as
    /// tactics.
    /// </summary>
    public bool IsTacticsCard() {
        return (webCardType == WebCardType.Monster || webCardType == WebCardType.MonsterFire || webCardType == WebCardType.MonsterWater || webCardType == WebCardType.MonsterWoods)? false: true;
    }
}
