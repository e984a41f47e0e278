/*
 * Drives card effect scripts through one shared scene object, in two modes. In adding mode each
 * effect entry of a card is handed to its ExecutableScript, which calls back here to create a
 * DuelEffect component, set its power and attach it to the judge, a zone, hand, deck, dead deck or
 * player. In applying mode the script decides whether an existing effect fires and writes that
 * verdict back through jsCardEffectApply, after which a notification is queued. The recentCard,
 * recentEffect and recentWebEffect fields carry context from the entry method to these callbacks,
 * so each callback works on whatever the last entry call stored.
 */
using System;
using UnityEngine;

public class EffectScriptExecutor : MonoBehaviour {
	/// <summary>
	/// Cached singleton, filled lazily by the Instance getter.
	/// </summary>
	private static EffectScriptExecutor instance;

	/// <summary>
	/// Set at the start of each entry method; jsAddMode and jsApplyMode report it back to the
	/// running script.
	/// </summary>
	private EffectScriptExecutor.ExecutionMode executionMode;

	/// <summary>
	/// Card whose script is running; the owner and HP queries and the attach methods read its
	/// OwnerPlayer.
	/// </summary>
	private DuelCard recentCard;

	/// <summary>
	/// Effect being built or checked; entry methods reset or set it, and the jsGenerate methods
	/// replace it with the new component.
	/// </summary>
	private DuelEffect recentEffect;

	private WebEffectData recentWebEffect;

	/// <summary>
	/// Verdict for the current apply check. It is reset to false before the script runs, so a
	/// script that never calls jsCardEffectApply leaves the effect unapplied.
	/// </summary>
	private bool recentEffectShouldApply;

	/// <summary>
	/// Resolves the singleton on first use: it reuses a scene object named EffectScriptExecutor,
	/// adding the component if that object lacks one, or creates the object when none exists.
	/// Because Unity overloads the null check, a destroyed instance is resolved again on the next
	/// read.
	/// </summary>
	public static EffectScriptExecutor Instance {
		get {
			if (EffectScriptExecutor.instance == null) {
				GameObject gameObject = GameObject.Find("EffectScriptExecutor");
				if (gameObject != null) {
					EffectScriptExecutor component = gameObject.GetComponent<EffectScriptExecutor>();
					if (component != null) {
						EffectScriptExecutor.instance = component;
					} else {
						EffectScriptExecutor.instance = gameObject.AddComponent<EffectScriptExecutor>();
					}
				}
				else {
					EffectScriptExecutor.instance = new GameObject("EffectScriptExecutor").AddComponent<EffectScriptExecutor>();
				}
			}
			return EffectScriptExecutor.instance;
		}
	}

	private void Start () {
	}

	/// <summary>
	/// Runs the adding step for every effect entry on the card, in list order, and skips entries
	/// whose script comes back null. recentEffect is cleared before each entry, so power changes
	/// from one script cannot land on the effect built for the previous entry.
	/// </summary>
	public void ExecuteScriptForAttach (DuelCard card) {
		this.executionMode = EffectScriptExecutor.ExecutionMode.Adding;
		this.recentCard = card;
		foreach (WebEffectData effectData in card.WebEffectList) {
			this.recentWebEffect = effectData;	
			this.recentEffect = null;
			ExecutableScript executableScript = card.GetExecutableScript(effectData);
			
			if (executableScript != null) {
				executableScript.ProcessAdding();
			}
		}
	}

	/// <summary>
	/// Adding step for a single effect entry. The caller's affectFor and affectingPower overwrite
	/// the script's fields before ProcessAdding, so the attach call uses these as its turn count
	/// and the power setter uses this power.
	/// </summary>
	public void ExecuteScriptForAttachAndOverride (DuelCard card, WebEffectData effectData, int affectingPower, int affectFor) {
		this.executionMode = EffectScriptExecutor.ExecutionMode.Adding;
		this.recentCard = card;
		this.recentWebEffect = effectData;	
		this.recentEffect = null;

		ExecutableScript executableScript = card.GetExecutableScript(effectData);
		
		if (executableScript != null) {
			executableScript.affectFor = affectFor;
			executableScript.affectingPower = affectingPower;
			executableScript.ProcessAdding();
		}
	}

	/// <summary>
	/// Asks the effect's script whether the effect fires now and returns the verdict. If the
	/// effect's card exists but is disabled, it returns false before any state is touched.
	/// </summary>
	public bool ExecuteScriptForCheckingApply (DuelEffect effect, bool shouldReallyApplyThisTime) {
		if (effect.duelCard != null && effect.duelCard.isEnabled == false) {
			return false;
		}

		this.executionMode = EffectScriptExecutor.ExecutionMode.Applying;
		this.recentCard = effect.duelCard;
		this.recentEffect = effect;
		this.recentWebEffect = effect.webEffect;
		this.recentEffectShouldApply = false;

		// When shouldReallyApplyThisTime is false, or the card or web data is missing, no script
		// runs and the result is the false set just above.
		if (shouldReallyApplyThisTime && this.recentCard != null && this.recentWebEffect != null) {
			ExecutableScript executableScript = effect.duelCard.GetExecutableScript(effect.webEffect);
			if (executableScript != null) {
				executableScript.ProcessApplying();
			}
		}
		
		if (this.recentEffectShouldApply == true) {
			// Notification text is looked up by the effect's resource name in the localized tables
			// and falls back to the English tables when that lookup gives null or an empty string.
			string contents = InterScene.Instance.LocalizedText.EffectTexts.NotificationForEffect(effect.webEffect.resourceName);

			if (contents == null || contents == string.Empty) {
				contents = InterScene.Instance.EnglishText.EffectTexts.NotificationForEffect(effect.webEffect.resourceName);
			}

			// The script's isSayerReverted flag picks which side is shown as speaking the
			// notification.
			if (this.recentEffect.duelCard.GetExecutableScript(effect.webEffect).isSayerReverted == true) {
				this.jsEffectNotification(contents, this.recentCard, true);
			}
			else {
				this.jsEffectNotification(contents, this.recentCard, false);
			}
		}

		return this.recentEffectShouldApply;
	}

	public void jsDebug (string contents) {
		Debug.Log(contents);
	}

	public void jsDebug (bool contents) {
		Debug.Log(contents);
	}

	/// <summary>
	/// Lets a running script tell which entry method called it.
	/// </summary>
	public bool jsAddMode () {
		if (this.executionMode == EffectScriptExecutor.ExecutionMode.Adding) {
			return true;
		}
		return false;
	}

	public bool jsApplyMode () {
		if (this.executionMode == EffectScriptExecutor.ExecutionMode.Applying) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// These read the owner of the current card, so recentCard must have been set by an entry call.
	/// </summary>
	public bool jsDidWin () {
		return this.recentCard.OwnerPlayer.didWin;
	}

	public bool jsDidLose () {
		return this.recentCard.OwnerPlayer.didLose;
	}

	public int jsCardOwnerHP () {
		return this.recentCard.OwnerPlayer.HP;
	}

	public int jsCardOwnerOpponentHP () {
		return this.recentCard.OwnerPlayer.opponent.HP;
	}

	/// <summary>
	/// Stores the verdict that ExecuteScriptForCheckingApply returns.
	/// </summary>
	public void jsCardEffectApply (bool shouldApply) {
		this.recentEffectShouldApply = shouldApply;
	}

	/// <summary>
	/// Accepts a reason string and does nothing with it.
	/// </summary>
	public void jsCardEffectModificationReason (string reason) {
	}

	/// <summary>
	/// Copies power settings onto the current effect. The call is ignored when no effect has been
	/// generated since an entry call cleared recentEffect.
	/// </summary>
	public void jsCardEffectModificationEffectingPower (int affectingPower, bool shouldOverridePower) {
		if (this.recentEffect != null) {
			this.recentEffect.affectingPower = affectingPower;
			this.recentEffect.shouldOverridePower = shouldOverridePower;
		}
	}
	
	
	/// <summary>
	/// Each attach method registers the current effect with the target's AddEffect, passing the
	/// start delay and turn count, then reparents the effect's GameObject under that target in the
	/// scene hierarchy.
	/// </summary>
	public void jsAttachEffectJudge (int affectAfter, int affectingTurns) {
		DuelSequenceManager.Instance.judge.AddEffect(this.recentEffect, affectAfter, affectingTurns);
		this.recentEffect.transform.parent = DuelSequenceManager.Instance.judge.transform;
	}

	/// <summary>
	/// shouldAffectCardOwner picks the card owner's zone or the opponent's zone; the hand, deck,
	/// dead deck and player variants follow the same pattern.
	/// </summary>
	public void jsAttachEffectBattleZone (int affectAfter, int affectingTurns, bool shouldAffectCardOwner) {
		if (shouldAffectCardOwner) {
			this.recentCard.OwnerPlayer.battleZoneOfThisActor.AddEffect(this.recentEffect, affectAfter, affectingTurns);
			this.recentEffect.transform.parent = this.recentCard.OwnerPlayer.battleZoneOfThisActor.transform;
		}
		else {
			this.recentCard.OwnerPlayer.opponent.battleZoneOfThisActor.AddEffect(this.recentEffect, affectAfter, affectingTurns);
			this.recentEffect.transform.parent = this.recentCard.OwnerPlayer.opponent.battleZoneOfThisActor.transform;
		}
	}

	public void jsAttachEffectHand (int affectAfter, int affectingTurns, bool shouldAffectCardOwner) {
		if (shouldAffectCardOwner) {
			this.recentCard.OwnerPlayer.handOfThisActor.AddEffect(this.recentEffect, affectAfter, affectingTurns);
			this.recentEffect.transform.parent = this.recentCard.OwnerPlayer.handOfThisActor.transform;
		}
		else {
			this.recentCard.OwnerPlayer.opponent.handOfThisActor.AddEffect(this.recentEffect, affectAfter, affectingTurns);
			this.recentEffect.transform.parent = this.recentCard.OwnerPlayer.opponent.handOfThisActor.transform;
		}
	}

	public void jsAttachEffectDeck (int affectAfter, int affectingTurns, bool shouldAffectCardOwner) {
		if (shouldAffectCardOwner) {
			this.recentCard.OwnerPlayer.deckOfThisActor.AddEffect(this.recentEffect, affectAfter, affectingTurns);
			this.recentEffect.transform.parent = this.recentCard.OwnerPlayer.deckOfThisActor.transform;
		}
		else {
			this.recentCard.OwnerPlayer.opponent.deckOfThisActor.AddEffect(this.recentEffect, affectAfter, affectingTurns);
			this.recentEffect.transform.parent = this.recentCard.OwnerPlayer.opponent.deckOfThisActor.transform;
		}
	}
	
	public void jsAttachEffectDeckDead (int affectAfter, int affectingTurns, bool shouldAffectCardOwner) {
		if (shouldAffectCardOwner) {
			this.recentCard.OwnerPlayer.deadDeckOfThisActor.AddEffect(this.recentEffect, affectAfter, affectingTurns);
			this.recentEffect.transform.parent = this.recentCard.OwnerPlayer.deadDeckOfThisActor.transform;
		}
		else {
			this.recentCard.OwnerPlayer.opponent.deadDeckOfThisActor.AddEffect(this.recentEffect, affectAfter, affectingTurns);
			this.recentEffect.transform.parent = this.recentCard.OwnerPlayer.opponent.deadDeckOfThisActor.transform;
		}
	}
	
	public void jsAttachEffectPlayer (int affectAfter, int affectingTurns, bool shouldAffectCardOwner) {
		if (shouldAffectCardOwner) {
			this.recentCard.OwnerPlayer.AddEffect(this.recentEffect, affectAfter, affectingTurns);
			this.recentEffect.transform.parent = this.recentCard.OwnerPlayer.transform;
		}
		else {
			this.recentCard.OwnerPlayer.opponent.AddEffect(this.recentEffect, affectAfter, affectingTurns);
			this.recentEffect.transform.parent = this.recentCard.OwnerPlayer.opponent.transform;
		}
	}


	/// <summary>
	/// Links a new effect to the current card and web data, and copies isPreemptive from the card's
	/// script when both the card and the script exist.
	/// </summary>
	private void CopyValuesForInstanceFromWebCardData (DuelEffect instance) {
		instance.duelCard = recentCard;
		instance.webEffect = this.recentWebEffect;

		if (recentCard != null) {
			ExecutableScript es = this.recentCard.GetExecutableScript(this.recentWebEffect);
			if (es != null) {
				instance.isPreemptive = es.isPreemptive;
			}
		}
	}

	/// <summary>
	/// Each generator creates a new GameObject named TacticsEffect with the matching effect
	/// component and copies the card context onto it. It then sets effectType to the enum member
	/// whose name equals the given string exactly, with case counted. If no member matches,
	/// effectType keeps its default value and an error is logged.
	/// </summary>
	public void jsGenerateEffectActor (string type) {
		DuelEffectActor effectActor = new GameObject("TacticsEffect").AddComponent<DuelEffectActor>();
		CopyValuesForInstanceFromWebCardData(effectActor);
		
		bool didFindType = false;
		foreach (DuelEffectActorType t in Enum.GetValues(typeof(DuelEffectActorType))) {
			if (t.ToString() == type) {
				effectActor.effectType = t;
				didFindType = true;
				break;
			}
		}

		if (didFindType == false) {
			Debug.LogError("No effect Type for the JS Script's specification");
		}
		// The effect is stored even when no name matched, so later power and attach calls still
		// act on it.
		this.recentEffect = effectActor;
	}
	
	/// <summary>
	/// Same steps as jsGenerateEffectActor, for card effects.
	/// </summary>
	public void jsGenerateEffectCard (string type) {
		DuelEffectCard effectCard = new GameObject("TacticsEffect").AddComponent<DuelEffectCard>();
		CopyValuesForInstanceFromWebCardData(effectCard);
		
		bool didFindType = false;
		foreach (DuelEffectCardType t in Enum.GetValues(typeof(DuelEffectCardType))) {
			if (t.ToString() == type) {
				effectCard.effectType = t;
				didFindType = true;
				break;
			}
		}
		
		if (didFindType == false) {
			Debug.LogError("No effect Type for the JS Script's specification");
		}
		this.recentEffect = effectCard;
	}

	/// <summary>
	/// Same steps as jsGenerateEffectActor, for control effects.
	/// </summary>
	public void jsGenerateEffectControl (string type) {
		DuelEffectControl effectControl = new GameObject("TacticsEffect").AddComponent<DuelEffectControl>();
		CopyValuesForInstanceFromWebCardData(effectControl);

		bool didFindType = false;
		foreach (DuelEffectControlType t in Enum.GetValues(typeof(DuelEffectControlType))) {
			if (t.ToString() == type) {
				effectControl.effectType = t;
				didFindType = true;
				break;
			}
		}
		
		if (didFindType == false) {
			Debug.LogError("No effect Type for the JS Script's specification");
		}
		this.recentEffect = effectControl;
	}
	
	/// <summary>
	/// Same steps as jsGenerateEffectActor, for damage effects.
	/// </summary>
	public void jsGenerateEffectDamage (string type) {
		DuelEffectDamage effectDamage = new GameObject("TacticsEffect").AddComponent<DuelEffectDamage>();
		CopyValuesForInstanceFromWebCardData(effectDamage);
		
		bool didFindType = false;
		foreach (DuelEffectDamageType t in Enum.GetValues(typeof(DuelEffectDamageType))) {
			if (t.ToString() == type) {
				effectDamage.effectType = t;
				didFindType = true;
				break;
			}
		}
		
		if (didFindType == false) {
			Debug.LogError("No effect Type for the JS Script's specification");
		}
		this.recentEffect = effectDamage;
	}
	
	/// <summary>
	/// Same steps as jsGenerateEffectActor, for judge effects.
	/// </summary>
	public void jsGenerateEffectJudge (string type) {
		DuelEffectJudge effectJudge = new GameObject("TacticsEffect").AddComponent<DuelEffectJudge>();
		CopyValuesForInstanceFromWebCardData(effectJudge);
		
		bool didFindType = false;
		foreach (DuelEffectJudgeType t in Enum.GetValues(typeof(DuelEffectJudgeType))) {
			if (t.ToString() == type) {
				effectJudge.effectType = t;
				didFindType = true;
				break;
			}
		}
		
		if (didFindType == false) {
			Debug.LogError("No effect Type for the JS Script's specification");
		}
		this.recentEffect = effectJudge;
	}

	/// <summary>
	/// Queues a caption through DuelNotificationManager with the effect's affectingPower, as text,
	/// as its only argument.
	/// </summary>
	public void jsEffectNotification (string contents, DuelCard card, bool shouldRevertSayer) {
		// When set, the speaker is the effect player's opponent's player instead of the effect's
		// own player.
		if (shouldRevertSayer) {
			DuelNotificationManager.Instance.AddCaptionComponents(this.recentEffect.player.opponent.player, card, contents, new string[] {this.recentEffect.affectingPower.ToString()}, this.recentWebEffect);
		}
		else {
			DuelNotificationManager.Instance.AddCaptionComponents(this.recentEffect.player, card, contents, new string[] {this.recentEffect.affectingPower.ToString()}, this.recentWebEffect);
		}
	}

	/// <summary>
	/// Adding builds and attaches effects; Applying checks whether an existing effect fires.
	/// </summary>
	private enum ExecutionMode {
		Adding,
		Applying
	}
}
