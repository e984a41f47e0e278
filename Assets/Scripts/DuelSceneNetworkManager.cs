/*
 * Links the duel sequence to Photon. When not connected, or in offline mode, this side answers its
 * own requests with the AI and opponentPlayer. Online, it sends its choices to the other client as
 * buffered RPCs. Each Retrieve call records what is awaited and starts the timer. A timeout ends
 * the duel through HandleDisconnect with a reason for that step. An incoming Set call stops the
 * timer, clears the mode and hands the data to opponentPlayer.
 */
using UnityEngine;
using System.Collections.Generic;

public class DuelSceneNetworkManager : Photon.MonoBehaviour {
	public bool isOffline = false;
	public bool otherPlayerDisconnected = false;
	public bool enforceOfflineMode = false;
	
	public DuelActorPlayer thisPlayer, opponentPlayer;
	public DuelSceneAIManager aiManager;
	public DuelSequenceManager sequenceManager;
	
	/// <summary>
	/// Tells OnTimeOver which step timed out; with None, a timeout does nothing.
	/// </summary>
	private CardSelectionAcceptMode cardSelectionMode;
	public DuelSceneCardTimer timer;
	
	
	// offline or not 
	// for offline mode, use fake data  
    public void Awake() {
		// Turns on dispatch of incoming Photon messages so RPCs reach this component.
		PhotonNetwork.isMessageQueueRunning = true;
        if (!PhotonNetwork.connected || PhotonNetwork.offlineMode) {
            PhotonNetwork.offlineMode = true;
			isOffline = true;
        }
		sequenceManager.gameObject.active = true;
		
		// timer.OnTimeOver is wired to OnTimeOver here, and the timer waits on this player.
		timer.OnTimeOver += OnTimeOver;
		timer.playerToRespond = thisPlayer;
		cardSelectionMode = CardSelectionAcceptMode.None;
    }

	private bool opponentLoadingSceneCompleted;

	/// <summary>
	/// Offline there is no one to wait for; online the opponent tells when its duel scene is loaded,
	/// and the first time it tells, this side tells again: its own word may have come before the
	/// opponent's scene was there to hear it.
	/// </summary>
	public bool OpponentLoadingSceneCompleted {
		get { return isOffline || opponentLoadingSceneCompleted; }
	}

	private void Start() {
		if (!isOffline) {
			// OthersBuffered keeps the call on the server, so the opponent gets it even if its
			// scene loads later.
			photonView.RPC("SetOpponentLoadingSceneCompleted", PhotonTargets.OthersBuffered);
		}
	}

	[RPC]
	public void SetOpponentLoadingSceneCompleted() {
		// Only the first call answers back, and the answer is not buffered; without the guard both
		// sides would keep answering each other.
		if (!opponentLoadingSceneCompleted)
			photonView.RPC("SetOpponentLoadingSceneCompleted", PhotonTargets.Others);
		opponentLoadingSceneCompleted = true;
	}
	
	#region Network Event Capture
	
	/// <summary>
	/// Ignored offline. Online, this client disconnects too and marks the flag, and the sequence
	/// manager is told only while it is checking for disconnection.
	/// </summary>
	private void OnPhotonPlayerDisconnected(PhotonPlayer player) {
		if(PhotonNetwork.offlineMode) return;
		
		PhotonNetwork.Disconnect();
		otherPlayerDisconnected = true;
		if(DuelSequenceManager.Instance.shouldCheckOtherUserDisconnection) {
			DuelSequenceManager.Instance.OnEnemyDisconnection();
		}
        Debug.Log("Other Player Left");
    }
	
	// this fires when we (locally) leave the room:
	private void OnLeftRoom(){
		if(PhotonNetwork.offlineMode) return;
		
        Debug.Log("OnLeftRoom (local)");
		PhotonNetwork.Disconnect();
		// Leaving the room returns to the main scene and shows an alert.
		SceneLoader.Instance.MoveToMain(false, true);
		
		// message
		DOFMessageAD.showAlert("DOF", "Left Room", "OK");
	}
	
	private void OnDisconnectedFromPhoton(){
		if(PhotonNetwork.offlineMode) return;
		if(DuelSequenceManager.Instance.shouldCheckOtherUserDisconnection) {
			SceneLoader.Instance.MoveToMain(false, true);
		}
	}
	
	private void OnFailedToConnectToPhoton(object parameters){
        Debug.Log("OnFailedToConnectToPhoton. StatusCode: " + parameters + " Ping/Variance: " + PhotonNetwork.GetPing() + "/" + PhotonNetwork.networkingPeer.RoundTripTimeVariance);
		DOFMessageAD.showAlert("Disconnection", "OnFailedToConnectToPhoton. StatusCode: " + parameters + " Ping/Variance: " + PhotonNetwork.GetPing() + "/" + PhotonNetwork.networkingPeer.RoundTripTimeVariance, "Okay");
	}
	#endregion
	
	#region CardSelectionMode Default
	public void RetrieveHandInfo() {
		cardSelectionMode = CardSelectionAcceptMode.RetrieveHandInfo;
		// Each wait is the step's own time plus networkWaitAddition.
		timer.StartWait(timer.cardRetrieveWait + timer.networkWaitAddition, false);
	}
	
	// seletion of monter, tactics, retreating
	public void RetrieveUserInputMonsterCard() {
		cardSelectionMode = CardSelectionAcceptMode.MonsterSelect;
		
		// always networks
		timer.StartWait(timer.monsterSelectionWait + timer.networkWaitAddition, false);
	}
	
	public void RetrieveUserInputTacticsCard() {
		cardSelectionMode = CardSelectionAcceptMode.TacticsSelect;
		
		// always networks
		timer.StartWait(timer.tacticsSelectionWait + timer.networkWaitAddition, false);
	}
	
	public void RetrievUserInputRetreatingCard() {
		cardSelectionMode = CardSelectionAcceptMode.RetreatSelect;
		
		// always networks
		timer.StartWait(timer.retreatSelctionWait + timer.networkWaitAddition, false);
	}
	
	/// <summary>
	/// Maps the awaited step to its timeout handler.
	/// </summary>
	public void OnTimeOver() {
		switch(cardSelectionMode) {
			case CardSelectionAcceptMode.MonsterSelect:
				SendTimeOverMonster();
				break;
			case CardSelectionAcceptMode.RetreatSelect:
				SendTimeOverRetreat();
				break;
			case CardSelectionAcceptMode.RetrieveHandInfo:
				SendTimeOverHandInfo();
				break;
			case CardSelectionAcceptMode.TacticsSelect:
				SendTimeOverTactics();
				break;
		}
	}
	
	#endregion
	
	
	#region Time Over
	/// <summary>
	/// Every timeout handler ends the duel through HandleDisconnect, with a reason naming the step.
	/// </summary>
	public void SendTimeOverHandInfo() {
		sequenceManager.HandleDisconnect("Hand Info Timeout");
	}
	
	public void SendTimeOverMonster() {
		sequenceManager.HandleDisconnect("Monster Card Selection Timeout");
	}
	
	public void SendTimeOverTactics() {
		sequenceManager.HandleDisconnect("Tactics Card Selection Timeout");
	}
	
	public void SendTimeOverRetreat() {
		sequenceManager.HandleDisconnect("Retreating Card Selection Timeout");
	}
	#endregion
	

	public void SendThisPlayerHandInfo(List<int> cards) {
		// Offline, the opponent's hand is drawn from its own deck and applied directly as if it
		// had arrived over the network.
		if(isOffline) {
			// ai deck 추첨
			List<int> cardsSelected = opponentPlayer.deckOfThisActor.CardNeedsToMoveToHand();
			SetOtherPlayerHandInformation(cardsSelected.ToArray());
		} else {
			photonView.RPC("SetOtherPlayerHandInformation", PhotonTargets.OthersBuffered, new object[] { cards.ToArray() } );
		}
	}	

	public void SendThisPlayerSelectionForMonster(int id1, int id2) {
		if(isOffline) {
			// The AI's first two choices are adjusted by the opponent's control effects, and the
			// first two results are applied.
			List<int> aiFinalSelection = aiManager.ThinkAboutMonster(id1, id2);
			List<int> finalResult = opponentPlayer.SelectionMonsterAfterControlEffect(aiFinalSelection[0], aiFinalSelection[1]);
			SetOtherPlayerSelectionForMonster(finalResult.ToArray());
		} else {
			int[] sendData = new int[] { id1, id2 };
			photonView.RPC("SetOtherPlayerSelectionForMonster", PhotonTargets.OthersBuffered, new object[] { sendData } );
		}
	}
	
	public void SendThisPlayerSelectionForTactics(int id1, int id2) {
		if(isOffline) {
			List<int> aiFinalSelection = aiManager.ThinkAboutTactics(id1, id2);
			List<int> finalResult = opponentPlayer.SelectionTacticsAfterControlEffect(aiFinalSelection[0], aiFinalSelection[1]);
			SetOtherPlayerSelectionForTactics(finalResult.ToArray());
		} else {
			int[] sendData = new int[] { id1, id2 };
			photonView.RPC("SetOtherPlayerSelectionForTactics", PhotonTargets.OthersBuffered, new object[] { sendData } );
		}
	}
	
	public void SendThisPlayerSelectionForRetreating(int identification) {
		if(isOffline) {
			int aiFinalSelection = aiManager.ThinkAboutRetreating(identification);
			int finalResult = opponentPlayer.RetreatAfterControlEffect(aiFinalSelection);
			SetOtherPlayerSelectionForRetreating(finalResult);
		} else {
			photonView.RPC("SetOtherPlayerSelectionForRetreating", PhotonTargets.OthersBuffered, new object[] { identification });
		}
	}
	
	// after value is passed, synchronize 
	[RPC]
	public void SetOtherPlayerHandInformation(int[] cards) {
		// A null hand is ignored, so the timer keeps running.
		if(cards == null) return;
		
		timer.StopWait(); 
		cardSelectionMode = CardSelectionAcceptMode.None;
			
		opponentPlayer.SetHandInfoByNetwork(new List<int>(cards));
	}
	
	[RPC]
	public void SetOtherPlayerSelectionForMonster(int[] ids) {
		// Fewer than two ids are ignored, and any ids past the second are dropped.
		if(ids == null || ids.Length < 2) return;
		
		timer.StopWait(); 
		cardSelectionMode = CardSelectionAcceptMode.None;
			
		opponentPlayer.SetSelectionMonsterByNetwork(ids[0], ids[1]);
	}
	
	[RPC]
	public void SetOtherPlayerSelectionForTactics(int[] ids) {
		if(ids == null || ids.Length < 2) return;
		
		timer.StopWait(); 
		cardSelectionMode = CardSelectionAcceptMode.None;
			
		opponentPlayer.SetSelectionTacticsByNetwork(ids[0], ids[1]);
	}
	
	[RPC]
	public void SetOtherPlayerSelectionForRetreating(int identification) {
		// Retreat choices have no guard: any value stops the timer and is applied.
		timer.StopWait(); 
		cardSelectionMode = CardSelectionAcceptMode.None;
			
		opponentPlayer.SetSelectionRetreatByNetwork(identification);
	}
	
	public void SendChatMessage(string contents) {
		
	}
	
	[RPC]
	public void SetChatMessage(string contents) {
		
	}
}
