/*
 * Central place for scene changes, reachable through a lazily found or created singleton. Most
 * methods just load a named scene; some first hide the ad banner and live button or store values
 * in InterScene for the next scene to read. Starting a duel happens in two steps. MoveToDuelScene
 * with arguments logs analytics and asks the duel manager for data. The duel manager's reply then
 * calls MoveToDuelSceneAfterShowingOpponent, which may show the opponent scene for three seconds
 * before loading the duel scene.
 */
using UnityEngine;
using System.Collections;

public class SceneLoader : MonoBehaviour {
    /// <summary>
    /// Reuses the SceneLoader on a GameObject named SceneLoader if one exists and adds the
    /// component if that object lacks it. Otherwise it creates a new object with that name. The
    /// result is kept in the static field.
    /// </summary>
    public static SceneLoader Instance {
        get {
            if (instance == null) {
                GameObject go = GameObject.Find("SceneLoader");
                if (go != null)
                {
                    SceneLoader tmpInstance = go.GetComponent<SceneLoader>();
                    if (tmpInstance != null)
                    {
                        instance = tmpInstance;
                    }
                    else
                    {
                        instance = go.AddComponent<SceneLoader>();
                    }
                }
                else
                {
                    instance = new GameObject ("SceneLoader").AddComponent<SceneLoader> ();
                }
            }
            return instance;
        }
    }
    private static SceneLoader instance;
    
    public void MoveToDuelScene(bool AIMode, bool shouldMaster, string opponentToken, int opponentType) {
        // AI opponent type 1 is logged as single play; any other AI type is logged as a tutorial
        // fight numbered opponentType minus 10, so type 12 logs 1_Tutorial_Fight2.
        if (AIMode) {
            if (opponentType == 1) {
                FlurryUser.Instance.Log(true, "4_Single_Play", false);
            } else {
                FlurryUser.Instance.LogWithRepeatNumber(true, "1_Tutorial_Enter", false);
                FlurryUser.Instance.LogWithRepeatNumber(true, "1_Tutorial_Fight" + (opponentType - 10), true);
            }
        } else {
            FlurryUser.Instance.Log(true, "5_MultiPlay", false);
        }
        
        // No scene is loaded here; the move happens when the duel manager's data request answers.
        InterScene.Instance.duelManager.RequestUserCardsData(AIMode, shouldMaster, opponentType, opponentToken);
    }
    
    private int CountOfFights(string opponentToken) {
        return 1;
    }
    
    public void MoveToDuelScene() {
        // Pauses Photon's message dispatch before the load, the usual way to keep network messages
        // from being handled while scenes are switching.
        PhotonNetwork.isMessageQueueRunning = false;
        Application.LoadLevel("DuelScene");
    }
    
    public void MoveToDuelSceneAfterShowingOpponent() {
        StartCoroutine(MoveToDuelSceneAfterShowingOpponentCoroutine());
    }
    
    public IEnumerator MoveToDuelSceneAfterShowingOpponentCoroutine() {
        // Network duels and AI opponent type 1 first show UNIScene for three seconds; other AI
        // opponent types go straight to the duel scene.
        if (InterScene.Instance.duelManager.GameMode != GameMode.AI || InterScene.Instance.duelManager.OpponentType == 1) {
            Application.LoadLevel("UNIScene");
            yield return new WaitForSeconds(3.0f);
        }
        MoveToDuelScene();
    }
    
    public void MoveToAvatar() {
        Debug.Log("Move To Avatar Web Page");
        WebviewManager.Instance.OpenAvatar();
    }
    
    public void MoveToLogin() {
        Debug.Log("Move To Login Web Page");
        WebviewManager.Instance.OpenLogin();
    }
    
    public void MoveToMainCheckingCurrenltyMainScene(bool dontShowGV, bool dontSaveLog) {
        // The flag is set on both paths; when the current scene is already MainScene, the notice
        // scene is loaded instead of showing the unstable-connection alert.
        InterScene.Instance.isRecentlyHadNetworkError = true;
        if (Application.loadedLevelName != "MainScene") {
            InterScene.Instance.uiManager.ShowConnectionUnstableMessage();
            MoveToMain(dontShowGV, dontSaveLog);
        } else {
            MoveToNotice();
        }
    }
    
    private void MoveToNotice() {
        RalratiaUser.Instance.HideGVBanner();
        RalratiaUser.Instance.HideGVLiveButton();
        Application.LoadLevel("NoticeScene");
    }
    
    public void MoveToMain(bool dontShowGV, bool dontSaveLog) {
        InterScene.Instance.dontShowGVForMain = dontShowGV;
        InterScene.Instance.dontSaveLogForMain = dontShowGV; //both are same
        Application.LoadLevel("MainScene");
    }
    
    public void MoveToMultiplayMatchmaking() {
        RalratiaUser.Instance.HideGVBanner();
        RalratiaUser.Instance.HideGVLiveButton();
        Application.LoadLevel("ConnectionScene");
    }
    
    public void MoveToSingleplayDialogue() {
        RalratiaUser.Instance.HideGVBanner();
        RalratiaUser.Instance.HideGVLiveButton();
        MoveToDialogueForSinglePlay();
    }
    
    public void MoveToDialogueForSinglePlay() {
        Application.LoadLevel("DialogueScene");
        GameObject go = GameObject.Find("DialogueSceneManager");
        if (go != null)
        {
            go.GetComponent<DialogueSceneManagerSelector>().InitForSinglePlay();
        }
    }
    
    private void MoveToDialogueForTipShowing(DialogueTipType tipType) {
        Application.LoadLevel("DialogueScene");
        GameObject go = GameObject.Find("DialogueSceneManager");
        if (go != null)
        {
            go.GetComponent<DialogueSceneManagerSelector>().InitForTip(tipType);
        }
    }
    
    public void MoveToReporting() {
        Application.LoadLevel("WinLoseDrawDisconnectScene");
    }
    
    public void SetRecentWinLoseDrawDisconnectAndReportAndMoveToWinLoseScene(bool didDisconnect, bool didDraw, bool didWin) {
        InterScene.Instance.reportAndRewardManager.ReportWinLoseDrawAndMoveToRewardScene(didDisconnect, didDraw, didWin);
        // The report is sent first; the tutorial fight log uses the same opponentType minus 10
        // numbering as at duel start.
        FlurryUser.Instance.LogWithRepeatNumber(false, "1_Tutorial_Fight" + (InterScene.Instance.duelManager.OpponentType - 10), true);
    }
    
    public void MoveToReward() {
        Application.LoadLevel("RewardScene");
    }
    
    public void MoveToConnection() {
        Application.LoadLevel("ConnectionScene");
    }
    
    public void MoveToCardOpen(string packageID, bool isFromWeb) {
        InterScene.Instance.packageID = packageID;
        InterScene.Instance.isFromWebForCardOpen = isFromWeb;
        Application.LoadLevel("CardOpenScene");
    }
    
    public void MoveToFortification() {
        Application.LoadLevel("FortificationScene");
    }
    
    public void AddResourceDownload() {
        // Loaded additively so the current scene stays; RemoveResourceDownload undoes this by
        // destroying the object named ResourceDownloadSceneObjects, and does nothing if that
        // object is absent.
        Application.LoadLevelAdditive("ResourceDownloadScene");
    }
    
    public void RemoveResourceDownload() {
        GameObject gameObject = GameObject.Find("ResourceDownloadSceneObjects");
        if (gameObject != null) {
            Object.DestroyObject(gameObject);
        }
    }
    
    
}
