/*
 * Sets the shared quest progress from the server's tutorial state. An unfinished tutorial resumes
 * at its stored index, a finished one with a chosen avatar jumps to the last index, and the rest
 * go to avatar selection.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestDialogueProgress : MonoBehaviour
{
	[SerializeField]
	List<int> contentsIndexList;
	[SerializeField]
	int avatarSelectingIndex;
	
	public void Reset()
	{
		if (InterScene.Instance.settings.showLog)
		{
			Debug.Log ("My Tutorial value from server: " + InterScene.Instance.authManager.MyTutorialPlayed);
		}
		
		// MyTutorialPlayed indexes contentsIndexList; with [0, 4, 9], a value of 1 resumes at 4,
		// while 2 or more counts as completed.
		if (InterScene.Instance.authManager.MyTutorialPlayed < contentsIndexList.Count - 1)
		{
			// not completed tutorial
			if (InterScene.Instance.settings.showLog)
			{
				Debug.Log ("Tutorial Quest");
			}
			
			// Max keeps progress from moving back behind what is already reached.
			InterScene.Instance.questProgress.CurrentProgress = Mathf.Max (contentsIndexList[InterScene.Instance.authManager.MyTutorialPlayed], InterScene.Instance.questProgress.CurrentProgress);
		}
		else if (InterScene.Instance.authManager.MyAvataID != null && InterScene.Instance.authManager.MyAvataID != "Default")
		{
			// tutorial completed
			
			// and selected avatar
			if (InterScene.Instance.settings.showLog)
			{
				Debug.Log ("Singleplay Mode");
			}
			
			InterScene.Instance.questProgress.CurrentProgress = contentsIndexList[contentsIndexList.Count - 1];
		}
		else
		{
			// and doesnt select avatar
			if (InterScene.Instance.settings.showLog)
			{
				Debug.Log ("Avatar selection");
			}
			
			InterScene.Instance.questProgress.CurrentProgress = avatarSelectingIndex;
		}
		
		if (InterScene.Instance.settings.showLog)
		{
			Debug.Log ("Result current progress: " + InterScene.Instance.questProgress.CurrentProgress);
		}
	}
	
	// Use this for initialization
	void Start ()
	{
	}
}
