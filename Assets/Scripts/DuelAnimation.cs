/*
 * Animates a card duel on the table. DuelAnimation keeps every card in listOfCards.
 * ApplyCardVisualizationMoveAnimation compares each card's logical position with the position its
 * visual was last moved to, then asks the matching DuelAnimationPositionSlotList for a slot. It
 * turns the visual to the slot's facing, moves it there, and raises AnimationFinishedEvent once
 * the slowest move should have ended. Each slot counts its occupants, and a card prefers an empty
 * slot whose previouslyVisitedCards already holds it. The remaining methods show effect banners,
 * icons and sounds, and drive the two monster animators for the battle phase, which also ends with
 * AnimationFinishedEvent after a fixed delay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System.Linq;


public class DuelAnimation : MonoBehaviour {
	public bool isDebug;

	// For singleton access
	private static DuelAnimation instance;
	/// <summary>
	/// Resolves the instance on first use and caches it. It reuses the component on a scene object
	/// named "DuelAnimation", adds the component to that object if it lacks one, or else creates a
	/// new object with that name.
	/// </summary>
	public static DuelAnimation Instance {
		get {
			if(instance == null) {
				GameObject gameObject = GameObject.Find("DuelAnimation");
				if(gameObject != null) {
					DuelAnimation script = gameObject.GetComponent<DuelAnimation>();
					if(script != null) {
						instance = script;
					} else {
						instance = gameObject.AddComponent<DuelAnimation>();
					}
				} else {
					instance = new GameObject("DuelAnimation").AddComponent<DuelAnimation>();
				}
			}
			return instance;
		}
	}

	/// <summary>
	/// Slot list used for CardPosition.CardsHome, which is where cards bound for a deck are sent by
	/// the move pass.
	/// </summary>
	public DuelAnimationPositionSlotList whereCardVisualsAreBorn;
	public DuelAnimationPositionSlotList slotMyDeck;
	public DuelAnimationPositionSlotList slotYourDeck;
	public DuelAnimationPositionSlotList slotMyHand;
	public DuelAnimationPositionSlotList slotYourHand;
	public DuelAnimationPositionSlotList slotMyMonsterBattle;
	public DuelAnimationPositionSlotList slotYourMonsterBattle;
	public DuelAnimationPositionSlotList slotMyTacticsBattle;
	public DuelAnimationPositionSlotList slotYourTacticsBattle;
	public DuelAnimationPositionSlotList slotMyAnimation;
	public DuelAnimationPositionSlotList slotYourAnimation;
	public DuelAnimationPositionSlotList slotMyDead;
	public DuelAnimationPositionSlotList slotYourDead;

	public DuelMonsterAnimator myMonsterAnimator;
	public DuelMonsterAnimator yourMonsterAnimator;

	public DuelStateEffectAnimator myStateEffectAnimator;
	public DuelStateEffectAnimator yourStateEffectAnimator;

	/// <summary>
	/// Only cards in this list are ever moved by ApplyCardVisualizationMoveAnimation. InitCardList
	/// fills it, and the ListOfCards property returns the same list object.
	/// </summary>
	public List<DuelCard> listOfCards = new List<DuelCard>();
	public List<DuelCard> ListOfCards { get { return this.listOfCards; } }

	/// <summary>
	/// Raised by FireAnimationFinishedAfter, both after a move pass and after the battle animation.
	/// </summary>
	public event System.Action AnimationFinishedEvent;

	#region Show Effect Image
	private DuelSceneCardEffectImage effectImage;
	private ResizingImageLoader effectImageIcon;
	private ResizingImageLoader whiteCardImageLoader;
	public SysFontText effectName;
	public SysFontText effectDescription;

	/// <summary>
	/// Caches the loaders from the sequence manager's UI and from the scene object named
	/// "WhiteCard". ShowEffectImage and ShowEffectIconAndFade use these and expect Start to have
	/// run first.
	/// </summary>
	void Start() {
		effectImage = DuelSequenceManager.Instance.uiManager.effectImageLoader;
		effectImageIcon = DuelSequenceManager.Instance.uiManager.iconImageLoader;
		whiteCardImageLoader = GameObject.Find("WhiteCard").GetComponent<ResizingImageLoader>();
	}

	/// <summary>
	/// Does nothing when effectData is null. It picks a background by card kind: monster, item
	/// tactics, or any other card, which is cast to DuelCardTactics. Only monsters show the large
	/// icon and play a sound named after the effect's resource; other cards play "Default". The
	/// name and description texts then fade to full alpha over 1s, and a second tween delayed by 1s
	/// fades them to zero over 1.5s, so the text is gone at 2.5s.
	/// </summary>
	public void ShowEffectImage(DuelCard card, WebEffectData effectData) {
		if (effectData == null) return;

		if (card is DuelCardMonster) {
			effectImage.ShowEffect("GUI Dynamic_" + InterScene.Instance.settings.LanguageString + "/Monster_EffectBack", true, new Vector2(0f,0f), new Vector3(51.2f,0f,11.2f), 0f, 0.5f, 1f, 1.5f);
			// The large overlay is requested only when the effect's script is a status effect and
			// the card's owner is not the local player.
			ShowEffectIconAndFade(effectData.resourceName, card.GetExecutableScript(effectData).isStatusEffect && card.ownerActor.player != DuelSequenceManager.Instance.myPlayer);
			PlaySound(effectData.resourceName);
		}
		else {
			if ((card as DuelCardTactics).TacticsType == TacticsCardType.ItemCard) {
				effectImage.ShowEffect("GUI Dynamic_" + InterScene.Instance.settings.LanguageString + "/Item_EffectBack", true, new Vector2(0f,0f), new Vector3(51.2f,0f,11.2f), 0f, 0.5f, 1f, 1.5f);
			}
			else {
				effectImage.ShowEffect("GUI Dynamic_" + InterScene.Instance.settings.LanguageString + "/Magic_EffectBack", true, new Vector2(0f,0f), new Vector3(51.2f,0f,11.2f), 0f, 0.5f, 1f, 1.5f);
			}
			PlaySound("Default");
		}
		effectName.Text = effectData.name;
		effectDescription.Text = effectData.description;

		HOTween.To(effectName.renderer.material, 1.0f, new TweenParms().Prop("color", new Color(1, 1, 1, 1)).Ease(EaseType.EaseOutQuad));
		HOTween.To(effectName.renderer.material, 1.5f, new TweenParms().Prop("color", new Color(1, 1, 1, 0)).Ease(EaseType.EaseOutQuad).Delay(1f));

		HOTween.To(effectDescription.renderer.material, 1.0f, new TweenParms().Prop("color", new Color(1, 1, 1, 1)).Ease(EaseType.EaseOutQuad));
		HOTween.To(effectDescription.renderer.material, 1.5f, new TweenParms().Prop("color", new Color(1, 1, 1, 0)).Ease(EaseType.EaseOutQuad).Delay(1f));
	}

	/// <summary>
	/// Plays only while the effect-sound setting is on. It loads the clip from the "Sounds" bundle
	/// and plays it on this object's AudioSource, replacing any clip that is playing.
	/// </summary>
	void PlaySound(string path) {
		if (InterScene.Instance.settings.IsEffect) {
			this.audio.clip = BundleLoader.Instance.LoadResource<AudioClip>("Sounds", path);
			this.audio.Play();
		}
	}

	/// <summary>
	/// The icon is loaded as "LargeIcon_" plus the path and fades in and out with 0.5 and 2.0 as
	/// arguments. When the large effect is wanted, the "LargeEffect_" texture is looked up. If none
	/// is found, "LargeEffect_Bleeding" is used instead, and then the white card fades out over 1s.
	/// </summary>
	void ShowEffectIconAndFade(string path, bool shouldShowLargeEffect) {
		effectImageIcon.LoadImageWithoutChangingSize("LargeIcon_"+path);
		effectImageIcon.GetComponent<WhiteCard>().StartFadeInOut(0.5f, 2.0f);

		if ( shouldShowLargeEffect ) {
			var tmp = BundleLoader.Instance.LoadResource<Texture2D>("Effects", "LargeEffect_" + path);
			if ( tmp != null )
				whiteCardImageLoader.transform.renderer.material.SetTexture("_MainTex", tmp);
			else {
				tmp = BundleLoader.Instance.LoadResource<Texture2D>("Effects", "LargeEffect_Bleeding");
				whiteCardImageLoader.transform.renderer.material.SetTexture("_MainTex", tmp);
			}
			whiteCardImageLoader.GetComponent<WhiteCard>().StartFadeOut(1.0f);
		}
	}
	
	/// <summary>
	/// Bursts a flare on every monster in both battle zones, mine first and then the opponent's.
	/// </summary>
	public void ShowRemainMonsterFlare()
	{
		foreach(var monster in DuelSequenceManager.Instance.myBattleZone.PossessingMonsterCards)
		{
			monster.cardVisualization.FlareAndHaloBurst();
		}
		foreach(var monster in DuelSequenceManager.Instance.yourBattleZone.PossessingMonsterCards)
		{
			monster.cardVisualization.FlareAndHaloBurst();
		}
	}
	#endregion

	/// <summary>
	/// Registers both decks and sets each card's logical position to its deck. It also sets each
	/// visual position to None, so every visual differs from its card and is picked up by the move
	/// pass. That pass runs silently, and card sounds are enabled only after it.
	/// </summary>
	public void InitCardList(List<DuelCard> myDeck,List<DuelCard> yourDeck)
	{
		foreach(var card in myDeck)
		{
			listOfCards.Add(card);
			card.cardPosition = CardPosition.MyDeck;
			if ( card.cardVisualization != null )
				card.cardVisualization.cardVisualizationPosition = CardPosition.None;
		}

		foreach(var card in yourDeck)
		{
			listOfCards.Add(card);
			card.cardPosition = CardPosition.YourDeck;
			if ( card.cardVisualization != null )
				card.cardVisualization.cardVisualizationPosition = CardPosition.None;
		}
		// Because the targets are MyDeck or YourDeck, the move pass sends these visuals to
		// CardsHome slots rather than to deck slots.
		ApplyCardVisualizationMoveAnimation(false);
		foreach(var card in myDeck)
		{
			if ( card.cardVisualization != null )
				card.cardVisualization.canPlaySound  = true;
		}
		foreach(var card in yourDeck)
		{
			if ( card.cardVisualization != null )
				card.cardVisualization.canPlaySound  = true;
		}
	}

	void Update () {


	}

	/// <summary>
	/// First clears the focus and selection lights on all cards. It then selects the cards whose
	/// visual lags behind their logical position and calls LeaveFromSlot on each before any new
	/// slot is chosen, so slots freed in this pass can be reused. tmp collects the latest finish
	/// time of any animated move.
	/// </summary>
	public void ApplyCardVisualizationMoveAnimation(bool shouldPlaySound) {


		float tmp = 0.0f;
		foreach(var card in listOfCards)
		{
			if(card.cardVisualization != null)
			{
				card.cardVisualization.HideFocusingLight();
				card.cardVisualization.HideSelectingLight();
			}
		}
		IEnumerable<VisualizationPositionPair<DuelCardVisualization, CardPosition>> firstIEnumerable = listOfCards
				.Where(n => n.cardVisualization != null && n.cardPosition != n.cardVisualization.cardVisualizationPosition)
					.Select(n => new  VisualizationPositionPair<DuelCardVisualization, CardPosition>(n.cardVisualization, n.cardPosition));
		foreach(var pair in firstIEnumerable)
		{
			var visualization = pair.Visualization;
			visualization.LeaveFromSlot();
		}
		// The query is lazy, so the filter runs again here after LeaveFromSlot. OrderBy buffers
		// all matches before the loop starts, so setting cardVisualizationPosition inside the loop
		// does not drop cards from it. The index of each card in PreviousSlotID order scales its
		// stagger delay.
		firstIEnumerable = firstIEnumerable
					.OrderBy(n => n.Visualization.PreviousSlotID);
		foreach(var pair in firstIEnumerable.Select((n,i) => new IndexedPair<int,VisualizationPositionPair<DuelCardVisualization, CardPosition>>(i,n))
			)
		{
			var pairValue = pair.Value;
			var visualization = pairValue.Visualization;

			DuelAnimationPostionSlot slot;
			// For non-deck targets, a visual still shown at a deck is first snapped onto a deck
			// slot, so its move starts from there. Deck targets are routed to CardsHome instead.
			if (pairValue.CardPositionOfCard != CardPosition.MyDeck && pairValue.CardPositionOfCard != CardPosition.YourDeck) {
				if (pairValue.Visualization.cardVisualizationPosition == CardPosition.MyDeck) {
					visualization.MoveToSlotImmediately(GetSlotFromCardPosition(CardPosition.MyDeck, visualization));
				}
				if (pairValue.Visualization.cardVisualizationPosition == CardPosition.YourDeck) {
					visualization.MoveToSlotImmediately(GetSlotFromCardPosition(CardPosition.YourDeck, visualization));
				}

				slot = GetSlotFromCardPosition(pairValue.CardPositionOfCard, visualization);
			} else {		
				slot = GetSlotFromCardPosition(CardPosition.CardsHome, visualization);
			}

			if(isDebug && slot != null) Debug.Log(slot.transform.parent.name);
			if ( slot != null) {
				// shouldFliped chooses the back or the front, and shouldSide chooses the sideways
				// variant of either.
				if(slot.shouldFliped)
				{
					if(slot.shouldSide)
					{
						visualization.ShowCardBackwardSide();
					}
					else
					{
						visualization.ShowCardBackward();
					}
				}
				else
				{
					if(slot.shouldSide)
					{
						visualization.ShowCardFrontSide();
					}
					else
					{
						visualization.ShowCardFront();
					}
				}
				// Immediate moves add nothing to tmp. If every move is immediate, tmp stays 0 and
				// the event fires after a zero-second wait.
				if (slot.shouldMoveImmediately) {
					visualization.MoveToSlotImmediately(slot);
				} else {

					// Duration is the target slot's timeToMove plus the timeToMove of the slot
					// being left. For example, with target 2, previous 2, wait 0.1 and index 3,
					// the move takes 4s after a 0.3s delay, so tmp becomes at least 4.3. Leaving a
					// slot listed in the target's ignoreWaitAgainst drops the delay.
					var previousAdditionalTime = 0.0f;
					if (visualization.previousSlot != null) {
						previousAdditionalTime += visualization.previousSlot.timeToMove;
					}
					if (visualization.previousSlot == null || !slot.ignoreWaitAgainst.Contains(visualization.previousSlot)) {
						visualization.MoveToSlot(slot, slot.timeToMove + previousAdditionalTime, slot.wait * pair.Index, shouldPlaySound);
						tmp = Mathf.Max(tmp, slot.timeToMove + previousAdditionalTime + slot.wait * pair.Index);
					} else {
						visualization.MoveToSlot(slot, slot.timeToMove + previousAdditionalTime, 0, shouldPlaySound);
						tmp = Mathf.Max(tmp, slot.timeToMove + previousAdditionalTime);
					}
				}
				// Change state of visualization after move
				visualization.cardVisualizationPosition = pairValue.CardPositionOfCard;
			}
		}
		// Fires AnimationFinishedEvent once the longest staggered move computed above should have
		// ended.
		StartCoroutine(FireAnimationFinishedAfter(tmp));
	}

	/// <summary>
	/// Maps a logical position to its slot list. Any position not handled here returns null. The
	/// caller then skips that card and leaves its visual position unchanged, so the card is
	/// selected again on the next pass.
	/// </summary>
	public DuelAnimationPostionSlot GetSlotFromCardPosition(CardPosition cardPosition, DuelCardVisualization visualization)
	{	
		switch(cardPosition)
		{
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

	/// <summary>
	/// Waits the given seconds on this component's coroutine and then raises
	/// AnimationFinishedEvent.
	/// </summary>
	System.Collections.IEnumerator FireAnimationFinishedAfter(float time) {
		yield return new WaitForSeconds(time);
		AnimationFinishedEvent.Invoke();
	}

	/// <summary>
	/// Monsters in each battle zone go to their side's animator with index 0, and tactics cards are
	/// numbered from 1 per side. The boolean argument is true for my side and false for the
	/// opponent's.
	/// </summary>
	public void MoveMonsterAndTacticsCardsToMonsterPosition()
	{
		foreach(var monster in DuelSequenceManager.Instance.yourBattleZone.PossessingMonsterCards)
		{
			yourMonsterAnimator.MoveMonsterAnimationToMonsterPosition(monster.cardVisualization,false,0);
		}
		foreach(var monster in DuelSequenceManager.Instance.myBattleZone.PossessingMonsterCards)
		{
			myMonsterAnimator.MoveMonsterAnimationToMonsterPosition(monster.cardVisualization,true,0);
		}
		int count = 1;
		foreach(var tactics in DuelSequenceManager.Instance.yourBattleZone.PossessingTacticsCards)
		{
			yourMonsterAnimator.MoveMonsterAnimationToMonsterPosition(tactics.cardVisualization,false,count++);
		}
		count = 1;
		foreach(var tactics in DuelSequenceManager.Instance.myBattleZone.PossessingTacticsCards)
		{
			myMonsterAnimator.MoveMonsterAnimationToMonsterPosition(tactics.cardVisualization,true,count++);
		}
	}

	

	/// <summary>
	/// Unloads unused assets first, then loads each monster card found in either battle zone into
	/// its side's animator and starts the idle animation.
	/// </summary>
	public void PrepareToShowBattleAnimation()
	{
		Resources.UnloadUnusedAssets();

		foreach(var tmp in DuelSequenceManager.Instance.yourBattleZone.CardList)
		{
			if(tmp is DuelCardMonster)
			{
				yourMonsterAnimator.LoadMonsterAnimationWithInformationFrom(tmp);
				yourMonsterAnimator.PlayMonsterAnimationForIdle();
			}
		}
		foreach(var tmp in DuelSequenceManager.Instance.myBattleZone.CardList)
		{
			if(tmp is DuelCardMonster)
			{
				myMonsterAnimator.LoadMonsterAnimationWithInformationFrom(tmp);
				myMonsterAnimator.PlayMonsterAnimationForIdle();
			}
		}
	}
	/// <summary>
	/// Uses the first monster card in each battle zone. AnimationFinishedEvent fires after a fixed
	/// 4s, whatever the result.
	/// </summary>
	public void ShowBattleAnimation()
	{	
		DuelCard myCard = DuelSequenceManager.Instance.myBattleZone.CardList.Find(n => n is DuelCardMonster);
		DuelCard yourCard = DuelSequenceManager.Instance.yourBattleZone.CardList.Find(n => n is DuelCardMonster);
			
		yourMonsterAnimator.PlayMonsterAnimationWithInformationFrom(yourCard);
		myMonsterAnimator.PlayMonsterAnimationWithInformationFrom(myCard);
		ShowAttackDirection(myCard,yourCard);
		ShowWinLoseDrawEffect(myCard,yourCard);
		
		StartCoroutine(FireAnimationFinishedAfter(4.0f));
	}
	void ShowAttackDirection(DuelCard tmp, DuelCard opponent)
	{
		StartCoroutine(ShowAttackDirectionCoroutine(tmp,opponent,2.0f));
	}
	IEnumerator ShowAttackDirectionCoroutine(DuelCard tmp, DuelCard opponent,float time)
	{
		yield return 1;
	}
	void ShowWinLoseDrawEffect(DuelCard tmp, DuelCard opponent)
	{
		StartCoroutine(ShowWinLoseDrawEffectCoroutine(tmp,opponent,2.0f));
	}
	/// <summary>
	/// The outcome is read from my card: draw is checked first, then win, and anything else is a
	/// loss. Win and loss first show the attack direction, using false with my monster type or true
	/// with the opponent's. Then they wait the given time, show the result for 1s, and add a
	/// caption with the winning card's name. A loss also vibrates the device when vibration is
	/// enabled.
	/// </summary>
	IEnumerator ShowWinLoseDrawEffectCoroutine(DuelCard tmp, DuelCard opponent,float time)
	{
		var notificationManager = DuelNotificationManager.Instance;

		if(tmp.DidDraw)
		{
			yield return new WaitForSeconds(time);
			DuelSequenceManager.Instance.uiManager.ShowWinLoseDraw(WinLoseDraw.Draw,1.0f);
			notificationManager.AddCaptionComponents(null, null, InterScene.Instance.LocalizedText.WinningCardTextWithIndex(3));
		}
		else if(tmp.DidWin)
		{
			DuelCardMonster tmpCard = (DuelCardMonster)tmp;
			DuelSequenceManager.Instance.uiManager.ShowAttackDirection(false, tmpCard.MonsterType);
			yield return new WaitForSeconds(time);
			DuelSequenceManager.Instance.uiManager.ShowWinLoseDraw(WinLoseDraw.Win,1.0f);
			notificationManager.AddCaptionComponents(null, null, InterScene.Instance.LocalizedText.WinningCardTextWithIndex(2), tmpCard.CardName);
		}
		else
		{
			DuelCardMonster opponentCard = (DuelCardMonster)opponent;
			DuelSequenceManager.Instance.uiManager.ShowAttackDirection(true, opponentCard.MonsterType);
			yield return new WaitForSeconds(time);
			if (InterScene.Instance.settings.IsVibration) {
				Handheld.Vibrate();
			}
			DuelSequenceManager.Instance.uiManager.ShowWinLoseDraw(WinLoseDraw.Lose,1.0f);
			notificationManager.AddCaptionComponents(null, null, InterScene.Instance.LocalizedText.WinningCardTextWithIndex(2), opponentCard.CardName);
		}
	}
	
	/// <summary>
	/// Resets both monster animators, the opponent's first.
	/// </summary>
	public void UnloadMonsterAnimation()
	{
		yourMonsterAnimator.ResetMonsterAnimation();
		myMonsterAnimator.ResetMonsterAnimation();
	}
}





/// <summary>
/// Collects the DuelAnimationPostionSlot components under this object and hands them out to cards.
/// </summary>
public class DuelAnimationPositionSlotList : MonoBehaviour {
	bool isSlotListInited = false;
	public List<DuelAnimationPostionSlot> slotList = new List<DuelAnimationPostionSlot>();

	/// <summary>
	/// When every slot is occupied, it returns the first slot, which then holds several cards.
	/// Otherwise it prefers an empty slot that this visual visited before, and falls back to the
	/// first empty one. For example, with A occupied, B empty, and C empty and visited, it returns
	/// C; without the visit, it returns B.
	/// </summary>
	public DuelAnimationPostionSlot GetAvailableSlot(DuelCardVisualization visualization) {

		if(isSlotListInited == false)
		{
			InitSlotList();
		}
		var emptySlots = slotList.Where(n => !n.Occupied);		// slot that are not occupied
		if(emptySlots.Count() == 0) {	// if the number of available slots is none
			return slotList.First();	// simply take the first one 
		} else {
			var cardVisitedEmptySlots = emptySlots.Where(n => n.previouslyVisitedCards.Contains(visualization));
			if(cardVisitedEmptySlots.Count() == 0) {
				return emptySlots.First();
			} else {
				return cardVisitedEmptySlots.First();
			}
		}
	}

	/// <summary>
	/// GetAvailableSlot also initialises the list on its own, in case it is called before Awake.
	/// </summary>
	void Awake () {

		if(isSlotListInited)
		{
			return;
		}
		InitSlotList();
	}

	void InitSlotList()
	{
		isSlotListInited = true;
		// A list filled in the inspector is kept as it is; children are searched only when the
		// list is empty.
		if(slotList.Count() > 0) return;
		foreach(var slot in gameObject.GetComponentsInChildren<DuelAnimationPostionSlot>()) {
			slotList.Add(slot);
		}
	}
}
/// <summary>
/// One position a card visual can occupy, with its move timing, facing and camera-tracking
/// settings.
/// </summary>
public class DuelAnimationPostionSlot : MonoBehaviour {
	public int occupationCount;

	/// <summary>
	/// Occupied whenever occupationCount is above zero. The count can exceed 1 when
	/// GetAvailableSlot falls back to the first slot.
	/// </summary>
	public bool Occupied { get { if(occupationCount > 0) return true; else return false; } }

	private bool isNoneMarked=false;
	public bool IsNoneMarked
	{
		get { return isNoneMarked; }
		set { isNoneMarked = value; }
	}

	/// <summary>
	/// When IsNoneMarked is set, the reported position is shifted by 1.3 down on y and back on z
	/// from the transform.
	/// </summary>
	public Vector3 Position {
		get {
			if(!isNoneMarked)
				return transform.position ;
			else
				return transform.position + new Vector3 (0, -1.3f, -1.3f);
		}
	}

	public int id;
	
	public DuelCardVisualization visualization;

	/// <summary>
	/// Seconds to move into this slot. It is also added to the next move's duration when a card
	/// leaves this slot.
	/// </summary>
	public float timeToMove=2f;

	public bool shouldFliped;
	public bool shouldSide;
	public bool shouldMoveImmediately;
	public bool shouldFaceCamera;
	public bool shouldBasedOnPerpendicular;
	/// <summary>
	/// Per-card stagger: multiplied by the card's index in the move pass to give its start delay.
	/// </summary>
	public float wait;
	
	public float smallRotation=5f;

	/// <summary>
	/// Cards arriving from any slot in this list start without the stagger delay.
	/// </summary>
	public List<DuelAnimationPostionSlot> ignoreWaitAgainst;

	public List<DuelCardVisualization> previouslyVisitedCards;
	
	Transform cameraTransform;
	DuelSceneMainCameraPosition mainCameraPosition;

	/// <summary>
	/// Caches the main camera's DuelSceneMainCameraPosition and its transform, which LateUpdate
	/// uses to orient the occupant.
	/// </summary>
	void Start()
	{
		mainCameraPosition = Camera.mainCamera.GetComponent<DuelSceneMainCameraPosition>();
		if(mainCameraPosition != null)
		{
			cameraTransform = mainCameraPosition.transform;
		}
	}
	/// <summary>
	/// Runs after the frame's updates and turns the current occupant toward the camera when
	/// shouldFaceCamera is set. The free mode zeroes x in the slot-to-camera vector and rotates
	/// local up onto it. The perpendicular mode copies precomputed rotations, adding a 180° turn
	/// about y when flipped; the 360° on x is a full turn.
	/// </summary>
	void LateUpdate () {
		if(visualization!= null && shouldFaceCamera)
		{
			if(shouldBasedOnPerpendicular == false)
			{
				Vector3 v = cameraTransform.position - transform.position;
				v.x = 0;
				Quaternion newRotation;
				if(shouldFliped)
				{
					newRotation = Quaternion.FromToRotation(Vector3.up, v);
				}
				else
				{
					newRotation = Quaternion.FromToRotation(Vector3.up, v);
				}

				visualization.transform.localRotation = newRotation;
			}
			else
			{
				if(shouldFliped)
				{
					visualization.transform.localRotation = mainCameraPosition.focusToCameraRotationForFlipped;
					visualization.transform.Rotate(new Vector3(360,180,0));
				}
				else
				{
					visualization.transform.localRotation = mainCameraPosition.focusToCameraRotationForNoneFlipped;
				}
			}
		}
	}
	
	/// <summary>
	/// Records the visual as the occupant and counts it. When several cards share a slot,
	/// visualization holds only the last one added.
	/// </summary>
	public void AddVisual(DuelCardVisualization inputVisualization)
	{
		visualization = inputVisualization;
		occupationCount++;
	}
	/// <summary>
	/// Clears the occupant and lowers the count by one.
	/// </summary>
	public void RemoveVisualt(DuelCardVisualization inputVisualization)
	{
		visualization = null;
		occupationCount--;
	}
}
