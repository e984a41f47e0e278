/*
 * Pairs two players over Photon through level-tiered matchmaking rooms, then loads a duel scene on
 * both. Once connection info arrives it connects, and room-list callbacks join the tier room; a
 * failed join creates the room and a failed create joins it. When a player enters an occupied
 * matchmaking room, the occupant invites it and both leave. The occupant then creates a private
 * room named after itself, the guest joins it, and a welcome RPC exchange there starts the duel. A
 * 30-second timer retries once in tier 0, then gives up.
 */
using UnityEngine;
using System.Collections;

public class MatchMaker : Photon.MonoBehaviour {
    /// <summary>
    /// False until the first room list arrives; that first list always joins the tier room, while
    /// later lists join roomName if one is set.
    /// </summary>
    private bool didReceiveRoomList;
    /// <summary>
    /// Set only by Disconnect, so OnDisconnectedFromPhoton can tell a requested disconnect from a
    /// dropped one and skip reconnecting.
    /// </summary>
    private bool isDisconnectedByClient;

    /// <summary>
    /// Counts timeouts; once it reaches 1, GetRoomNameForMatchmaking uses tier 0 and the next
    /// timeout gives up.
    /// </summary>
    public int attemptCount;

    public string protocalVersion;
    public System.Collections.Generic.List<int> levelSteps;

    /// <summary>
    /// Raised with a phase code and the player's tier: 0 connected, 1 waiting in the tier room, 2
    /// waiting in the fallback tier-0 room, 3 paired and leaving matchmaking, 4 entering the duel.
    /// </summary>
    public event System.Action<int, int> phaseEventHappened;
    /// <summary>
    /// Raised with 0 when fetching connection info fails and 1 when matchmaking times out.
    /// </summary>
    public event System.Action<int> errorEvetnHappened;

    /// <summary>
    /// Private room to meet in: empty while matchmaking, the local player name on the inviting
    /// side, the inviter's name on the invited side.
    /// </summary>
    private string roomName = string.Empty;

	// Use this for initialization
	void Start () {
        RPCPhotonAuth rpcPhoton = (RPCPhotonAuth)RPCFactory.NewRPC(DOFRPCType.PhotonAuth);
        rpcPhoton.PhotonArrived += OnPhotonAvail;
        rpcPhoton.PhotonFailure += OnPhotonFailure;
        rpcPhoton.RetrievePhotonInfo(false);
	}

    private void ConnectToPhoton() {
        PhotonNetwork.networkingPeer.SentCountAllowance = 10;
        PhotonNetwork.ConnectUsingSettings(protocalVersion);
    }

    private void OnPhotonAvail(WebPhotonData webPhotonData) {
        Debug.Log("Connecting to Photon Server");
        // Must be set before InitConnection, because ConnectToPhoton passes it to
        // ConnectUsingSettings.
        protocalVersion = InterScene.Instance.settings.ProtocolVersion;
        InitConnection();
        FlurryUser.Instance.LogOnlyOnce(true, "3_Deck_Finish", null, false);
    }

    private void OnPhotonFailure(string errorMsg) {
        Debug.Log("Failed to conenct photon server with error: " + errorMsg);
        DOFMessageAD.showAlert("Failure", errorMsg, "Accept");
        if(errorEvetnHappened != null) {
            errorEvetnHappened(0);
        }
    }

    private void InitConnection() {
        PhotonNetwork.offlineMode = false;
        if(!PhotonNetwork.connected)   {
            Debug.Log("Connect!");
            ConnectToPhoton();
        }
        PhotonNetwork.playerName = InterScene.Instance.authManager.UserToken;
    }

    public void Disconnect() {
        isDisconnectedByClient = true;
        PhotonNetwork.Disconnect();

        if (Application.loadedLevelName == "ConnectionScene") {
            SceneLoader.Instance.MoveToMain(false, true);
        }
    }

    private int AppropriateLevelTier() {
        var level = InterScene.Instance.authManager.MyLevel;

        var tierCount = 0;
        // Keeps the last index whose threshold is at or below the level; with steps [0, 10, 20]
        // and level 15, indices 0 and 1 match and 1 is returned. An empty list or no match gives
        // 0.
        for (var i = 0; i < levelSteps.Count; i++) {
            if (levelSteps[i] <= level) {
                  tierCount = i;
            }
        }
        return tierCount;
    }

    private string GetRoomNameForMatchmaking() {
        var currentTier = AppropriateLevelTier();

        // After one timeout every player falls back to the shared tier-0 room, so e.g.
        // Matchmaking_RoomTier_2 becomes Matchmaking_RoomTier_0.
        if(attemptCount >= 1) {
            currentTier = 0;
        }

        return "Matchmaking_RoomTier_" + currentTier;
    }

    IEnumerator TimeOutCheck(float time) {
        yield return new WaitForSeconds(time);
        // Gives up if the fallback was already tried or a private room was chosen but the duel
        // never started: error 1, then a 1-second pause before Disconnect.
        if(attemptCount >= 1 || roomName != string.Empty) {
            if(errorEvetnHappened != null) {
                errorEvetnHappened(1);
            }
            yield return new WaitForSeconds(1);
            Disconnect();
        } else {
            // First timeout: leaving lets OnLeftRoom, with roomName still empty, join the tier-0
            // room named from the raised attemptCount.
            attemptCount++;
            PhotonNetwork.LeaveRoom();
        }
    }

    private void StartTimeOutCheck() {
        // Stopping all coroutines first keeps a single timer running, so each call restarts the 30
        // seconds.
        StopAllCoroutines();
        StartCoroutine(TimeOutCheck(30f));
    }

    #region Photon Callback

    private void OnReceivedRoomList()
    {
        Debug.Log("On Receive Room List");

        if (!didReceiveRoomList) {
            didReceiveRoomList = true;

            StartTimeOutCheck();
            PhotonNetwork.JoinRoom(GetRoomNameForMatchmaking());
        } else if(roomName != string.Empty) {
            Debug.Log("Try to join " + roomName);
            StartTimeOutCheck();
            PhotonNetwork.JoinRoom(roomName);
        } else {
            Debug.Log("Try to join matchmaking: " + GetRoomNameForMatchmaking());
            StartTimeOutCheck();
            PhotonNetwork.JoinRoom(GetRoomNameForMatchmaking());
        }
    }

    private void OnConnectedToPhoton() {
        Debug.Log("OnConnectedToPhoton");
        if(phaseEventHappened != null) {
            phaseEventHappened(0, AppropriateLevelTier());
        }
    }

    private void OnJoinedRoom() {
        Debug.Log("OnJoinRoom " + PhotonNetwork.room.name);
        if(PhotonNetwork.room.name == GetRoomNameForMatchmaking()) {
            Debug.Log("Now waiting in matchmaking room");
            StartTimeOutCheck();
            if(attemptCount < 1) {
                if(phaseEventHappened != null) {
                    phaseEventHappened(1, AppropriateLevelTier());
                }
            } else {
                if(phaseEventHappened != null) {
                    phaseEventHappened(2, AppropriateLevelTier());
                }
            }
        }
    }

    private void OnPhotonCreateRoomFailed() {
        Debug.Log("Failed to create.");
        if(roomName == string.Empty) {
            Debug.Log("Try to join matchmaking");
            PhotonNetwork.JoinRoom(GetRoomNameForMatchmaking());
        } else {
            Debug.Log("Try to create " + roomName);
            PhotonNetwork.JoinRoom(roomName);
        }
    }

    private void OnPhotonJoinRoomFailed() {
        Debug.Log("Failed to join.");
        if(roomName == string.Empty) {
            Debug.Log("Try to create matchmaking");
            PhotonNetwork.CreateRoom(GetRoomNameForMatchmaking());
        } else {
            Debug.Log("Try to join " + roomName);
            PhotonNetwork.CreateRoom(roomName);
        }
    }

    private void OnLeftRoom() {
        Debug.Log("OnLeftRoom");
        // The inviter's roomName equals its own player name, so it creates the private room; the
        // invited side joins it, and with no private room this re-enters matchmaking.
        if(roomName == PhotonNetwork.playerName) {
            Debug.Log("Left");
            Debug.Log("Try to create " + roomName);
            PhotonNetwork.CreateRoom(roomName);
        } else if(roomName != string.Empty) {
            Debug.Log("Left");
            Debug.Log("Try to join " + roomName);
            PhotonNetwork.JoinRoom(roomName);
        } else {
            Debug.Log("Try to join matchmaking");
            PhotonNetwork.JoinRoom(GetRoomNameForMatchmaking());
        }
    }

    private void OnCreatedRoom() {
        Debug.Log("OnCreatedRoom");
    }
    private void OnDisconnectedFromPhoton() {
        if(isDisconnectedByClient) {
            return;
        }
        ConnectToPhoton();
    }
    private void OnFailedToConnectToPhoton(object parameters) {
        ConnectToPhoton();
    }
    private void OnPhotonPlayerConnected(PhotonPlayer player) {
        Debug.Log("OnPhotonPlayerConnected: " + player);
        // Someone entering a matchmaking room makes this client the inviter; someone entering the
        // private room is greeted, which starts the duel handshake.
        if(PhotonNetwork.room.name == GetRoomNameForMatchmaking()) {
            photonView.RPC("ReceiveInvitation", player, PhotonNetwork.playerName);
            Debug.Log("Send Invitation to " + player.name);
            roomName = PhotonNetwork.playerName;
            PhotonNetwork.LeaveRoom();
            Debug.Log("Leave Matchmaking");
            if(phaseEventHappened != null) {
                phaseEventHappened(3, AppropriateLevelTier());
            }
        } else {
            photonView.RPC("ReceiveWelcomeMessageFromMaster", player);
        }
    }

    [RPC]
    public void ReceiveInvitation(string connectionName) {
        Debug.Log("Received invitation in room: " + PhotonNetwork.room.name);
        // Ignored once paired, so a later invitation cannot redirect a client that already has a
        // private room.
        if(PhotonNetwork.room.name == GetRoomNameForMatchmaking() && roomName == string.Empty) {
            roomName = connectionName;
            PhotonNetwork.LeaveRoom();
            Debug.Log("Leave Matchmaking");
            if(phaseEventHappened != null) {
                phaseEventHappened(3, AppropriateLevelTier());
            }
        }
    }

    [RPC]
    public void ReceiveWelcomeMessageFromMaster() {
        if(phaseEventHappened != null) {
            phaseEventHappened(4, AppropriateLevelTier());
        }
        // Runs on the client that joined the private room; it answers the creator, then both sides
        // load the duel scene, the creator passing true as the second argument.
        photonView.RPC("ReceiveWelcomeMessageFromSlave", PhotonTargets.Others);
        SceneLoader.Instance.MoveToDuelScene(false, false, PhotonNetwork.otherPlayers[0].name, 0);
        StopAllCoroutines();
    }

    [RPC]
    public void ReceiveWelcomeMessageFromSlave() {
        if(phaseEventHappened != null) {
            phaseEventHappened(4, AppropriateLevelTier());
        }
        SceneLoader.Instance.MoveToDuelScene(false, true, PhotonNetwork.otherPlayers[0].name, 0);
        PhotonNetwork.room.open = false;
        PhotonNetwork.room.visible = false;
        StopAllCoroutines();
    }

    #endregion
}
