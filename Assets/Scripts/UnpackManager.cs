/*
 * Drives the card-pack opening screen, one card at a time. Start picks the shop or reward backdrop
 * from InterScene.Instance.isFromWebForCardOpen, records the button positions, hides the buttons
 * and requests the package's cards by packageID. The reply handler builds recentDuelCardList and
 * runs the reveal coroutine for card 0. After each reveal, the matching buttons are shown. Buttons
 * are shown or hidden only by moving them to, or 5000 units right of, their recorded positions.
 * Discarding asks for confirmation, sends a destroy request, then advances or exits, all through
 * the shared index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class UnpackManager : MonoBehaviour {
	/// <summary>
	/// Reply from the unpack request. Its packageType and packageSize feed the pack image and the
	/// analytics event name.
	/// </summary>
	private WebPackageData recentUnopendCardPackage;
	/// <summary>
	/// Stays null until the reply arrives. The reveal coroutine treats null or empty as nothing to
	/// show and offers only the exit.
	/// </summary>
	private List<DuelCard> recentDuelCardList;
	
	public GameObject package;
	public DuelCardVisualization visualizationForMonster;
	public DuelCardVisualization visualizationForTactics;
	public tk2dTextMesh text;
	public tk2dButton nextButton;
	public tk2dButton discardButton;
	public tk2dButton finishButton;
	/// <summary>
	/// These are captured in Start before HideButtons runs, because every show and hide method
	/// positions a button relative to them.
	/// </summary>
	private Vector3 nextButtonOriginalPosition;
	private Vector3 discardButtonOriginalPosition;
	private Vector3 finishButtonOriginalPosition;
	
	public GameObject backForShop;
	public GameObject backForReward;
	/// <summary>
	/// Position of the card on screen. Only OnNextButton advances it. Discard and OnDestroyFinished
	/// read it.
	/// </summary>
	private int index = 0;
	
	/// <summary>
	/// Set only when SetCardPackage loads the pack image, which happens only on the shop path. It
	/// gates the card tween, the pack fade and the fade reset.
	/// </summary>
	private bool isPackageImageAvail;
	
	void Start () {
		if(InterScene.Instance.isFromWebForCardOpen){
			backForShop.active = true;			
		}else{
			backForReward.active = true;	
			
			// On the reward path the counter is made fully transparent and its renderer is
			// disabled. The coroutine still writes it for every card.
			text.color = new Color(0,0,0,0);
			text.renderer.enabled = false;
			
			GameObject faderObject =  GameObject.Find("Fader");
			if(faderObject != null){
				faderObject.GetComponent<Fader>().FadeInImmediately();
			}
		}
		
		
		// Must run before HideButtons, which offsets the buttons from these values.
		nextButtonOriginalPosition = nextButton.transform.position;
		discardButtonOriginalPosition = discardButton.transform.position;
		finishButtonOriginalPosition = finishButton.transform.position;
		
		HideButtons();	
		
		RequestCardList();
	}
	
	void RequestCardList(){
		// The reply comes back through an event, so the handler is subscribed before the request
		// is sent.
		RPCUnpackCards rpcRetrieveUnOpenedCardPackList = RPCFactory.NewRPC(DOFRPCType.UnpackedCards) as RPCUnpackCards;
        rpcRetrieveUnOpenedCardPackList.UnpackedCardsListRecieved += OnUnopenedCardsListRetrieved;
        rpcRetrieveUnOpenedCardPackList.RetrieveUnpackedCardsList(InterScene.Instance.packageID);
	}
	
	void OnUnopenedCardsListRetrieved(WebPackageData webPackageData){
		// A null reply ends the flow here: no card is shown and the buttons stay hidden.
		if(webPackageData == null){
			return;
		}
		
		recentUnopendCardPackage = webPackageData;
		
		if(InterScene.Instance.isFromWebForCardOpen){
			// Only the shop path loads the pack image, so on the reward path isPackageImageAvail
			// stays false.
			SetCardPackage(recentUnopendCardPackage.packageType, recentUnopendCardPackage.packageSize);	
		}
		
		recentDuelCardList = DuelCardFactory.MakeCardList(recentUnopendCardPackage.unPackedCardsList);
		
		PlayCardOpenAnimation(0);
		
		if(InterScene.Instance.isFromWebForCardOpen){
			Dictionary<string, string> customProperties =  new Dictionary<string, string>();
			customProperties.Add("Level", InterScene.Instance.authManager.MyLevel.ToString());
			
			FlurryUser.Instance.Log(true, "6_Buy_" + recentUnopendCardPackage.packageType + "_Pack_"+ recentUnopendCardPackage.packageSize, customProperties);			
		}
	}
	void RequsetCardDestroy(int i){
		// Buttons are hidden while the destroy request is pending, so no second request can start
		// from this screen.
		HideButtons();
		
		DOFMessageAD.showProgressDialog("DOF","LOADING");
		
		RPCDestroyCard rpcDestroyCard = RPCFactory.NewRPC(DOFRPCType.DestoryCard) as RPCDestroyCard;
		rpcDestroyCard.SendDestroyCardFinished += OnDestroyFinished;        
		rpcDestroyCard.SetDestroyCard(recentDuelCardList[i].CardData.unique_id, recentDuelCardList[i].Power);
	}
	
	void OnDestroyFinished(){
		DOFMessageAD.hideProgressDialog();
		
		Debug.Log("Successfully removed the card");
		
		// The list is not shortened after a destroy; the flow just moves on. Example with 3 cards:
		// at index 2, 3-1 <= 2, so the screen exits. At index 1 it advances to card 2.
		if(recentDuelCardList.Count - 1 <= index){
			OnExitButton();						
		}else{
			OnNextButton();
		}
		
		
	}
	
	void SetCardPackage(PackageType packageType, PackageSize packageSize){		
		package.GetComponent<ResizingImageLoader>().LoadImageWithoutChangingSize("Packs/" + packageType.ToString() + "_" + packageSize.ToString());
		
		package.renderer.enabled = true;
		isPackageImageAvail = true;
	}	
	
	/// <summary>
	/// Next and discard sit at their recorded spots, and finish is pushed 5000 units right.
	/// </summary>
	void ShowNextButton(){
		nextButton.transform.position = nextButtonOriginalPosition;
		discardButton.transform.position = discardButtonOriginalPosition;
		finishButton.transform.position = finishButtonOriginalPosition + new Vector3(5000, 0, 0);	
	}
	
	/// <summary>
	/// Next is placed at x = 0 with its recorded y and z. Discard and finish are pushed away.
	/// </summary>
	void ShowNextButtonOnly(){
		nextButton.transform.position = nextButtonOriginalPosition;
		nextButton.transform.position = new Vector3(0, nextButtonOriginalPosition.y, nextButtonOriginalPosition.z);
		discardButton.transform.position = discardButtonOriginalPosition + new Vector3(5000, 0, 0);
		finishButton.transform.position = finishButtonOriginalPosition + new Vector3(5000, 0, 0);	
	}
	
	/// <summary>
	/// Finish and discard stay reachable on the last card, and next is pushed away.
	/// </summary>
	void ShowExitButton(){
		finishButton.transform.position = finishButtonOriginalPosition;	
		nextButton.transform.position = nextButtonOriginalPosition + new Vector3(5000, 0, 0);
		discardButton.transform.position = discardButtonOriginalPosition;
	}
	
	void ShowExitButtonOnly(){
		finishButton.transform.position = finishButtonOriginalPosition;	
		finishButton.transform.position = new Vector3(0, finishButtonOriginalPosition.y, finishButtonOriginalPosition.z);
		nextButton.transform.position = nextButtonOriginalPosition + new Vector3(5000, 0, 0);
		discardButton.transform.position = discardButtonOriginalPosition + new Vector3(5000, 0, 0);
	}
	
	void HideButtons(){
		finishButton.transform.position = finishButtonOriginalPosition + new Vector3(5000, 0, 0);
		nextButton.transform.position = nextButtonOriginalPosition + new Vector3(5000, 0, 0);
		discardButton.transform.position = discardButtonOriginalPosition + new Vector3(5000, 0, 0);
	}
	
	void OnNextButton(){
		if(WebResourceManager.Instance.IsDownloading){
			return;
		}	
		
		// Pre-increment, so the coroutine receives the new index. Example: index 0 becomes 1 and
		// the second card is shown.
		PlayCardOpenAnimation(++index);
		
		GameObject.Find("EffectSoundManager").GetComponent<SoundManager>().PlaySound("Sound_Button2");
	}
	
	void OnDiscardButton(){
		if(WebResourceManager.Instance.IsDownloading){
			return;
		}	
		
		AskDiscard();
		
		GameObject.Find("EffectSoundManager").GetComponent<SoundManager>().PlaySound("Sound_Discard");
	}
	
	void AskDiscard(){
		
        // Unsubscribed first, so an earlier ask that was cancelled leaves no second handler.
        DOFMessageADManager.alertButtonClickedEvent -= OnAlertButtonClicked;
        DOFMessageADManager.alertButtonClickedEvent += OnAlertButtonClicked;
        DOFMessageAD.showAlert("DOF", 
								string.Format(InterScene.Instance.LocalizedText.SystemTextWithIndex(14), recentDuelCardList[index].CardName), 
								InterScene.Instance.LocalizedText.SystemTextWithIndex(16), 
								InterScene.Instance.LocalizedText.SystemTextWithIndex(17));
	}
		
	void OnAlertButtonClicked(string textValue)
    {
        DOFMessageADManager.alertButtonClickedEvent -= OnAlertButtonClicked;

        // The clicked label is compared with localized text 16, which was passed as the first
        // button label. Only that button destroys the current card.
        if(textValue == InterScene.Instance.LocalizedText.SystemTextWithIndex(16))
        {
			RequsetCardDestroy(index);
        }else{
			
		}
    }
	
	void OnExitButton(){
		if(WebResourceManager.Instance.IsDownloading){
			return;
		}
		
		DOFMessageADManager.alertButtonClickedEvent -= OnAlertButtonClicked;
		GameObject.Find("EffectSoundManager").GetComponent<SoundManager>().PlaySound("Sound_Button2");
		
		if(InterScene.Instance.isFromWebForCardOpen){
			SceneLoader.Instance.MoveToMain(true, true);			
			
			WebviewManager.Instance.OpenStore();			
		}else{
			InterScene.Instance.uiManager.RetryAfterAsking();
		}
		
	}
	
	void PlayCardOpenAnimation(int i){
		StartCoroutine(PlayCardOpenAnimationCoroutine(i));
	}
	
	IEnumerator PlayCardOpenAnimationCoroutine(int i){
		// With no cards there is nothing to reveal or discard, so only the exit button appears.
		if(recentDuelCardList == null || recentDuelCardList.Count == 0){						
			ShowExitButtonOnly();
			yield break;
		}
						
		//first delay. makes users to see the card package.
		if(i == 0 && InterScene.Instance.isFromWebForCardOpen){
			yield return new WaitForSeconds(1.25f);	
		}
				
		// Counter is one-based. For example, i = 0 in a list of 5 shows "1/5".
		text.text = (i + 1).ToString() + "/" + recentDuelCardList.Count.ToString();           
        text.Commit();
		
		// Opacity is restored before each reveal so the fade can play again for every card.
		ResetFadePackage();
		
		HideButtons();
		DuelCardVisualization visualizationToUse = null;
		// Both views are turned off, then the monster view is used for DuelCardMonster and the
		// tactics view for any other card.
		visualizationForTactics.gameObject.SetActiveRecursively(false);
		visualizationForMonster.gameObject.SetActiveRecursively(false);
		if(recentDuelCardList[i] is DuelCardMonster){
			visualizationToUse = visualizationForMonster;
			visualizationForMonster.gameObject.SetActiveRecursively(true);
		}else{
			visualizationToUse = visualizationForTactics;
			visualizationForTactics.gameObject.SetActiveRecursively(true);
		}

		SetVisualization(visualizationToUse, recentDuelCardList[i]);
		
		if(InterScene.Instance.isFromWebForCardOpen){
			PlayCardVisualMoveAnimation(visualizationToUse);
			PlayPackageFadeOutAnimation();
			
			// The 0.75 s wait equals the two card tweens together (0.5 s + 0.25 s), so buttons
			// appear once the card has settled.
			yield return new WaitForSeconds(0.75f);
			
			// The last index gets the exit set and any earlier one gets next and discard.
			if(i == recentDuelCardList.Count - 1){
				ShowExitButton();
			}else{
				ShowNextButton();
			}	
		}else{
			yield return new WaitForSeconds(0.75f);
			
			if(i == recentDuelCardList.Count - 1){
				ShowExitButtonOnly();
			}else{
				ShowNextButtonOnly();
			}
		}
		
	}
	
	void SetVisualization(DuelCardVisualization visualizationToUse, DuelCard duelcardToUse){
		visualizationToUse.ReInitiationForNonDuelScene(duelcardToUse);
	}	
		
	void PlayCardVisualMoveAnimation(DuelCardVisualization visualizationToMove){
		//package image must exist when playing card open animation
		if(isPackageImageAvail){
			// The card moves to world position (0, 200, 0) over 0.5 s. The second tween, delayed
			// 0.5 s, brings it to the origin over 0.25 s.
			HOTween.To(visualizationToMove.transform, 0.5f, new TweenParms().Prop("position", new Vector3(0,200,0)).Ease(EaseType.Linear));
			HOTween.To(visualizationToMove.transform, 0.25f, new TweenParms().Prop("position", new Vector3(0,0,0)).Ease(EaseType.Linear).Delay(0.5f));
		}
		
	}	
	
	void PlayPackageFadeOutAnimation(){
		if(isPackageImageAvail){
			// Pack alpha goes from 1 to 0 over 0.5 s, in step with the card's rise.
			HOTween.To(package.renderer.material, 0.5f, new TweenParms().Prop("color", new Color(1,1,1,0)).Ease(EaseType.Linear));
		}
	}
	
	void ResetFadePackage(){
		if(isPackageImageAvail){
			package.renderer.material.color = new Color(1,1,1,1);
		}
	}
	
}
