/*
 * Fills the deck's cardList and picks card ids to move to actorForCardGiveAway. The pick first
 * tops that actor up to two monster cards from the front of the list, then adds cards until its
 * total reaches six.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


public class DuelActorDeck : DuelActor {

	public int numberOfMaximumMonsterCard;
	
	public void InitDeckWithListOfCards(List<DuelCard> cards) {
		AddCards(cards);
		Shuffler.Shuffle(cardList);
	}

	public List<int> CardNeedsToMoveToHand() {
		List<DuelCard> monsterCardsWhichIsInTopOfDeckStack = MonsterCardsNeedToMoveToHand();
		// Six minus the receiver's cards minus the chosen monsters, capped at deck size; e.g. 1
		// card and 2 monsters chosen gives 3; a negative value makes Take return none.
		int numberOfRemainingCardsNeedsToMoveToHand = 6 - actorForCardGiveAway.CardList.Count - monsterCardsWhichIsInTopOfDeckStack.Count;
		if (numberOfRemainingCardsNeedsToMoveToHand > cardList.Count)
			numberOfRemainingCardsNeedsToMoveToHand = cardList.Count;
		// Excludes the chosen monsters so none is picked twice; the other picks may still be
		// monsters.
		return GetCardsFromCardList(numberOfRemainingCardsNeedsToMoveToHand, monsterCardsWhichIsInTopOfDeckStack).Union(monsterCardsWhichIsInTopOfDeckStack).Select(n => n.identification).ToList();
	}

	public List<int> CardNeedsToMoveToHandTest() {
		return cardList.Where(n => n is DuelCardTactics).Select(n => n.identification).ToList();
	}

	List<DuelCard> MonsterCardsNeedToMoveToHand() {
		// Monsters the receiver lacks to reach two, later capped by this deck's monster count.
		int numberOfInitialMonsterCardsInHand = 2 - actorForCardGiveAway.NumberOfMonsterCards;
		if (numberOfInitialMonsterCardsInHand <= 0)
			return new List<DuelCard>();

		if (isDebug)
			Debug.Log("Currently hand doesn't have enough monster cards. Ensure there are at least two monster cards in hand");

		if (numberOfInitialMonsterCardsInHand > NumberOfMonsterCards)
			numberOfInitialMonsterCardsInHand = NumberOfMonsterCards;

		return GetCardsFromCardListMonster(numberOfInitialMonsterCardsInHand);
	}
}
