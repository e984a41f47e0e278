/*
 * Asks CPIManager to check for a gift when the scene starts and again each time the application
 * resumes from pause.
 */
using UnityEngine;

public class CPICheck : MonoBehaviour {
	void Start () {
		if (InterScene.Instance.settings.showLog)
		{
			Debug.Log("Check gift from CPI Check");
		}
		CPIManager.Instance.checkGift();
	}
	
	void Update () {
	}

	void OnApplicationPause(bool isPaused)
	{
		if (!isPaused)
		{
			if (InterScene.Instance.settings.showLog)
			{
				Debug.Log("Check gift for multitasking");
			}
			CPIManager.Instance.checkGift();
		}
	}
}
