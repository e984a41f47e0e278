/*
 * Maps an effect script name to two caption strings, a detail caption and an application caption,
 * which are set up in the inspector as three separate lists. Init merges the item, magic and
 * monster lists into one search list. Each lookup calls Init itself, so lookups also work before
 * Awake has run. A lookup returns the first entry whose name matches, or an empty string when
 * nothing matches.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

[System.Serializable] 
public class CardEffectLocalizePair
{
    public string effectScriptName;
    public string detailCaption;
    public string applicationCaption;
}

public class CardEffectLocalize : MonoBehaviour {
    [SerializeField] private List<CardEffectLocalizePair> itemList;
    [SerializeField] private List<CardEffectLocalizePair> magicList;
    [SerializeField] private List<CardEffectLocalizePair> monsterList;
    /// <summary>
    /// Guards Init so the lists are merged only once; without it, Awake plus every lookup would
    /// append the same entries again.
    /// </summary>
    private bool isInited = false;
    
    private List<CardEffectLocalizePair> effectList = new List<CardEffectLocalizePair>();
    
    private void Awake() {
        Init();
    }
    
    private void Init() {
        if(isInited) return;
        isInited = true;
        
        // Merge order is item, then magic, then monster, so a name found in two lists takes the
        // earlier list's captions: a name in both magicList and monsterList returns the magic
        // entry.
        foreach (CardEffectLocalizePair itemPair in itemList) {
            effectList.Add(itemPair);
        }
        
        foreach (CardEffectLocalizePair magicPair in magicList) {
            effectList.Add(magicPair);
        }
        
        foreach (CardEffectLocalizePair monsterPair in monsterList) {
            effectList.Add(monsterPair);
        }
    }
    
    public string DescriptionForEffect(string effectName) {
        Init();
        if (effectList.Count == 0) {
            return string.Empty;
        }
        
        IEnumerable<CardEffectLocalizePair> tmpCardEffectPair = effectList.Where(n => n.effectScriptName == effectName);
        
        if (tmpCardEffectPair != null && tmpCardEffectPair.Count() != 0) {
            return tmpCardEffectPair.First().detailCaption;
        } else {
            return string.Empty;
        }
    }
    
    public string NotificationForEffect(string effectName) {
        Init();
        if (effectList.Count == 0) {
            return string.Empty;
        }

        IEnumerable<CardEffectLocalizePair> tmpCardEffectPair = effectList.Where(n => n.effectScriptName == effectName);

        if (tmpCardEffectPair != null && tmpCardEffectPair.Count() != 0) {
            return tmpCardEffectPair.First().applicationCaption;
        } else {
            return string.Empty;
        }
    }
}
