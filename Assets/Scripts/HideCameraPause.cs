/*
 * Disables this object's Camera while the application is paused and re-enables it on resume,
 * logging each change when logging is on.
 */
using UnityEngine;

public class HideCameraPause : MonoBehaviour 
{
	public void OnApplicationPause(bool isPause)
	{
		if (isPause)
		{
			if (InterScene.Instance.settings.showLog)
			{
				Debug.Log ("Pause, hide camera");
			}
			GetComponent<Camera>().enabled = false;
		}
		else
		{
			if (InterScene.Instance.settings.showLog)
			{
				Debug.Log ("Unpause, show camera");
			}
			GetComponent<Camera>().enabled = true;
		}
	}
}
