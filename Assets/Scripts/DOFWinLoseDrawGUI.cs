/*
 * Shows one post-match result label and plays its music, checked in the order disconnect, draw,
 * win, then lose. It also stops the background music. A coroutine waits 2 seconds, disconnects
 * from Photon and waits for score reporting to finish before loading the reward scene.
 */
using UnityEngine;
using System.Collections;

//winlosedraw
public class DOFWinLoseDrawGUI : MonoBehaviour {
	public Transform disconnectionText;
	public Transform winText;
	public Transform loseText;
	public Transform drawText;
	
	public NativeCaptionInterface nativeCaption;
	
	//TO EXECUTE BACK BUTTON IN BUILD
    public void OnBack()
    {
        // Disconnect when player presses back.
        if (PhotonNetwork.connectionState == ConnectionState.Connected || PhotonNetwork.connectionState == ConnectionState.Connecting)
        {
            PhotonNetwork.Disconnect();
        }
    }
	
	public void Start(){		
		// A recent enemy disconnect takes priority over the draw and win flags. If no flag is set,
		// the lose label is shown.
		if(InterScene.Instance.reportAndRewardManager.DidEnemyDisconnectedRecently){
			disconnectionText.gameObject.active = true;	
			GameObject.Find("ResultSoundManager").GetComponent<SoundManager>().PlaySound("Disconnect Music", AudioPlayMode.StopPreviousAndStartAgain);
		}else if(InterScene.Instance.reportAndRewardManager.DidDrawRecently){
			drawText.gameObject.active = true;	
			GameObject.Find("ResultSoundManager").GetComponent<SoundManager>().PlaySound("Draw Music", AudioPlayMode.StopPreviousAndStartAgain);
		}else if(InterScene.Instance.reportAndRewardManager.DidWinRecently){
			winText.gameObject.active = true;
			GameObject.Find("ResultSoundManager").GetComponent<SoundManager>().PlaySound("Win Music", AudioPlayMode.StopPreviousAndStartAgain);
		}else{
			loseText.gameObject.active = true;
			GameObject.Find("ResultSoundManager").GetComponent<SoundManager>().PlaySound("Lose Music", AudioPlayMode.StopPreviousAndStartAgain);
		}
		
		// The background music object is found by name and only stopped when it exists.
		if(GameObject.Find("BGMSoundManager") != null){
			GameObject.Find("BGMSoundManager").GetComponent<SoundManager>().StopSound();
		}
		
		StartCoroutine(OnBackCoroutine());
	
	}
	
	IEnumerator OnBackCoroutine(){	
		
		yield return new WaitForSeconds(2f);
		
		OnBack();
		
		// Yields one frame at a time until the score report is done, so the reward scene loads
		// only after reporting ends.
		while(InterScene.Instance.reportAndRewardManager.IsReportingScore){
			yield return 1;	
		}
		
		SceneLoader.Instance.MoveToReward();
				
		
	}
	
	
	
	
	
}
