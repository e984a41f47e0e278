/*
 * Stand-in for the Photon Unity Networking client: PhotonNetwork's connection and room members,
 * PhotonView.RPC, PhotonPlayer, Photon.MonoBehaviour and [RPC]. Offline mode works in-process
 * (one local player, rooms of one, RPCs to All reach this client only). Callbacks are sent by name
 * to every active object on the engine's main thread, as Photon does. Going online needs the
 * multiplayer relay in stubs/Servers; without it the connect fails with OnFailedToConnectToPhoton.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[AttributeUsage(AttributeTargets.Method)]
public class RPC : Attribute
{
}

public enum PhotonTargets
{
	All,
	Others,
	MasterClient,
	AllBuffered,
	OthersBuffered
}

public enum ConnectionState
{
	Disconnected,
	Connecting,
	Connected,
	Disconnecting,
	InitializingApplication
}

public class PhotonPlayer
{
	public readonly int ID;
	public readonly bool isLocal;
	public string name = "";

	public PhotonPlayer(bool isLocal, int actorID, string name)
	{
		this.isLocal = isLocal;
		ID = actorID;
		this.name = name;
	}

	public bool isMasterClient
	{
		get { return PhotonNetwork.masterClient == this; }
	}

	public override string ToString()
	{
		return "#" + ID + " '" + name + "'";
	}
}

public class Room
{
	public string name;
	public bool open = true;
	public bool visible = true;
	public int maxPlayers;
	internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();

	public int playerCount
	{
		get { return players.Count; }
	}
}

public class NetworkingPeer
{
	public int SentCountAllowance = 5;
	public int RoundTripTime;
	public int RoundTripTimeVariance;
}

public static class PhotonNetwork
{
	static bool offline;
	static Room currentRoom;
	static PhotonPlayer localPlayer = new PhotonPlayer(true, 1, "");

	public static readonly NetworkingPeer networkingPeer = new NetworkingPeer();
	public static ConnectionState connectionState = ConnectionState.Disconnected;
	public static bool isMessageQueueRunning = true;

	public static bool offlineMode
	{
		get { return offline; }
		set
		{
			offline = value;
			if (value)
			{
				connectionState = ConnectionState.Connected;
				Send("OnConnectedToPhoton");
			}
			else if (connectionState == ConnectionState.Connected && currentRoom == null)
				connectionState = ConnectionState.Disconnected;
		}
	}

	public static bool connected
	{
		get { return connectionState == ConnectionState.Connected; }
	}

	public static Room room
	{
		get { return currentRoom; }
	}

	public static PhotonPlayer player
	{
		get { return localPlayer; }
	}

	public static string playerName
	{
		get { return localPlayer.name; }
		set { localPlayer.name = value; }
	}

	public static PhotonPlayer masterClient
	{
		get { return currentRoom != null && currentRoom.players.Count > 0 ? currentRoom.players[0] : null; }
	}

	public static bool isMasterClient
	{
		get { return masterClient == localPlayer; }
	}

	public static PhotonPlayer[] playerList
	{
		get { return currentRoom != null ? currentRoom.players.ToArray() : new PhotonPlayer[0]; }
	}

	public static PhotonPlayer[] otherPlayers
	{
		get { return playerList.Where(p => p != localPlayer).ToArray(); }
	}

	public static int GetPing()
	{
		return networkingPeer.RoundTripTime;
	}

	/// <summary>Sends a Photon callback by name to every active object, on the main thread.</summary>
	internal static void Send(string callback, params object[] args)
	{
		PlayerLoop.RunOnMainThread(() =>
		{
			foreach (GameObject go in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
			{
				if (args.Length == 0)
					go.SendMessage(callback, SendMessageOptions.DontRequireReceiver);
				else
					go.SendMessage(callback, args[0], SendMessageOptions.DontRequireReceiver);
			}
		});
	}

	public static void ConnectUsingSettings(string gameVersion)
	{
		if (offline)
			return;
		connectionState = ConnectionState.Connecting;
		connectionState = ConnectionState.Disconnected;
		Send("OnFailedToConnectToPhoton", "ExceptionOnConnect");
	}

	public static void Disconnect()
	{
		if (currentRoom != null)
			LeaveRoom();
		connectionState = ConnectionState.Disconnected;
		Send("OnDisconnectedFromPhoton");
	}

	public static void CreateRoom(string roomName)
	{
		if (!connected)
		{
			Send("OnPhotonCreateRoomFailed");
			return;
		}
		currentRoom = new Room { name = roomName };
		currentRoom.players.Add(localPlayer);
		Send("OnCreatedRoom");
		Send("OnJoinedRoom");
	}

	/// <summary>Offline, no other room exists to join.</summary>
	public static void JoinRoom(string roomName)
	{
		Send("OnPhotonJoinRoomFailed");
	}

	public static void LeaveRoom()
	{
		currentRoom = null;
		Send("OnLeftRoom");
	}

	/// <summary>Runs an RPC here, where the targets include this client.</summary>
	internal static void RPC(PhotonView view, string methodName, PhotonTargets target, object[] parameters)
	{
		if (target == PhotonTargets.All || target == PhotonTargets.AllBuffered || (target == PhotonTargets.MasterClient && isMasterClient))
			view.Receive(methodName, parameters);
	}

	internal static void RPC(PhotonView view, string methodName, PhotonPlayer target, object[] parameters)
	{
		if (target == localPlayer)
			view.Receive(methodName, parameters);
	}
}

public class PhotonView : UnityEngine.MonoBehaviour
{
	public int viewID;

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		PhotonNetwork.RPC(this, methodName, target, parameters);
	}

	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
	{
		PhotonNetwork.RPC(this, methodName, targetPlayer, parameters);
	}

	/// <summary>Calls the [RPC] method of that name on this object's behaviours, on the main thread.</summary>
	internal void Receive(string methodName, object[] parameters)
	{
		PlayerLoop.RunOnMainThread(() =>
		{
			foreach (UnityEngine.MonoBehaviour b in GetComponents<UnityEngine.MonoBehaviour>())
			{
				System.Reflection.MethodInfo m = b.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
				if (m != null && m.IsDefined(typeof(RPC), true))
					m.Invoke(b, parameters);
			}
		});
	}
}

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView
		{
			get { return GetComponent<PhotonView>(); }
		}

		public PhotonView networkView
		{
			get { return photonView; }
		}
	}
}
