/*
 * Hand actor that can pass all its cards to a set actor and, after a deferred give, relabels the
 * cardPosition of cards in the player's battle zone.
 */
using UnityEngine;
using System.Collections.Generic;

public class DuelActorHand : DuelActor {
	public DuelActor actorToThrowCardsWhenEmptyCalled;

	public bool AreThereAtLeastTwoMonsterCards() {
		if (NumberOfMonsterCards < 2)
			return false;

		return true;
	}

	public void Empty() {
		Debug.Log("Empty !");
		// Passes a copy because GiveCardTo removes each card from cardList during the loop.
		GiveCardsToTarget(new List<DuelCard>(cardList), actorToThrowCardsWhenEmptyCalled);
	}

	public void MoveMonsterCardToBattleZone() {
		GiveCardNow();
		// Relabels every monster card in that zone, not only those just moved, overriding the
		// position AddCard gave them; the side depends on whether this hand is MyHand.
		foreach (DuelCard cardTmp in player.battleZoneOfThisActor.CardList) {
			if (cardTmp is DuelCardMonster) {
				if (cardPosition == CardPosition.MyHand)
					cardTmp.cardPosition = CardPosition.MyMonsterZone;
				else
					cardTmp.cardPosition = CardPosition.YourMonsterZone;
			}
		}	
	}

	public void MoveTacticsCardToBattleZone() {
		GiveCardNow();
		foreach (DuelCard cardTmp in player.battleZoneOfThisActor.CardList) {
			if (cardTmp is DuelCardTactics) {
				if (cardPosition == CardPosition.MyHand)
					cardTmp.cardPosition = CardPosition.MyMagicZone;
				else
					cardTmp.cardPosition = CardPosition.YourMagicZone;
			}
		}	
	}
}
