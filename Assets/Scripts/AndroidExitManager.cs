/*
 * Handles the Escape key, which is also the Android back button. If WebviewManager reports a web
 * page showing, the press goes to that page. Otherwise ShowExitPopup either opens a DOFMessageAD
 * alert or calls SendMessage with messageToSend. While an alert is pending, isShowing stays true.
 * UnregisterAlertEvent removes the static event handlers after either a button click or a cancel.
 */
using UnityEngine;

public class AndroidExitManager : MonoBehaviour {
	public bool useForApplicationQuit = false;
    public string messageToSend;

    bool isShowing = false;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (WebviewManager.Instance.IsShowingWeb)
            {
                WebviewManager.Instance.SendBackButton();
            }
            else
            {
                ShowExitPopup();
            }
        } 
	}

	public void ShowExitPopup()
    {
        // A repeated back press while the alert is open returns here, so the handlers are never
        // subscribed twice.
        if (isShowing)
        {
            return;
        }

        isShowing = true;

	    if (useForApplicationQuit)
	    {
	        DOFMessageADManager.alertButtonClickedEvent += ExitApplyEvent;
	        DOFMessageADManager.alertCancelledEvent += ExitCancelEvent;
            DOFMessageAD.showAlert("DOF", InterScene.Instance.LocalizedText.SystemTextWithIndex(26), InterScene.Instance.LocalizedText.SystemTextWithIndex(16), InterScene.Instance.LocalizedText.SystemTextWithIndex(17));
	    }
	    else
	    {
            // Nothing stays pending on this path, so the flag is cleared right away.
            SendMessage(messageToSend);
            isShowing = false;
	    }
	}

    void ExitApplyEvent(string text)
    {
        // The app quits only when the clicked button text equals the string that was passed as
        // SystemTextWithIndex(16) to showAlert. Any other button just closes the alert.
        if (text == InterScene.Instance.LocalizedText.SystemTextWithIndex(16))
        {
            Application.Quit();
        }

        UnregisterAlertEvent();
    }

    void ExitCancelEvent()
    {
        UnregisterAlertEvent();
    }

    void UnregisterAlertEvent()
    {
        DOFMessageADManager.alertButtonClickedEvent -= ExitApplyEvent;
        DOFMessageADManager.alertCancelledEvent -= ExitCancelEvent;
    
        isShowing = false;
    }
}
