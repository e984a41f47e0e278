using UnityEngine;
using System.Collections;

/// <summary>
/// Gathers UI helpers that outlive scenes: a short input lock after a button press, the
/// unstable-connection alert, and the retry prompt after a duel. RetryAfterAsking either retries at
/// once or shows a two-button alert. That alert's click handler then either retries or returns to
/// the main scene.
/// </summary>
public class UIManagerForInterScene : MonoBehaviour {
    private bool isRecentlyButtonUsed = false;
    
    public bool IsRecentlyButtonUsed {
        get {
            return isRecentlyButtonUsed;
        }
    }
    
    public bool CanButtonWork {
        get {
            return !WebviewManager.Instance.IsShowingWeb && !WebResourceManager.Instance.IsDownloading;
        }
    }
    
    /// <summary>
    /// Locks input for 0.1 s; a call while the lock is already set is ignored, so repeated presses
    /// don't extend it.
    /// </summary>
    public void BlockInput() {
        if (isRecentlyButtonUsed) {
            return;
        }
        StartCoroutine(BlockInputCoroutine());
    }
    
    private IEnumerator BlockInputCoroutine() {
        isRecentlyButtonUsed = true;
        yield return new WaitForSeconds(0.1f);
        isRecentlyButtonUsed = false;
    }
    
    public void ShowConnectionUnstableMessage() {
        if (FindObjectOfType(typeof(NoticeManager))) return;

        DOFMessageAD.showAlert("DOF",
                               InterScene.Instance.LocalizedText.SystemTextWithIndex(22), 
                               InterScene.Instance.LocalizedText.SystemTextWithIndex(20)
        );
    }
    
    public void RetryAfterAsking() {
        if (InterScene.Instance.duelManager.GameMode == GameMode.AI && InterScene.Instance.duelManager.OpponentType != 0 && InterScene.Instance.duelManager.OpponentType != 1) {
            Retry();
        } else {
            // Subscribed before the alert is shown; the handler removes itself on the first click,
            // so each prompt triggers one action and repeated prompts don't stack handlers.
            DOFMessageADManager.alertButtonClickedEvent += OnAlertButtonClickedForRetry;
            
            DOFMessageAD.showAlert("DOF",
                                   InterScene.Instance.LocalizedText.SystemTextWithIndex(23), 
                                   InterScene.Instance.LocalizedText.SystemTextWithIndex(16),
                                   InterScene.Instance.LocalizedText.SystemTextWithIndex(17));
        }
    }
            
    private void OnAlertButtonClickedForRetry(string buttonName) {
        DOFMessageADManager.alertButtonClickedEvent -= OnAlertButtonClickedForRetry;

        if (buttonName == InterScene.Instance.LocalizedText.SystemTextWithIndex(16)) {
            Retry();
        } else {
            SceneLoader.Instance.MoveToMain(false, false);
        }
    }
    
    private void Retry() {
        // AI duels with an opponent type other than 0 go back to the single-play dialogue; network
        // duels and AI type 0 go to the connection scene.
        if (InterScene.Instance.duelManager.GameMode == GameMode.AI && InterScene.Instance.duelManager.OpponentType != 0) {
            SceneLoader.Instance.MoveToDialogueForSinglePlay();
        } else {
            SceneLoader.Instance.MoveToConnection();
        }
    }
}
