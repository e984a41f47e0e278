/*
 * Extends DuelActor with a damage total and effect passes filtered by effect type. Retreats use
 * the base deferred give, with this zone first stamping its monster cards with the current turn.
 * CalculateMonsterDamage sums the Power of winning monsters into damage. ApplyDamageEffect then
 * lets each enabled damage effect rewrite that total. Each pass uses the same
 * one-notification-at-a-time wait as ApplyActorEffect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class DuelActorBattleZone : DuelActor {
	
	public int damage;
	
	public override void GiveCardDeferred(List<int> cardListIdentification) {
		// Stamps every monster card now in the zone with the current turn, not only the ids being
		// deferred.
		foreach (DuelCardMonster cardTmp in PossessingMonsterCards)
			cardTmp.retreatNumber = DuelSequenceManager.Instance.currentTurn;
		base.GiveCardDeferred(cardListIdentification);
	}

	public void RetreatMonsterCard() {
		GiveCardNow();
	}

	public void CalculateMonsterDamage() {
		damage = 0;
		// Only monsters whose DidWin is true count; e.g. winners of Power 3 and 5 give damage 8.
		foreach (DuelCardMonster cardTmp in PossessingMonsterCards.Where(n => n.DidWin)) {
			damage += cardTmp.Power;
			DebugText(cardTmp.name + "is won. Damage: " + damage);
		}
	}

	public void ResetMonsterDamage() {
		damage = 0;
	}

	/// <summary>
	/// Adds an effectType filter; when shouldConsiderConditionAndShowNotification is false, there
	/// is no notification or wait, so the whole pass finishes in one coroutine step.
	/// </summary>
	public IEnumerator ApplyCardEffect(bool isForPremptive, DuelEffectCardType cardEffectAllowed, bool shouldConsiderConditionAndShowNotification) {
		if (CurrentEffect != null) {
	    	foreach (DuelEffectCard tmp in CurrentEffect.Where(n => n is DuelEffectCard).OrderByDescending(n => n.duelCard.Power)) {
				if (tmp.isEnabled && tmp.isPreemptive == isForPremptive && tmp.effectType == cardEffectAllowed) {
					if (shouldConsiderConditionAndShowNotification) {
						tmp.ApplyEffect();
						didRecentlyGetNotificationOver = false;
						DuelNotificationManager.Instance.Fire(true);
						while (!didRecentlyGetNotificationOver)
							yield return 1;
						didRecentlyGetNotificationOver = false;
					} else {
						tmp.ApplyEffectWithoutConsideringExecutionAvailability();
					}
				}
			}
		}
	}

	public IEnumerator ApplyCardEffect(bool isForPremptive) {
		if (CurrentEffect != null) {
	    	foreach (DuelEffectCard tmp in CurrentEffect.Where(n => n is DuelEffectCard).OrderByDescending(n => n.duelCard.Power)) {
				if (tmp.isEnabled && tmp.isPreemptive == isForPremptive) {
					tmp.ApplyEffect();
					didRecentlyGetNotificationOver = false;
					DuelNotificationManager.Instance.Fire(true);
					while (!didRecentlyGetNotificationOver)
						yield return 1;
					didRecentlyGetNotificationOver = false;
				}
			
			}
		}
	}

	public IEnumerator ApplyDamageEffect(bool isForPremptive) {
		if (CurrentEffect != null) {
	    	foreach (DuelEffectDamage tmp in CurrentEffect.Where(n => n is DuelEffectDamage).OrderByDescending(n => n.duelCard.Power)) {
				if (tmp.isEnabled && tmp.isPreemptive == isForPremptive) {
					// Each effect receives the total left by the previous one, so the Power order
					// matters; e.g. damage 8 goes through the strongest card's effect first, and
					// its result feeds the next.
					damage = tmp.ApplyEffectDamage(damage);
					didRecentlyGetNotificationOver = false;
					DuelNotificationManager.Instance.Fire(true);
					while (!didRecentlyGetNotificationOver)
						yield return 1;
					didRecentlyGetNotificationOver = false;
				}
			
			}
		}
	}
}
