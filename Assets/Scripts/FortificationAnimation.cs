/*
 * Plays the card upgrade result sequence. FortificationManager calls InitContents with the before
 * and after cards and then PlayUpgradeAnimation. That method ends at once on the error result;
 * otherwise it runs a timed coroutine. Phase 1 shows the old card and a caption, phase 2 plays a
 * sound and reveals the effect objects and flare, and phase 3 shows the new card and branches on
 * the result type read from FortificationManager. A successful evolve goes on to a second
 * coroutine that moves the card onto the monster stage and fades in before-and-after info. The
 * result branches end by calling EndAnimation, which enables the exit button.
 */
using UnityEngine;
using System.Collections;

using Holoville.HOTween;

/// <summary>
/// fortification animation class
/// </summary>
public class FortificationAnimation : MonoBehaviour {

	
	[SerializeField] private SysFontText caption;
	[SerializeField] private SysFontText lowerInfo;
	[SerializeField] private SysFontText upperInfo;
	
	/// <summary>
	/// Set only in InitContents, so InitContents has to run before any phase reads a caption.
	/// </summary>
	private NotificationDataCacheList language;

	[SerializeField] private DuelCardVisualization cardVisual;
	[SerializeField] private GameObject positionOfMonster;
	
	/// <summary>
	/// Both cards are supplied by InitContents. The new card can be null, and Phase3 checks for
	/// that before showing it.
	/// </summary>
	private DuelCard previousCard;
	private DuelCard newCard;
	
	[SerializeField] private DuelMonsterAnimator monsterAnimation;
	
	[SerializeField] private tk2dButton exitButton;
	
	[SerializeField] private GameObject wreath;
	
	[SerializeField] private EasyMotion2D.SpriteRenderer flareRenderer;
	
	[SerializeField] private System.Collections.Generic.List<GameObject> gameObjectForChanging;
	[SerializeField] private System.Collections.Generic.List<GameObject> gameObjectForUpgradeSuccessful;

	[SerializeField] private Renderer backgroundImageToFade;
	
	[SerializeField] private FortificationManager fortificationManager;
	
	// passing message
	public void InitContents(DuelCard previousCard, DuelCard newCard){
		this.previousCard = previousCard;
		this.newCard = newCard;
	
		language = InterScene.Instance.LocalizedText;
		// Activates the card visual and all its children, so the phases can reinitialise it.
		cardVisual.gameObject.SetActiveRecursively(true);
		
		
	}
	
	#region Call from animation
	
	public void PlayUpgradeAnimation(){
		// On the error result no card animation runs, and the exit button is enabled right away.
		if( fortificationManager.FortificationResultType == FortificationResultType.UPGRADE_ERROR_SID )
			EndAnimation();
		else
			StartCoroutine(PlayUpgradeAnimationCoroutine());
	}

	
	private IEnumerator PlayUpgradeAnimationCoroutine(){
		// Phase 1
		Phase1();
		
		// Phase 2 starts 1 s after phase 1 and phase 3 starts 2 s after phase 2, so the result
		// appears 3 s after the coroutine starts.
		yield return new WaitForSeconds(1.0f);
		
		// Phase 2
		Phase2();
		
		yield return new WaitForSeconds(2.0f);
		
		// Phase 3
		Phase3();
	}
	
	#endregion
	
	#region Animation Phases
	
	private void UpdateDuelCardVisual(DuelCard card){		
		// One shared visual is reinitialised from whichever card is passed, and the card is linked
		// back to it. The same object shows the old card in phase 1 and the new card in phase 3.
		cardVisual.ReInitiationForNonDuelScene(card);
		card.cardVisualization = cardVisual;
	}
	
	private void Phase1(){
		// fade in the caption
		// show previous card
		
		try{
		// Caption indices used: 1 here, 2 and 3 for upgrade and evolve success, and 4 to 7 for the
		// failure kinds. Exceptions in each phase are only logged, so the coroutine still goes on
		// to the next phase.
		caption.Text = language.FortificationWithIndex(1);

		UpdateDuelCardVisual(previousCard);
		}
		catch(System.Exception e){
			UnityEngine.Debug.Log(e);
		}
	}
	
	private void Phase2(){
		try{
		GameObject.Find("EffectSoundManager").GetComponent<SoundManager>().PlaySound("Fortification_Progress");
		foreach(GameObject gameObjectHideOrNot in gameObjectForChanging){
			// Both the active flag and the renderer are switched on here, and phase 3 switches
			// both off for the same list.
			gameObjectHideOrNot.active = true;
			gameObjectHideOrNot.renderer.enabled = true;
		}
		
		if(InterScene.Instance.settings.showLog == true)
			Debug.Log("Show flare");
		
		// 3. show flare
		flareRenderer.gameObject.active = true;
		}
		catch(System.Exception e){
			Debug.Log(e);
		}
	}
	
	private void Phase3(){
		try{
		// show new card
		if(newCard != null)
			UpdateDuelCardVisual(newCard);
		
		// Process the SID
		if( fortificationManager.FortificationResultType == FortificationResultType.UPGRADE_SUCCESS ){
			Phase3Success();
		}
		else{
			// Only the four failure kinds set a caption. Any other non-success result keeps the
			// phase 1 caption but still ends the animation.
			switch(fortificationManager.FortificationResultType){
			case FortificationResultType.UPGRADE_FAILURE:
				caption.Text = language.FortificationWithIndex(4);
				break;
			case FortificationResultType.UPGRADE_FAILURE_DECREASE:
				caption.Text = language.FortificationWithIndex(5);
				break;
			case FortificationResultType.UPGRADE_FAILURE_MIN:
				caption.Text = language.FortificationWithIndex(6);
				break;
			case FortificationResultType.UPGRADE_FAILURE_DESTROY:
				caption.Text = language.FortificationWithIndex(7);
				// Only the destroy result also fades the card out.
				Phase3SuperFailure();
				break;
				
			}
			
			EndAnimation();
			
		}
		
		// Runs after either branch and hides the phase 2 effects. On evolve this happens while the
		// evolution coroutine is still in its first one-second wait.
		foreach(GameObject gameObjectHideOrNot in gameObjectForChanging){
			gameObjectHideOrNot.active = false;
			gameObjectHideOrNot.renderer.enabled = false;
		}
		
		
		if(InterScene.Instance.settings.showLog == true)
			Debug.Log("Hide flare");
		
		flareRenderer.gameObject.active = false;
		}
		catch(System.Exception e){
			Debug.Log(e);
		}
		
	}
	
	private void Phase3Success(){
		if(InterScene.Instance.settings.showLog == true)
			Debug.Log("Phase 3 Success");
		
		
		GameObject.Find("EffectSoundManager").GetComponent<SoundManager>().PlaySound("Fortification_Success");

		wreath.gameObject.active = true;
		// Grows the wreath to 20 times its current local scale over one second.
		HOTween.To(wreath.transform, 1.0f, new TweenParms().Prop("localScale", wreath.transform.localScale*20.0f) );
			
		// Set Caption and Action	
		if( fortificationManager.FortificationType == FortificationType.EVOLVE){
			caption.Text = language.FortificationWithIndex(3);
			// This path does not call EndAnimation; the evolution coroutine calls it once all the
			// info has appeared.
			Phase4Evolution();
			
		} else {
			caption.Text = language.FortificationWithIndex(2);
			EndAnimation();
		}
	}

	
	private void Phase3SuperFailure(){
		if(InterScene.Instance.settings.showLog == true)
			Debug.Log("Phase 3 Failure");

		
		GameObject.Find("EffectSoundManager").GetComponent<SoundManager>().PlaySound("Fortification_Fail");
		
		// destory the card
		
		HOTween.To(cardVisual.primaryVisual.material, 1.0f, new TweenParms().Prop("color", new Color(1,1,1,0)));
		
	}
	
	
	private void Phase4Evolution(){
		StartCoroutine(Phase4EvolutionCoroutine());
	}
	
	private IEnumerator Phase4EvolutionCoroutine(){
		
		yield return new WaitForSeconds(1.0f);
		
		HOTween.To(wreath.transform.renderer.material, 1.0f, new TweenParms().Prop("color", new Color(1,1,1,0)));

		// 1. Move the card to the position in the emtpy monster stage
		cardVisual.transform.parent = positionOfMonster.transform;
		// The card is reparented under the stage object first, and then its world position eases
		// onto the stage over one second.
		HOTween.To(cardVisual.transform, 1.0f, new TweenParms().Prop("position", positionOfMonster.transform.position).Ease(EaseType.EaseOutExpo));

		// Fades the background in to opaque white during the same second.
		HOTween.To(backgroundImageToFade.renderer.material, 1.0f, new TweenParms().Prop("color", new Color(1,1,1,1)));
		
		
		yield return new WaitForSeconds(1.0f);
		
		
		// 2. Go to next monsterStage
		// 2.1. NewCard Class 읽어서 monsterStage를 채운다.
		
		wreath.gameObject.active = false;
		
		monsterAnimation.LoadMonsterAnimationWithInformationFrom(newCard);
		monsterAnimation.PlayMonsterAnimationForIdle();
		
		// 2.2. Change After / Before code
		string uppertext = previousCard.Power + " " + previousCard.CardName + "\n" + previousCard.DescriptionText;
		
		
		// Each block is the power, a space and the name, then the description on a new line; for
		// example, power 5 and name X give "5 X" followed by the description.
		string lowertext = newCard.Power + " " + newCard.CardName + "\n" + newCard.DescriptionText;
		
		upperInfo.Text = uppertext;
		lowerInfo.Text = lowertext;
		
		foreach(GameObject gameObjectHideOrNot in gameObjectForUpgradeSuccessful){ // this makes infomation gameobject no appear
			if(gameObjectHideOrNot.renderer != null)
				gameObjectHideOrNot.transform.renderer.material.color = new Color(1,1,1,0);
		}
		
		foreach(GameObject gameObjectHideOrNot in gameObjectForUpgradeSuccessful){ // this makes infomation gameobject appear sequently
			gameObjectHideOrNot.active = true;
			
			// Objects with a renderer fade in over 0.3 s and start 0.5 s apart. Objects without a
			// renderer are only activated and add no delay.
			if(gameObjectHideOrNot.renderer != null){
				gameObjectHideOrNot.renderer.enabled = true;
				gameObjectHideOrNot.transform.renderer.material.color = new Color(1,1,1,0);
				HOTween.To(gameObjectHideOrNot.transform.renderer.material, 0.3f, new TweenParms().Prop("color", new Color(1,1,1,1)));
				yield return new WaitForSeconds(0.5f);
			}
		}
		
	
		EndAnimation();
		
	}
	
	/// <summary>
	/// Makes the exit button visible and clickable. Exceptions are only logged, so the calling
	/// coroutine or phase is not interrupted.
	/// </summary>
	private void EndAnimation(){
		try{
			if(InterScene.Instance.settings.showLog == true)
				Debug.Log("End Animation");
		// enable exit button
		exitButton.renderer.enabled = true;
		exitButton.enabled = true;
		}
		catch(System.Exception e){
			UnityEngine.Debug.Log(e);
		}
	}
	
	#endregion
	
	

}
