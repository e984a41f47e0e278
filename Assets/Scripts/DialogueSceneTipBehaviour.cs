/*
 * Tip-mode dialogue behaviour that only stores its tip type; start, Next and Exit do nothing.
 */
using UnityEngine;

public class DialogueSceneTipBehaviour : DialogueSceneManager {
	private DialogueTipType tipType;
	
	public override void Initiation(){
		
	}
	
	public void SetTipType(DialogueTipType tipType){
		this.tipType = tipType;
	}
	
	public override void ProcessNext(){
		
	}
	
	public override void ProcessExit(){
		
	}
}
