/*
 * Plays a card's monster sprite animation and its sounds for one duel round.
 * LoadMonsterAnimationWithInformationFrom must run first. It stores the card's visualization,
 * loads one clip from Resources, splits it into idle, attack, hit and end frame ranges, and loads
 * the attack and hit sounds through BundleLoader. isMonsterAccepted then gates all later playback.
 * PlayMonsterAnimationWithInformationFrom picks the draw, win or lose coroutine from the card's
 * flags. FadeMonster changes only the sprite's alpha, and ResetMonsterAnimation clears the clips
 * and restores the card's own visual.
 */
using UnityEngine;
using System.Collections;

public class DuelMonsterAnimator : MonoBehaviour {
	
	public bool isDebug;
	public bool isRight;
	
	public EasyMotion2D.SpriteRenderer spriteMonsterRenderer;
	public EasyMotion2D.SpriteAnimation monsterAnimation;
	
	private EasyMotion2D.SpriteAnimationClip tmpClip;
	
	private EasyMotion2D.SpriteAnimationClip attackingClip;
	private EasyMotion2D.SpriteAnimationClip hitClip;
	private EasyMotion2D.SpriteAnimationClip projectileClip;
	
	private string idleClipName;
	private string attackClipName;
	private string hitClipName;
	private string endClipName;
	
	/// <summary>
	/// Stays false until a clip loads. The playback methods return early while it is false.
	/// </summary>
	private bool isMonsterAccepted = false;
	
	private AudioSource audioSource;
	
	private AudioClip attackingSound;
	private AudioClip hitSound;
	private AudioClip projectileSound;
	
	private DuelCardVisualization visualizationInterest;
	
	/// <summary>
	/// Requests sounds with empty names as a baseline, before any card has supplied real names.
	/// </summary>
	public void Start ()
	{
		audioSource = GetComponent<AudioSource>();
		LoadMonsterSound(string.Empty, string.Empty, string.Empty);
	}
	
	private void LoadMonsterSound ( string idle, string attacking, string hit )
	{
		attackingSound = BundleLoader.Instance.LoadResource<AudioClip>("Sounds", attacking);
		hitSound = BundleLoader.Instance.LoadResource<AudioClip>("Sounds", hit);
	}
	
	/// <summary>
	/// Example: "Dragon" loads "Dragon_Resources/Dragon_Animation". The clip is split by frame
	/// ranges: idle 0–19, attack 20–59, hit 60–79, and end reusing 0–19. Each part starts as
	/// WrapMode.Once, and the playback methods change wrap modes later.
	/// </summary>
	private void LoadMonsterAnimation (string clipName )
	{
		tmpClip = Resources.Load(clipName + "_Resources/" + clipName + "_Animation") as EasyMotion2D.SpriteAnimationClip;
		
		// On a missing clip the flag goes false and the clip names keep any values from an earlier
		// load.
		if (tmpClip == null)
		{
			isMonsterAccepted = false;
			return;
		}
		else
		{
			isMonsterAccepted = true;
		}
		
		idleClipName = "idleClip";
		
		monsterAnimation.AddClip(tmpClip, idleClipName, 0, 19);
		monsterAnimation[idleClipName].wrapMode = WrapMode.Once;
		
		attackClipName = "attackClip";
		
		monsterAnimation.AddClip(tmpClip, attackClipName, 20, 59);
		monsterAnimation[attackClipName].wrapMode = WrapMode.Once;
		 
		hitClipName = "hitClip";
		
		monsterAnimation.AddClip(tmpClip, hitClipName, 60, 79);
		monsterAnimation[hitClipName].wrapMode = WrapMode.Once;
		
		endClipName = "endClip";
		
		// End reuses the idle frames. The win sequence loops it, so the winner settles back into
		// its idle pose.
		monsterAnimation.AddClip(tmpClip, endClipName, 0, 19);
		monsterAnimation[endClipName].wrapMode = WrapMode.Once;
	}
	
	private void SetAnimationTextureMonster ( string originalClipName, string spriteName )
	{
		
	}
	
	/// <summary>
	/// index selects a slot from my or your animation slot list. An index outside that list throws.
	/// </summary>
	public void MoveMonsterAnimationToMonsterPosition ( DuelCardVisualization cardVisual, bool forMyAnimation, int index )
	{
		if ( forMyAnimation ){
			MoveMonsterAnimationToMonsterPosition ( cardVisual, DuelAnimation.Instance.slotMyAnimation.slotList[index]);
		} else {
			MoveMonsterAnimationToMonsterPosition ( cardVisual, DuelAnimation.Instance.slotYourAnimation.slotList[index]);
		}
		
	}
	
	private void MoveMonsterAnimationToMonsterPosition ( DuelCardVisualization cardvisual, DuelAnimationPostionSlot positionSlot )
	{
		
		// If any effect's parsed script targets Control, the card stays face up even on a flipped
		// slot. The repeated GetExecutableScript call is answered from the card's cache.
		bool hasControlEffect = false;
		if(cardvisual!=null && cardvisual.duelCard!=null && cardvisual.duelCard.WebEffectList!=null)
		{
			foreach(WebEffectData datum in cardvisual.duelCard.WebEffectList)
			{
				if(cardvisual.duelCard.GetExecutableScript(datum)!=null && cardvisual.duelCard.GetExecutableScript(datum).targetEffectType == XMLDuelEffectType.Control) hasControlEffect = true;
			}
		}
		
		// Flipped slots without a control effect show the back, and all others show the front.
		// shouldSide then picks the side-on variant of either face.
		if ( positionSlot.shouldFliped && !hasControlEffect) {

			if(positionSlot.shouldSide) {
				cardvisual.ShowCardBackwardSide();
				
			} else {
				cardvisual.ShowCardBackward();
			}
		} else {
			if(positionSlot.shouldSide){
				cardvisual.ShowCardFrontSide();
				
			} else {
				cardvisual.ShowCardFront();
			}
	  	}
		
		cardvisual.MoveToSlotPositionImmediately ( positionSlot );
		
		// Hides the focusing light after the card has been placed in the slot.
		cardvisual.focusingLight.renderer.enabled = false;
		
	}
	
	public void LoadMonsterAnimationWithInformationFrom ( DuelCard card )  {
		visualizationInterest = card.cardVisualization;

		LoadMonsterAnimation ( card.CardData.monsterAnimation );
		// soundList is indexed directly for the Idle, Attack and Hit keys, while imageList is
		// checked with ContainsKey first.
		LoadMonsterSound ( card.CardData.soundList[ResourceSoundType.Idle.ToString()], card.CardData.soundList[ResourceSoundType.Attack.ToString()], card.CardData.soundList[ResourceSoundType.Hit.ToString()]);
		
		if ( card.CardData.imageList.ContainsKey(ResourceImageType.AnimationResourceName.ToString()) ) {
			SetAnimationTextureMonster ( card.CardData.monsterAnimation, card.CardData.imageList[ResourceImageType.AnimationResourceName.ToString()] );
		}
		
	}
	
	public void PlayMonsterAnimationWithInformationFrom ( DuelCard card ) {
		
		if (!isMonsterAccepted) {
			return;
		}
		
		// Draw is checked before win, so a card with both flags set plays the draw sequence.
		if ( card.DidDraw ){
			StartCoroutine( PlayMonsterAnimationForDraw () );
			
		} else if ( card.DidWin ){
			StartCoroutine ( PlayMonsterAnimationForWin () );
			
			
		} else {
			
			StartCoroutine( PlayMonsterAnimationForLose() );
		}
	}
	
	public void PlayMonsterAnimationForIdle () {
		
		
		if (!isMonsterAccepted) {
			return;
		}
		
		ShowMonster ();
		
		visualizationInterest.MonsterPoppingAnimation(isRight);
		
		// Switches idle to Loop. The win and lose sequences set it back to Once before queuing it.
		monsterAnimation[idleClipName].wrapMode = WrapMode.Loop;
		monsterAnimation.Play(idleClipName, PlayMode.StopAll);
	}
	
	/// <summary>
	/// Only moves the monster to the Default layer and waits three seconds. No clip is played.
	/// </summary>
	IEnumerator PlayMonsterAnimationForDraw () {
		monsterAnimation.gameObject.layer = LayerMask.NameToLayer("Default");
		
		// Play around smooth coming frame.
		yield return new WaitForSeconds (3f);
		
	}
	
	/// <summary>
	/// Uses the MonsterPrior layer. It queues a 0.3 s crossfade into idle, then attack, then a
	/// looping end clip; with CompleteOthers, each clip waits for the previous one to finish. The
	/// attack sound starts immediately, and the four seconds of waits add no further steps.
	/// </summary>
	IEnumerator PlayMonsterAnimationForWin () {
		monsterAnimation.gameObject.layer = LayerMask.NameToLayer("MonsterPrior");
		
		monsterAnimation[idleClipName].wrapMode = WrapMode.Once;
		monsterAnimation.CrossFadeQueued ( idleClipName, 0.3f,QueueMode.CompleteOthers,PlayMode.StopAll);
		
		monsterAnimation[attackClipName].wrapMode = WrapMode.Once;
		monsterAnimation.PlayQueued ( attackClipName, QueueMode.CompleteOthers, PlayMode.StopAll);
		
		monsterAnimation[endClipName].wrapMode = WrapMode.Loop;
		monsterAnimation.PlayQueued ( endClipName, QueueMode.CompleteOthers, PlayMode.StopAll);
		
		PlayMonsterAttackSound ();
		
		yield return new WaitForSeconds (1f);
		
		yield return new WaitForSeconds (2f);
		
		// Wait a second for the end animation movement.
		yield return new WaitForSeconds (1f);
		
		
	}
	
	/// <summary>
	/// Plays idle twice, the crossfade and then the queued play, before the hit clip. ClampForever
	/// holds the hit clip's last frame until the hide. The hit sound plays at 1 s and the fade-out
	/// starts at 2.5 s.
	/// </summary>
	IEnumerator PlayMonsterAnimationForLose () {
		monsterAnimation.gameObject.layer = LayerMask.NameToLayer("Default");
		
		monsterAnimation[idleClipName].wrapMode = WrapMode.Once;
		monsterAnimation.CrossFadeQueued ( idleClipName, 0.3f,QueueMode.CompleteOthers,PlayMode.StopAll);
		monsterAnimation.PlayQueued ( idleClipName, QueueMode.CompleteOthers, PlayMode.StopAll);
		
		monsterAnimation[hitClipName].wrapMode = WrapMode.ClampForever;
		monsterAnimation.PlayQueued ( hitClipName, QueueMode.CompleteOthers, PlayMode.StopAll);
		
		
		yield return new WaitForSeconds (1f);
		
		PlayMonsterHitSound();
		yield return new WaitForSeconds (1f);
		
		// Play around smooth coming frame.
		yield return new WaitForSeconds (0.5f);
		
		HideMonster();
	}
	
	public void ShowMonster () {
		StartCoroutine(FadeMonster( false, 1f ));
	}
	
	private void HideMonster () {
		StartCoroutine(FadeMonster( true, 0.5f ));
		
		// Clears the audio clip at once, while the 0.5 s fade keeps running.
		GetComponent<AudioSource>().clip = null;
	}
	
	/// <summary>
	/// Example: with a duration of 0.5, a fade-out at passed 0.25 gives alpha 0.5. The loop stops
	/// before reaching exactly 0 or 1, so the final assignment sets the exact end alpha.
	/// </summary>
	IEnumerator FadeMonster (bool fadeOut, float duration) {
		float passed = 0f;
		
		while(passed < duration) {
			if (fadeOut){
				spriteMonsterRenderer.color = new Color(1f,1f,1f,1f - passed / duration);
			} else {
				spriteMonsterRenderer.color = new Color(1f,1f,1f,passed / duration);
			}
			
			passed += Time.deltaTime;
			
			yield return 1;
		}
		
		if (fadeOut) spriteMonsterRenderer.color = new Color(1f,1f,1f,0f);
		else spriteMonsterRenderer.color = new Color(1f,1f,1f,1f);
	}
	

	
	private void PlayMonsterIdleSound () {
		
	}
	
	private void PlayMonsterAttackSound () {
		// Skipped entirely when effect sounds are turned off in the settings.
		if(!InterScene.Instance.settings.IsEffect)
		{
			return;
		}
		audioSource.clip = attackingSound;
		audioSource.Play();
	}
	
	private void PlayMonsterHitSound () {
		if(!InterScene.Instance.settings.IsEffect)
		{
			return;
		}
		audioSource.clip = hitSound;
		audioSource.Play();
	}
	
	/// <summary>
	/// Relies on visualizationInterest having been set by an earlier load call.
	/// </summary>
	public void ResetMonsterAnimation () {
		monsterAnimation.Clear();
		spriteMonsterRenderer.Clear();
		
		visualizationInterest.ShowPrimaryVisualIfFadedOut();
	}
}
