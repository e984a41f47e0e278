/*
 * Reports a finished duel's result to the web server and keeps the reward that comes back.
 * ReportWinLoseDrawAndMoveToRewardScene stores the result flags, sets IsReportingScore, loads the
 * result scene and sends the RPC. OnWebWinloseDrawReported then stores the reward, pushes the
 * score to the game-center leaderboard and clears IsReportingScore, so a scene can wait on that
 * flag. The reward getters return null until the first reply arrives.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReportAndRewardManagerForInterScene : MonoBehaviour {
    private bool isReportingScore = false;
    private bool didEnemyDisconnectedRecently = false;
    private bool didDrawRecently = false;
    private bool didWinRecently = false;
    /// <summary>
    /// Not cleared by ResetWinLoseDrawDisconnect or by a new report, so the reward getters show the
    /// previous duel's reward until the next reply replaces it.
    /// </summary>
    private WebRewardData recentRewardData;
    
    /// <summary>
    /// Returns is the reporting score process is running or not.
    /// </summary>
    public bool IsReportingScore {
        get {
            return isReportingScore;
        }
    }
    
    /// <summary>
    /// Result is disconnect or not.
    /// </summary>
    public bool DidEnemyDisconnectedRecently {
        get {
            return didEnemyDisconnectedRecently;
        }
    }
    
    /// <summary>
    /// Result is draw or not.
    /// </summary>
    public bool DidDrawRecently {
        get {
            return didDrawRecently;
        }
    }
    
    /// <summary>
    /// Result is win or not.
    /// </summary>
    public bool DidWinRecently {
        get {
            return didWinRecently;
        }
    }
    
    /// <summary>
    /// Rewarding item list. This can be only shwon after ReportWinLoseDrawAndMoveToRewardScene() is called.
    /// </summary>
    public List<string> RewardImageNameList {
        get {
            if (recentRewardData != null) {
                return recentRewardData.rewardImageList;
            } else {
                return null;
            }
        }
    }
    
    public List<string> RewardTextList {
        get {
            if (recentRewardData != null) {
                return recentRewardData.rewardTextList;
            } else {
                return null;
            }
        }
    }
    public string RewardPackageID {
        get {
            if (recentRewardData != null) {
                return recentRewardData.packageID;
            } else {
                return null;
            }
        }
    }
    
    public void SetWinLoseDrawDisconnect(bool didEnemyDisconnected, bool didDraw, bool didWin) {
        didEnemyDisconnectedRecently = didEnemyDisconnected;
        didDrawRecently = didDraw;
        didWinRecently = didWin; 
    }
    
    public void ResetWinLoseDrawDisconnect() {
        didEnemyDisconnectedRecently = false;
        didDrawRecently = false;
        didWinRecently = false; 
    }
    
    public void ReportWinLoseDrawAndMoveToRewardScene(bool didEnemyDisconnected, bool didDraw, bool didWin) {
        SetWinLoseDrawDisconnect(didEnemyDisconnected, didDraw, didWin);
        
        // Set before the scene load, so the result scene sees the report as still running.
        isReportingScore = true;
        SceneLoader.Instance.MoveToReporting();
        WinLoseDraw winLoseDraw;
        // The flags are checked in the order disconnect, draw, win, so conflicting flags resolve
        // to the first true one: didDraw and didWin both true reports Draw, and all three false
        // reports Lose.
        if (didEnemyDisconnected) {
            winLoseDraw = WinLoseDraw.Disconnect;
        } else if (didDraw) {
            winLoseDraw = WinLoseDraw.Draw;
        } else if (didWin) {
            winLoseDraw = WinLoseDraw.Win;
        } else {
            winLoseDraw = WinLoseDraw.Lose;
        }
        
        RPCReportAndReceiveReward rpcReportAndReceiveReward = RPCFactory.NewRPC(DOFRPCType.ReportAndReceiveReward) as RPCReportAndReceiveReward;
        rpcReportAndReceiveReward.SendGameResultFinished += OnWebWinloseDrawReported;
        rpcReportAndReceiveReward.SetWinLose(winLoseDraw, InterScene.Instance.authManager.UserToken, InterScene.Instance.duelManager.OpponentToken);
    }
    
    private void OnWebWinloseDrawReported(WebRewardData webRewardData) {
        recentRewardData = webRewardData;
        
        GamecenterUser.Instance.UpdateScore(webRewardData.resultScore);
        
        // Cleared only after the reward is stored and the score is updated, so a reader that sees
        // false can already use the reward getters.
        isReportingScore = false;
    }
}
