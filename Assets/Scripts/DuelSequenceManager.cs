/*
 * Drives the duel turn by turn. PlayMaker FSM states call the public methods here, and each step
 * reports completion through SendEvent, which notifies DuelPhaseManager and raises the matching
 * named FSM event. Waiting for both players is done with per-reason counters that fire once they
 * reach two. The effect, damage and control passes run the master player's side first: the
 * non-master client swaps my/your, so both clients process the sides in the same order. Finished
 * animations and notifications feed back in as events, and the duel ends by handing the HP-based
 * result to SceneLoader.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using RalnoVo.Converter;
using RalnoVo;

public class DuelSequenceManager : MonoBehaviour {

	public bool isDebug = false;
	
	/// <summary>
	/// Lazily resolves the singleton. It returns the cached field if set. Otherwise it looks for a
	/// GameObject named "DuelSequenceManager" and reuses or adds the component there, and if no
	/// such object exists it creates one.
	/// </summary>
	public static DuelSequenceManager Instance {
		get {
			if ( instance == null ) {
				GameObject go = GameObject.Find( "DuelSequenceManager" );
				if ( go != null ) {
					DuelSequenceManager manager = go.GetComponent< DuelSequenceManager >();
					if ( manager != null ) {
						instance = manager;
					}
					else {
						instance = go.AddComponent< DuelSequenceManager >();
					}
				}
				else {
					instance = new GameObject( "DuelSequenceManager" ).AddComponent< DuelSequenceManager >();
				}
				
			}
			return instance;
		}
	}
	/// <summary>
	/// Cleared in OnDestroy so that a later lookup does not return the destroyed component.
	/// </summary>
	private static DuelSequenceManager instance;
	
	public DuelSceneNetworkManager networkManager;
	public DuelNotificationManager notificationManager;
	public DuelSceneCameraManager cameraManager;
	public DuelSceneUIManager uiManager;
	public DuelSceneAssemblerCardVisualization assemblerCardVisualization;
	public DuelAnimation animationManger;
	
	public WhiteCard whiteCard;
	public Fader fader;
	
	public int currentTurn = 0;
	public PlayMakerFSM stateFSM;
	
	public DuelAnimation duelAnimation;
	
	public DuelActorBattleZone myBattleZone;
	public DuelActorBattleZone yourBattleZone;
	public DuelActorHand myHand;
	public DuelActorHand yourHand;
	public DuelActorDeck myDeck;
	public DuelActorDeck yourDeck;
	public DuelActorDeckDead myDeadDeck;
	public DuelActorDeckDead yourDeadDeck;
	public DuelActorJudge judge;
	
	public DuelActorPlayer myPlayer;
	public DuelActorPlayer yourPlayer;
	
	/// <summary>
	/// Each counter counts per-player completion reports from WaitForUsersFinished and is reset to
	/// 0 as soon as it reaches 2.
	/// </summary>
	private int handInfoFinishedCount = 0;
	private int monsterSelectFinishedCount = 0;
	private int tacticsSelectFinishedCount = 0;
	private int retreatSelectFinishedCount = 0;
	/// <summary>
	/// True after one player has reported finishing. It becomes false again once both have
	/// finished, because the counter is reset at 2.
	/// </summary>
	public bool IsMonsterSelectionFinishedByUI {
		get {
			if ( monsterSelectFinishedCount >= 1 ) {
				return true;
			}
			return false;
		}
	}
	public bool IsTacticsSelectionFinishedByUI {
		get {
			if ( tacticsSelectFinishedCount >= 1 ) {
				return true;
			}
			return false;
		}
	}
	public bool IsRetreatSelectionFinishedByUI {
		get {
			if ( retreatSelectFinishedCount >= 1 ) {
				return true;
			}
			return false;
		}
	}
	/// <summary>
	/// Holds the judge's result from CheckWinningTacticsCard.
	/// </summary>
	private List< DuelCardTactics > lastWinningTacticsCards;
	
	public bool shouldCheckOtherUserDisconnection = false;
	
	// Use this for initialization
	private void Awake() {
		// These subscriptions are removed in OnDestroy with the same handlers.
		duelAnimation.AnimationFinishedEvent += AnimationFinished;
		notificationManager.NotificationCaptionShowFinished += OnNotificationFinished;
	}
	void Start () {
		// stateFSM must be set before SendEvent runs, so it falls back to the FSM on this object
		// before the phases start.
		if ( stateFSM == null ) {
			stateFSM = this.gameObject.GetComponent< PlayMakerFSM >();
		}
		InitOpponent();
		GetComponent< DuelPhaseManager >().ExecutePhases();
	}
		
	// Update is called once per frame
	void Update () {
	}
	
	private void OnDestroy() {
		duelAnimation.AnimationFinishedEvent -= AnimationFinished;
		notificationManager.NotificationCaptionShowFinished -= OnNotificationFinished;
		instance = null;
	}
	
	private void InitOpponent() {
	}
	
	public void SetCameraBirdView() {
		cameraManager.SetCameraViewMode( CameraViewMode.LargeScene );
	}
	public void SetCameraMyZone() {
		cameraManager.SetCameraViewMode( CameraViewMode.SeeMyHand );
	}
	public void SetCameraMyZoneForTactics() {
		// The camera does not move when neither hand holds a tactics card.
		if ( ( Instance.myHand.PossessingTacticsCards.Count == 0 ) && ( Instance.yourHand.PossessingTacticsCards.Count == 0 ) ) {
			return;
		}
		SetCameraMyZone();
	}
	public void SetCameraMonster() {
		cameraManager.SetCameraViewMode( CameraViewMode.MonsterAnimationMode );
	}
	public void SetCameraBattleField() {
		cameraManager.SetCameraViewMode( CameraViewMode.SeeBattleField );
	}

	public void ShowWhiteCard() {
		whiteCard.StartFadeOut();
	}
	public void ShowWhiteCardAfter( float after ) {
		whiteCard.StartFadeOutAfter( after );
	}

	public void StartFadeIn() {
		fader.StartFadeIn();
	}
	public void StartFadeOut() {
		fader.StartFadeOut();
	}
	public void StartFadeOutImmediately() {
		fader.FadeOutImmediately();
	}
	
	/// <summary>
	/// Stores the flag. When the check is switched on, it acts at once if the network manager has
	/// already recorded a disconnection, so a disconnection that happened while checking was off is
	/// still handled.
	/// </summary>
	public void EnemyDisconnectionCheck( bool shouldOn ) {
		shouldCheckOtherUserDisconnection = shouldOn;
		
		if ( shouldCheckOtherUserDisconnection ) {
			if ( networkManager.otherPlayerDisconnected ) {
				OnEnemyDisconnection();
			}
		}	
	}
	
	public void TurnEnemyDisconnectionCheckOn() {
		EnemyDisconnectionCheck( true );
	}
	public void TurnEnemyDisconnectionCheckOff() {
		EnemyDisconnectionCheck( false );
	}

	public void OnEnemyDisconnection() {
		SceneLoader.Instance.SetRecentWinLoseDrawDisconnectAndReportAndMoveToWinLoseScene( false, false, true );
	}
	
	/// <summary>
	/// Copies nickname and HP from the duel manager's user data. HP and MaxHP get the same value,
	/// so each player starts at full health. If a side's data is null, that player is left
	/// unchanged. The HUD is refreshed in either case.
	/// </summary>
	public void UpdateUserInformation() {
		if ( InterScene.Instance.duelManager.MyUserData != null ) {
			myPlayer.nickName = InterScene.Instance.duelManager.MyUserData.nickName;
			myPlayer.MaxHP = InterScene.Instance.duelManager.MyUserData.HP;
			myPlayer.HP = InterScene.Instance.duelManager.MyUserData.HP;
			
			uiManager.myName.Text = myPlayer.nickName;
		}
		if ( InterScene.Instance.duelManager.YourUserData != null ) {
			yourPlayer.nickName = InterScene.Instance.duelManager.YourUserData.nickName;
			yourPlayer.MaxHP = InterScene.Instance.duelManager.YourUserData.HP;
			yourPlayer.HP = InterScene.Instance.duelManager.YourUserData.HP;
			
			uiManager.yourName.Text = yourPlayer.nickName;
		}
		
		uiManager.RefreshHUD();
	}
	/// <summary>
	/// On the first turn (currentTurn 0 -&gt; 1), the Start caption is queued before the Turn
	/// caption with "1". Later turns queue only the Turn caption. Both are fired without waiting.
	/// </summary>
	public void IncreaseTurn() {
		currentTurn++;
		if ( currentTurn == 1 ) {
			notificationManager.AddCaptionComponents( null, null, InterScene.Instance.LocalizedText.SystemTextWithIndex( (int)DuelSystemTextType.Start ) );
		}
		notificationManager.AddCaptionComponents( null, null, InterScene.Instance.LocalizedText.SystemTextWithIndex( (int)DuelSystemTextType.Turn ), new string[]{ currentTurn.ToString() } );
		notificationManager.Fire( waitAfterShowing: false );
		RefreshStateEffect();
	}
	
	/// <summary>
	/// Builds visualizations for both decks. Each card is logically placed in its owner's deck
	/// while its visual starts at CardsHome.
	/// </summary>
	public void AddCardVisualization() {
		DebugText( "Add Card Visualization" );
		assemblerCardVisualization.AddCardVisualizationForGameList( myDeck.CardList );
		foreach ( var card in myDeck.cardList ) {
			card.cardPosition = CardPosition.MyDeck;
			card.cardVisualization.cardVisualizationPosition = CardPosition.CardsHome;
		}
		
		assemblerCardVisualization.AddCardVisualizationForGameList( yourDeck.CardList );
		foreach ( var card in yourDeck.cardList ) {
			card.cardPosition = CardPosition.YourDeck;
			card.cardVisualization.cardVisualizationPosition = CardPosition.CardsHome;
		}
	}
	public void InitializeDecks() {
		OnInitializeDeckInformationReceived();
	}
	/// <summary>
	/// After both decks are filled from the duel manager's lists, UserInputFinished advances the
	/// FSM.
	/// </summary>
	public void OnInitializeDeckInformationReceived() {
		myDeck.InitDeckWithListOfCards( InterScene.Instance.duelManager.MyDeckCardList );
		yourDeck.InitDeckWithListOfCards( InterScene.Instance.duelManager.YourDeckCardList );

		SendEvent( FSMEventType.UserInputFinished );
	}
	
	public void InitCardsInDeck() {
		DuelAnimation.Instance.InitCardList( myDeck.CardList, yourDeck.CardList );
	}
	
	public void WaitForHandInfo() {
		yourPlayer.RequestHandInfo();
		myPlayer.RequestHandInfo();
	}
	
	public void WaitForUsersMonster() {
		yourPlayer.RequestChooseMonsterCard();
		myPlayer.RequestChooseMonsterCard();
	}
	
	public void WaitForUsersTactics() {
		yourPlayer.RequestChooseTacticsCard();
		myPlayer.RequestChooseTacticsCard();
	}
	
	public void WaitForUsersRetreat() {
		DebugText( "Wait for Users to Choose Retreating Card" );
		yourPlayer.RequestChooseRetreatCard();
		myPlayer.RequestChooseRetreatCard();
	}
	
	/// <summary>
	/// Each call means one player has finished for the given reason. On the second call the counter
	/// resets to 0, UserInputFinished is sent and, except for DeckInfo, the tip is cancelled. After
	/// only one call, the waiting tip is shown only when the UI is not accepting a card selection
	/// (mode None).
	/// </summary>
	public void WaitForUsersFinished( WaitUserReason reason ) {
		switch ( reason ) {
			case WaitUserReason.DeckInfo:
				handInfoFinishedCount++;
				if ( handInfoFinishedCount == 2 ) {
					handInfoFinishedCount = 0;
					SendEvent( FSMEventType.UserInputFinished );
				}
				break;
			case WaitUserReason.MonsterSelect:
				monsterSelectFinishedCount++;
				if ( monsterSelectFinishedCount == 2 ) {
					monsterSelectFinishedCount = 0;
					SendEvent( FSMEventType.UserInputFinished );
					uiManager.CancelShowingTip();
				}
				else {
					if ( uiManager.cardSelectionMode == CardSelectionAcceptMode.None ) {
						uiManager.ShowTipForWaiting();
					}
				}
				break;
			case WaitUserReason.TacticsSelect:
				tacticsSelectFinishedCount++;
				if ( tacticsSelectFinishedCount == 2 ) {
					tacticsSelectFinishedCount = 0;
					SendEvent( FSMEventType.UserInputFinished );
					uiManager.CancelShowingTip();
				}
				else {
					if ( uiManager.cardSelectionMode == CardSelectionAcceptMode.None ) {
						uiManager.ShowTipForWaiting();
					}
				}
				break;
			case WaitUserReason.RetreatSelect:
				retreatSelectFinishedCount++;
				if ( retreatSelectFinishedCount == 2 ) {
					retreatSelectFinishedCount = 0;
					SendEvent( FSMEventType.UserInputFinished );
					uiManager.CancelShowingTip();
				}
				else {
					if ( uiManager.cardSelectionMode == CardSelectionAcceptMode.None ) {
						uiManager.ShowTipForWaiting();
					}
				}
				break;
		}
	}
	
	public void CheckHandMonsterCardCount() {
		// Only the local hand is checked here. With fewer than two monster cards, NotEnough is
		// sent; otherwise Enough is sent.
		if ( !myHand.AreThereAtLeastTwoMonsterCards() ) {
			DebugText( "My hand doesn't have enough cards" );
			SendEvent( FSMEventType.NotEnoughCard );
		}
		else {
			DebugText( "Each hand has enough cards" );
			SendEvent( FSMEventType.EnoughCard );
		}
	}
	
	public void MonsterCardFromHand() {
		myHand.MoveMonsterCardToBattleZone();
		yourHand.MoveMonsterCardToBattleZone();
		DebugText( "Move Monster Cards From Hand" );
	}
	
	public void TacticsCardFromHand() {
		myHand.MoveTacticsCardToBattleZone();
		yourHand.MoveTacticsCardToBattleZone();
		DebugText( "Move Tactics Cards From Hand" );
	}
	
	public void MonsterFromBattleZone() {
		myBattleZone.RetreatMonsterCard();
		yourBattleZone.RetreatMonsterCard();
		DebugText( "Monster From Battle Zone" );
	}
	
	public void ThrowCardsOnBattleZone() {
		myBattleZone.ThrowAllCards();
		yourBattleZone.ThrowAllCards();
		DebugText( "Throw Cards on Battle Zone" );
	}
	
	public void CheckWinningTacticsCard() {
		// The master client passes its own zone first, and the other client swaps the arguments.
		// This way the judge sees the same order on both. Every winning card gets its win effect
		// attached and is marked DidWin.
		if ( InterScene.Instance.duelManager.IsMasterPlayer ) {
			lastWinningTacticsCards = judge.WinnerTacticsCards( myBattleZone, yourBattleZone );
		}
		else {
			lastWinningTacticsCards = judge.WinnerTacticsCards( yourBattleZone, myBattleZone );
		}
		
		var names = new List< string >();
		var joinedTacticsNames = string.Empty;
		
		foreach ( var card in lastWinningTacticsCards ) {
			card.AttachCardEffectWhenWin();
			card.DidWin = true;
			names.Add( card.CardName );
		}
		
		foreach ( var f in names.Select( ( n, i ) => new { Value = n, Index = i } ) ) {
			if ( f.Index == 0 ) {
				joinedTacticsNames = f.Value;
			}
			else {
				joinedTacticsNames += ", " + f.Value;
			}
		}
		
	}
	
	/// <summary>
	/// Uses the first monster in each zone. Firing with waitAfterShowing true lets the
	/// NotificationOver event drive the next state.
	/// </summary>
	public void ApplyMonsterWheneverEffects() {
		var myCard = myBattleZone.PossessingMonsterCards.FirstOrDefault();
		var yourCard = yourBattleZone.PossessingMonsterCards.FirstOrDefault();
		
		myCard.AttachCardEffectWhenever();
		yourCard.AttachCardEffectWhenever();
		
		notificationManager.Fire( waitAfterShowing: true );
	}
	
	public void CheckWinningMonsterCard() {
		var card = judge.WinnerMonsterCard( myBattleZone, yourBattleZone );
		var myCard = myBattleZone.PossessingMonsterCards.FirstOrDefault();
		var yourCard = yourBattleZone.PossessingMonsterCards.FirstOrDefault();
		
		
		// The type flags are set before the outcome is decided. If a winner exists, its win effect
		// is attached first. The method then returns before the loser effect and the player flags
		// if either zone has no monster. With no winner, both cards are marked DidDraw and all
		// four player flags are cleared.
		CheckWinnerByOnlyType();
		
		if ( card != null ) {
			card.AttachCardEffectWhenWin();
			card.DidWin = true;
			
			if ( myCard == null ) { return; }
			if ( yourCard == null ) { return; }
			
			if ( card == myCard ) {
				yourCard.AttachCardEffectWhenLose();
				
				myPlayer.didWin = true;
				myPlayer.didLose = false;
				yourPlayer.didWin = false;
				yourPlayer.didLose = true;
			}
			if ( card == yourCard ) {
				myCard.AttachCardEffectWhenLose();
				
				myPlayer.didWin = false;
				myPlayer.didLose = true;
				yourPlayer.didWin = true;
				yourPlayer.didLose = false;
			}
		}
		else {
			DebugText( "No Winner" );
			myCard.DidDraw = true;
			yourCard.DidDraw = true;
			
			myPlayer.didWin = false;
			myPlayer.didLose = false;
			yourPlayer.didWin = false;
			yourPlayer.didLose = false;
		}
		
		notificationManager.Fire( waitAfterShowing: true );
	}

	/// <summary>
	/// Fire beats Woods, Water beats Fire and Woods beats Water. The reversed pairs set the loss
	/// flags instead. The same type, or any other pairing, leaves all four flags false because they
	/// are reset first.
	/// </summary>
	public void CheckWinnerByOnlyType() {
		var myCard = myBattleZone.PossessingMonsterCards.FirstOrDefault();
		var yourCard = yourBattleZone.PossessingMonsterCards.FirstOrDefault();
		
		myPlayer.shouldHaveWonByType = false;
		yourPlayer.shouldHaveLoseByType = false;
		myPlayer.shouldHaveLoseByType = false;
		yourPlayer.shouldHaveWonByType = false;
		
		if ( 
			( myCard.MonsterType == MonsterCardType.Fire && yourCard.MonsterType == MonsterCardType.Woods ) ||
			( myCard.MonsterType == MonsterCardType.Water && yourCard.MonsterType == MonsterCardType.Fire ) ||
			( myCard.MonsterType == MonsterCardType.Woods && yourCard.MonsterType == MonsterCardType.Water )
		) {
			myPlayer.shouldHaveWonByType = true;
			yourPlayer.shouldHaveLoseByType = true;
		}
		else if ( 
			( myCard.MonsterType == MonsterCardType.Fire && yourCard.MonsterType == MonsterCardType.Water ) ||
			( myCard.MonsterType == MonsterCardType.Water && yourCard.MonsterType == MonsterCardType.Woods ) ||
			( myCard.MonsterType == MonsterCardType.Woods && yourCard.MonsterType == MonsterCardType.Fire )
		) {
			myPlayer.shouldHaveLoseByType = true;
			yourPlayer.shouldHaveWonByType = true;
		}
	}

	public void CalculateDamage() {
		// Each zone computes its damage, in master-first order.
		if ( InterScene.Instance.duelManager.IsMasterPlayer ) {
			myBattleZone.CalculateMonsterDamage();
			yourBattleZone.CalculateMonsterDamage();
		}
		else {
			yourBattleZone.CalculateMonsterDamage();
			myBattleZone.CalculateMonsterDamage();
		}
	}
	
	/// <summary>
	/// Each zone's damage is taken from the opposing player, then clamped to 0..MaxHP. For example,
	/// HP 5 minus damage 8 gives -3, which is clamped to 0; a negative damage raises HP but never
	/// above MaxHP.
	/// </summary>
	public void ApplyDamage() {
		yourPlayer.HP -= myBattleZone.damage;
		yourPlayer.HP = Mathf.Clamp( yourPlayer.HP, 0, yourPlayer.MaxHP );
		
		myPlayer.HP -= yourBattleZone.damage;
		myPlayer.HP = Mathf.Clamp( myPlayer.HP, 0, myPlayer.MaxHP );
		
		uiManager.RefreshHUD();
	}
	
	public void CheckGameFinish() { 
		// The duel ends when either side has at most one monster card across deck and hand, or
		// when any player's HP is 0 or less.
		if ( !DoesEveryHandHaveEnoughCards() || IsThereAnyPlayerDead() ) {
			SendEvent( FSMEventType.GameFinished );
		}
		else {
			SendEvent( FSMEventType.GameNotFinished );
		}
	}
	
	public void FinishGame() {
		DebugText( "Finish the Game" );
		
		// The outcome depends only on HP. Equal HP counts as a draw, even when both players are at
		// 0. StopAllCoroutines halts any coroutines still running on this component.
		if ( DidDraw() ) {
			SceneLoader.Instance.SetRecentWinLoseDrawDisconnectAndReportAndMoveToWinLoseScene( false, true, false );
		}
		else if ( DidWin() ) {
			SceneLoader.Instance.SetRecentWinLoseDrawDisconnectAndReportAndMoveToWinLoseScene( false, false, true );
		}
		else {
			SceneLoader.Instance.SetRecentWinLoseDrawDisconnectAndReportAndMoveToWinLoseScene( false, false, false );
		}
		
		StopAllCoroutines();
	}
	
	public void AnimationReshuffle() {
		DebugText( "Re-Shuffle Cards" );
		duelAnimation.ApplyCardVisualizationMoveAnimation( true );
	}

	public void AnimationFromDeckToHand() {
		DebugText( "Animation From Deck To Hand" );
		duelAnimation.ApplyCardVisualizationMoveAnimation( true );
		
		// After the deal animation, the deck count labels are updated from the remaining card
		// lists.
		uiManager.myDeckCount.text = myDeck.cardList.Count.ToString();
		uiManager.myDeckCount.Commit();
		uiManager.yourDeckCount.text = yourDeck.cardList.Count.ToString();
		uiManager.yourDeckCount.Commit();
	}
	
	public void AnimationMonsterFromHand() {
		DebugText( "Animation Monster From Hand" );
		duelAnimation.ApplyCardVisualizationMoveAnimation( true );
		uiManager.indicatorManager.HideIndicators();
		uiManager.indicatorManager.ApplyPositionForIndicators();
	}
	
	public void AnimationTacticsFromHand() {
		DebugText( "Animation Tactics From Hand" );
		duelAnimation.ApplyCardVisualizationMoveAnimation( true );
		uiManager.indicatorManager.HideIndicators();
		uiManager.indicatorManager.ApplyPositionForIndicators();
	}
	
	public void AnimationCardFromBattleZone() {
		DebugText( "Animation From Battle Zone" );
		duelAnimation.ApplyCardVisualizationMoveAnimation( true );
		duelAnimation.ShowRemainMonsterFlare();
	}
	
	public void MoveCardsToBattleAnimation() {
		animationManger.MoveMonsterAndTacticsCardsToMonsterPosition();
		uiManager.indicatorManager.HideIndicators();
		uiManager.indicatorManager.ApplyPositionForIndicators();
	}
	public void LoadMonster() {
		animationManger.PrepareToShowBattleAnimation();
	}
	public void UnloadMonster() {
		animationManger.UnloadMonsterAnimation();
	}
	public void AnimationBattleAnimation() {
		DebugText( "Animation Battle Animation" );
		animationManger.ShowBattleAnimation();
	}
	
	public void AnimationDeadDeck() {
		DebugText( "Animation DeadDeck Animation" );
		duelAnimation.ApplyCardVisualizationMoveAnimation( false );
	}
	
	public void SetUIForMonsterCardSelection() {
		uiManager.SetUIForMonsterCardSelection();
	}
	public void SetUIForTacticsCardSelection() {
		uiManager.SetUIForTacticsCardSelection();
	}
	public void SetUIForRetreatCardSelection() {
		uiManager.SetUIForRetreatCardSelection();
	}
	public void SetUIForAfterRetreat() {
		uiManager.SetUIForAfterRetreat();
	}
	public void SetUIForBattleAnimation() {
		uiManager.SetUIForBattleAnimation();
	}
	public void RefreshStateEffect() {
		uiManager.myStatusIconManager.RefreshAppliedStatusEffect();
		uiManager.yourStatusIconManager.RefreshAppliedStatusEffect();
	}

	
	public void ApplyControlEffect() {
		if ( InterScene.Instance.duelManager.IsMasterPlayer ) {
			myPlayer.ApplyControlEffect();
			yourPlayer.ApplyControlEffect();
		}
		else {
			yourPlayer.ApplyControlEffect();
			myPlayer.ApplyControlEffect();
		}
		DebugText( "Control Card Effect" );
	}
	public void ApplyJudgeEffect() {
		judge.ApplyJudgeEffect();
		DebugText( "Judge Card Effect" );
	}
	
	public void ApplyCardEffectOnlyForDispelMagic() {
		StartCoroutine( ApplyCardEffectOnlyForDispelMagicCoroutine() );
	}
	/// <summary>
	/// A separate pass that applies only DispelMagic effects. Each yield waits for a zone's
	/// coroutine to finish before starting the next. ApplyingEffectFinished is sent only after both
	/// zones are done.
	/// </summary>
	private IEnumerator ApplyCardEffectOnlyForDispelMagicCoroutine() {
		if ( InterScene.Instance.duelManager.IsMasterPlayer ) {
			yield return StartCoroutine( myBattleZone.ApplyCardEffect( true, DuelEffectCardType.DispelMagic, false ) );
			yield return StartCoroutine( yourBattleZone.ApplyCardEffect( true, DuelEffectCardType.DispelMagic, false ) );
		}
		else {
			yield return StartCoroutine( yourBattleZone.ApplyCardEffect( true, DuelEffectCardType.DispelMagic, false ) );
			yield return StartCoroutine( myBattleZone.ApplyCardEffect( true, DuelEffectCardType.DispelMagic, false ) );
		}
		
		SendEvent( FSMEventType.ApplyingEffectFinished );
	}
	
	public void ApplyCardEffect() {
		StartCoroutine( ApplyCardEffectCoroutine() );
	}
	/// <summary>
	/// There are two passes, first with true and then with false. In each pass both zones run in
	/// master-first order, and the event follows only after all four coroutines complete.
	/// </summary>
	private IEnumerator ApplyCardEffectCoroutine() {
		if ( InterScene.Instance.duelManager.IsMasterPlayer ) {
			yield return StartCoroutine( myBattleZone.ApplyCardEffect( true ) );
			yield return StartCoroutine( yourBattleZone.ApplyCardEffect( true ) );
			yield return StartCoroutine( myBattleZone.ApplyCardEffect( false ) );
			yield return StartCoroutine( yourBattleZone.ApplyCardEffect( false ) );
		}
		else {
			yield return StartCoroutine( yourBattleZone.ApplyCardEffect( true ) );
			yield return StartCoroutine( myBattleZone.ApplyCardEffect( true ) );
			yield return StartCoroutine( yourBattleZone.ApplyCardEffect( false ) );
			yield return StartCoroutine( myBattleZone.ApplyCardEffect( false ) );
		}
		
		SendEvent( FSMEventType.ApplyingEffectFinished );
	}

	public void ApplyDamageEffect() {
		StartCoroutine( ApplyDamageEffectCoroutine() );
	}
	private IEnumerator ApplyDamageEffectCoroutine() {
		if ( InterScene.Instance.duelManager.IsMasterPlayer ) {
			yield return StartCoroutine( myBattleZone.ApplyDamageEffect( true ) );
			yield return StartCoroutine( yourBattleZone.ApplyDamageEffect( true ) );
			yield return StartCoroutine( myBattleZone.ApplyDamageEffect( false ) );
			yield return StartCoroutine( yourBattleZone.ApplyDamageEffect( false ) );
		}
		else {
			yield return StartCoroutine( yourBattleZone.ApplyDamageEffect( true ) );
			yield return StartCoroutine( myBattleZone.ApplyDamageEffect( true ) );
			yield return StartCoroutine( yourBattleZone.ApplyDamageEffect( false ) );
			yield return StartCoroutine( myBattleZone.ApplyDamageEffect( false ) );
		}
		
		SendEvent( FSMEventType.ApplyingEffectFinished );
	}
	
	public void ApplyActorEffect() {
		StartCoroutine( ApplyActorEffectCoroutine() );
	}
	/// <summary>
	/// The same two-pass, master-first pattern runs across battle zones, decks, hands and players
	/// in that order. The FSM event is sent only after all sixteen coroutines have finished.
	/// </summary>
	private IEnumerator ApplyActorEffectCoroutine() {
		if ( InterScene.Instance.duelManager.IsMasterPlayer ) {
			yield return StartCoroutine( myBattleZone.ApplyActorEffect( true ) );
			yield return StartCoroutine( yourBattleZone.ApplyActorEffect( true ) );
			yield return StartCoroutine( myBattleZone.ApplyActorEffect( false ) );
			yield return StartCoroutine( yourBattleZone.ApplyActorEffect( false ) );
			
			yield return StartCoroutine( myDeck.ApplyActorEffect( true ) );
			yield return StartCoroutine( yourDeck.ApplyActorEffect( true ) );
			yield return StartCoroutine( myDeck.ApplyActorEffect( false ) );
			yield return StartCoroutine( yourDeck.ApplyActorEffect( false ) );
			
			yield return StartCoroutine( myHand.ApplyActorEffect( true ) );
			yield return StartCoroutine( yourHand.ApplyActorEffect( true ) );
			yield return StartCoroutine( myHand.ApplyActorEffect( false ) );
			yield return StartCoroutine( yourHand.ApplyActorEffect( false ) );
			
			yield return StartCoroutine( myPlayer.ApplyActorEffect( true ) );
			yield return StartCoroutine( yourPlayer.ApplyActorEffect( true ) );
			yield return StartCoroutine( myPlayer.ApplyActorEffect( false ) );
			yield return StartCoroutine( yourPlayer.ApplyActorEffect( false ) );
		}
		else {
			yield return StartCoroutine( yourBattleZone.ApplyActorEffect( true ) );
			yield return StartCoroutine( myBattleZone.ApplyActorEffect( true ) );
			yield return StartCoroutine( yourBattleZone.ApplyActorEffect( false ) );
			yield return StartCoroutine( myBattleZone.ApplyActorEffect( false ) );
			
			yield return StartCoroutine( yourDeck.ApplyActorEffect( true ) );
			yield return StartCoroutine( myDeck.ApplyActorEffect( true ) );
			yield return StartCoroutine( yourDeck.ApplyActorEffect( false ) );
			yield return StartCoroutine( myDeck.ApplyActorEffect( false ) );
			
			yield return StartCoroutine( yourHand.ApplyActorEffect( true ) );
			yield return StartCoroutine( myHand.ApplyActorEffect( true ) );
			yield return StartCoroutine( yourHand.ApplyActorEffect( false ) );
			yield return StartCoroutine( myHand.ApplyActorEffect( false ) );
			
			yield return StartCoroutine( yourPlayer.ApplyActorEffect( true ) );
			yield return StartCoroutine( myPlayer.ApplyActorEffect( true ) );
			yield return StartCoroutine( yourPlayer.ApplyActorEffect( false ) );
			yield return StartCoroutine( myPlayer.ApplyActorEffect( false ) );
		}
		
		SendEvent( FSMEventType.ApplyingEffectFinished );
	}
	
	public void OnNotificationFinished() {
		SendEvent( FSMEventType.NotificationOver );
	}
	
	/// <summary>
	/// DuelPhaseManager receives every event. Only the values in the switch are also passed to the
	/// PlayMaker FSM as the named event; any other value reaches the phase manager only.
	/// </summary>
	public void SendEvent( FSMEventType eventType ) {
		GetComponent< DuelPhaseManager >().FireEvent( eventType );
		switch ( eventType ) {
			case FSMEventType.AnimationFinished:
				stateFSM.Fsm.Event( "Animation Finished" );
				break;
			case FSMEventType.GameFinished:
				stateFSM.Fsm.Event( "Game Finished" );
				break;
			case FSMEventType.GameNotFinished:
				stateFSM.Fsm.Event( "Game Not Finished" );
				break;
			case FSMEventType.UserInputFinished:
				stateFSM.Fsm.Event( "User Input Finished" );
				break;
			case FSMEventType.EnoughCard:
				stateFSM.Fsm.Event( "Enough" );
				break;
			case FSMEventType.NotEnoughCard:
				stateFSM.Fsm.Event( "Not Enough" );
				break;
			case FSMEventType.NotificationOver:
				stateFSM.Fsm.Event( "Notification Over" );
				break;
			case FSMEventType.ApplyingEffectFinished:
				stateFSM.Fsm.Event( "ApplyingEffectFinished" );
				break;
		}
	}
	
	/// <summary>
	/// Delays the event by the given seconds. For example, 1.5 raises AnimationFinished 1.5 s later
	/// through the parameterless overload.
	/// </summary>
	public void AnimationFinished( float time ) {
		StartCoroutine( AnimationFinishedCoroutine( time ) );
	}
	private IEnumerator AnimationFinishedCoroutine ( float time ) {
		yield return new WaitForSeconds( time );
		AnimationFinished();
	}
	public void AnimationFinished() {
		SendEvent( FSMEventType.AnimationFinished );
	}
	
	/// <summary>
	/// "&gt; 1" means at least two monster cards across deck and hand. For example, deck 1 plus
	/// hand 0 gives 1, so the result is false.
	/// </summary>
	public bool DoesEveryHandHaveEnoughCards() {
		if ( ( myDeck.NumberOfMonsterCards + myHand.NumberOfMonsterCards > 1 ) && 
			( yourDeck.NumberOfMonsterCards + yourHand.NumberOfMonsterCards > 1 ) ) {
			return true;
		}
		return false;
	}
	
	public bool DidDraw() {
		if ( myPlayer.HP == yourPlayer.HP ) {
			return true;
		}
		return false;
	}
	public bool DidWin() {
		if ( myPlayer.HP > yourPlayer.HP ) {
			return true;
		}
		return false;
	}
	public bool IsThereAnyPlayerDead() {
		if ( myPlayer.HP <= 0 ) {
			return true;
		}
		if ( yourPlayer.HP <= 0 ) {
			return true;
		}
		return false;
	}
	
	
	/// <summary>
	/// Logs with the "SQM :: " prefix, but only when isDebug is set.
	/// </summary>
	public void DebugText( string text ) {
		if ( isDebug ) {
			Debug.Log( "SQM :: " + text );
		}
	}

	/// <summary>
	/// The reason is only passed to DebugText, so nothing is logged unless isDebug is on.
	/// </summary>
	public void HandleDisconnect( string reason ) {
		DebugText( reason );
	}
}
