/*
 * Drives the on-screen card object for a duel card: it loads bezel, backboard and illustration
 * materials, shows name, description and power text, and animates moves, rotations, lights and
 * flare effects with HOTween. In the duel scene, Start looks up the scene anchors, subscribes to
 * click events and camera-view changes, and then runs the shared initialisation. Tapping a card in
 * hand enlarges it toward the nearer magnify anchor. A second tap on the enlarged card counts as
 * the use or not-use button, and a tap elsewhere sends it back to its slot. Slot bookkeeping in
 * positionSlot and previousSlot tells the retreat where to return.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class DuelCardVisualization : MonoBehaviour {
	public bool isDebug;
	public DuelCard duelCard;
	public CardPosition cardVisualizationPosition;
	
	/// <summary>
	/// Set only by MonsterPoppingAnimation, so it stays false (right side) until that runs.
	/// ShowCardSide and StartNumberFlareAnimation read it to pick the side rotation and the halo
	/// shader.
	/// </summary>
	private bool isOnLeft;
	
	public bool canPlaySound = false;
	
	public string monsterAnimationTypeName;
	public string illustName;
	public CardRankType rank;
	
	public CardType cardType;
	private MonsterCardType monsterType;
	private TacticsCardType tacticsType;
	
	private int cardPower;
	
	/// <summary>
	/// Euler angles passed to RotateTo by the ShowCard* methods. ShowCardSide tweens to the left or
	/// right angle over one second; every other method snaps to its angle instantly.
	/// </summary>
	public Vector3 rotationForLeft;
	public Vector3 rotationForRight;
	public Vector3 rotationForFront;
	public Vector3 rotationForBack;
	public Vector3 rotationForSideBack;
	public Vector3 rotationForSideFront;
	
	public Renderer focusingLight;
	public Renderer selectingLight;
	
	public Renderer backboard;
	public Renderer bezel;
	
	public Renderer primaryVisual;
	public Renderer secondaryVisual;
	
	public Renderer flare;
	public Renderer halo;
	public Renderer powerHalo;
	
	public Renderer tapToSelect;
	public Renderer tapToDeselect;
	
	public tk2dTextMesh cardPowerText;
	public string cardDescription = string.Empty;//can be used to store the text even when it isn't loaded
	public string cardName = string.Empty;//can be used to store the text even when it isn't loaded
	public SysFontText cardNameText;
	public SysFontText cardDescText;
	private Animation cardAnimation;
	private DuelAnimation animationManager;
	
	private CardIcons iconsList;
	
	/// <summary>
	/// positionSlot is the slot the card currently occupies and is cleared by LeaveFromSlot.
	/// previousSlot keeps the last slot entered, so CompleteMagnifyRetreating still has a place to
	/// return to after the card leaves.
	/// </summary>
	public DuelAnimationPostionSlot positionSlot;
	public DuelAnimationPostionSlot previousSlot;

	private bool isFocused = false;
	private bool isSelected = false;
	/// <summary>
	/// isMagnified becomes true only when the enlarge tween completes. isMagnifyRetreating is true
	/// from the start of a retreat until CompleteMagnifyRetreating, so during the forward tween
	/// both are false.
	/// </summary>
	private bool isMagnified = false;
	private bool isMagnifyRetreating = false;
	public bool isMarkedAsAvailForThisState = false;//most of time it means card shown on screen can be used for something at the moment
	public bool isMoving = false;
	
	private Transform magnifyingPositionLeft;
	private Transform magnifyingPositionRight;
	
	public GameObject filler;
	
	private bool shouldShowMonsterWinningAnimation = false;
	
	/// <summary>
	/// Both flags are raised by click events during the frame and read and cleared in LateUpdate.
	/// They are never carried over to the next frame.
	/// </summary>
	private bool isNonClickableOrButtonPlaceClicked = false;//When user clicked non clickable place or button place
	private bool isButtonPlaceClicked = false;//when user clicked button place

	/// <summary>
	/// Buttons whose clicks must not count as a tap away from the card. It is filled from the
	/// children of the scene object named "Buttons" and is an empty list when that object is absent
	/// or outside the game scene.
	/// </summary>
	private List<tk2dButton> buttonsToIgnore;

	
	/// <summary>
	/// Assigning a new type redraws the bezel and text through Reset. Initiation writes the backing
	/// field directly, so the initial load does not redraw twice.
	/// </summary>
	public MonsterCardType MonsterType
	{
		get	{ return monsterType; }
		set
		{ 
			monsterType = value;
			Reset();
		}
	}
	
	public TacticsCardType TacticsType
	{
		get	{ return tacticsType; }
		set
		{ 
			tacticsType = value;
			Reset();
		}
	}
	
	/// <summary>
	/// Only a real change has any effect. For example, going from 5 to 8 plays the increasing
	/// one-second power flare and then redraws, while 8 to 8 does nothing. The backing field is
	/// updated before Reset, so the new number appears in the text.
	/// </summary>
	public int CardPower
	{
		get	{ return cardPower; }
		set
		{
			if(value > cardPower)
			{
				cardPower = value;
				StartNumberFlareAnimation(0.0f, 1f, false);
				Reset();
			}
			else if(value < cardPower)
			{
				cardPower = value;
				StartNumberFlareAnimation(0.0f, 1f, true);
				Reset();
			}
		}
	}
	
	/// <summary>
	/// Returns 0 when the card has never entered a slot.
	/// </summary>
	public int PreviousSlotID
	{
		get
		{
			if(previousSlot != null)
			{
				return previousSlot.id;
			}
			else
			{
				return 0;
			}
		}
	}
	
	public bool isUsedForGameScene = true;
	
	/// <summary>
	/// False while the enlarge tween is still running, because isMagnified is only set when that
	/// tween completes.
	/// </summary>
	public bool IsSomethingWithMagnifying
	{
		get 
		{ 
			if(isMagnified || isMagnifyRetreating)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
	}
	
	public bool ShouldShowMonsterWinningAnimation
	{
		get 
		{ 
			if(duelCard.DidWin)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
	}
	
	public void InitPosition()
	{
	}
	
	/// <summary>
	/// Each lookup runs only when the field is still unassigned, so references already set on the
	/// component are kept. buttonsToIgnore is created on both branches, so later code can iterate
	/// it without a null check.
	/// </summary>
	void Start () 
	{
		if(isUsedForGameScene)
		{
			if(cardAnimation == null)
			{
				cardAnimation = GetComponent<Animation>();
			}
			
			if(animationManager == null)
			{
				animationManager = DuelAnimation.Instance;
			}
			
			if(iconsList == null)
			{
				iconsList = GetComponentInChildren<CardIcons>();
			}
			
			if(magnifyingPositionLeft == null)
			{
				GameObject tmpGameObject = GameObject.Find("MagnifyLeft");
				
				if(tmpGameObject != null)
				{
					magnifyingPositionLeft = tmpGameObject.transform;
				}
			}
			
			if(magnifyingPositionRight == null)
			{
				GameObject tmpGameObject = GameObject.Find("MagnifyRight");
				
				if(tmpGameObject != null)
				{
					magnifyingPositionRight = tmpGameObject.transform;
				}
			}
			
			if(GameObject.Find("Buttons") != null)
			{
				buttonsToIgnore = new List<tk2dButton>(GameObject.Find("Buttons").GetComponentsInChildren<tk2dButton>());
			}
			else
			{
				buttonsToIgnore = new List<tk2dButton>();
			}
			
			InitiationForDuelScene();
		}
		else
		{
			buttonsToIgnore = new List<tk2dButton>();
		}
	}
	
	/// <summary>
	/// A tap elsewhere retreats the enlarged card over half a second, unless the tap was on one of
	/// the buttons. Clearing both flags here means each tap is judged within the frame it happened.
	/// </summary>
	void LateUpdate()
	{
		//For clearing the card unclick
		if(isNonClickableOrButtonPlaceClicked && !isButtonPlaceClicked)
		{
			MagnifyRetreating(0.5f);
		}
		
		isNonClickableOrButtonPlaceClicked = false;
		isButtonPlaceClicked = false;
	}
	
	/// <summary>
	/// The click handlers are attached to this object's ClickableObject, and one handler is
	/// attached to each button in buttonsToIgnore. Start must therefore fill buttonsToIgnore before
	/// this runs.
	/// </summary>
	void InitiationForDuelScene()
	{
		Initiation();
        
		LoadBezelImages(false);
		
		GetComponent<ClickableObject>().ClickHappend += OnClick;
		GetComponent<ClickableObject>().ClickHappendButNotThisObject += OnOtherPlaceClick;
		
		foreach(tk2dButton button in buttonsToIgnore)
		{
			button.ClickHappendForThisObject += OnButtonOtherPlaceClick;
		}
		
		if(isUsedForGameScene)
		{
			DuelSequenceManager.Instance.cameraManager.SeeingPositionChanged += OnCameraSeeingObjectChange;
		}
	}
	
	/// <summary>
	/// Used outside the duel scene. It sets the card and loads textures with shouldUpdateTexture
	/// true, but attaches no click or camera handlers. The illustration name is read from the card
	/// data's image list under the Illust key.
	/// </summary>
	public void ReInitiationForNonDuelScene(DuelCard duelcardInput)
	{
		duelCard = duelcardInput;
		
		Initiation();
		
		LoadBezelImages(true);
		
		LoadIllust(duelcardInput.CardData.imageList[ResourceImageType.Illust.ToString()], true);
	}
	
	/// <summary>
	/// Copies power and type from the card into the backing fields, bypassing the property setters,
	/// so no power flare plays and Reset is not triggered. It then clears every light, effect and
	/// tip renderer, so a freshly initialised card shows none of them.
	/// </summary>
	private void Initiation()
	{
		if(duelCard != null)
		{
			cardPower = duelCard.Power;
			
			if(duelCard is DuelCardMonster)
			{
				DuelCardMonster tmpDuelCardMonster = duelCard as DuelCardMonster;
				monsterType = tmpDuelCardMonster.MonsterType;
				
				if(iconsList == null)
				{
					iconsList = GetComponentInChildren<CardIcons>();
				}
				// Effect icons are only filled for monster cards that carry an effect list and
				// have a CardIcons child.
				if(tmpDuelCardMonster.WebEffectList != null && iconsList != null)
				{
					iconsList.GetIconsList(tmpDuelCardMonster.WebEffectList);
				}
			}
			if(duelCard is DuelCardTactics)
			{
				DuelCardTactics tmpDuelCardTactics = duelCard as DuelCardTactics;
				tacticsType = tmpDuelCardTactics.TacticsType;
			}
		}
		
		SetText();
		HideSelectingLight();
		HideFocusingLight();
		
		if(flare != null)
			flare.enabled = false;
		if(halo != null)
			halo.enabled = false;
		if(powerHalo != null)
			powerHalo.enabled = false;
		
		if(tapToSelect != null)
			tapToSelect.enabled = false;
		if(tapToDeselect != null)
			tapToDeselect.enabled = false;
	}
	
	public void Reset()
	{
		LoadBezelImages(false);
		SetText();
	}
	
	/// <summary>
	/// Branches on the cardType field rather than on the duelCard subclass. In the monster branch,
	/// a type other than Fire, Water or Woods leaves the bezel material as it was.
	/// </summary>
	public void LoadBezelImages(bool shouldUpdateTexture)
	{
		if(cardType == CardType.MonsterCard)
		{
			backboard.material = DuelSceneAssemblerCardVisualization.Instance.LoadImageForMaterial(backboard.material, "Back_Monster", shouldUpdateTexture);
			
			switch(monsterType)
			{
			case MonsterCardType.Fire:
				bezel.material = DuelSceneAssemblerCardVisualization.Instance.LoadImageForMaterial(bezel.material, "Bezel_Fire_0", shouldUpdateTexture);
				break;
			case MonsterCardType.Water:
				bezel.material = DuelSceneAssemblerCardVisualization.Instance.LoadImageForMaterial(bezel.material, "Bezel_Water_0", shouldUpdateTexture);
				break;
			case MonsterCardType.Woods:
				bezel.material = DuelSceneAssemblerCardVisualization.Instance.LoadImageForMaterial(bezel.material, "Bezel_Woods_0", shouldUpdateTexture);
				break;
			}
		}
		else
		{
			// Tactics artwork depends on the card data, so without a card nothing is loaded.
			if(duelCard == null)
			{
				return;
			}
			if(duelCard.CardData.webCardType == WebCardType.TacticsItem)
			{
				backboard.material = DuelSceneAssemblerCardVisualization.Instance.LoadImageForMaterial(backboard.material, "Back_Item", shouldUpdateTexture);
				bezel.material = DuelSceneAssemblerCardVisualization.Instance.LoadImageForMaterial(bezel.material, "Bezel_Tactics_Item", shouldUpdateTexture);
			}
			else
			{
				backboard.material = DuelSceneAssemblerCardVisualization.Instance.LoadImageForMaterial(backboard.material, "Back_Magic", shouldUpdateTexture);
				bezel.material = DuelSceneAssemblerCardVisualization.Instance.LoadImageForMaterial(bezel.material, "Bezel_Tactics_Magic", shouldUpdateTexture);
			}
		}
	}
	
	/// <summary>
	/// For monsters, the background texture name drops the last character of illustName and appends
	/// "_BG". For example, "Golem2" loads "Card Illusts/Monster/Golem2" and "Card
	/// Illusts/Monster/Golem_BG". An empty name makes Substring throw.
	/// </summary>
	public void LoadIllust(string illustName, bool shouldUpdateTexture)
	{
		if(cardType == CardType.MonsterCard)
		{
			primaryVisual.material = DuelSceneAssemblerCardVisualization.Instance.LoadImageForMaterial(primaryVisual.material, "Card Illusts/Monster/" + illustName, shouldUpdateTexture);
			secondaryVisual.material = DuelSceneAssemblerCardVisualization.Instance.LoadImageForMaterial(secondaryVisual.material, "Card Illusts/Monster/" + illustName.Substring(0, illustName.Length - 1) + "_BG", shouldUpdateTexture);
		}
		else
		{
			if(duelCard.CardData.webCardType == WebCardType.TacticsItem)
			{
				primaryVisual.material = DuelSceneAssemblerCardVisualization.Instance.LoadImageForMaterial(primaryVisual.material, "Card Illusts/Item/" + illustName, shouldUpdateTexture);
			}
			else
			{
				primaryVisual.material = DuelSceneAssemblerCardVisualization.Instance.LoadImageForMaterial(primaryVisual.material, "Card Illusts/Magic/" + illustName, shouldUpdateTexture);
			}

		}
	}
	
	/// <summary>
	/// When there is no duelCard, cardName and cardDescription keep whatever was stored in them
	/// earlier. Power text exists only on monster cards, and Commit makes the tk2d mesh apply the
	/// new text.
	/// </summary>
	private void SetText()
	{
		if(duelCard != null)
		{
			cardDescription = duelCard.DescriptionText;
			cardName = duelCard.CardName;
		}
		
		if(cardType == CardType.MonsterCard)
		{
			cardPowerText.text = cardPower.ToString();
			cardPowerText.Commit();
		}
		
		cardNameText.Text = cardName;
		cardDescText.Text = cardDescription;
	}
	
	/// <summary>
	/// Despite the name, this is a 0.3 second tween. It does not register the card with the slot or
	/// change positionSlot or previousSlot.
	/// </summary>
	public void MoveToSlotImmediatelyWithoutChangingOtherValues(DuelAnimationPostionSlot slot)
	{
		Vector3 destination = slot.Position;
		
		HOTween.Kill(transform);
        HOTween.To(transform, 0.3f, new TweenParms().Prop("localPosition", destination).Ease(EaseType.EaseOutQuad));
	}
	
	/// <summary>
	/// Clears magnification and lights first, then registers the card in the slot's visited list
	/// and visual list before starting the tween. Both positionSlot and previousSlot point at the
	/// new slot afterwards.
	/// </summary>
	public void MoveToSlot(DuelAnimationPostionSlot slot, float time, float wait, bool shouldPlaySound)
	{
		ProcessThingsBeforeMoving();
		
		slot.previouslyVisitedCards.Add(this);
		positionSlot = slot;
		previousSlot = slot;
		slot.AddVisual(this);
		
		Vector3 destination = slot.Position;
		MoveTo(destination, time, wait, shouldPlaySound);
	}
	
	public void MoveToSlotImmediately(DuelAnimationPostionSlot slot)
	{
		ProcessThingsBeforeMoving();
		
		slot.previouslyVisitedCards.Add(this);
		positionSlot = slot;
		previousSlot = slot;
		slot.AddVisual(this);
		
		Vector3 destination = slot.Position;
		
		if(isDebug)
			Debug.Log("Move to: " + destination);
		
		transform.localPosition = destination;
	}
	
	/// <summary>
	/// Sets the world position rather than the local one, and leaves all slot bookkeeping
	/// untouched.
	/// </summary>
	public void MoveToSlotPositionImmediately(DuelAnimationPostionSlot slot)
	{
		transform.position = slot.Position;
	}
	
	/// <summary>
	/// A zero time makes MagnifyRetreating snap back immediately, so the following move starts from
	/// the slot rather than from the magnify anchor.
	/// </summary>
	public void ProcessThingsBeforeMoving()
	{
		if(IsSomethingWithMagnifying)
		{
			MagnifyRetreating(0.0f);
		}
        	
		HideSelectingLight();
		HideFocusingLight();
	}
	
	public void LeaveFromSlot()
	{
		if(positionSlot != null)
		{
			positionSlot.RemoveVisualt(this);
		}
		positionSlot = null;
	}
	
	public void StartFlareAndHaloAnimation(float after, float duration)
	{
		StartCoroutine(StartFlareAndHaloAnimationCoroutine(after, duration));
	}
	
	/// <summary>
	/// With a duration of 2.5: the halo grows to 1.4 times and the flare to 1.2 times over 0.3 s,
	/// while the flare keeps turning 180 degrees every 3 s. Then the halo eases to 1.25 times.
	/// Fading and halving start at 2.0 s (duration minus 0.5, clamped at zero). At 2.8 s the
	/// looping flare tweens are killed and the scales and rotation captured at the start are
	/// restored.
	/// </summary>
	private IEnumerator StartFlareAndHaloAnimationCoroutine(float after, float duration)
	{
		yield return new WaitForSeconds(after);

		HideFocusingLight();
		HideSelectingLight();
		
		Vector3 tmpHalo = halo.transform.localScale;
		Vector3 tmpFlare = flare.transform.localScale;
		Quaternion tmpFlareRotation = flare.transform.localRotation;
		
		halo.enabled = true;
		flare.enabled = true;
		
        halo.renderer.material.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		flare.renderer.material.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		
		HOTween.To(halo.transform, 0.3f, new TweenParms().Prop("localScale", tmpHalo * 1.4f).Ease(EaseType.EaseOutQuad));
		HOTween.To(flare.transform, 0.3f, new TweenParms().Prop("localScale", tmpFlare * 1.2f).Ease(EaseType.EaseOutQuad));
		
		HOTween.To(flare.transform, 3f, new TweenParms().Prop("localRotation", tmpFlareRotation.eulerAngles + new Vector3(0.0f, 180.0f, 0.0f)).Ease(EaseType.EaseOutQuad).Delay(0.1f).Loops(-1));

		HOTween.To(halo.transform, 0.3f, new TweenParms().Prop("localScale", tmpHalo * 1.25f).Ease(EaseType.EaseOutQuad).Delay(0.3f));
		
		HOTween.To(halo.renderer.material, 1f, new TweenParms().Prop("color", new Color(1.0f, 1.0f, 1.0f, 0.0f)).Ease(EaseType.EaseOutQuad).Delay(Mathf.Clamp(duration - 0.5f, 0.0f, int.MaxValue)));
		HOTween.To(flare.renderer.material, 1f, new TweenParms().Prop("color", new Color(1.0f, 1.0f, 1.0f, 0.0f)).Ease(EaseType.EaseOutQuad).Delay(Mathf.Clamp(duration - 0.5f, 0.0f, int.MaxValue)));
		  
		HOTween.To(halo.transform, 0.3f, new TweenParms().Prop("localScale", tmpHalo / 2.0f).Ease(EaseType.EaseOutQuad).Delay(Mathf.Clamp(duration - 0.5f, 0.0f, int.MaxValue)));
		HOTween.To(flare.transform, 0.3f, new TweenParms().Prop("localScale", tmpFlare / 2.0f).Ease(EaseType.EaseOutQuad).Delay(Mathf.Clamp(duration - 0.5f, 0.0f, int.MaxValue)));
		
		yield return new WaitForSeconds(duration + 0.3f);
		
		HOTween.Kill(flare.transform);
		halo.transform.localScale = tmpHalo;
		flare.transform.localScale = tmpFlare;
		flare.transform.localRotation = tmpFlareRotation;
		
		halo.enabled = false;
		flare.enabled = false;
	}
	
	public void FlareAndHaloBurst()
	{
		StartCoroutine(FlareAndHaloBurstCoroutine());
	}
	
	/// <summary>
	/// The halo starts black and opaque, doubles in size while tweening to transparent white over
	/// one second, and is then restored and hidden.
	/// </summary>
	private IEnumerator FlareAndHaloBurstCoroutine()
	{
		HideFocusingLight();
		HideSelectingLight();
		
		Vector3 tmp = halo.transform.localScale;
		
        halo.renderer.material.color = new Color(0.0f, 0.0f, 0.0f, 1.0f);
		halo.enabled = true;
		
		HOTween.To(halo.transform, 1f, new TweenParms().Prop("localScale", tmp * 2.0f).Ease(EaseType.EaseOutQuad));
		HOTween.To(halo.renderer.material, 1f, new TweenParms().Prop("color", new Color(1.0f, 1.0f, 1.0f, 0.0f)).Ease(EaseType.EaseOutQuart));
		
		yield return new WaitForSeconds(1f);
		
		halo.transform.localScale = tmp;
		halo.renderer.material.color = new Color(0.0f, 0.0f, 0.0f, 1.0f);
		
		halo.enabled = false;
	}
	
	/// <summary>
	/// The shader is chosen before the coroutine starts, according to which side the card was
	/// popped to.
	/// </summary>
	public void StartNumberFlareAnimation(float after, float duration, bool isDecreasing)
	{
		if(powerHalo == null)
		{
			return;
		}
		
		if(isOnLeft)
		{
			powerHalo.renderer.material.shader = Shader.Find("DOF/DOFShader");
		}
		else
		{
			powerHalo.renderer.material.shader = Shader.Find("DOF/DOFShader+");
		}
		
		StartCoroutine(StartNumberFlareAnimationCoroutine(after, duration, isDecreasing));
	}
	
	/// <summary>
	/// The halo takes one tint for a decrease and another for an increase. Over the first half of
	/// the duration it grows to 300 times its scale. Over the second half it settles to 240 times
	/// and fades to zero alpha. The original scale is then restored and the renderer hidden.
	/// </summary>
	private IEnumerator StartNumberFlareAnimationCoroutine(float after, float duration, bool isDecreasing)
	{
		yield return new WaitForSeconds(after);
		
		Color destinationColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		
		if(isDecreasing)
		{
			destinationColor = new Color(0.3647059f, 0.07058824f, 0.5764706f, 1.0f);
		}
		else
		{
			destinationColor = new Color(0.6784314f, 0.3647059f, 0.0f, 1.0f);
		}
		
		Vector3 tmp = powerHalo.transform.localScale;
		
        powerHalo.renderer.material.color = new Color(destinationColor.r, destinationColor.g, destinationColor.b, 1.0f);
		powerHalo.enabled = true;
		
		HOTween.To(powerHalo.transform, duration/2.0f, new TweenParms().Prop("localScale", 300.0f * tmp).Ease(EaseType.EaseOutExpo));
		
		yield return new WaitForSeconds(duration/2.0f);
		
		HOTween.To(powerHalo.transform, duration/2.0f, new TweenParms().Prop("localScale", 240.0f * tmp).Ease(EaseType.EaseOutExpo));
		HOTween.To(powerHalo.renderer.material, duration/2.0f, new TweenParms().Prop("color", new Color(destinationColor.r, destinationColor.g, destinationColor.b, 0.0f)).Ease(EaseType.EaseOutExpo));
		
		yield return new WaitForSeconds(duration/2.0f);
		
		powerHalo.transform.localScale = tmp;
		
		powerHalo.enabled = false;
		
	}

	public void ShowCardDeath()
	{
		RotateTo(rotationForBack, 0.0f);
	}
	
	public void ShowCardBackward()
	{
		RotateTo(rotationForBack, 0.0f);
	}
	
	public void ShowCardBackwardSide()
	{
		RotateTo(rotationForSideBack, 0.0f);
	}
	
	public void ShowCardFrontSide()
	{
		RotateTo(rotationForSideFront, 0.0f);
	}
	
	public void ShowCardFrontSideWithBurst()
	{
		ShowCardFrontSide();
		ShowFocusingLightBurst();
	}
	
	public void ShowCardFront()
	{
		RotateTo(rotationForFront, 0.0f);
	}
	
	public void ShowCardFrontWithBurst()
	{
		ShowCardFront();
		ShowFocusingLightBurst();
	}
	
	public void ShowCardSide()
	{
		if(isOnLeft)
		{
			RotateTo(rotationForLeft, 1.0f);
		}
		else
		{
			RotateTo(rotationForRight, 1.0f);
		}
	}

	/// <summary>
	/// A zero time snaps the rotation and plays the card sound when canPlaySound allows it. Any
	/// other time kills every running tween on the transform, position moves included, and rotates
	/// without sound.
	/// </summary>
	private void RotateTo(Vector3 destination, float time)
	{
		if(time != 0.0f)
		{
			HOTween.Kill(transform);
         	HOTween.To(transform, time, new TweenParms().Prop("localRotation", Quaternion.Euler(destination)).Ease(EaseType.EaseOutQuad));
		}
		else
		{
			transform.localRotation = Quaternion.Euler(destination);
			
			CardSoundPlay();
		}
	}

	/// <summary>
	/// Killing earlier transform tweens keeps a previous move or magnify tween from fighting this
	/// one. The sound fires when the tween starts, which is after the wait delay.
	/// </summary>
	private void MoveTo(Vector3 destination, float time, float wait, bool shouldPlaySound)
	{
		HOTween.Kill(transform);
		
		if(shouldPlaySound)
		{
			HOTween.To(transform, time, new TweenParms().Prop("localPosition", destination).Ease(EaseType.EaseOutExpo).Delay(wait).OnStart(CardSoundPlay));
		}
		else
		{
			HOTween.To(transform, time, new TweenParms().Prop("localPosition", destination).Ease(EaseType.EaseOutExpo).Delay(wait));
		}
	}

	private void CardSoundPlay()
	{
		if(!canPlaySound)
		{
			return;
		}
		
		GameObject.Find("EffectSoundManager").GetComponent<SoundManager>().PlaySound("Sound_CardFriction");	
	}
	
	/// <summary>
	/// Tactics cards are snapped to the side-front angle first, so the return tween below captures
	/// that rotation. The small y value of 0.1 or -0.1 is chosen by which side of 180 degrees the
	/// current y angle lies. The return tween captures the position and rotation at call time and
	/// starts at startAfter plus 2.75 s, which is when the 2.5 s flare that began at startAfter
	/// plus 0.25 s ends.
	/// </summary>
	public void MoveToCenterThenReturn(float startAfter = 0f)
	{
		HOTween.Kill(transform);
		
		if(duelCard is DuelCardTactics)
		{
			ShowCardFrontSide();	
		}
		
		if(transform.localRotation.eulerAngles.y < 180.0f)
		{
			HOTween.To(transform, 0.25f, new TweenParms().Prop("position", new Vector3(0.0f, transform.position.y, transform.position.z)).Prop("localRotation", new Vector3(270.0f, 0.1f, 0.0f)).Ease(EaseType.EaseOutQuad).Delay(startAfter));
		}
		else
		{
			HOTween.To(transform, 0.25f, new TweenParms().Prop("position", new Vector3(0.0f, transform.position.y, transform.position.z)).Prop("localRotation", new Vector3(270.0f, -0.1f, 0.0f)).Ease(EaseType.EaseOutQuad).Delay(startAfter));
		}
		
		StartFlareAndHaloAnimation(startAfter + 0.25f, 2.5f);
	
		HOTween.To(transform, 0.25f, new TweenParms().Prop("position", transform.position).Prop("localRotation", transform.localRotation).Ease(EaseType.EaseOutQuad).Delay(startAfter + 2.75f));
	}
	
	
	/// <summary>
	/// Snaps the card face-up at the given local position and hides every light, effect and tip
	/// renderer.
	/// </summary>
	public void MoveToMonsterPostion(Vector3 destination)
	{
	   	transform.localPosition = destination;
		transform.localRotation = Quaternion.Euler(new Vector3(270f, 0f, 0f));
		
		focusingLight.enabled = false;
		selectingLight.enabled = false;
		
		if(flare != null)
			flare.enabled = false;
		if(halo != null)
			halo.enabled = false;
		if(powerHalo != null)
			powerHalo.enabled = false;
		
		HideTips();
	}
	
	/// <summary>
	/// This is where isOnLeft is set. The card tilts 30 degrees toward the given side while the
	/// main illustration fades to transparent over one second. ShowPrimaryVisualIfFadedOut restores
	/// the alpha.
	/// </summary>
	public void MonsterPoppingAnimation(bool isRight)
	{
		Vector3 destination;
		
		if(isRight)
		{
			destination = new Vector3(270f, 30f, 0f);
			isOnLeft = false;
		}
		else
		{
			destination = new Vector3(270f, -30f, 0f);
			isOnLeft = true;
		}
	
		HOTween.Kill(transform);
		HOTween.To(transform, 1f, new TweenParms().Prop("localRotation", destination));
		HOTween.To(primaryVisual.renderer.material, 1f, new TweenParms().Prop("color", new Color(1.0f, 1.0f, 1.0f, 0.0f)));
		
		HideTips();
	}
	
	public void ShowPrimaryVisualIfFadedOut()
	{
		primaryVisual.material.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	}
	
	public void CardDestroyAnimation()
	{
	}
	
	private IEnumerator CardDestroyAnimationCoroutine(float duration)
	{
		yield return 1;
	}
	
	public void HideSelectingLight()
	{
		selectingLight.enabled = false;
		isSelected = false;
	}
	
	/// <summary>
	/// The selecting and focusing lights are mutually exclusive: showing either one hides the other
	/// and clears its flag.
	/// </summary>
	public void ShowSelectingLight()
	{
		HideFocusingLight();
		selectingLight.enabled = true;
		isSelected = true;
	}
	
	public void HideFocusingLight()
	{
		focusingLight.enabled = false;
		isFocused = false;
	}
	
	/// <summary>
	/// Captures the scale before showing the light, so the pulse to 1.1 times over 0.05 s returns
	/// to the original scale over the next 0.1 s.
	/// </summary>
	public void ShowSelectingLightBattleheart()
	{
		Vector3 tmp = selectingLight.transform.localScale;
		
		ShowSelectingLight();
		
		HOTween.To(selectingLight.transform, 0.05f, new TweenParms().Prop("localScale", tmp * 1.1f).Ease(EaseType.EaseOutQuad));
		HOTween.To(selectingLight.transform, 0.1f, new TweenParms().Prop("localScale", tmp).Ease(EaseType.EaseOutQuad).Delay(0.05f));		
	}
	
	public void ShowFocusingLight()
	{
		HideSelectingLight();
		focusingLight.enabled = true;
		isFocused = true;
	}
	
	public void ShowFocusingLightBattleheart()
	{
		Vector3 tmp = focusingLight.transform.localScale;
		
		ShowFocusingLight();
		
		HOTween.To(focusingLight.transform, 0.05f, new TweenParms().Prop("localScale", tmp * 1.1f).Ease(EaseType.EaseOutQuad));
		HOTween.To(focusingLight.transform, 0.1f, new TweenParms().Prop("localScale", tmp).Ease(EaseType.EaseOutQuad).Delay(0.05f));		
	}
	
	/// <summary>
	/// Does nothing when the card is already focused, so an active focus is not restarted.
	/// </summary>
	public void ShowFocusingLightBurst()
	{
		if(isFocused)
		{
			return;
		}
		
		StartCoroutine(ShowFocusingLightBurstCoroutine());
	}
	
	/// <summary>
	/// The light starts black and opaque, grows to 1.5 times while fading over one second, and is
	/// then restored and hidden through HideFocusingLight.
	/// </summary>
	private IEnumerator ShowFocusingLightBurstCoroutine()
	{
		Vector3 tmp = focusingLight.transform.localScale;
		
		focusingLight.renderer.material.color = new Color(0.0f, 0.0f, 0.0f, 1.0f);
		
		ShowFocusingLight();
		
		HOTween.To(focusingLight.transform, 1f, new TweenParms().Prop("localScale", tmp * 1.5f).Ease(EaseType.EaseOutQuad));
		HOTween.To(focusingLight.renderer.material, 1f, new TweenParms().Prop("color", new Color(0.0f, 0.0f, 0.0f, 0.0f)).Ease(EaseType.EaseOutQuart));
		
		yield return new WaitForSeconds(1f);
		
		focusingLight.transform.localScale = tmp;
		focusingLight.renderer.material.color = new Color(0.0f, 0.0f, 0.0f, 1.0f);
		
		HideFocusingLight();
	}

	/// <summary>
	/// Any camera view other than the own-hand view snaps an enlarged card back immediately.
	/// </summary>
	public void OnCameraSeeingObjectChange()
	{
		if(DuelSequenceManager.Instance.cameraManager.currentViewMode != CameraViewMode.SeeMyHand && IsSomethingWithMagnifying)
		{
			MagnifyRetreating(0.0f);
		}
	}

	/// <summary>
	/// Refused while the card is moving, while the camera disallows card selection, or while a
	/// magnify is running in either direction. The nearer anchor is chosen by world distance. For
	/// example, a card at x = -3 with anchors at -5 and 5 is 2 from the left and 8 from the right,
	/// so it goes left. isMagnified is only set when the tween completes.
	/// </summary>
	public void Magnify(float time)
	{
		if(isMoving || 
			!DuelSequenceManager.Instance.cameraManager.IsCardSelectionAvail || 
				isMagnifyRetreating || 
					isMagnified)
		{
			return;
		}

		if(magnifyingPositionLeft == null || magnifyingPositionRight == null)
		{
			return;
		}
		
		float distanceToLeft = (magnifyingPositionLeft.position - transform.position).magnitude;
		float distanceToRight = (magnifyingPositionRight.position - transform.position).magnitude;
			
		HOTween.Kill(transform);
		
		if(distanceToLeft < distanceToRight)
		{
            HOTween.To(transform, time, new TweenParms().Prop("localPosition", magnifyingPositionLeft.localPosition).Ease(EaseType.EaseInOutQuad).OnComplete(CompleteMagnify));
		}
		else
		{
            HOTween.To(transform, time, new TweenParms().Prop("localPosition", magnifyingPositionRight.localPosition).Ease(EaseType.EaseInOutQuad).OnComplete(CompleteMagnify));
		}
		
		DuelSequenceManager.Instance.uiManager.ShowCardEffectInformation(duelCard);
		
		// The focusing renderer is enabled directly here, without setting isFocused.
		if(!isSelected)
		{
			focusingLight.enabled = true;	
		}
		
		if(!isSelected)
		{
			ShowTapToSelectTip();
		}
		else
		{
			ShowTapToDeselctTip();
		}
		
		GameObject.Find("EffectSoundManager").GetComponent<SoundManager>().PlaySound("Sound_Magnify");	
	}
	
	/// <summary>
	/// When the card is not enlarged, or is already retreating, a timed call is ignored. A zero
	/// time always forces an immediate snap back. StopAllCoroutines ends any flare, halo, power or
	/// focus-burst coroutine started on this component.
	/// </summary>
	public void MagnifyRetreating(float time)
	{
		if(!isMagnified || isMagnifyRetreating)
		{
			if(time != 0.0f)
			{
			 	return;
			}
		}
		
		isMagnifyRetreating = true;
		
		StopAllCoroutines();
		
		if(time == 0.0f)
		{
            CompleteMagnifyRetreating();
		}
		else
		{
			HOTween.Kill(transform);
			HOTween.To(transform, time, new TweenParms().Prop("localPosition", positionSlot.Position).Ease(EaseType.EaseInOutQuad).OnComplete(CompleteMagnifyRetreating));
		}
		
		HideTips();
	}
	
	private void CompleteMagnify()
	{
		isMagnified = true;
	}
	
	/// <summary>
	/// Returns to positionSlot if the card still has one, otherwise to previousSlot; with neither,
	/// the position is left as it is. Both magnify flags and the focusing light are cleared in
	/// every case.
	/// </summary>
	private void CompleteMagnifyRetreating()
	{
		if(positionSlot != null)
		{
			transform.localPosition = positionSlot.Position;
		}
		else if(previousSlot != null)
		{
			transform.localPosition = previousSlot.Position;
		}
		isMagnifyRetreating = false;
		isMagnified = false;
		focusingLight.enabled = false;
	}

	/// <summary>
	/// A tap is ignored while another card in the owner's hand is enlarged or retreating. On an
	/// enlarged card, a tap counts as the use button when the card is unselected and as the not-use
	/// button when it is selected, and the card then retreats. Otherwise the tap goes to the owning
	/// player only for hand or battle-zone cards, and battle-zone monsters also show their effect
	/// information.
	/// </summary>
	public void OnClick()
	{

		if(duelCard.ownerActor.player.handOfThisActor.CardList.Exists(n => n.cardVisualization.IsSomethingWithMagnifying && !n.cardVisualization.Equals(this)))
		{
			return;
		}

		if(IsSomethingWithMagnifying)
		{
			if(!isSelected)
			{
				DuelSequenceManager.Instance.uiManager.OnUserPressedUseButton();
				MagnifyRetreating(0.25f);
			}
			else
			{
				DuelSequenceManager.Instance.uiManager.OnUserPressedNotUseButton();
				MagnifyRetreating(0.25f);
			}
		}
		else
		{
			if(duelCard.ownerActor is DuelActorHand)
	        {    
	            duelCard.OwnerPlayer.OnDuelCardClick(duelCard);
	        }
			else if(duelCard.ownerActor is DuelActorBattleZone)
			{
				if(duelCard is DuelCardMonster)
				{
					DuelSequenceManager.Instance.uiManager.ShowCardEffectInformation(duelCard);
				}
				
	            duelCard.OwnerPlayer.OnDuelCardClick(duelCard);
	        }
		}
	}
	
	public void OnOtherPlaceClick()
	{
		isNonClickableOrButtonPlaceClicked = true;
	}
	
	public void OnButtonOtherPlaceClick()
	{
		isButtonPlaceClicked = true;
	}
	
	/// <summary>
	/// The select tip appears only when the current selection mode matches the card kind and the
	/// user has not yet finished selecting that kind. The deselect tip below checks only the mode
	/// and the card kind.
	/// </summary>
	private void ShowTapToSelectTip()
	{
		HideTips();
		if((DuelSequenceManager.Instance.uiManager.cardSelectionMode == CardSelectionAcceptMode.MonsterSelect && duelCard is DuelCardMonster && !DuelSequenceManager.Instance.uiManager.DidUserSelectMonsterFully)
			|| (DuelSequenceManager.Instance.uiManager.cardSelectionMode == CardSelectionAcceptMode.TacticsSelect && duelCard is DuelCardTactics && !DuelSequenceManager.Instance.uiManager.DidUserSelectTacticsFully))
		{
			if(tapToSelect != null)
				tapToSelect.enabled = true;
		}
	}
	private void ShowTapToDeselctTip()
	{
		HideTips();
		if((DuelSequenceManager.Instance.uiManager.cardSelectionMode == CardSelectionAcceptMode.MonsterSelect && duelCard is DuelCardMonster)
			|| (DuelSequenceManager.Instance.uiManager.cardSelectionMode == CardSelectionAcceptMode.TacticsSelect && duelCard is DuelCardTactics))
		{
			if(tapToDeselect != null)
				tapToDeselect.enabled = true;
		}
	}
	
	private void HideTips()
	{
		if(tapToSelect != null)
			tapToSelect.enabled = false;
		if(tapToDeselect != null)
			tapToDeselect.enabled = false;
	}

}
