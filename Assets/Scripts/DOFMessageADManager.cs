/*
 * Receives the native alert's answers from the Android activity, sent by name to the object
 * "DOFMessageADManager", and raises them as static events: the pressed button's text, or a cancel
 * (the back key on the alert). The object is made when the first alert is shown and survives
 * scene loads.
 */
using UnityEngine;
using System;

public class DOFMessageADManager : MonoBehaviour
{
	public static event Action<string> alertButtonClickedEvent;
	public static event Action alertCancelledEvent;

	public static void Ensure() {
		if (GameObject.Find("DOFMessageADManager") == null) {
			DontDestroyOnLoad(new GameObject("DOFMessageADManager", typeof(DOFMessageADManager)));
		}
	}

	public void alertButtonClicked(string buttonText) {
		if (alertButtonClickedEvent != null) {
			alertButtonClickedEvent(buttonText);
		}
	}

	public void alertCancelled(string empty) {
		if (alertCancelledEvent != null) {
			alertCancelledEvent();
		}
	}
}
