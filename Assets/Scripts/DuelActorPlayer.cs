/*
 * Represents one duel participant, local or remote, holding its HP, its opponent and its battle
 * zone, deck, dead deck and hand. Each Request method asks the UI manager for the local user or
 * the network manager for the remote one. Choices made in the UI are first rewritten by the
 * strongest applicable control effect, sent over the network, and then applied through the same
 * ByNetwork method used for remote input, so both sides apply identical ids. Every ByNetwork
 * method ends by telling the sequence manager which step this player finished via
 * WaitForUsersFinished.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class DuelActorPlayer : DuelActor {

	public bool isUserPlayer;

	public string nickName;

	public DuelSceneNetworkManager networkManager;
	public DuelSceneUIManager uiManager;

	#region HP

	public int hp;
	public int maxHP = 250;

	/// <summary>
	/// The setter clamps negative values to 0 but has no upper bound, so HP can exceed maxHP.
	/// </summary>
	public int HP {
		get {
			return hp;
		}
		
		set {
			DebugText (name + ": Previous HP: " + hp + "New HP: " + value);

			if (value <= 0) {
				value = 0;
			}

			hp = value;
		}
	}

	public int MaxHP {
		get {
			return maxHP;
		}

		set {
			maxHP = value;
		}
	}

	/// <summary>
	/// Fraction of life left, e.g. 125 of 250 gives 0.5; a maxHP of 0 returns 0 rather than
	/// dividing by zero.
	/// </summary>
	public float LifeLeftInPercent {
		get {
			if (maxHP == 0) {
				return 0f;
			} else {
				return (float)hp / (float)maxHP;
			}
		}
	}
	#endregion




	// this is place where to judge
	// which one goes first
	public DuelSequenceManager sequenceManager;

	// while using Control effect 
	// some character cannot
	// interact with cards.
	public bool shouldInteractWithUI;


	/// <summary>
	/// Set from outside; the Set methods move cards through this player's deck, hand and battle
	/// zone.
	/// </summary>
	public DuelActorPlayer opponent;
	public DuelActorBattleZone battleZoneOfThisActor;
	public DuelActorDeck deckOfThisActor;
	public DuelActorDeckDead deadDeckOfThisActor;
	public DuelActorHand handOfThisActor;

	public DuelMonsterAnimator monsterAnimator;

	public bool didLose;
	public bool didWin;

	public bool shouldHaveWonByType;
	public bool shouldHaveLoseByType;

	#region Request & Select
	/// <summary>
	/// The local player's deck decides which cards go to hand and the result is broadcast; for the
	/// remote player the hand arrives later from the network.
	/// </summary>
	public void RequestHandInfo () {
		if (isUserPlayer) {
			var info = deckOfThisActor.CardNeedsToMoveToHand();
			SetHandInfoByUser (info);
		} else {
			networkManager.RetrieveHandInfo ();
		}
	}

	// needs to be called when user should select 
	// the monster card to use
	public void RequestChooseMonsterCard () {
		if (isUserPlayer) {
			uiManager.RetrieveUserInputMonsterCard ();
		} else {
			networkManager.RetrieveUserInputMonsterCard ();
		}
	}

	// needs to be called when user should select 
	// the tactics card to use
	public void RequestChooseTacticsCard () {
		if (isUserPlayer) {
			uiManager.RetrieveUserInputTacticsCard ();
		} else {
			networkManager.RetrieveUserInputTacticsCard ();
		}
	}

	// needs to be called when user should select 
	// the card to retreat from battle
	public void RequestChooseRetreatCard () {
		if (isUserPlayer) {
			uiManager.RetrievUserInputRetreatingCard ();
		} else {
			networkManager.RetrievUserInputRetreatingCard ();
		}
	}
	#endregion

	#region Set
	/// <summary>
	/// Queues the ids and then hands them over at once before reporting the step.
	/// </summary>
	public void SetHandInfoByNetwork (List<int> handCardList) {
		deckOfThisActor.GiveCardDeferred (handCardList);
		deckOfThisActor.GiveCardNow ();

		CountUpHandInfo (handCardList);
	}

	public void SetHandInfoByUser (List<int> handCardList) {
		// Sends before applying locally, so the opponent receives the same list this side uses.
		networkManager.SendThisPlayerHandInfo (handCardList);

		SetHandInfoByNetwork (handCardList);
	}

	/// <summary>
	/// Reports the DeckInfo step as finished; the list argument is not read.
	/// </summary>
	void CountUpHandInfo (List<int> handCardList) {
		sequenceManager.WaitForUsersFinished (WaitUserReason.DeckInfo);
	}

	public void SetSelectionMonsterByNetwork (int id1, int id2) {
		// The two monster ids are only queued here, with no immediate hand-over as in
		// SetHandInfoByNetwork.
		handOfThisActor.GiveCardDeferred (id1, id2);

		CountUpSelectionMonster (id1, id2);
	}

	public void SetSelectionMonsterByUI (int id1, int id2) {
		// Ids are rewritten by a control effect before sending, so the opponent receives the
		// rewritten picks rather than the clicked ones.
		var idList = SelectionMonsterAfterControlEffect (id1, id2);

		networkManager.SendThisPlayerSelectionForMonster(idList[0], idList[1]);

		SetSelectionMonsterByNetwork (idList[0], idList[1]);
	}

	/// <summary>
	/// Control effects are tried from the highest card Power down and only the first one affecting
	/// HandMonster is applied; its result must hold at least two ids, and a notification fires when
	/// a rewrite happens.
	/// </summary>
	public List<int> SelectionMonsterAfterControlEffect (int id1, int id2) {
		if (CurrentEffect != null) {
			foreach(var effect in CurrentEffect.Where(n => n is DuelEffectControl).OrderByDescending(n => n.duelCard.Power).ToList()) {
				var controlEffect = effect as DuelEffectControl;

				if (controlEffect.WillThisEffectAffectControl(controlEffect.effectType, ControlConfuseEffectType.HandMonster)) {
					var list = new List<int>();
					list.Add(id1);
					list.Add(id2);

					var controlled = controlEffect.ApplyEffectControl(ControlConfuseEffectType.HandMonster, list);
					id1 = controlled[0];
					id2 = controlled[1];

					DuelNotificationManager.Instance.Fire(false);
					break;
				}
			}
		}

		return new List<int>(){id1, id2};
	}

	void CountUpSelectionMonster (int id1, int id2) {
		sequenceManager.WaitForUsersFinished (WaitUserReason.MonsterSelect);
	}

	/// <summary>
	/// Same pattern as monster selection, for the TacticsSelect step; either id may be -1.
	/// </summary>
	public void SetSelectionTacticsByNetwork (int id1, int id2) {
		handOfThisActor.GiveCardDeferred(id1, id2);

		CountUpSelectionTactics (id1, id2);
	}

	public void SetSelectionTacticsByUI (int id1, int id2) {
		var idList = SelectionTacticsAfterControlEffect (id1, id2);

		networkManager.SendThisPlayerSelectionForTactics (idList[0], idList[1]);
		SetSelectionTacticsByNetwork (idList[0], idList[1]);
	}

	public List<int> SelectionTacticsAfterControlEffect (int id1, int id2) {
		if (CurrentEffect != null) {
			foreach(var effect in CurrentEffect.Where(n => n is DuelEffectControl).OrderByDescending(n => n.duelCard.Power).ToList()) {
				var controlEffect = effect as DuelEffectControl;

				// -1 marks an empty tactics slot and is left out of the list given to the effect,
				// and missing results become -1 again, e.g. (5, -1) passes [5] and a result of [8]
				// yields (8, -1).
				if (controlEffect.WillThisEffectAffectControl(controlEffect.effectType, ControlConfuseEffectType.HandTactics)) {
					var list = new List<int>();
					if (id1 != -1) list.Add(id1);
					if (id2 != -1) list.Add(id2);

					var controlled = controlEffect.ApplyEffectControl(ControlConfuseEffectType.HandTactics, list);

					if (controlled.Count > 0) {
						id1 = controlled[0];
					} else {
						id1 = -1;
					}

					if (controlled.Count > 1) {
						id2 = controlled[1];
					} else {
						id2 = -1;
					}

					DuelNotificationManager.Instance.Fire(false);

					break;
				}
			}
		}

		return new List<int>(){id1, id2};
	}

	void CountUpSelectionTactics (int id1, int id2) {
		sequenceManager.WaitForUsersFinished (WaitUserReason.TacticsSelect);
	}

	/// <summary>
	/// Queues the chosen monster to leave the battle zone and reports RetreatSelect as finished.
	/// </summary>
	public void SetSelectionRetreatByNetwork (int identification) {
		battleZoneOfThisActor.GiveCardDeferred(identification);

		CountUpSelectionRetreat (identification);
	}

	public void SetSelectionRetreatByUI (int identification) {
		var id = RetreatAfterControlEffect (identification);

		networkManager.SendThisPlayerSelectionForRetreating(id);

		SetSelectionRetreatByNetwork(id);
	}

	/// <summary>
	/// Same first-match rule as the hand selections, applied to the single battle-zone monster
	/// chosen for retreat.
	/// </summary>
	public int RetreatAfterControlEffect (int identification) {
		if (CurrentEffect != null) {
			foreach(var effect in CurrentEffect.Where(n => n is DuelEffectControl).OrderByDescending(n => n.duelCard.Power).ToList()) {
					var controlEffect = effect as DuelEffectControl;

					if (controlEffect.WillThisEffectAffectControl(controlEffect.effectType, ControlConfuseEffectType.BattlezoneMonster)) {
						var list = new List<int>();
						list.Add(identification);

						var controlled = controlEffect.ApplyEffectControl(ControlConfuseEffectType.BattlezoneMonster, list);
						identification = controlled[0];

						DuelNotificationManager.Instance.Fire(false);
						break;
					}
				}
			}

		return identification;
	}
	
	void CountUpSelectionRetreat (int identification) {
		sequenceManager.WaitForUsersFinished (WaitUserReason.RetreatSelect);
	}

	#endregion

	/// <summary>
	/// Clicks are dropped while shouldInteractWithUI is false, as under a control effect.
	/// </summary>
	public void OnDuelCardClick (DuelCard card) {
		if (shouldInteractWithUI) {
			uiManager.OnCardSelection (card);
		}

	}

	public void ApplyControlEffect () {
	}
}
