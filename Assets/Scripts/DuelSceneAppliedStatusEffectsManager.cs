/*
 * Computes which status icons to show for targetPlayer. It collects enabled effects from the
 * player, the player's battle zone and the opponent's battle zone, then sorts them by type into
 * dictionaries keyed by the turn each was applied. Each icon receives the count of distinct turns
 * for its type. Visible icons are packed into the slot positions recorded from iconsList in Start,
 * so Start must run before RefreshAppliedStatusEffect.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class DuelSceneAppliedStatusEffectsManager : MonoBehaviour {
	public DuelActorPlayer targetPlayer;
	public DuelSceneAppliedStatusEffectsManager opponent;
	private DuelSequenceManager duelSequence;
	
	public DuelSceneAppliedStatusIcon iconPoison, iconBleeding, iconFire, iconWater, iconWood;
	
	/// <summary>
	/// Keyed by applied turn, so several effects of one type from the same turn count once.
	/// </summary>
	private Dictionary<int, bool> listOfPoison, listOfBleeding, listOfFire, listOfWater, listOfWood;
	public List<GameObject> iconsList;
	private List<Vector3> iconPositionList = new List<Vector3>();
	
	public ResizingImageLoader overlayImage;
	
	public string poisonString, bleedingString, fireString, waterString, woodString;
	
	/// <summary>
	/// Index of the next free slot in iconPositionList while icons are placed.
	/// </summary>
	private int iconPositonOccupyCount = 0;
	
	public GaugeSprite gaugeBar;
	public DuelStateEffectAnimator stateEffectAnimator;
	
	public void Start() {
		duelSequence = DuelSequenceManager.Instance;
		
		foreach(GameObject icon in iconsList) {
			iconPositionList.Add(icon.transform.localPosition);
		}
	}
	
	public void ShowBurstStatus(StatusEffectType statusType) {
		Debug.Log(statusType);
	}
	
	/// <summary>
	/// All five dictionaries are rebuilt on every call. Up to five icons can be placed, one slot
	/// each, so iconPositionList needs that many entries.
	/// </summary>
	public void RefreshAppliedStatusEffect() {
		iconPositonOccupyCount = 0;
		
		listOfPoison = new Dictionary<int, bool>();
		listOfBleeding = new Dictionary<int, bool>();
		listOfFire = new Dictionary<int, bool>();
		listOfWater = new Dictionary<int, bool>();
		listOfWood = new Dictionary<int, bool>();
		
		GetAllEffects();
		
		iconPoison.UpdateIcon(listOfPoison.Count);
		iconBleeding.UpdateIcon(listOfBleeding.Count);
		iconFire.UpdateIcon(listOfFire.Count);
		iconWater.UpdateIcon(listOfWater.Count);
		iconWood.UpdateIcon(listOfWood.Count);
		
		// Slots go in a fixed order: poison, bleeding, fire, water, wood. With only poison and
		// fire present, poison takes slot 0 and fire takes slot 1. Poison alone also switches the
		// gauge bar's state.
		if(listOfPoison.Count > 0) {
			iconPoison.transform.localPosition = iconPositionList[iconPositonOccupyCount++];
			gaugeBar.ChangeGaugeState();
	    } else {
	      	gaugeBar.ChangeGaugeNormal();
		}
		
		if(listOfBleeding.Count > 0) {
			iconBleeding.transform.localPosition = iconPositionList[iconPositonOccupyCount++];
		}
		if(listOfFire.Count > 0) {
			iconFire.transform.localPosition = iconPositionList[iconPositonOccupyCount++];
		}
		if(listOfWater.Count > 0) {
			iconWater.transform.localPosition = iconPositionList[iconPositonOccupyCount++];
		}
		if(listOfWood.Count > 0) {
			iconWood.transform.localPosition = iconPositionList[iconPositonOccupyCount++];
		}
		
		stateEffectAnimator.ShowEffect(listOfFire.Count > 0, listOfWater.Count > 0, listOfWood.Count > 0);
	}
	
	private void GetAllEffects() {
		IEnumerable<DuelEffect> targetList = new List<DuelEffect>();
		
		// Union drops repeated effects that appear in both the player's list and the battle zone's
		// list.
		targetList = targetList.Union(targetPlayer.battleZoneOfThisActor.AllEffectsListAttachedToThisActor);
		targetList = targetList.Union(targetPlayer.AllEffectsListAttachedToThisActor);
		
		foreach(DuelEffect obj in targetList) {	
			// Only enabled effects whose applied turn is the current turn or later count.
			if(obj.isEnabled == false || obj.turnThatThisEffectApplied < duelSequence.currentTurn)  {
				continue;
			}
			
			if(obj is DuelEffectActor) {
				DuelEffectActor tmpActorEffect = obj as DuelEffectActor;
				switch(tmpActorEffect.effectType) {
					case DuelEffectActorType.Bleeding:
						if(listOfBleeding.ContainsKey(obj.turnThatThisEffectApplied) == false) {
							listOfBleeding.Add(obj.turnThatThisEffectApplied, true);
						}
						break;
					case DuelEffectActorType.Poison:
						if(listOfPoison.ContainsKey(obj.turnThatThisEffectApplied) == false) {
							listOfPoison.Add(obj.turnThatThisEffectApplied, true);
						}
						break;
					// Blessing effects fill the water icon, and Curse card effects fill the wood
					// icon.
					case DuelEffectActorType.Blessing:
						if(listOfWater.ContainsKey(obj.turnThatThisEffectApplied) == false) {
							listOfWater.Add(obj.turnThatThisEffectApplied, true);
						}
						break;
				}
			}
			
			if(obj is DuelEffectCard) {
				DuelEffectCard tmpCardEffect = obj as DuelEffectCard;
				switch(tmpCardEffect.effectType) {
					case DuelEffectCardType.Curse:
						if(listOfWood.ContainsKey(obj.turnThatThisEffectApplied) == false) {
							listOfWood.Add(obj.turnThatThisEffectApplied, true);
						}
						break;
				}
			}
		}
		
		IEnumerable<DuelEffect> targetListFromOpponent = new List<DuelEffect>();
		
		// Only the opponent's battle zone is read here, and only Brand damage effects count toward
		// the fire icon.
		targetListFromOpponent = targetListFromOpponent.Union(targetPlayer.opponent.battleZoneOfThisActor.AllEffectsListAttachedToThisActor);
	
		foreach(DuelEffect obj in targetListFromOpponent) {	
			if(obj.isEnabled == false || obj.turnThatThisEffectApplied < duelSequence.currentTurn)  {
				continue;
			}
			
			if(obj is DuelEffectDamage) {
				DuelEffectDamage tmpDmgEffect = obj as DuelEffectDamage;
				switch(tmpDmgEffect.effectType) {
					case DuelEffectDamageType.Brand:
						if(listOfFire.ContainsKey(obj.turnThatThisEffectApplied) == false) {
							listOfFire.Add(obj.turnThatThisEffectApplied, true);
						}
						break;
				}
			}
		}
	}
}
