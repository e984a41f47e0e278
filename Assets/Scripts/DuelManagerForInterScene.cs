/*
 * Holds the settings of the next duel and the data the web server returns for it, shared across
 * scenes. RequestUserCardsData stores mode, role and opponent, clears earlier results and sends a
 * duel-data RPC. When the reply arrives, OnWebDataReceived keeps the data, raises the static
 * WebInformationAvail event and asks SceneLoader to move on to the duel. Until that reply, the
 * data getters return null, or an empty string for the token.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DuelManagerForInterScene : MonoBehaviour {
    private int opponentType;
    private string opponentToken = string.Empty;
    private bool isMasterPlayer;
    private GameMode gameMode;
    private string battleToken;
    
    private WebUserAndCardData recentDuelData;
    private bool isWebInformationAvail;
    private List<DuelCard> myDeckCardList = new List<DuelCard>();
    private List<DuelCard> yourDeckCardList = new List<DuelCard>();
    /// <summary>
    /// Static, so listeners need no reference to this component; it is raised for each reply, after
    /// the data are stored and before the scene change starts.
    /// </summary>
    public static System.Action WebInformationAvail;
    
    public int OpponentType {
        get {
            return opponentType;
        }
    }
    
    public string OpponentToken {
        get {
            return opponentToken;
        }
    }
    
    public bool IsMasterPlayer {
        get {
            return isMasterPlayer;
        }
    }
    
    public GameMode GameMode {
        get {
            return gameMode;
        }
    }
    
    public string BattleToken {
        get {
            return battleToken;
        }
    }
    
    public List<DuelCard> MyDeckCardList {
        get {
            // The deck is built from the raw card data on first access after a reply and then
            // reused; RequestUserCardsData clears it so the next reply rebuilds it. A deck that
            // builds to zero cards is rebuilt on every access.
            if (isWebInformationAvail) {
                if (myDeckCardList.Count == 0) {
                    myDeckCardList = DuelCardFactory.MakeCardList(recentDuelData.myCardData);
                }
                
                return myDeckCardList;
            } else {
                return null;
            }
        }
    }
    
    public List<DuelCard> YourDeckCardList {
        get {
            if (isWebInformationAvail) {
                if (yourDeckCardList.Count == 0) {
                    yourDeckCardList = DuelCardFactory.MakeCardList(recentDuelData.yourCardData);
                }
                
                return yourDeckCardList;
            } else {
                return null;
            }
        }
    }
    
    public WebUserData MyUserData {
        get {
            if (isWebInformationAvail) {
                return recentDuelData.myUserData;
            } else {
                return null;
            }
        }
    }
    
    public WebUserData YourUserData {
        get {
            if (isWebInformationAvail) {
                return recentDuelData.yourUserData;
            } else {
                return null;
            }
        }
    }
    
    /// <summary>
    /// Unlike BattleToken, which keeps the previous duel's value until a new reply arrives, this
    /// returns empty as soon as a new request starts.
    /// </summary>
    public string TemporaryBattleToken {
        get {
            if (isWebInformationAvail) {
                return recentDuelData.battleToken;
            } else {
                return string.Empty;
            }
        }
    }
    
    private void SetDuelDataSettings(bool isAI, bool isMasterPlayer, int opponentType, string opponentToken) {
        if (isAI) {
            gameMode = global::GameMode.AI;
        } else {
            gameMode = global::GameMode.Network;
        }
        this.isMasterPlayer = isMasterPlayer;
        this.opponentType = opponentType;
        this.opponentToken = opponentToken;
    }
    
    public void RequestUserCardsData(bool isAI, bool isMasterPlayer, int opponentType, string opponentToken) {
        SetDuelDataSettings(isAI, isMasterPlayer, opponentType, opponentToken);
        
        // Cleared before the RPC is sent, so the getters don't hand out the previous duel's data
        // while the new request is pending.
        isWebInformationAvail = false;
        myDeckCardList.Clear();
        yourDeckCardList.Clear();
        
        RPCDuelData rpcDuelData = RPCFactory.NewRPC(DOFRPCType.DuelData) as RPCDuelData;
        rpcDuelData.DataRetrieveFinished += OnWebDataReceived;
        // The opponent token and type are read back through InterScene's duel manager, so
        // SetDuelDataSettings must run first for the request to carry the values just passed in.
        rpcDuelData.RetrieveDataFromServer(InterScene.Instance.authManager.UserToken, InterScene.Instance.duelManager.OpponentToken, InterScene.Instance.duelManager.OpponentType);
    }
    
    
    private void OnWebDataReceived(WebUserAndCardData webUserAndCardData) {
        recentDuelData = webUserAndCardData;
        battleToken = webUserAndCardData.battleToken;
        isWebInformationAvail = true;
        if (WebInformationAvail != null) {
            WebInformationAvail();
        }
        SceneLoader.Instance.MoveToDuelSceneAfterShowingOpponent();
    }
}
