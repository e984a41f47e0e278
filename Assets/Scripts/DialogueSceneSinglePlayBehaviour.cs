/*
 * Runs a quest dialogue as a script of action and content entries held by questProgress. Each
 * ProcessNext pops one entry and acts on it. Checks and sounds advance straight away, images and
 * text wait for the Next button, and scene changes lock input. When a check's condition fails, the
 * script steps back by the number held in that check's content.
 */
using UnityEngine;

public class DialogueSceneSinglePlayBehaviour : DialogueSceneManager {
	[SerializeField]
	protected Transform loadingGuagePrefab;
	
	protected LoadingGauge loadingGauge;
	
	public override void Initiation(){
		// Resets the script, then reads the first entry through OnNextButton, which still applies
		// the download and isAvail gates.
		InterScene.Instance.questProgress.GetComponent<QuestDialogueProgress>().Reset();
		
		OnNextButton();
	}
	
	public override void ProcessNext(){
		InterScene.Instance.questProgress.PopStringData();
		
		if(InterScene.Instance.settings.showLog) Debug.Log("Action For Now: " + InterScene.Instance.questProgress.ActionForNow().ToString());
		if(InterScene.Instance.settings.showLog) Debug.Log("Content For Now: " + InterScene.Instance.questProgress.ContentsForNow().ToString());

		switch(InterScene.Instance.questProgress.ActionForNow()){
		case DialogueActionType.checkNotDisconnected:
			if(InterScene.Instance.reportAndRewardManager.DidEnemyDisconnectedRecently){
				// The content is parsed as the number of entries to step back, so it must be an
				// integer string.
				InterScene.Instance.questProgress.GoBackwardData(int.Parse(InterScene.Instance.questProgress.ContentsForNow()));
				OnNextButton();
			}
			else{
				OnNextButton();
			}
			break;
		case DialogueActionType.CheckWin:
			if(!InterScene.Instance.reportAndRewardManager.DidWinRecently){
				InterScene.Instance.questProgress.GoBackwardData(int.Parse(InterScene.Instance.questProgress.ContentsForNow()));
				OnNextButton();
			}
			else{
				OnNextButton();
			}
			break;
		case DialogueActionType.ShowImage:
			ShowImageAndText(InterScene.Instance.questProgress.ContentsForNow());
			break;
		case DialogueActionType.ShowText:
			Debug.Log(InterScene.Instance.questProgress.ContentsForNow());
			break;
		case DialogueActionType.ToMain:
			SceneLoader.Instance.MoveToMain(false, true);
			isAvail = false;
			break;
		case DialogueActionType.ToSingleplayDuel:
			GameObject fader = GameObject.Find("Fader");
			if(fader != null) fader.GetComponent<Fader>().FadeInImmediately();
			
			loadingGauge = ((Transform)Instantiate(loadingGuagePrefab)).GetComponent<LoadingGauge>();
			loadingGauge.ShowStartPhase(false);
			
			caption.Text = string.Empty;
			leftTitle.Text = string.Empty;
			title.Text = string.Empty;
			
			InterScene.Instance.reportAndRewardManager.ResetWinLoseDrawDisconnect();
			
			// A content of "Random" goes through Photon authentication first. Any other content is
			// parsed as the duel number passed to MoveToDuelScene.
			if(InterScene.Instance.questProgress.ContentsForNow() == "Random") CheckDeckComplete();
			else{
				ShowEndPhase(true);
				SceneLoader.Instance.MoveToDuelScene(true, true, string.Empty, int.Parse(InterScene.Instance.questProgress.ContentsForNow()));
			}
			
			isAvail = false;
			break;
		case DialogueActionType.PlaySound:
			GameObject.Find("EffectSoundManager").GetComponent<SoundManager>().PlaySound(InterScene.Instance.questProgress.ContentsForNow(), AudioPlayMode.StopPrevious);
			OnNextButton();
			break;
		case DialogueActionType.Avatar:
			SceneLoader.Instance.MoveToAvatar();
			// Input stays locked until the web view close event reaches the base handler. That
			// handler clears this flag and then either advances or steps back.
			waitForAvatarFinished = true;
			isAvail = false;
			break;
		default:
			break;
		}
		
		// Buttons stay hidden once a duel load has started.
		if(InterScene.Instance.questProgress.ActionForNow() != DialogueActionType.ToSingleplayDuel){
			foreach(Transform button in buttons) button.renderer.enabled = true;
		}
	}
	
	public override void ProcessExit(){
		SceneLoader.Instance.MoveToMain(false, true);
		// Hands the last popped entry back to questProgress, undoing the pop made by ProcessNext.
		InterScene.Instance.questProgress.UnPopStringData();
	}
	
	protected void CheckDeckComplete(){
		// Results arrive through the two events: success starts duel 1, and failure shows the
		// error, alerts, and exits.
		RPCPhotonAuth rpc = RPCFactory.NewRPC(DOFRPCType.PhotonAuth) as RPCPhotonAuth;
		rpc.PhotonArrived += OnPhotonAvail;
		rpc.PhotonFailure += OnPhotonFailure;

		rpc.RetrievePhotonInfo(true);
	}
	
	private void OnPhotonAvail(WebPhotonData webPhotonData){
		ShowEndPhase(true);
		SceneLoader.Instance.MoveToDuelScene(true, true, string.Empty, 1);
		
		FlurryUser.Instance.LogOnlyOnce(true, "3_Deck_Finish", null, false);
	}
	
	private void OnPhotonFailure(string errorMsg){
		if(loadingGauge != null) loadingGauge.ShowError(0);
		DOFMessageAD.showAlert("Failure", errorMsg, "Accept");
		ProcessExit();
	}
	
	protected void ShowEndPhase(bool showImmediately){
		if(loadingGauge != null) loadingGauge.ShowEndPhase(showImmediately);
	}
}
