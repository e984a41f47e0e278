/*
 * Holds the settings for one card effect and runs them against EffectScriptExecutor. ProcessAdding
 * generates an effect of the configured kind by name, sets its power, then attaches it to the
 * configured target with its delay, turn count and owner choice. ProcessApplying turns the always,
 * win, lose and status-effect flags and the two HP windows into one apply verdict. JudgeType gives
 * the judge enum member that targetEffectName names.
 */
using System;

public class ExecutableScript {
	public bool isPreemptive;

	public bool isStatusEffect;

	public int affectingPower;

	public bool shouldOverridePower;

	public int affectAfter;

	/// <summary>
	/// With None, ProcessAdding generates nothing, so the executor's power and attach calls see no
	/// new effect.
	/// </summary>
	public XMLDuelEffectType targetEffectType = XMLDuelEffectType.None;
	
	public string targetEffectName = string.Empty;

	/// <summary>
	/// Passed as the turn count to the attach calls; it defaults to one turn.
	/// </summary>
	public int affectFor = 1;
	
	public bool shouldAffectCardOwner = true;

	public XMLDuelActorType targetActorType = XMLDuelActorType.None;

	/// <summary>
	/// HP windows are inclusive at both ends; the extreme default limits accept any HP.
	/// </summary>
	public int myHPMin = int.MinValue;

	public int myHpMax = int.MaxValue;

	public int yourHPMin = int.MinValue;

	public int yourHPMax = int.MaxValue;

	public bool whenWin;

	public bool whenLose;

	public bool whenever;

	public bool forWin;

	public bool forLose;

	public bool always;

	public bool isSayerReverted;

	public SerializableDictionary<string, string> notification = new SerializableDictionary<string, string>();

	public bool hintShouldBeUsedSolely;

	public bool hintShouldntBeUsedWhen1Turn;

	public bool hintShouldntBeUsedForWin;

	public bool hintShouldntBeUsedForLose;

	public bool hintShouldntBeUsedForWater;

	public bool hintShouldntBeUsedForFire;

	public bool hintShouldntBeUsedForWood;


	private DuelEffectJudgeType duelEffectJudgeTypeCache;

	private bool isJudgeTypeCached;
	
	
	public SerializableDictionary<string, string> cardEffectDescription = new SerializableDictionary<string, string>();

	/// <summary>
	/// Worked out once from targetEffectType and targetEffectName, then served from the cache.
	/// </summary>
	public DuelEffectJudgeType JudgeType {
		get {
			if (isJudgeTypeCached == false) {
				this.duelEffectJudgeTypeCache = this.JudgeTypeForAI();
				this.isJudgeTypeCached = true;
			}

			return this.duelEffectJudgeTypeCache;
		}
	}

	public void ProcessAdding () {
		// targetEffectName must match a member name of the chosen enum exactly; None or any other
		// type generates nothing.
		switch (this.targetEffectType) {
		case XMLDuelEffectType.Actor :
			EffectScriptExecutor.Instance.jsGenerateEffectActor(this.targetEffectName);
			break;
		case XMLDuelEffectType.Card :
			EffectScriptExecutor.Instance.jsGenerateEffectCard(this.targetEffectName);
			break;
		case XMLDuelEffectType.Control :
			EffectScriptExecutor.Instance.jsGenerateEffectControl(this.targetEffectName);
			break;
		case XMLDuelEffectType.Damage :
			EffectScriptExecutor.Instance.jsGenerateEffectDamage(this.targetEffectName);
			break;
		case XMLDuelEffectType.Judge :
			EffectScriptExecutor.Instance.jsGenerateEffectJudge(this.targetEffectName);
			break;
		}
		
		// Runs after generation so the power lands on the effect just built.
		EffectScriptExecutor.Instance.jsCardEffectModificationEffectingPower(this.affectingPower, this.shouldOverridePower);

		// A Judge target ignores shouldAffectCardOwner; None or any other value leaves the effect
		// unattached.
		switch (this.targetActorType) {
		case XMLDuelActorType.BattleZone :
			EffectScriptExecutor.Instance.jsAttachEffectBattleZone(this.affectAfter, this.affectFor, this.shouldAffectCardOwner);
			break;
		case XMLDuelActorType.Deck :
			EffectScriptExecutor.Instance.jsAttachEffectDeck(this.affectAfter, this.affectFor, this.shouldAffectCardOwner);
			break;
		case XMLDuelActorType.DeckDead :
			EffectScriptExecutor.Instance.jsAttachEffectDeckDead(this.affectAfter, this.affectFor, this.shouldAffectCardOwner);
			break;
		case XMLDuelActorType.Hand :
			EffectScriptExecutor.Instance.jsAttachEffectHand(this.affectAfter, this.affectFor, this.shouldAffectCardOwner);
			break;
		case XMLDuelActorType.Judge :
			EffectScriptExecutor.Instance.jsAttachEffectJudge(this.affectAfter, this.affectFor);
			break;
		case XMLDuelActorType.Player :
			EffectScriptExecutor.Instance.jsAttachEffectPlayer(this.affectAfter, this.affectFor, this.shouldAffectCardOwner);
			break;
		}
    }
    
    /// <summary>
    /// The verdict starts true if always is set, forWin is set with a win, forLose is set with a
    /// loss, or isStatusEffect is set. Then either HP window can veto it. For example, with myHPMin
    /// 10 and the owner at 8 HP, the result is false even when always is set.
    /// </summary>
    public void ProcessApplying() {
            bool shouldApply = true;
            if (((this.always || (this.forWin && EffectScriptExecutor.Instance.jsDidWin())) || (this.forLose && EffectScriptExecutor.Instance.jsDidLose())) || this.isStatusEffect) {
                shouldApply = true;
            }
            else {
                shouldApply = false;
            }
            if ((EffectScriptExecutor.Instance.jsCardOwnerHP() < this.myHPMin) || (EffectScriptExecutor.Instance.jsCardOwnerHP() > this.myHpMax)) {
                shouldApply = false;
            }
            if ((EffectScriptExecutor.Instance.jsCardOwnerOpponentHP() < this.yourHPMin) || (EffectScriptExecutor.Instance.jsCardOwnerOpponentHP() > this.yourHPMax)) {
                shouldApply = false;
            }
            EffectScriptExecutor.Instance.jsCardEffectApply(shouldApply);
    }

	/// <summary>
	/// Returns the judge member named by targetEffectName, or None when the type is not Judge or no
	/// name matches.
	/// </summary>
	private DuelEffectJudgeType JudgeTypeForAI () {
		if (this.targetEffectType == XMLDuelEffectType.Judge) {
			foreach (DuelEffectJudgeType answer in Enum.GetValues(typeof(DuelEffectJudgeType))) {
				if ((answer.ToString() == this.targetEffectName)) {
					return answer;
				}
			}
			return DuelEffectJudgeType.None;
		}
		return DuelEffectJudgeType.None;
	}
}
