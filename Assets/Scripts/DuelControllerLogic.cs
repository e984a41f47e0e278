/*
 * Holds the duel's game rules: it loads decks and player data, asks both players for input and
 * counts their answers, moves cards between zones, decides who wins each round and the game, and
 * applies damage. Its public methods run one step at a time and talk back to the phase system
 * through controllers.SendEvent, which sends UserInputFinished, EnoughCard or NotEnoughCard. Setup
 * methods keep their own one-shot flags, so SafetyCheckForRPCCallback can repeat them without
 * harm. Round results are written onto the player and card objects that the UI and effect code
 * read later.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class
DuelControllerLogic : DuelControllerBase
{
	public DuelSceneAssemblerCardVisualization assemblerCardVisualization;
	
	/// <summary>
	/// When false, a reported disconnection of the other player is ignored; EnemyDisconnectionCheck
	/// is the only code here that sets it.
	/// </summary>
	public bool shouldCheckOtherUserDisconnection;
	
	// Tactics
	List<DuelCardTactics>
		lastWinningTacticsCards;
	
	// One for me, the other for you
	private int handInfoFinishedCount = 0;
	/// <summary>
	/// Each counter counts the reports for one kind of input and goes back to 0 once both players
	/// have answered.
	/// </summary>
	private int monsterSelectFinishedCount = 0;
	private int tacticsSelectFinishedCount = 0;
	private int retreatSelectFinishedCount = 0;
	
	/// <summary>
	/// Because the counter resets on reaching 2, this is true only while exactly one of the two
	/// players has reported.
	/// </summary>
	public bool IsMonsterSelectionFinishedByUI {
		get {
			if (1 <= monsterSelectFinishedCount) {
				return true;
			}
			
			return false;
		}
	}

	public bool IsTacticsSelectionFinishedByUI {
		get {
			if (1 <= tacticsSelectFinishedCount) {
				return true;
			}
			
			return false;
		}
	}

	public bool IsRetreatSelectionFinishedByUI {
		get {
			if (1 <= retreatSelectFinishedCount) {
				return true;
			}
			
			return false;
		}
	}

	public void
	TurnEnemyDisconnectionCheckOn ()
	{
		EnemyDisconnectionCheck (true);
	}
	
	public void
	TurnEnemyDisconnectionCheckOff ()
	{
		EnemyDisconnectionCheck (false);
	}
	
	void
	EnemyDisconnectionCheck (bool shouldOn)
	{
		// The flag is set before the check, so a disconnection that came in while checking was off
		// is handled right away when checking is turned on.
		shouldCheckOtherUserDisconnection = shouldOn;
		
		if (controllers.networkManager.otherPlayerDisconnected) {
			OnEnemyDisconnection ();
		}
	}
	
	public void
	OnEnemyDisconnection ()
	{
		if (shouldCheckOtherUserDisconnection) {
			// Leaves the duel for the result scene; does nothing while
			// shouldCheckOtherUserDisconnection is false.
			SceneLoader.Instance.SetRecentWinLoseDrawDisconnectAndReportAndMoveToWinLoseScene (false, false, true);
		}
	}
	
	bool isUserInfoUpdated = false;

	public void
	UpdateUserInformation ()
	{
		// The flag is set before the work, so every call after the first returns at once.
		if (isUserInfoUpdated) {
			return;
		} else {
			isUserInfoUpdated = true;
		}
		        
		if (null != InterScene.Instance.duelManager.MyUserData) {
			controllers.myPlayer.nickName = InterScene.Instance.duelManager.MyUserData.nickName;
			// MaxHP and HP both start at the same value from the user data, so each player begins
			// at full health.
			controllers.myPlayer.MaxHP = InterScene.Instance.duelManager.MyUserData.HP;
			Debug.Log ("MyHP: " + InterScene.Instance.duelManager.MyUserData.HP);
			controllers.myPlayer.HP = InterScene.Instance.duelManager.MyUserData.HP;
			controllers.uiManager.myName.Text = controllers.myPlayer.nickName;
		}
		        
		// Either side is skipped if its user data is null, but the HUD is still refreshed below.
		if (null != InterScene.Instance.duelManager.YourUserData) {
			controllers.yourPlayer.nickName = InterScene.Instance.duelManager.YourUserData.nickName;
			controllers.yourPlayer.MaxHP = InterScene.Instance.duelManager.YourUserData.HP;
			Debug.Log ("YourHP: " + InterScene.Instance.duelManager.YourUserData.HP);
			controllers.yourPlayer.HP = InterScene.Instance.duelManager.YourUserData.HP;
			controllers.uiManager.yourName.Text = controllers.yourPlayer.nickName;
		}

		controllers.uiManager.RefreshHUD ();
	}

	public void
	IncreaseTurn ()
	{
		controllers.currentTurn++;

		// On turn 1 a start caption is queued before the turn caption, so the two show in that
		// order; later turns queue only the turn caption.
		if (1 == controllers.currentTurn) {
			controllers.notificationManager.AddCaptionComponents (null, null, InterScene.Instance.LocalizedText.SystemTextWithIndex ((int)DuelSystemTextType.Start));
		}
		// The turn number is given as a string argument to the localized turn text.
		controllers.notificationManager.AddCaptionComponents (null, null, InterScene.Instance.LocalizedText.SystemTextWithIndex ((int)DuelSystemTextType.Turn), new string[1]{controllers.currentTurn.ToString ()});
		controllers.notificationManager.Fire (false);
        
		controllers.uiController.RefreshStateEffect ();
	}
	
	bool isVisualizationInited = false;
	
	public void
	AddCardVisualization ()
	{
		if (isVisualizationInited) {
			return;
		} else {
			isVisualizationInited = true;
		}
		        
		controllers.DebugText ("Add Card Visualization");		

		// Visualizations are built for the whole deck list. Each card's logical position is then
		// set to its owner's deck, and its visual position to CardsHome.
		controllers.assemblerCardVisualization.AddCardVisualizationForGameList (controllers.myDeck.CardList);
		foreach (DuelCard c in controllers.myDeck.cardList) {
			c.cardPosition = CardPosition.MyDeck;
			c.cardVisualization.cardVisualizationPosition = CardPosition.CardsHome;
		}
		
		controllers.assemblerCardVisualization.AddCardVisualizationForGameList (controllers.yourDeck.CardList);
		foreach (DuelCard c in controllers.yourDeck.cardList) {
			c.cardPosition = CardPosition.YourDeck;
			c.cardVisualization.cardVisualizationPosition = CardPosition.CardsHome;
		}
	}
	
	bool isDeckInitialized = false;
	
	public void
	InitializeDecks ()
	{
		// isDeckInitialized guards filling the decks; isDeckInited below guards a different step,
		// handing the card lists to the animation manager.
		if (isDeckInitialized) {
			return;
		} else {
			isDeckInitialized = true;
		}
		
		controllers.myDeck.InitDeckWithListOfCards (InterScene.Instance.duelManager.MyDeckCardList);
		controllers.yourDeck.InitDeckWithListOfCards (InterScene.Instance.duelManager.YourDeckCardList);
	}
	
	bool isDeckInited = false;
	
	public void
	InitCardsInDeck ()
	{
		if (isDeckInited) {
			return;
		} else {
			isDeckInited = true;
		}
		
		DuelSceneAnimationManager.Instance.InitCardList (controllers.myDeck.CardList, controllers.yourDeck.CardList);
	}

	
	public void
	WaitForHandInfo ()
	{

		// Both players are asked, and each answer later comes back through WaitForUsersFinished,
		// which sends UserInputFinished only after two reports.
		controllers.yourPlayer.RequestHandInfo ();
		controllers.myPlayer.RequestHandInfo ();
	}

	public void
	WaitForUsersMonster ()
	{
		controllers.yourPlayer.RequestChooseMonsterCard ();
		controllers.myPlayer.RequestChooseMonsterCard ();
	}
	
	public void
	WaitForUsersTactics ()
	{
		controllers.yourPlayer.RequestChooseTacticsCard ();
		controllers.myPlayer.RequestChooseTacticsCard ();
	}
	
	public void
	WaitForUsersRetreat ()
	{
		controllers.DebugText ("Wait for Users to Choose Retreating Card");		
		controllers.yourPlayer.RequestChooseRetreatCard ();
		controllers.myPlayer.RequestChooseRetreatCard ();
	}
	
	// User Input 데이터가 들어오면 완료되었다고 알려줌.	
	public void
	WaitForUsersFinished (WaitUserReason reason)
	{
		// Each reason has its own counter. For example, the first MonsterSelect report sets the
		// count to 1 and, if the UI is in RetrieveHandInfo mode, shows the waiting tip. The second
		// sets it to 2, which resets it to 0, sends UserInputFinished and cancels the tip.
		// DeckInfo reports never touch the tip.
		switch (reason) {
		case WaitUserReason.DeckInfo:
		        handInfoFinishedCount += 1;
			
			if (2 == handInfoFinishedCount) {
				handInfoFinishedCount = 0;
				controllers.SendEvent (ControllerEventType.UserInputFinished);
			}			
			break;
		case WaitUserReason.MonsterSelect:
			monsterSelectFinishedCount += 1;
			
			if (2 == monsterSelectFinishedCount) {
				monsterSelectFinishedCount = 0;
				controllers.SendEvent (ControllerEventType.UserInputFinished);
				controllers.uiManager.CancelShowingTip ();
			} else if (CardSelectionAcceptMode.RetrieveHandInfo == controllers.uiManager.cardSelectionMode) {
				controllers.uiManager.ShowTipForWaiting ();
			}
			break;
		case WaitUserReason.TacticsSelect:
			tacticsSelectFinishedCount += 1;

			if (2 == tacticsSelectFinishedCount) {
				tacticsSelectFinishedCount = 0;
				controllers.SendEvent (ControllerEventType.UserInputFinished);
				controllers.uiManager.CancelShowingTip ();
			} else if (CardSelectionAcceptMode.RetrieveHandInfo == controllers.uiManager.cardSelectionMode) {
				controllers.uiManager.ShowTipForWaiting ();
			}
			break;
		case WaitUserReason.RetreatSelect:
			retreatSelectFinishedCount += 1;

			if (2 == retreatSelectFinishedCount) {
				retreatSelectFinishedCount = 0;
				controllers.SendEvent (ControllerEventType.UserInputFinished);
				controllers.uiManager.CancelShowingTip ();
			} else if (CardSelectionAcceptMode.RetrieveHandInfo == controllers.uiManager.cardSelectionMode) {
				controllers.uiManager.ShowTipForWaiting ();
			}
			break;
		}
	}

	public void
	CheckHandMonsterCardCount ()
	{
		// Only the local hand is looked at; having two or more monster cards sends EnoughCard,
		// otherwise NotEnoughCard.
		if (!controllers.myHand.AreThereAtLeastTwoMonsterCards ()) {
			controllers.DebugText ("My hand doesn't have enough cards");
			controllers.SendEvent (ControllerEventType.NotEnoughCard);
		} else {
			controllers.DebugText ("Each hand has enough cards");
			controllers.SendEvent (ControllerEventType.EnoughCard);
		}
	}

	public void
	MonsterCardFromHand ()
	{
		controllers.myHand.MoveMonsterCardToBattleZone ();
		controllers.yourHand.MoveMonsterCardToBattleZone ();
		               
		controllers.DebugText ("Move Monster Cards From Hand");
	}

	public void
	TacticsCardFromHand ()
	{
		controllers.myHand.MoveTacticsCardToBattleZone ();
		controllers.yourHand.MoveTacticsCardToBattleZone ();
		               
		controllers.DebugText ("Move Tactics Cards From Hand");
	}

	public void
	MonsterFromBattleZone ()
	{
		controllers.myBattleZone.RetreatMonsterCard ();
		controllers.yourBattleZone.RetreatMonsterCard ();
		               
		controllers.DebugText ("Monster From Battle Zone");
	}

	public void
	ThrowCardsOnBattleZone ()
	{
		controllers.myBattleZone.ThrowAllCards ();
		controllers.yourBattleZone.ThrowAllCards ();
		               
		controllers.DebugText ("Throw Cards on Battle Zone");
	}

	public void
	CheckWinningTacticsCard ()
	{
		// The judge always gets the master's battle zone first, so both clients compare the zones
		// in the same order.
		if (InterScene.Instance.duelManager.IsMasterPlayer) {
			lastWinningTacticsCards = controllers.judge.WinnerTacticsCards (controllers.myBattleZone, controllers.yourBattleZone);
		} else {
			lastWinningTacticsCards = controllers.judge.WinnerTacticsCards (controllers.yourBattleZone, controllers.myBattleZone);
		}

		var names = new List<string> ();
		string stringOfNames = string.Empty;
		// Each winning tactics card gets its win effect and DidWin set; with no winners the loop
		// does nothing.
		foreach (DuelCardTactics c in lastWinningTacticsCards) {
			c.AttachCardEffectWhenWin ();
			c.DidWin = true;
			names.Add (c.CardName);
		}
		// Names are joined with ", " in list order; for example, cards named A and B give "A, B".
		foreach (var p in names.Select((n, i) => new {Value = n, Index = i})) {
			if (0 == p.Index) {
				stringOfNames = p.Value;
			} else {
				stringOfNames += ", " + p.Value;
			}
		}
	}

	public void
	ApplyMonsterWheneverEffects ()
	{
		// Only the first monster card in each zone is used.
		var myMonster = controllers.myBattleZone.PossessingMonsterCards.FirstOrDefault ();
		var yourMonster = controllers.yourBattleZone.PossessingMonsterCards.FirstOrDefault ();
		
		myMonster.AttachCardEffectWhenever ();
		yourMonster.AttachCardEffectWhenever ();
		controllers.notificationManager.Fire (true);
	}

	public void
	CheckWinningMonsterCard ()
	{
		// Here the judge gets the local zone first on both clients, unlike the tactics check.
		var winningMonster = controllers.judge.WinnerMonsterCard (controllers.myBattleZone, controllers.yourBattleZone);
		var myMonster = controllers.myBattleZone.PossessingMonsterCards.FirstOrDefault ();
		var yourMonster = controllers.yourBattleZone.PossessingMonsterCards.FirstOrDefault ();
		
		// Type advantage is worked out before the result, whoever wins.
		CheckWinnerByOnlyType ();
		// A UnityEngine.Object converts to false when it is null or destroyed, so a null winner
		// leads to the draw branch.
		if (winningMonster) {
			winningMonster.AttachCardEffectWhenWin ();
			winningMonster.DidWin = true;

			// The winner has already had its win effect attached; if either zone has no monster,
			// the lose effect and the player flags are skipped.
			if (myMonster == null) {
				return;
			}
			if (yourMonster == null) {
				return;
			}
			if (winningMonster == myMonster) {
				yourMonster.AttachCardEffectWhenLose ();
				//UI
				controllers.myPlayer.didWin = true;
				controllers.myPlayer.didLose = false;
				controllers.yourPlayer.didWin = false;
				controllers.yourPlayer.didLose = true;
			}			
			if (winningMonster == yourMonster) {
				myMonster.AttachCardEffectWhenLose ();
				//UI
				controllers.myPlayer.didWin = false;
				controllers.myPlayer.didLose = true;
				controllers.yourPlayer.didWin = true;
				controllers.yourPlayer.didLose = false;
			}
		} else {
			controllers.DebugText ("No Winner");	
			myMonster.DidDraw = true;
			yourMonster.DidDraw = true;
			//UI
			controllers.myPlayer.didWin = false;
			controllers.myPlayer.didLose = false;
			controllers.yourPlayer.didWin = false;
			controllers.yourPlayer.didLose = false;
		}
		// Fires the caption queue for the effects attached above.
		controllers.notificationManager.Fire (true);
	}

	public void
	CheckWinnerByOnlyType ()
	{             
		var myMonster = controllers.myBattleZone.PossessingMonsterCards.FirstOrDefault ();
		var yourMonster = controllers.yourBattleZone.PossessingMonsterCards.FirstOrDefault ();
		
		// 타입에서 승리 체크
		controllers.myPlayer.shouldHaveWonByType = false;
		controllers.yourPlayer.shouldHaveLoseByType = false;
		controllers.myPlayer.shouldHaveLoseByType = false;
		controllers.yourPlayer.shouldHaveWonByType = false;
		// The cycle is Fire beats Woods, Water beats Fire and Woods beats Water. For example, my
		// Water against your Fire sets my shouldHaveWonByType and your shouldHaveLoseByType.
		if (MonsterCardType.Fire == myMonster.MonsterType && MonsterCardType.Woods == yourMonster.MonsterType || MonsterCardType.Water == myMonster.MonsterType && MonsterCardType.Fire == yourMonster.MonsterType || MonsterCardType.Woods == myMonster.MonsterType && MonsterCardType.Water == yourMonster.MonsterType) {
			controllers.myPlayer.shouldHaveWonByType = true;
			controllers.yourPlayer.shouldHaveLoseByType = true;
		} else if (MonsterCardType.Fire == myMonster.MonsterType && MonsterCardType.Water == yourMonster.MonsterType || MonsterCardType.Water == myMonster.MonsterType && MonsterCardType.Woods == yourMonster.MonsterType || MonsterCardType.Woods == myMonster.MonsterType && MonsterCardType.Fire == yourMonster.MonsterType) {
			controllers.myPlayer.shouldHaveLoseByType = true;
			controllers.yourPlayer.shouldHaveWonByType = true;
		}
	}

	public void
	CalculateDamage ()
	{
		// The master's zone is calculated first on both clients.
		if (InterScene.Instance.duelManager.IsMasterPlayer) {
			controllers.myBattleZone.CalculateMonsterDamage ();
			controllers.yourBattleZone.CalculateMonsterDamage ();
		} else {
			controllers.yourBattleZone.CalculateMonsterDamage ();
			controllers.myBattleZone.CalculateMonsterDamage ();
		}
	}
        
	public void
	ApplyDamage ()
	{
		// Each player loses the damage stored on the opposing battle zone, and HP is then clamped
		// to 0..MaxHP. For example, HP 5 minus damage 8 gives -3, which is clamped to 0; negative
		// damage can raise HP, but not above MaxHP.
		controllers.yourPlayer.HP -= controllers.myBattleZone.damage;
		controllers.yourPlayer.HP = Mathf.Clamp (controllers.yourPlayer.HP, 0, controllers.yourPlayer.MaxHP);
		
		controllers.myPlayer.HP -= controllers.yourBattleZone.damage;
		controllers.myPlayer.HP = Mathf.Clamp (controllers.myPlayer.HP, 0, controllers.myPlayer.MaxHP);
		
		controllers.uiManager.RefreshHUD ();
	}
	
	public bool
	CheckGameFinish ()
	{
		// The game ends when either side has fewer than two monster cards left in deck and hand
		// together (for example, deck 1 plus hand 0), or when either player's HP is 0 or less.
		if (!DoesEveryHandHaveEnoughCards () || IsThereAnyPlayerDead ()) {
			return true;
		} else {
			return false;
		}
	}

	public void
	FinishGame ()
	{			
		controllers.DebugText ("Finish the Game");
		
		// Draw is checked first, so equal HP counts as a draw even when both are at 0. Otherwise,
		// higher local HP is a win. Each outcome passes its own flag triple to the scene loader.
		if (DidDraw ()) {
			SceneLoader.Instance.SetRecentWinLoseDrawDisconnectAndReportAndMoveToWinLoseScene (false, true, false);
		} else if (DidWin ()) {
			SceneLoader.Instance.SetRecentWinLoseDrawDisconnectAndReportAndMoveToWinLoseScene (false, false, true);
		} else {
			SceneLoader.Instance.SetRecentWinLoseDrawDisconnectAndReportAndMoveToWinLoseScene (false, false, false);
		}

		// Stops only the coroutines started on this component.
		StopAllCoroutines ();
	}
        
	public bool
	DoesEveryHandHaveEnoughCards ()
	{               
		// Each side needs more than one monster card across deck and hand; these checks read the
		// scene singleton rather than the inherited controllers field.
		if ((1 < (DuelSceneControllers.Instance.myDeck.NumberOfMonsterCards + DuelSceneControllers.Instance.myHand.NumberOfMonsterCards)) && (1 < (DuelSceneControllers.Instance.yourDeck.NumberOfMonsterCards + DuelSceneControllers.Instance.yourHand.NumberOfMonsterCards))) {
			return true;
		} else {
			return false;
		}
	}

	public bool
	DidDraw ()
	{
		if (DuelSceneControllers.Instance.myPlayer.HP == DuelSceneControllers.Instance.yourPlayer.HP) {
			return true;
		} else {
			return false;
		}               
	}

	public bool
	DidWin ()
	{
		if (DuelSceneControllers.Instance.myPlayer.HP > DuelSceneControllers.Instance.yourPlayer.HP) {
			return true;
		} else {
			return false;
		}
	}

	public bool
	IsThereAnyPlayerDead ()
	{
		if (0 >= DuelSceneControllers.Instance.myPlayer.HP) {
			return true;
		}
		if (0 >= DuelSceneControllers.Instance.yourPlayer.HP) {
			return true;
		}
		return false;
	}

	public void
	HandleDisconnect (string reason)
	{

		// A disconnect here is only logged, and only when debug output is on.
		DuelSceneControllers.Instance.DebugText (reason);
	}
	
	public void
	SafetyCheckForRPCCallback ()
	{
		// Runs every setup step in order: decks are filled before their cards get visualizations
		// and are passed to the animation manager. Each step's own flag makes repeat calls do
		// nothing.
		InitializeDecks ();
		UpdateUserInformation ();
		AddCardVisualization ();
		InitCardsInDeck ();
	}
}
