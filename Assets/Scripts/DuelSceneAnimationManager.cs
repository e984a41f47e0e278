/*
 * Drives card visuals and the battle presentation for the duel scene, using one instance that is
 * found or created on first access. InitCardList registers both decks and places every card. After
 * card positions change, ApplyCardVisualizationMoveAnimation compares each card's logical position
 * with where its visual stands, moves mismatched visuals into slots chosen by
 * GetSlotFromCardPosition, and raises AnimationFinishedEvent once the slowest move should be done.
 * The battle path runs PrepareToShowBattleAnimation, then ShowBattleAnimation, then
 * UnloadMonsterAnimation on the monster animators.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;

/**
* @class	DuelSceneAnimationManager
* @brief	Duel Animation Controller
*/
public class DuelSceneAnimationManager : MonoBehaviour 
{
	/// <summary>
	/// Raised by FireAnimationFinishedAfter after the computed wait of a move pass, or four seconds
	/// after ShowBattleAnimation.
	/// </summary>
	public event System.Action AnimationFinishedEvent;
	public bool isDebug = false;
	static DuelSceneAnimationManager instance = null;
	
	/// <summary>
	/// Returns the cached instance if there is one. Otherwise it looks up a GameObject named
	/// DuelSceneAnimationManager and reuses or adds the component there, or it creates a new object
	/// holding the component.
	/// </summary>
	public static DuelSceneAnimationManager Instance
	{
		get {
			// if there is no one on memory
			if (instance == null) {
				// find object itself
				GameObject targetObject = GameObject.Find("DuelSceneAnimationManager");
				if (targetObject != null) {
					DuelSceneAnimationManager temp = targetObject.GetComponent<DuelSceneAnimationManager>();
					
					// if there is no such a component
					if (temp != null) {
						instance = temp;
					}
					else {
						instance = targetObject.AddComponent<DuelSceneAnimationManager>();
					}
				}
				else {
					GameObject obj = new GameObject("DuelSceneAnimationManager");
					instance = obj.AddComponent<DuelSceneAnimationManager>();
				}							
			}
			
			return instance;
		}
	}
	
	// listOfCards is all cards playing on the game
	public List<DuelCard> listOfCards = new List<DuelCard>();
	public List<DuelCard> ListOfCards {
		get { return listOfCards; }
	}

	// which slot are they born and
	// which slot are they going and which slot are they standing.
	public DuelAnimationPositionSlotList whereCardVisualsAreBorn;
	/// <summary>
	/// Each list groups the slots of one area of the table. GetSlotFromCardPosition asks the list
	/// matching a CardPosition for an available slot.
	/// </summary>
	public DuelAnimationPositionSlotList slotMyDeck, slotYourDeck, slotMyHand, slotYourHand, slotMyMonsterBattle,
	slotYourMonsterBattle, slotMyTacticsBattle, slotYourTacticsBattle, slotMyAnimation, slotYourAnimation, slotMyDead, slotYourDead;
	
	public DuelMonsterAnimator myMonsterAnimator, yourMonsterAnimator;

	public DuelStateEffectAnimator myStateEffectAnimator, yourStateEffectAnimator;

	void Start() {
		// Needs the UI manager from DuelSceneControllers and a scene object named WhiteCard, which
		// ShowEffectImage and ShowEffectIconAndFade use later.
		effectImage = DuelSceneControllers.Instance.uiManager.effectImageLoader;
		effectImageIcon = DuelSceneControllers.Instance.uiManager.iconImageLoader;
		whiteCardImageLoader = GameObject.Find ("WhiteCard").GetComponent<ResizingImageLoader> ();
	}

	void Update() {
	}

	// Replace card from initializer
	public void InitCardList(List<DuelCard> myDeck, List<DuelCard> yourDeck) {
		foreach (DuelCard card in myDeck) {
			// Add card to manage
			listOfCards.Add(card);
			// Set it to mydeck
			card.cardPosition = CardPosition.MyDeck;
			
			// if it has visualization already, announce that it has no card position
			if (card.cardVisualization != null) {
				// Setting the visual position to None makes it differ from the card's deck
				// position, so the move pass below places this card.
				card.cardVisualization.cardVisualizationPosition = CardPosition.None;
			}
		}
		
		foreach (DuelCard card in yourDeck) {
			// Add card to manage
			listOfCards.Add(card);
			// Set it to yourdeck
			card.cardPosition = CardPosition.YourDeck;
			
			// if it has visualization already, announce that it has no card position
			if (card.cardVisualization != null) {
				card.cardVisualization.cardVisualizationPosition = CardPosition.None;
			}
		}

		// Runs with sound off, so the initial placement is silent; canPlaySound is enabled only
		// afterwards.
		ApplyCardVisualizationMoveAnimation(false);

		foreach (DuelCard card in myDeck) {
			if (card.cardVisualization != null) {
				card.cardVisualization.canPlaySound = true;
			}
		}

		foreach (DuelCard card in yourDeck) {
			if (card.cardVisualization != null) {
				card.cardVisualization.canPlaySound = true;
			}
		}
	}

	public void ShowEffectImage(DuelCard card, WebEffectData effectData) {
		if (effectData == null) {
			return;
		}	

		// Any card that is not a monster is treated as a tactics card. The item type picks the
		// item art and other tactics types pick the magic art, and both play the Default sound.
		if (card is DuelCardMonster) {
			effectImage.ShowEffect("GUI Dynamic_" + InterScene.Instance.settings.LanguageString + "/Monster_EffectBack", 
			                       true, new Vector2 (0f, 0f), new Vector3 (51.2f, 0, 11.2f), 0, 0.5f, 1, 1.5f);
			
			// The large effect is shown only for status effects on cards whose owner is not the
			// local player.
			ShowEffectIconAndFade(effectData.resourceName, card.GetExecutableScript(effectData).isStatusEffect 
			                  && card.ownerActor.player != DuelSceneControllers.Instance.myPlayer);
			
			PlaySound(effectData.resourceName);
		} else {
			if ((card as DuelCardTactics).TacticsType == TacticsCardType.ItemCard) {
				effectImage.ShowEffect("GUI Dynamic_" + InterScene.Instance.settings.LanguageString + "/Item_EffectBack",
					                   true, new Vector2(0f, 0f), new Vector3(51.2f, 0, 11.2f), 0, 0.5f, 1, 1.5f);
			} else {
				effectImage.ShowEffect("GUI Dynamic_" + InterScene.Instance.settings.LanguageString + "/Magic_EffectBack", 
				                       true, new Vector2 (0f, 0f), new Vector3 (51.2f, 0, 11.2f), 0, 0.5f, 1, 1.5f);
			}
			
			PlaySound("Default");
		}
		
		effectName.Text = effectData.name;
		effectDescription.Text = effectData.description;

		// Name and description fade to opaque over one second. A second tween, starting after one
		// second, fades them out over 1.5 seconds, so each is gone about 2.5 seconds after the
		// call.
		HOTween.To (effectName.renderer.material, 1.0f, new TweenParms ().Prop ("color", new Color (1, 1, 1, 1))
				.Ease (EaseType.EaseOutQuad));
		HOTween.To (effectName.renderer.material, 1.5f, new TweenParms ().Prop ("color", new Color (1, 1, 1, 0))
				.Ease (EaseType.EaseOutQuad).Delay(1f));

		HOTween.To (effectDescription.renderer.material, 1.0f, new TweenParms ().Prop ("color", new Color (1, 1, 1, 1))
				.Ease (EaseType.EaseOutQuad));		
		HOTween.To (effectDescription.renderer.material, 1.5f, new TweenParms ().Prop ("color", new Color (1, 1, 1, 0))
				.Ease (EaseType.EaseOutQuad).Delay(1f));
	}
	
	private DuelSceneCardEffectImage effectImage;
	private ResizingImageLoader effectImageIcon;
	private ResizingImageLoader whiteCardImageLoader;
	public SysFontText effectName;
	public SysFontText effectDescription;
	
	private void PlaySound(string path) {
		// Does nothing when effect sounds are off in settings. Otherwise it loads the clip from
		// the Sounds bundle and plays it on this object's AudioSource.
		if (InterScene.Instance.settings.IsEffect == false) {
			return;
		}
		
		AudioClip clip = BundleLoader.Instance.LoadResource<AudioClip>("Sounds", path);
		audio.clip = clip;
		audio.Play();
	}
	
	private void ShowEffectIconAndFade(string path, bool shouldShowLargeEffect) {
		effectImageIcon.LoadImageWithoutChangingSize("LargeIcon_" + path);
		effectImageIcon.GetComponent<WhiteCard>().StartFadeInOut(0.5f, 2);
		
		if (shouldShowLargeEffect == true) {
			// Falls back to the LargeEffect_Bleeding texture when no large effect loads for this
			// path.
			Texture2D loadedImage = BundleLoader.Instance.LoadResource<Texture2D>("Effects", "LargeEffect_" + path);
			
			if (loadedImage != null) {
				whiteCardImageLoader.transform.renderer.material.SetTexture("_MainTex", loadedImage);
			} else {
				loadedImage = BundleLoader.Instance.LoadResource<Texture2D>("Effects", "LargeEffect_Bleeding");
				whiteCardImageLoader.transform.renderer.material.SetTexture("_MainTex", loadedImage);
			}
			
			whiteCardImageLoader.GetComponent<WhiteCard>().StartFadeOut(1f);
		}	
	}
	
	public void ShowRemainMonsterFlare() {
		// Bursts the flare and halo on every monster still in either battle zone.
		foreach (DuelCardMonster card in DuelSceneControllers.Instance.myBattleZone.PossessingMonsterCards) {
			card.cardVisualization.FlareAndHaloBurst();
		}
		
		foreach (DuelCardMonster card in DuelSceneControllers.Instance.yourBattleZone.PossessingMonsterCards) {
			card.cardVisualization.FlareAndHaloBurst();
		}
	}
	
	// Ask spawning visualization when a card is changed to new position
	/* <summary>
	   Apply animation for every card
	   If their visual position is different to actual one,
	   move to new position.
	   </summary>
	 */
	public void ApplyCardVisualizationMoveAnimation(bool shouldPlaySound) {
		// Holds the latest finish time among all moves, so the finished event fires after the
		// slowest one.
		float maxWaiting = 0.0f;
		// Hide lights of every card
		foreach (DuelCard card_ in listOfCards) {
			if (card_.cardVisualization != null) {
				card_.cardVisualization.HideFocusingLight();
				card_.cardVisualization.HideSelectingLight();
			}
		}

		// Only cards whose visual stands somewhere other than their logical position are moved.
		// The query is deferred: the loop below evaluates it once, and the ordered loop evaluates
		// it again in full, since orderby buffers every match before yielding.
		var moveCards =
			from n in listOfCards
			where n.cardVisualization != null && n.cardPosition != n.cardVisualization.cardVisualizationPosition
			select new {
				Visualization = n.cardVisualization,
				CardPositionOfCard = n.cardPosition
			};


		foreach (var moveCard in moveCards) {
			var visual = moveCard.Visualization;
			// Every moving visual leaves its slot before any new slot is requested below.
			visual.LeaveFromSlot();
		}

		// The order by PreviousSlotID sets each card's rank, which scales its start delay.
		moveCards = 
			from n in moveCards
			orderby n.Visualization.PreviousSlotID
			select n;

		var rank = 0;
		foreach (var moveCard in moveCards) {		
			// This is the items in foreach loop
			var visual = moveCard.Visualization;
		
			DuelAnimationPostionSlot nextSlot = null;
			// A visual still at a deck is first snapped to a deck slot and then moves to its
			// target. A card whose logical position is a deck is sent to a CardsHome slot instead
			// of a deck slot.
			if (moveCard.CardPositionOfCard != CardPosition.MyDeck 
			    && moveCard.CardPositionOfCard != CardPosition.YourDeck) {
				// Case 0 : Other
				if (moveCard.Visualization.cardVisualizationPosition == CardPosition.MyDeck) {
					visual.MoveToSlotImmediately(GetSlotFromCardPosition(CardPosition.MyDeck, visual));
				}
				
				if (moveCard.Visualization.cardVisualizationPosition == CardPosition.YourDeck) {
					visual.MoveToSlotImmediately(GetSlotFromCardPosition(CardPosition.YourDeck, visual));
				}

				nextSlot = GetSlotFromCardPosition(moveCard.CardPositionOfCard, visual);
			} else {
				// Case 1 : Deck
				nextSlot = GetSlotFromCardPosition(CardPosition.CardsHome, visual);
			}

			if (isDebug && nextSlot != null) {
				Debug.Log(nextSlot.transform.parent.name);
			}

			if (nextSlot != null) {
				// The target slot decides the face the card shows: flipped slots show the back,
				// and side slots use the side variant.
				if (nextSlot.shouldFliped) {
					if (nextSlot.shouldSide) {
						visual.ShowCardBackwardSide();
					} else {
						visual.ShowCardBackward();
					}
				} else {
					if (nextSlot.shouldSide) {
						visual.ShowCardFrontSide();
					} else {
						visual.ShowCardFront();
					}
				}
				
				// When shouldMoveimmediately is on, show with no moving
				if (nextSlot.shouldMoveImmediately) {
					visual.MoveToSlotImmediately(nextSlot);
				} else {
					// Duration is the target's timeToMove plus the previous slot's timeToMove. For
					// example, previous 2, next 2, wait 0.1 and rank 3 give a 4-second move
					// delayed by 0.3, so maxWaiting becomes at least 4.3.
					float priorWaiting = 0f;

					if (visual.previousSlot != null) {
						priorWaiting += visual.previousSlot.timeToMove;
					}
				
					// Last slot is not to be ignored
					if (visual.previousSlot == null || nextSlot.ignoreWaitAgainst.Contains(visual.previousSlot) == false) {
						visual.MoveToSlot(nextSlot, nextSlot.timeToMove + priorWaiting, nextSlot.wait * rank, shouldPlaySound);
						maxWaiting = Mathf.Max(maxWaiting, nextSlot.timeToMove + priorWaiting + nextSlot.wait * rank);
					} else {
						visual.MoveToSlot(nextSlot, nextSlot.timeToMove + priorWaiting, 0f, shouldPlaySound);
						maxWaiting = Mathf.Max(maxWaiting, nextSlot.timeToMove + priorWaiting);
					}
	
				}
				
				// Recorded only when a slot was found; otherwise the card stays mismatched and is
				// tried again on the next pass.
				visual.cardVisualizationPosition = moveCard.CardPositionOfCard;
			}

			// Rank advances for every card, including those for which no slot was found.
			rank++;
		}

		// When nothing moved, maxWaiting stays 0 and the event fires after a zero-second wait.
		StartCoroutine(FireAnimationFinishedAfter(maxWaiting));
	}
	
	/// <summary>
	/// Positions not handled by the switch return null, which the move pass treats as no move.
	/// </summary>
	public DuelAnimationPostionSlot GetSlotFromCardPosition(CardPosition cardPosition, DuelCardVisualization visualization) {
		switch (cardPosition) {
		case CardPosition.CardsHome:
			return whereCardVisualsAreBorn.GetAvailableSlot(visualization);
		case CardPosition.MyDeck:
			return slotMyDeck.GetAvailableSlot(visualization);
		case CardPosition.YourDeck:
			return slotYourDeck.GetAvailableSlot(visualization);
		case CardPosition.MyHand:
			return slotMyHand.GetAvailableSlot(visualization);
		case CardPosition.YourHand:
			return slotYourHand.GetAvailableSlot(visualization);		
		case CardPosition.MyAnimationZone:
			return slotMyAnimation.GetAvailableSlot(visualization);		
		case CardPosition.YourAnimationZone:
			return slotYourAnimation.GetAvailableSlot(visualization);
		case CardPosition.MyDeadDeck:
			return slotMyDead.GetAvailableSlot(visualization);		
		case CardPosition.YourDeadDeck:
			return slotYourDead.GetAvailableSlot(visualization);
		case CardPosition.MyMonsterZone:
			return slotMyMonsterBattle.GetAvailableSlot(visualization);			
		case CardPosition.YourMonsterZone:
			return slotYourMonsterBattle.GetAvailableSlot(visualization);			
		case CardPosition.MyMagicZone:
			return slotMyTacticsBattle.GetAvailableSlot(visualization);			
		case CardPosition.YourMagicZone:
			return slotYourTacticsBattle.GetAvailableSlot(visualization);			
		}
		
		return null;
	}
	
	private IEnumerator FireAnimationFinishedAfter(float time) {
		yield return new WaitForSeconds(time);

		AnimationFinishedEvent();
	}
	
	public void MoveMonsterAndTacticsCardsToMonsterPosition() {
		// Monsters take index 0 on each animator, and each side's tactics cards follow with
		// indices counting from 1. The boolean is true for the local player's side.
		foreach (DuelCardMonster card in DuelSceneControllers.Instance.yourBattleZone.PossessingMonsterCards) {
			yourMonsterAnimator.MoveMonsterAnimationToMonsterPosition(card.cardVisualization, false, 0);
		}
		
		foreach (DuelCardMonster card in DuelSceneControllers.Instance.myBattleZone.PossessingMonsterCards) {
			myMonsterAnimator.MoveMonsterAnimationToMonsterPosition(card.cardVisualization, true, 0);
		}
		
		int i = 1;
		foreach (DuelCardTactics card in DuelSceneControllers.Instance.yourBattleZone.PossessingTacticsCards) {
			yourMonsterAnimator.MoveMonsterAnimationToMonsterPosition(card.cardVisualization, false, i++);
		}

		i = 1;
		foreach (DuelCardTactics card in DuelSceneControllers.Instance.myBattleZone.PossessingTacticsCards) {
			myMonsterAnimator.MoveMonsterAnimationToMonsterPosition(card.cardVisualization, true, i++);
		}
	}
	
	public void PrepareToShowBattleAnimation() {
		// Frees unused assets before monster animations for both battle zones are loaded and set
		// to idle.
		Resources.UnloadUnusedAssets();
		foreach (DuelCard card in DuelSceneControllers.Instance.yourBattleZone.CardList) {
			if (card is DuelCardMonster) {
				yourMonsterAnimator.LoadMonsterAnimationWithInformationFrom(card);
				yourMonsterAnimator.PlayMonsterAnimationForIdle();
			}
		}
		
		foreach (DuelCard card in DuelSceneControllers.Instance.myBattleZone.CardList) {
			if (card is DuelCardMonster) {
				myMonsterAnimator.LoadMonsterAnimationWithInformationFrom(card);
				myMonsterAnimator.PlayMonsterAnimationForIdle();
			}
		}
	}
	
	public void ShowBattleAnimation() {
		// Takes the first monster in each battle zone. The outcome is read from the DidDraw and
		// DidWin flags on the local card.
		DuelCard myMonsterCard = DuelSceneControllers.Instance.myBattleZone.CardList.Find(n => n is DuelCardMonster);
		DuelCard yourMonsterCard = DuelSceneControllers.Instance.yourBattleZone.CardList.Find(n => n is DuelCardMonster);
		
		yourMonsterAnimator.PlayMonsterAnimationWithInformationFrom(yourMonsterCard);
		myMonsterAnimator.PlayMonsterAnimationWithInformationFrom(myMonsterCard);
		
		ShowAttackDirection(myMonsterCard, yourMonsterCard);
		ShowWinLoseDrawEffect(myMonsterCard, yourMonsterCard);
		// Fires the finished event after four seconds, which covers the two-second result reveal.
		StartCoroutine(FireAnimationFinishedAfter(4f));
	}

	private void ShowAttackDirection(DuelCard tmp, DuelCard opponent) {
		StartCoroutine(ShowAttackDirectionCoroutine(tmp, opponent, 2.0f));
	}
	
	private IEnumerator ShowAttackDirectionCoroutine(DuelCard tmp, DuelCard opponent, float time) {
		yield return (1);
	}
	
	private void ShowWinLoseDrawEffect(DuelCard tmp, DuelCard opponent) {
		StartCoroutine(ShowWinLoseDrawEffectCoroutine(tmp, opponent, 2.0f));
	}
	
	private IEnumerator ShowWinLoseDrawEffectCoroutine(DuelCard tmp, DuelCard opponent, float time) {
		DuelNotificationManager notificationManager = DuelNotificationManager.Instance;
		
		// A draw shows no attack direction. A win shows it for the local monster's type and a loss
		// for the opponent's; each case then waits the given time before the result banner and
		// caption.
		if (tmp.DidDraw) {
			yield return new WaitForSeconds(time);
			
			DuelSceneControllers.Instance.uiManager.ShowWinLoseDraw(WinLoseDraw.Draw, 1f);
			notificationManager.AddCaptionComponents(null, null, 
				InterScene.Instance.LocalizedText.WinningCardTextWithIndex(3));
		} 
		else if (tmp.DidWin) {
			DuelSceneControllers.Instance.uiManager.ShowAttackDirection(false, (tmp as DuelCardMonster).MonsterType);
			yield return new WaitForSeconds(time);
		
			DuelSceneControllers.Instance.uiManager.ShowWinLoseDraw(WinLoseDraw.Win, 1f);
			notificationManager.AddCaptionComponents(null, null, 
				InterScene.Instance.LocalizedText.WinningCardTextWithIndex(2), tmp.CardName);

		} else {
			DuelSceneControllers.Instance.uiManager.ShowAttackDirection(true, (opponent as DuelCardMonster).MonsterType);
			yield return new WaitForSeconds(time);

			// Vibrates only on a loss, and only when vibration is on in settings.
			if (InterScene.Instance.settings.IsVibration) {
				Handheld.Vibrate();
			}
			
			DuelSceneControllers.Instance.uiManager.ShowWinLoseDraw(WinLoseDraw.Lose, 1f);
			notificationManager.AddCaptionComponents(null, null, 
				InterScene.Instance.LocalizedText.WinningCardTextWithIndex(2), opponent.CardName);
		}
	}
	
	public void UnloadMonsterAnimation() {
		// Resets both animators, ending what PrepareToShowBattleAnimation loaded.
		yourMonsterAnimator.ResetMonsterAnimation();
		myMonsterAnimator.ResetMonsterAnimation();
	}
}
