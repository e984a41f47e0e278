/*
 * Holds one group of duel cards for a player and moves cards between such groups. Each transfer
 * removes the card from this actor's cardList and clears its parent. If a destination actor is
 * set, the card then goes to that actor's AddCard, which reparents it and stamps the destination's
 * cardPosition and owner. Effects are stored by turn number and read back for
 * DuelSequenceManager.Instance.currentTurn. ApplyActorEffect runs them as a coroutine, one at a
 * time, firing a notification after each. It waits until the event subscribed in Start calls
 * OnNotificationOneElement.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class DuelActor : MonoBehaviour {
	
	public bool isDebug;

	public DuelActorPlayer player;
	public CardPosition cardPosition;

	/// <summary>
	/// Backing list for all card queries and transfers; its order matters, since the
	/// GetCardsFromCardList helpers take from the front.
	/// </summary>
	public List<DuelCard> cardList;

	public DuelEffectJudge recentJudgeEffect;

	public DuelEffectControl recentControlEffect;
	
	/// <summary>
	/// Destination for GiveCard and the deferred gives; when null, given cards are removed and
	/// unparented but reach no actor.
	/// </summary>
	public DuelActor actorForCardGiveAway;
	/// <summary>
	/// Destination for ThrowCard; when null, thrown cards are likewise removed and unparented but
	/// reach no actor.
	/// </summary>
	public DuelActor actorForThrowingCards;

	/// <summary>
	/// Ids recorded by GiveCardDeferred and consumed by GiveCardNow; null until GiveCardDeferred is
	/// first called, and not cleared after use.
	/// </summary>
	protected List<int> cardToGiveSoon;
	
	/// <summary>
	/// Effects keyed by the turn they apply to; one effect object may sit under several turns when
	/// added with a duration.
	/// </summary>
	protected Dictionary<int, List<DuelEffect>> effectDictionaryByTurn = new Dictionary<int, List<DuelEffect>>();

	/// <summary>
	/// Set by OnNotificationOneElement and polled by the apply coroutines to learn when the current
	/// notification element has finished.
	/// </summary>
	protected bool didRecentlyGetNotificationOver;

	public List<DuelCard> CardList {
		get { return cardList; }
		set { cardList = value; }
	}

	/// <summary>
	/// This and the count, list and id getters below return 0 or a new empty list when cardList is
	/// null, and otherwise build a fresh result on each read.
	/// </summary>
	public int NumberOfMonsterCards {
		get {
			if (cardList == null)
				return 0;
			return cardList.FindAll(n => n is DuelCardMonster).Count;
		}	
	}

	public List<DuelCardMonster> PossessingMonsterCards {
		get {
			if (cardList == null)
				return new List<DuelCardMonster>();
			return cardList.Where(n => n is DuelCardMonster).Cast<DuelCardMonster>().ToList();
		}	
	}

	public List<int> PossessingMonsterCardsIdentification {
		get {
			if (cardList == null)
				return new List<int>();
			return cardList.Where(n => n is DuelCardMonster).Select(n => n.identification).ToList();
		}	
	}

	public int NumberOfTacticsCards {
		get {
			if (cardList == null)
				return 0;
			return cardList.FindAll(n => n is DuelCardTactics).Count;
		}	
	}

	public List<DuelCardTactics> PossessingTacticsCards {
		get {
			if (cardList == null)
				return new List<DuelCardTactics>();
			return cardList.Where(n => n is DuelCardTactics).Cast<DuelCardTactics>().ToList();
		}	
	}

	public List<int> PossessingTacticsCardsIdentification {
		get {
			if (cardList == null)
				return new List<int>();
			return cardList.Where(n => n is DuelCardTactics).Select(n => n.identification).ToList();
		}	
	}

	public List<int> PossessingCardsIdentification {
		get {
			if (cardList == null)
				return new List<int>();
			return (from n in cardList select n.identification).ToList();
		}	
	}

	/// <summary>
	/// Enabled effects for the current turn, filtered at each read; returns null rather than empty
	/// when the turn has no entry, which is why callers check for null.
	/// </summary>
	protected List<DuelEffect> CurrentEffect {
		get {
			if (effectDictionaryByTurn.ContainsKey(DuelSequenceManager.Instance.currentTurn))
				return effectDictionaryByTurn[DuelSequenceManager.Instance.currentTurn].Where(n => n.isEnabled).ToList();
			return null;	
		}
	}

	/// <summary>
	/// Union across every turn's list drops repeats, so an effect registered under several turns
	/// appears once under the type's default equality.
	/// </summary>
	public List<DuelEffect> AllEffectsListAttachedToThisActor {
		get {
			IEnumerable<DuelEffect> result = new List<DuelEffect>();
			foreach (KeyValuePair<int, List<DuelEffect>> pair in effectDictionaryByTurn)
				result = result.Union(pair.Value);
	
			return result.ToList();
		}	
	}

	/// <summary>
	/// The apply coroutines rely on this subscription to end their wait on
	/// didRecentlyGetNotificationOver.
	/// </summary>
	protected virtual void Start () {
		DuelSequenceManager.Instance.notificationManager.NotificationCaptionOneElementFinished += OnNotificationOneElement;
	}

	protected virtual void Update () {
		
	}

	public void AddCards(List<DuelCard> cardsToAdd) {
		foreach (DuelCard tmpCard in cardsToAdd)
			AddCard(tmpCard);
	}

	/// <summary>
	/// Does not remove the card from its previous owner; the transfer methods below remove it first
	/// and then call this.
	/// </summary>
	public void AddCard(DuelCard cardToAdd) {
		cardList.Add(cardToAdd);
		cardToAdd.transform.parent = transform;
		cardToAdd.cardPosition = cardPosition;
		cardToAdd.ownerActor = this;
	}

	public void ThrowCards(List<DuelCard> cardsToThrow) {
		foreach (DuelCard tmpCard in cardsToThrow)
			ThrowCard(tmpCard);

	}

	public void ThrowCards(List<DuelCardMonster> cardsToThrow) {
		foreach (DuelCard tmpCard in cardsToThrow)
			ThrowCard(tmpCard);
	}

	public void ThrowCards(List<DuelCardTactics> cardsToThrow) {
		foreach (DuelCard tmpCard in cardsToThrow)
			ThrowCard(tmpCard);
	}

	public void ThrowAllCards() {
		// Iterates a copy because ThrowCard removes from cardList, and changing a List while
		// enumerating it throws InvalidOperationException.
		ThrowCards(new List<DuelCard>(cardList));
	}

	/// <summary>
	/// Null is ignored; the card's ownerActor keeps pointing here until another actor's AddCard
	/// overwrites it.
	/// </summary>
	public void ThrowCard(DuelCard cardToThrow) {
		if (cardToThrow == null)
			return;

		cardList.Remove(cardToThrow);
		cardToThrow.transform.parent = null;
		if (actorForThrowingCards != null)
			actorForThrowingCards.AddCard(cardToThrow);
	}

	public void GiveCards(List<DuelCard> cardsToGive) {
		foreach (DuelCard tmpCard in cardsToGive)
			GiveCard(tmpCard);
	}

	void GiveCardsByIdentification(List<int> listofCardId) {
		foreach (int idCard in listofCardId) {
			// Find returns null for an id not in cardList and GiveCard skips null, so missing or
			// already moved ids are ignored.
			GiveCard(cardList.Find(n => n.identification == idCard));
		}
	}

	void GiveCard(DuelCard cardToGive) {
		if (cardToGive == null)
			return;

		cardList.Remove(cardToGive);
		cardToGive.transform.parent = null;
		if (actorForCardGiveAway != null)
			actorForCardGiveAway.AddCard(cardToGive);

	}

	public void GiveCardsToTarget(List<DuelCard> cardsToGive, DuelActor actorToGive) {
		foreach (DuelCard tmpCard in cardsToGive)
			GiveCardTo(tmpCard, actorToGive);
	}

	/// <summary>
	/// A null actorToGive leaves the card unparented and held by no actor.
	/// </summary>
	void GiveCardTo(DuelCard cardToGive, DuelActor actorToGive) {
		cardList.Remove(cardToGive);
		cardToGive.transform.parent = null;
		if (actorToGive != null)
			actorToGive.AddCard(cardToGive);

	}

	/// <summary>
	/// Takes from the front in list order; an amount above the count returns every card, and zero
	/// or less returns none.
	/// </summary>
	protected List<DuelCard> GetCardsFromCardList(int amount) {
		return cardList.Take(amount).ToList();
	}

	/// <summary>
	/// Drops cards in except before counting, so up to amount cards are returned and none of them
	/// is in except.
	/// </summary>
	protected List<DuelCard> GetCardsFromCardList(int amount, List<DuelCard> except) {
		return cardList.Where(n => !except.Contains(n)).Take(amount).ToList();
	}

	protected List<DuelCard> GetCardsFromCardListMonster(int amount) {
		return cardList.Where(n => n is DuelCardMonster).Take(amount).ToList();
	}

	protected List<DuelCard> GetCardsFromCardListTactics(int amount) {
		return cardList.Where(n => n is DuelCardTactics).Take(amount).ToList();
	}

	public virtual void AddEffect(DuelEffect effect, int after, int duration) {
 		// Registers the same effect for turns currentTurn+after through
 		// currentTurn+after+duration-1; e.g. turn 3, after 1, duration 2 gives turns 4 and 5.
 		// Duration 0 adds nothing, and a negative duration makes Enumerable.Range throw.
 		foreach (var index in Enumerable.Range(DuelSequenceManager.Instance.currentTurn + after, duration))
			AddEffectForTurn(effect, index);
	}

	public virtual void AddEffectForTurn(DuelEffect effect, int turn) {
		if (!effectDictionaryByTurn.ContainsKey(turn))
			effectDictionaryByTurn.Add(turn, new List<DuelEffect>());    	
	    effectDictionaryByTurn[turn].Add(effect);
	    effect.actor = this;
	    effect.player = player;
	    // The effect object is shared across turns, so each call overwrites this, and it ends as
	    // the last turn registered.
	    effect.turnThatThisEffectApplied = turn;
	}

	public IEnumerator ApplyActorEffect(bool isForPremptive) {
		if (CurrentEffect != null) {
	    	// Runs the highest card Power first; isEnabled is checked again because an effect
	    	// applied earlier in this pass may have disabled a later one.
	    	foreach (DuelEffectActor tmp in CurrentEffect.Where(n => n is DuelEffectActor).OrderByDescending(n => n.duelCard.Power)) {
				if (tmp.isEnabled && tmp.isPreemptive == isForPremptive) {
					tmp.ApplyEffect();
	
					// Clears the flag before firing so a stale true cannot end this wait, then
					// yields one frame at a time until OnNotificationOneElement sets it.
					didRecentlyGetNotificationOver = false;
					DuelNotificationManager.Instance.Fire(true);
					while (!didRecentlyGetNotificationOver)
						yield return 1;
					didRecentlyGetNotificationOver = false;
				}
				
			}
		}
	}

	/// <summary>
	/// Every actor subscribed in Start receives this, so the flag is set on all of them, not only
	/// on the one waiting.
	/// </summary>
	protected void OnNotificationOneElement() {
		didRecentlyGetNotificationOver = true;
		DuelSequenceManager.Instance.RefreshStateEffect();
		DuelSequenceManager.Instance.uiManager.RefreshHUD();
	}
		
	/// <summary>
	/// Precondition: GiveCardDeferred must have been called first, since iterating a null
	/// cardToGiveSoon throws; cards go to actorForCardGiveAway.
	/// </summary>
	public void GiveCardNow() {
		GiveCardsByIdentification(cardToGiveSoon);
	}

	public virtual void GiveCardDeferred(List<int> cardListIdentification) {
		cardToGiveSoon = cardListIdentification;
	}

	/// <summary>
	/// -1 stands for no card, so passing only -1 defers an empty list.
	/// </summary>
	public void GiveCardDeferred(int id1) {
		List<int> tmp = new List<int>();
		if (id1 != -1) tmp.Add(id1);
		GiveCardDeferred(tmp);
	}

	public void GiveCardDeferred(int id1, int id2) {
		List<int> tmp = new List<int>();
		if (id1 != -1) tmp.Add(id1);
		if (id2 != -1) tmp.Add(id2);
		GiveCardDeferred(tmp);
	}

	public virtual void DebugText(string text) {
		if (isDebug)
			Debug.Log("Actor :: " + text);
	}
}
