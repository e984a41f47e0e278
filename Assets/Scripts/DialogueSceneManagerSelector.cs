/*
 * Enables one of two dialogue behaviours: tip mode if InitForTip is called before Start runs,
 * otherwise single play by default.
 */
using UnityEngine;

public class DialogueSceneManagerSelector : MonoBehaviour {
	public DialogueSceneSinglePlayBehaviour singleMode;
	public DialogueSceneTipBehaviour tipMode;
	
	private bool hasChosenManagerToBeEnabled;
	
	private void Start(){
		if(!hasChosenManagerToBeEnabled) InitForSinglePlay();
	}
	
	public void InitForSinglePlay(){
		hasChosenManagerToBeEnabled = true;
		singleMode.enabled = true;
	}
	
	public void InitForTip(DialogueTipType tipType){
		hasChosenManagerToBeEnabled = true;
		
		tipMode.SetTipType(tipType);
		tipMode.enabled = true;
	}
}
