/*
 * Runs a countdown coroutine that shows the remaining whole seconds on the duel UI and raises
 * OnTimeOver when it ends. StartWait starts the countdown and sets IsTimeChecking. StopWait stops
 * every coroutine on this component and clears the display, so OnTimeOver is not raised.
 */
using UnityEngine;
using System.Collections;

public class DuelSceneCardTimer : MonoBehaviour 
{
    public float cardRetrieveWait = 10f;
    public float monsterSelectionWait = 30f;
    public float tacticsSelectionWait = 30f;
    public float retreatSelctionWait = 30f;

    public float networkWaitAddition = 20f;
    
    public DuelActorPlayer playerToRespond;       

    private bool isTiming;   
    
    public event System.Action OnTimeOver;

    public bool IsTimeChecking
    {
        get
        {
            return this.isTiming;
        }
    }

    public void StopWait()
    {
        ResetInfo();

        StopAllCoroutines();
    
        this.isTiming = false;
    }

    public void StartWait(float timeOut, bool byUI = true)
    {
        StartCoroutine(StartWaitCoroutine(timeOut, byUI));
        this.isTiming = true;
    }

    public IEnumerator StartWaitCoroutine(float timeOut, bool byUI)
    {
        float passed = 0f;
        int lastInt = 0;

        while (passed < timeOut)
        {
            // Yielding a plain value waits one frame, so time advances by each frame's deltaTime.
            yield return 1;

            passed += Time.deltaTime;

            // Updates only when the whole-seconds part changes. Showing lastInt + 1 makes a 10
            // second wait show 10 on the first frame, because 9.98 truncates to 9, and count down
            // to 1.
            if (byUI && lastInt != (int)(timeOut - passed))            
            {
                lastInt = (int)(timeOut - passed);
                DuelSequenceManager.Instance.uiManager.timerNumber.IntValue = lastInt + 1;
            }            
        }

        if (byUI)
        {
            DuelNotificationManager.Instance.AddCaptionComponents(null, null, InterScene.Instance.LocalizedText.SystemTextWithIndex(9));
            DuelNotificationManager.Instance.Fire(false);
        }

        ResetInfo();
        this.isTiming = false;

        // Raised after isTiming is cleared, so handlers already see the timer as stopped.
        OnTimeOver();
    }

    private void ResetInfo()
    {
        DuelSequenceManager.Instance.uiManager.timerNumber.SetString(string.Empty);
    }
}
