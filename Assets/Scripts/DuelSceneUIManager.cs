/*
 * Runs the duel screen's HUD and the local player's card picks. A game flow opens a selection
 * round with one of the RetrieveUserInput methods, which resets that round's selection list, sets
 * cardSelectionMode, marks hand cards, posts a caption and starts the timer. Taps and the Use and
 * Not Use buttons then grow or shrink the list. The round ends through the phase button or through
 * the timer's OnTimeOver, and both paths reach a Send...WhenTimeout method that resets the mode to
 * None and passes card identifications to playerToRespond. RefreshHUD separately animates both
 * life gauges and life numbers.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Holoville.HOTween;


public class DuelSceneUIManager : MonoBehaviour {
	///////////////////////////
	// Tk2Ds
	//////////////////////////
	public tk2dButton camearaButton;
	public tk2dButton phaseButton;
	public tk2dTextMesh turnText;
	public DuelSceneIndicatorManager indicatorManager;
	public DuelSceneUIAnimation fireWaterWood;
    
    public bool isDebug;
	/// <summary>
	/// Called from Start, so both buttons begin disabled, with the phase button showing its
	/// black-mode disabled sprite.
	/// </summary>
	void SetButtons() {
		EnableCameraButton(false);
	    EnablePhaseButton(false, true);
	}
	
	public void EnableCameraButton(bool on) {
		if (on) {
			camearaButton.enabled = true;
		} else {
			camearaButton.enabled = false;
		}
	}
	
	/// <summary>
	/// Sets both the button's up-sprite name and the sprite's current id, so the two stay in step.
	/// When turning on, isBlackMode is ignored. When turning off, it chooses the Disable sprite
	/// over the Off sprite.
	/// </summary>
	public void EnablePhaseButton(bool on, bool isBlackMode) {
		if (on) {
		    phaseButton.ButtonUpSprite = "Button_Next_On";
			phaseButton.GetComponent<tk2dSprite>().spriteId = phaseButton.GetComponent<tk2dSprite>().GetSpriteIdByName("Button_Next_On");
			phaseButton.enabled = true;
		}
		else {
			if (isBlackMode) phaseButton.ButtonUpSprite = "Button_Next_Disable";
            else phaseButton.ButtonUpSprite = "Button_Next_Off";
            
            if (isBlackMode) phaseButton.GetComponent<tk2dSprite>().spriteId = phaseButton.GetComponent<tk2dSprite>().GetSpriteIdByName("Button_Next_Disable");
            else phaseButton.GetComponent<tk2dSprite>().spriteId = phaseButton.GetComponent<tk2dSprite>().GetSpriteIdByName("Button_Next_Off");
			phaseButton.enabled = false;
        }
	}
	
	public DuelActorPlayer playerToRespond;
	public DuelActorHand hand;
	public DuelActorBattleZone battleZone;
    /// <summary>
    /// For MonsterCard only monsters are marked available, for TacticsCard only non-monster cards
    /// are marked, and for any other type no card is marked. Every hand card that is not a
    /// DuelCardMonster is treated as a tactics card here.
    /// </summary>
    public void SetGrayFor(CardType cardType) {
		bool grayForMonster = false;
		bool grayForTactics = false;
        if( cardType == CardType.MonsterCard ) {
			grayForMonster = true;
			grayForTactics = false;
		} else if( cardType == CardType.TacticsCard ) {
			grayForMonster = false;
			grayForTactics = true;
		}
		foreach( DuelCard card in  playerToRespond.handOfThisActor.CardList ) {
			if (card is DuelCardMonster) {
				card.cardVisualization.isMarkedAsAvailForThisState = grayForMonster;
            } else {
				card.cardVisualization.isMarkedAsAvailForThisState = grayForTactics;
            }
        }
    }
	
	public DuelSceneCardTimer timer;
    /////////////////////////////
    // UI Mode
    /////////////////////////////
    public void SetUIForMonsterCardSelection() {
		ShowTipForChooseMonster();
		cameraManager.ShowCameraButton();
		EnableCameraButton(true);
		EnablePhaseButton(false, true);
		indicatorManager.ShowHandMonsterIndicator();
	}
	
	/// <summary>
	/// Tactics picks can be left empty, so the phase button is enabled from the start of this
	/// round.
	/// </summary>
	public void SetUIForTacticsCardSelection() {
		ShowTipForChooseTactics();
		EnablePhaseButton(true, false);
        indicatorManager.ShowHandTacticsIndicator();
    }
	
	/// <summary>
	/// The phase button stays disabled until OnRetreatCardSelection enables it after a battle-zone
	/// card is tapped.
	/// </summary>
	public void SetUIForRetreatCardSelection() {
		ShowTipForChooseRetreat();
        indicatorManager.ShowBlinkingBattlezoneIndicator();
		EnablePhaseButton(false, true);
        fireWaterWood.Hopping(2);
    }
	
	/// <summary>
	/// Hides the indicators and disables both buttons, with the phase button showing the Off sprite
	/// rather than the black-mode one.
	/// </summary>
	public void SetUIForAfterRetreat() {
		indicatorManager.HideIndicators();
		EnablePhaseButton(false, false);
        EnableCameraButton(false);
    }
	
	public void SetUIForBattleAnimation() {
		cameraManager.HideCameraButton();
    }
	
	

    /////////////////////////////
    // Guide Message
    /////////////////////////////
    public GaugeSprite myLife, yourLife;
    /// <summary>
    /// Seconds over which RefreshHUD moves both gauges and both life numbers.
    /// </summary>
    public float gaugeDecreaseTime;
    public bool easeout;

	public DuelSceneCameraManager cameraManager;
	

	public NumberBufferForTk2dTextMesh myLifeText;
	public NumberBufferForTk2dTextMesh yourLifeText;
    public tk2dTextMesh myDeckCount, yourDeckCount;
	public DuelSceneCardEffectImage messageImageLoader, effectImageLoader;
	public ResizingImageLoader iconImageLoader;
    
    public DuelSceneAppliedStatusEffectsManager myStatusIconManager;
    public DuelSceneAppliedStatusEffectsManager yourStatusIconManager;


	public void ShowTipForChooseMonster() {
		messageImageLoader.ShowEffect("GUI Dynamic_" + InterScene.Instance.settings.LanguageString + "/Monster_UI", false, new Vector2(0, 150), new Vector3(3, 3, 3), 0, 0.5f, 1.5f, 1.0f);
    }
	public void ShowTipForChooseTactics() {
		// The tip is skipped when neither player's hand holds a tactics card.
		if( DuelSequenceManager.Instance.myHand.PossessingTacticsCards.Count == 0 && DuelSequenceManager.Instance.yourHand.PossessingTacticsCards.Count == 0 ) {
            return;
        }
        messageImageLoader.ShowEffect("GUI Dynamic_" + InterScene.Instance.settings.LanguageString + "/Tactics_UI", false, new Vector2(0, 150), new Vector3(3, 3, 3), 0, 0.5f, 1.5f, 1.0f);
    }
	public void ShowTipForChooseRetreat() {
        messageImageLoader.ShowEffect("GUI Dynamic_" + InterScene.Instance.settings.LanguageString + "/Fight_UI", false, new Vector2(0, 150), new Vector3(3, 3, 3), 0, 0.5f, 1.5f, 1.0f);
    }
	public void ShowTipForTapToSelect() {
        messageImageLoader.ShowEffect("GUI Dynamic_" + InterScene.Instance.settings.LanguageString + "/Tap_To_Select", false, new Vector2(0, 150), new Vector3(3, 3, 3), 0, 0.1f, 0.5f, 0.1f);
    }
	public void ShowTipForTapToDeselect() {
        messageImageLoader.ShowEffect("GUI Dynamic_" + InterScene.Instance.settings.LanguageString + "/Tap_To_Deselect", false, new Vector2(0, 150), new Vector3(3, 3, 3), 0, 0.1f, 0.5f, 0.1f);
    }
    public void ShowTipForWaiting() {
        messageImageLoader.ShowEffect("GUI Dynamic_" + InterScene.Instance.settings.LanguageString + "/Other_Selection", true, new Vector2(0, 150), new Vector3(60, 60, 60), 3.0f, 1f, 1f, 1f);
    }
    public void CancelShowingTip() {
        messageImageLoader.StopShowingEffect();
    }
    /// <summary>
    /// Unlike the other tips, this path has no language folder. A type outside the three cases
    /// leaves fileName empty, so the path ends in just Right or Left.
    /// </summary>
    public void ShowAttackDirection(bool isRight, MonsterCardType monsterType) {
        string fileName = string.Empty;
        switch( monsterType ) {
            case MonsterCardType.Fire:
                fileName = "FireAttack";
                break;
            case MonsterCardType.Woods:
                fileName = "WoodAttack";
                break;
            case MonsterCardType.Water:
                fileName = "WaterAttack";
                break;
        }
        if( isRight ) fileName = fileName + "Right"; else fileName = fileName + "Left";
        messageImageLoader.ShowEffect("GUI Dynamic/" + fileName, false, new Vector2(0, 0), new Vector3(1, 1, 1), 0, 0.5f, 0.5f, 1.0f);
    }
    public void ShowWinLoseDraw( WinLoseDraw winLoseDraw, float duration ) {
        if( winLoseDraw == WinLoseDraw.Win ) {
            messageImageLoader.ShowEffect("GUI Dynamic_" + InterScene.Instance.settings.LanguageString + "/Win_UI", false, new Vector2(0, 0), new Vector3(2, 2, 2), 0, 0.5f, 0.5f, 1.5f);
        } else if( winLoseDraw == WinLoseDraw.Lose ) {
            messageImageLoader.ShowEffect("GUI Dynamic_" + InterScene.Instance.settings.LanguageString + "/Lose_UI", false, new Vector2(0, 0), new Vector3(2, 2, 2), 0, 0.5f, 0.5f, 1.5f);
        } else {
            messageImageLoader.ShowEffect("GUI Dynamic_" + InterScene.Instance.settings.LanguageString + "/Draw_UI", false, new Vector2(0, 0), new Vector3(2, 2, 2), 0, 0.5f, 0.5f, 1.5f);
        }
    }

	
    /// <summary>
    /// Vibrates only when the player's gauge is about to fall, meaning its current value is above
    /// the new percentage, and vibration is on in settings. Each call starts its own counting
    /// coroutine.
    /// </summary>
    public void RefreshHUD() {
        if( myLife.CurrentValue > playerToRespond.LifeLeftInPercent && InterScene.Instance.settings.IsVibration ) {
            Handheld.Vibrate();
        }
        myLife.SetValueWithDuration( playerToRespond.LifeLeftInPercent, gaugeDecreaseTime, easeout );
        yourLife.SetValueWithDuration( playerToRespond.opponent.LifeLeftInPercent, gaugeDecreaseTime, easeout );
        StartCoroutine( GaugeNumberDecrease( gaugeDecreaseTime, playerToRespond.HP, playerToRespond.opponent.HP ) );
    }
    /// <summary>
    /// Each frame lerps each shown number from its last value toward the target by passed / time.
    /// Because the start point moves every frame, the steps shrink as the target nears. For
    /// example, 100 toward 40 at passed/time 0.25 gives 85, and the next frame starts from 85. The
    /// first frame, with passed 0, changes nothing. After the loop both numbers are set exactly to
    /// their targets; with time of zero or less the loop is skipped and they snap at once. The int
    /// casts truncate.
    /// </summary>
    private IEnumerator GaugeNumberDecrease( float time, float myLifeDestination, float yourLifeDestination ) {
        float passed = 0;
        float myFloatLife = myLifeText.IntValue;
        float yourFloatLife = yourLifeText.IntValue;
        while( passed < time ) {
            myFloatLife = Mathf.Lerp( myFloatLife, myLifeDestination, (passed) / time );
            myLifeText.IntValue = (int)myFloatLife;
            yourFloatLife = Mathf.Lerp( yourFloatLife, yourLifeDestination, (passed) / time );
            yourLifeText.IntValue = (int)yourFloatLife;
            passed += Time.deltaTime;
            yield return 1;
        }
        myLifeText.IntValue = (int)myLifeDestination;
        yourLifeText.IntValue = (int)yourLifeDestination;
    }
	
	////////////////////////////////
	// Effect Captiion
	////////////////////////////////
	public void ShowCardEffectInformation(DuelCard card) {
        // Adds one caption per effect on the card, then fires once. Text comes from the localized
        // set and falls back to English when it is null or empty. Monster captions take the effect
        // data's power and duration as arguments; other cards take the values from the script
        // built for that effect.
        foreach( WebEffectData data in card.WebEffectList ) {
			string text = InterScene.Instance.LocalizedText.EffectTexts.DescriptionForEffect (data.resourceName);
            if( text == null || text == string.Empty ) {
				text = InterScene.Instance.EnglishText.EffectTexts.DescriptionForEffect (data.resourceName);
            }
            if ( card is DuelCardMonster ) {
                DuelNotificationManager.Instance.AddCaptionComponents( null, null, text, new string[]{
                    data.effectPower.ToString(),
                    data.effectDuration.ToString()
                });
            } else {
                DuelNotificationManager.Instance.AddCaptionComponents( null, null, text, new string[]{
                    card.GetExecutableScript(data).affectingPower.ToString(),
                    card.GetExecutableScript(data).affectFor.ToString()
                });
            }   
        }
        DuelNotificationManager.Instance.Fire();  
    }
    
    
    
    
    
    /////////////////////////////////
    // User wants to select card
    ////////////////////////////////
    private List<DuelCard> userSelectionMonsterList;
    private List<DuelCard> userSelectionTacticsList;
    private List<DuelCard> userSelectionRetreatList;
    /// <summary>
    /// The last hand card tapped; the Use and Not Use buttons act on this card.
    /// </summary>
    private DuelCard currentlyFocusedDuelCard;
    
    public NumberBufferForTk2dTextMesh timerNumber;
	
	/// <summary>
	/// Round state. It is set by the RetrieveUserInput methods and reset to None by the send
	/// methods. OnTimeOver, OnCardSelection and the button handlers read it to decide what a tap or
	/// a timeout means.
	/// </summary>
	public CardSelectionAcceptMode cardSelectionMode;
    /// <summary>
    /// True only during a monster round with at least two picks; false in every other mode.
    /// </summary>
    public bool DidUserSelectMonsterFully {
        get {
            switch( cardSelectionMode ) {
                case CardSelectionAcceptMode.MonsterSelect:
                    if( userSelectionMonsterList.Count >= 2 ) return true;
                    else return false;
                default:
                    return false;
            }
        }
    }
    /// <summary>
    /// Follows the same rule as DidUserSelectMonsterFully, applied to the tactics round.
    /// </summary>
    public bool DidUserSelectTacticsFully {
        get {
            switch( cardSelectionMode ) {
                case CardSelectionAcceptMode.TacticsSelect:
                    if( userSelectionTacticsList.Count >= 2 ) return true;
                    else return false;
                default:
                    return false;
            }
        }
    }
    
    
    public SysFontText myName;
    public SysFontText yourName;
    
	/// <summary>
	/// Hooks the timer before any round can start, so an expiring wait ends the open round through
	/// OnTimeOver.
	/// </summary>
	void Awake() {
        timer.OnTimeOver += this.OnTimeOver;
		timer.playerToRespond = playerToRespond;
		cardSelectionMode = CardSelectionAcceptMode.None;
    }

	// Use this for initialization
	void Start () {
        // Seeds the numbers with the current HP, so the first RefreshHUD count starts from real
        // values.
        myLifeText.IntValue = playerToRespond.HP;
        yourLifeText.IntValue = playerToRespond.opponent.HP;

	    SetButtons();
		
	}
	
    
	/////////////////////////////////
	// Card Selection Request
	/////////////////////////////////
    public void RetrieveUserInputMonsterCard() {
		// After the round opens, the timer waits monsterSelectionWait; when it expires, OnTimeOver
		// fills any missing picks.
		userSelectionMonsterList = new List<DuelCard>();
        cardSelectionMode = CardSelectionAcceptMode.MonsterSelect;
        SetGrayFor(CardType.MonsterCard);
        
        DuelNotificationManager.Instance.AddCaptionComponents( null, null, InterScene.Instance.LocalizedText.SystemTextWithIndex(11) );
        DuelNotificationManager.Instance.Fire();
        timer.StartWait(timer.monsterSelectionWait);
    }
	
	public void RetrieveUserInputTacticsCard() {
        userSelectionTacticsList = new List<DuelCard>();
        // With no tactics cards in hand, no round opens and no timer starts. The send runs at once
        // with the empty list and answers -1, -1.
        if (hand.NumberOfTacticsCards != 0) {
            cardSelectionMode = CardSelectionAcceptMode.TacticsSelect;
            SetGrayFor(CardType.TacticsCard);

            DuelNotificationManager.Instance.AddCaptionComponents( null, null, InterScene.Instance.LocalizedText.SystemTextWithIndex(12) );
            DuelNotificationManager.Instance.Fire();

            timer.StartWait(timer.tacticsSelectionWait);
        } else {
            SendTacticsCardSelectWhenTimeout();
        }

	}
	
	/// <summary>
	/// Battle-zone taps reach OnRetreatCardSelection through OnCardSelection, and only while this
	/// mode is set.
	/// </summary>
	public void RetrievUserInputRetreatingCard() {
		userSelectionRetreatList = new List<DuelCard>();
		cardSelectionMode = CardSelectionAcceptMode.RetreatSelect;
        
        DuelNotificationManager.Instance.AddCaptionComponents( null, null, InterScene.Instance.LocalizedText.SystemTextWithIndex(13) );
        DuelNotificationManager.Instance.Fire();

        timer.StartWait(timer.retreatSelctionWait);
	}

	
	/////////////////////////////////
	// Time Out
	/////////////////////////////////
	public void OnTimeOver() {
        // Dispatches on the open round. In None, after a send has already run, it does nothing, so
        // a late timeout cannot send a second answer.
        switch(cardSelectionMode) {
            case CardSelectionAcceptMode.MonsterSelect:
		        SendMonsterCardSelectWhenTimeout();
                break;
            case CardSelectionAcceptMode.RetreatSelect:
		        SendRetreatCardSelectWhenTimeout();
                break;
            case CardSelectionAcceptMode.TacticsSelect:
		        SendTacticsCardSelectWhenTimeout();
                break;
		}
	}
	
	/// <summary>
	/// Only the first two entries are checked for a repeat, and a repeat of the first pick is
	/// dropped. The mode is reset before anything is sent. For example, with one pick A and a hand
	/// of A, B, C, otherMonsterCards is B, C and the answer is A, B. With no picks, it is the first
	/// two other monsters in hand order. If too few monsters remain to fill two slots, nothing is
	/// sent.
	/// </summary>
	private void SendMonsterCardSelectWhenTimeout() {
		if( userSelectionMonsterList.Count >= 2 ) {
			if( userSelectionMonsterList[0] == userSelectionMonsterList[1] ) {
				Debug.Log("Bad situation!!");
				userSelectionMonsterList.RemoveAt(1);
			}
		}
		cardSelectionMode = CardSelectionAcceptMode.None;
        List<DuelCardMonster> otherMonsterCards = hand.PossessingMonsterCards.Where( n => !userSelectionMonsterList.Contains(n) ).ToList();
		if(userSelectionMonsterList.Count == 2) {
            DebugText("Select Monster" + userSelectionMonsterList[0].identification + ", " + userSelectionMonsterList[1].identification);
            playerToRespond.SetSelectionMonsterByUI( 
				userSelectionMonsterList[0].identification,
				userSelectionMonsterList[1].identification
			);
		}
		else if(userSelectionMonsterList.Count == 1) {
			if (otherMonsterCards.Count > 0 ) {
                DebugText("Select Monster" + userSelectionMonsterList[0].identification + ", " + otherMonsterCards[0].identification);
                playerToRespond.SetSelectionMonsterByUI (
					userSelectionMonsterList[0].identification,
					otherMonsterCards[0].identification
				);
            }
		}
		else if(userSelectionMonsterList.Count == 0) {
			if (otherMonsterCards.Count >= 2) {
                DebugText("Select Monster" + otherMonsterCards[0].identification + ", " + otherMonsterCards[1].identification);
                playerToRespond.SetSelectionMonsterByUI ( // Always same result if the user doesn't know which monsters will be selected.
					otherMonsterCards[0].identification,
					otherMonsterCards[1].identification
				);
            }
		}
	}
	
	private void SendTacticsCardSelectWhenTimeout() {
        // A null list means no tactics list was ever created, and the answer is then -1, -1.
        if( userSelectionTacticsList == null ) {
            playerToRespond.SetSelectionTacticsByUI (-1, -1);
            return;
        }
            
		if( userSelectionTacticsList.Count >= 2 ) {
			if( userSelectionTacticsList[0] == userSelectionTacticsList[1] ) {
				DebugText("Bad situation!!");
				userSelectionTacticsList.RemoveAt(1);
			}
		}	
		cardSelectionMode = CardSelectionAcceptMode.None;
		// Slots the user left empty are sent as -1. Unlike in the monster round, no cards are
		// picked on the user's behalf.
		if(userSelectionTacticsList.Count == 2) {
            playerToRespond.SetSelectionTacticsByUI (
				userSelectionTacticsList[0].identification,
				userSelectionTacticsList[1].identification
			);
		}
		else if(userSelectionTacticsList.Count == 1) {
            playerToRespond.SetSelectionTacticsByUI (
				userSelectionTacticsList[0].identification,
				-1
			);
		}
		else if(userSelectionTacticsList.Count == 0) {
            playerToRespond.SetSelectionTacticsByUI (-1, -1);
		}
	}
	
	/// <summary>
	/// The list holds at most the one card set by OnRetreatCardSelection. With no pick, the first
	/// monster in the battle zone is sent.
	/// </summary>
	private void SendRetreatCardSelectWhenTimeout() {
		cardSelectionMode = CardSelectionAcceptMode.None;
		List<DuelCardMonster> monstersInBattlezone = battleZone.PossessingMonsterCards;
        if ( userSelectionRetreatList.Count == 1 ) {
            playerToRespond.SetSelectionRetreatByUI (
				userSelectionRetreatList[0].identification
			);
		}
		else if(userSelectionRetreatList.Count == 0) {
            playerToRespond.SetSelectionRetreatByUI(
				monstersInBattlezone[0].identification
			);
		}
	}
	
	/////////////////////////////////
	// Callback by Duel Card
	/////////////////////////////////
	
    /// <summary>
    /// Every UI is not separated, therefore This message should have been defined in this class.
    /// </summary>
    /// <param name="card">Card.</param>
    public void OnCardSelection(DuelCard card) {
		// A hand-card tap only moves focus: the previous focus shrinks back and the new card is
		// magnified. Picking itself happens through the Use button. Taps are ignored while the
		// card is moving or while the camera manager does not allow selection.
		if( card.ownerActor is DuelActorHand ) {
            
            if( card.cardVisualization.isMoving == true ) return;
            if( cameraManager.IsCardSelectionAvail == false ) return;
            
            if( currentlyFocusedDuelCard != null ) {
				currentlyFocusedDuelCard.cardVisualization.MagnifyRetreating( 0.1f );
            }
			currentlyFocusedDuelCard = card;
			currentlyFocusedDuelCard.cardVisualization.Magnify( 0.1f );
		}
        else if( card.ownerActor is DuelActorBattleZone && cardSelectionMode == CardSelectionAcceptMode.RetreatSelect ) {
			// Battle-zone taps count only during a retreat round.
			OnRetreatCardSelection(card);
        }
    }
    public void OnMonsterCardSelection(DuelCard card) {
		// The type and owner checks also reject a null focus, because is on null is false. Nothing
		// here stops a card already in the list from being added again; the send methods drop such
		// a repeat in the second slot.
		if( card is DuelCardMonster && card.ownerActor is DuelActorHand ) {
			DebugText("Select :" + card.CardName);
			userSelectionMonsterList.Add(card);
            card.cardVisualization.ShowSelectingLightBattleheart();
            DuelSequenceManager.Instance.ShowWhiteCard();
            GameObject.Find("EffectSoundManager").GetComponent<SoundManager>().PlaySound("Sound_TurnOver", AudioPlayMode.AlwaysPlay);
		}
    }
	
	/// <summary>
	/// List.Remove drops only the first matching entry.
	/// </summary>
	public void OnMonsterCardDeselection(DuelCard card) {
		if( card is DuelCardMonster && card.ownerActor is DuelActorHand ) {
			DebugText("Deselect :" + card.CardName);
			userSelectionMonsterList.Remove(card);
            card.cardVisualization.HideSelectingLight();
            DuelSequenceManager.Instance.ShowWhiteCard();
		}
	}
	
	public void OnTacticsCardSelection(DuelCard card) {
		if( card is DuelCardTactics && card.ownerActor is DuelActorHand ) {
			DebugText("Select :" + card.CardName);
			userSelectionTacticsList.Add(card);
            card.cardVisualization.ShowSelectingLight();
            DuelSequenceManager.Instance.ShowWhiteCard();
            GameObject.Find ("EffectSoundManager").GetComponent<SoundManager>().PlaySound("Sound_TurnOver", AudioPlayMode.AlwaysPlay);
        }
	}
	
	public void OnTacticsCardDeselection(DuelCard card) {
		if( card is DuelCardTactics && card.ownerActor is DuelActorHand ) {
			DebugText("Select :" + card.CardName);
			userSelectionTacticsList.Remove(card);
            card.cardVisualization.HideSelectingLight();
            DuelSequenceManager.Instance.ShowWhiteCard();
		}
	}
    
    ////////////////////////////////
    // Callback by UIButton
    ////////////////////////////////
    public void OnUserPressedUseButton() {
        InterScene.Instance.uiManager.BlockInput();
        
		switch(cardSelectionMode) {
			case CardSelectionAcceptMode.MonsterSelect:
                // Adds the focused card while fewer than two are picked. Reaching two enables the
                // phase button in normal mode.
                if( userSelectionMonsterList.Count < 2 ) OnMonsterCardSelection(currentlyFocusedDuelCard);
				if(userSelectionMonsterList.Count == 2) EnablePhaseButton(true, false);
				break;
			case CardSelectionAcceptMode.TacticsSelect:
            	if( userSelectionTacticsList.Count < 2 ) OnTacticsCardSelection(currentlyFocusedDuelCard);
			    break;
		}
    }
    public void OnUserPressedNotUseButton() {
        InterScene.Instance.uiManager.BlockInput();
        
		switch(cardSelectionMode) {
			case CardSelectionAcceptMode.MonsterSelect:
                OnMonsterCardDeselection(currentlyFocusedDuelCard);
				// Any count other than two disables the button again with the black-mode sprite.
				if(userSelectionMonsterList.Count != 2) EnablePhaseButton(false, true);
				break;
			case CardSelectionAcceptMode.TacticsSelect:
            	OnTacticsCardDeselection(currentlyFocusedDuelCard);
			    break;
		}
    }
    public void OnUserPressedPhaseButton() {
        InterScene.Instance.uiManager.BlockInput();

        DuelNotificationManager notificationManager = DuelNotificationManager.Instance;
        // With no round open, the timer not running and any selection already finished, a press
        // only shows system text 6.
        if( cardSelectionMode == CardSelectionAcceptMode.None && timer.IsTimeChecking == false ) {
            if( DuelSequenceManager.Instance.IsMonsterSelectionFinishedByUI || DuelSequenceManager.Instance.IsRetreatSelectionFinishedByUI || DuelSequenceManager.Instance.IsTacticsSelectionFinishedByUI ) {
                notificationManager.AddCaptionComponents( null, null, InterScene.Instance.LocalizedText.SystemTextWithIndex(6) );
                notificationManager.Fire();
            }
        }

		switch(cardSelectionMode) {
			case CardSelectionAcceptMode.MonsterSelect:
                // A monster round needs two picks (otherwise system text 7), a retreat round needs
                // one (otherwise text 8), and a tactics round can end with none.
                if( userSelectionMonsterList.Count < 2 ) {
                    notificationManager.AddCaptionComponents( null, null, InterScene.Instance.LocalizedText.SystemTextWithIndex(7) );
                    notificationManager.Fire();
                } else {
                    // The send resets the mode to None, so OnTimeOver would fall into no case if
                    // it fired afterwards.
                    timer.StopWait();
				    SendMonsterCardSelectWhenTimeout();
                    EnablePhaseButton(false, false);
                    GameObject.Find("EffectSoundManager").GetComponent<SoundManager>().PlaySound("Sound_Button2");
                }
				break;
			case CardSelectionAcceptMode.TacticsSelect:
                timer.StopWait();
				SendTacticsCardSelectWhenTimeout();
				EnablePhaseButton(false, false);
                GameObject.Find("EffectSoundManager").GetComponent<SoundManager>().PlaySound("Sound_Button2");
				break;
			case CardSelectionAcceptMode.RetreatSelect:
                if( userSelectionRetreatList.Count < 1 ) {
                    notificationManager.AddCaptionComponents( null, null, InterScene.Instance.LocalizedText.SystemTextWithIndex(8) );
                    notificationManager.Fire();
                } else {
                    timer.StopWait();
				    SendRetreatCardSelectWhenTimeout();
				    EnablePhaseButton(false, false);
                    GameObject.Find("EffectSoundManager").GetComponent<SoundManager>().PlaySound("Sound_Button2");
                }
				break;
		}
    }
    public void OnUserPressQuitButton() {
        InterScene.Instance.uiManager.BlockInput();
        // The handler is attached on each press and detaches itself on the first alert answer.
        DOFMessageADManager.alertButtonClickedEvent += OnQuitButton;
        DOFMessageAD.showAlert("DOF", InterScene.Instance.LocalizedText.SystemTextWithIndex(15), InterScene.Instance.LocalizedText.SystemTextWithIndex(16), InterScene.Instance.LocalizedText.SystemTextWithIndex(17) );
    }
	public void OnUserPressCameraButton() {
        InterScene.Instance.uiManager.BlockInput();
		cameraManager.OnCameraButton();
	}
	
	
	public void OnRetreatCardSelection(DuelCard card) {
		if( card is DuelCardMonster && card.ownerActor is DuelActorBattleZone ) {
			// The tapped card gets the focus light, but the list stores the other battle-zone card
			// and replaces any earlier pick, so the answer is the card not tapped.
			// Enumerable.First throws if the zone holds no other card.
			DuelCard monsterToReplace = battleZone.CardList.First(n => !n.Equals(card));
			monsterToReplace.cardVisualization.HideFocusingLight();
			card.cardVisualization.ShowFocusingLightBattleheart();
			userSelectionRetreatList = new List<DuelCard>();
			userSelectionRetreatList.Add(monsterToReplace);
            EnablePhaseButton(true, true);
		}
	}

    private void ShowQuitMenu() {
    }
    private void OnQuitButton( string button ) {
        DOFMessageADManager.alertButtonClickedEvent -= OnQuitButton;
        // Only the answer whose label equals system text 16, the alert's second text argument,
        // continues; any other answer returns.
        if( button != InterScene.Instance.LocalizedText.SystemTextWithIndex(16) ) return;
                
        // Photon is disconnected when connected or still connecting. Then the win/lose scene is
        // loaded and the leave event is logged.
        if( PhotonNetwork.connected || PhotonNetwork.connectionState == ConnectionState.Connecting ) {
            PhotonNetwork.Disconnect();
        }
        SceneLoader.Instance.SetRecentWinLoseDrawDisconnectAndReportAndMoveToWinLoseScene(true, false, false);
        FlurryUser.Instance.Log(true, "5_MultiPlay_Leave", false);
    }
    
    public void DebugText(string text) {
        // Logs with a "UI :: " prefix only when isDebug is set.
        if( isDebug ) Debug.Log("UI :: " + text);
    } 
    
}
