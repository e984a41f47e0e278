/*
 * Looks up display strings by index from seven serialized NotificationDataCache lists. Each
 * accessor indexes the list directly, so an index outside the list throws
 * ArgumentOutOfRangeException. EffectTexts returns the assigned CardEffectLocalize.
 */
using UnityEngine;

// there are various kinds of data to be shown during the game

public class NotificationDataCacheList : MonoBehaviour {
	[SerializeField]
	private NotificationDataCache ApplyEffectText, CheckWinningCardText, SystemText, QuestInfoData, QuestTipData, FortificationData, MatchmakingData;
	[SerializeField]
	private CardEffectLocalize effectTexts;
		
	public string WinningCardTextWithIndex(int index) { return CheckWinningCardText.data[index]; } 
	public string SystemTextWithIndex(int index) { return SystemText.data[index]; } 
	public string ApplyEffectTextWithIndex(int index) { return ApplyEffectText.data[index]; } 
	
	public string QuestInfoDataWithIndex(int index) { return QuestInfoData.data[index]; }
	public string QuestTipDataWithIndex(int index) { return QuestTipData.data[index]; }
	public string FortificationWithIndex(int index) { return FortificationData.data[index]; }
	
	public string MatchmakingDataWithIndex(int index) { return MatchmakingData.data[index]; } 
	
	public CardEffectLocalize EffectTexts {
		get {
			// When none is assigned, a CardEffectLocalize on this GameObject is looked up and
			// cached; if there is none, null is returned.
			if(effectTexts == null) effectTexts = this.GetComponent<CardEffectLocalize>();
			return effectTexts;
		}
	}
}
