/*
 * Stand-in for the Photon Unity Networking client: PhotonNetwork's connection and room members,
 * PhotonView.RPC, PhotonPlayer, Photon.MonoBehaviour and [RPC]. Offline mode works in-process
 * (one local player, rooms of one, RPCs to All reach this client only). Online it talks to the
 * multiplayer relay of stubs/Servers (PHOTON_RELAY, 127.0.0.1:5055) in JSON lines; what arrives is
 * handed on by a PhotonHandler object on the main thread while isMessageQueueRunning, as callbacks
 * sent by name to every active object (as Photon does) and [RPC] calls on the PhotonViews.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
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
	bool isOpen = true;
	public bool visible = true;
	internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();

	/// <summary>A closed room takes no one else; online the relay is told.</summary>
	public bool open
	{
		get { return isOpen; }
		set
		{
			isOpen = value;
			PhotonNetwork.SendToRelay(new JsonObject { ["op"] = "room", ["open"] = value });
		}
	}
}

public class NetworkingPeer
{
	public int SentCountAllowance = 5;
	public int RoundTripTime;
	public int RoundTripTimeVariance;
}

/// <summary>Hands the relay's messages to the game on the main thread while the message queue runs.</summary>
public class PhotonHandler : UnityEngine.MonoBehaviour
{
	void Update()
	{
		PhotonNetwork.Dispatch();
	}
}

public static class PhotonNetwork
{
	static bool offline;
	static Room currentRoom;
	static PhotonPlayer localPlayer = new PhotonPlayer(true, 1, "");
	static TcpClient relay;
	static StreamWriter relayWriter;
	static readonly ConcurrentQueue<JsonObject> incoming = new ConcurrentQueue<JsonObject>();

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
			else if (connectionState == ConnectionState.Connected && relay == null)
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
		set
		{
			localPlayer.name = value;
			SendToRelay(new JsonObject { ["op"] = "name", ["name"] = value });
		}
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

	/// <summary>
	/// Nothing in this stub sets RoundTripTime, so GetPing always returns 0. Photon reports the
	/// measured round-trip time in milliseconds.
	/// </summary>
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

	internal static void SendToRelay(JsonObject message)
	{
		StreamWriter w = relayWriter;
		if (w == null || offline)
			return;
		try
		{
			lock (w)
			{
				w.WriteLine(message.ToJsonString());
				w.Flush();
			}
		}
		catch (Exception)
		{
		}
	}

	/// <summary>Connects to the relay at PHOTON_RELAY ("host:port", 127.0.0.1:5055).</summary>
	public static void ConnectUsingSettings(string gameVersion)
	{
		if (offline)
			return;
		connectionState = ConnectionState.Connecting;
		string[] address = (Environment.GetEnvironmentVariable("PHOTON_RELAY") ?? "127.0.0.1:5055").Split(':');
		try
		{
			TcpClient client = new TcpClient();
			client.Connect(address[0], int.Parse(address[1]));
			relay = client;
			relayWriter = new StreamWriter(client.GetStream(), new UTF8Encoding(false));
		}
		catch (Exception)
		{
			connectionState = ConnectionState.Disconnected;
			Send("OnFailedToConnectToPhoton", "ExceptionOnConnect");
			return;
		}
		if (!UnityEngine.Object.FindObjectOfType<PhotonHandler>())
			UnityEngine.Object.DontDestroyOnLoad(new GameObject("PhotonHandler", typeof(PhotonHandler)));
		TcpClient mine = relay;
		new Thread(() => Read(mine)) { IsBackground = true }.Start();
		SendToRelay(new JsonObject { ["op"] = "connect", ["name"] = localPlayer.name });
	}

	static void Read(TcpClient client)
	{
		try
		{
			StreamReader reader = new StreamReader(client.GetStream(), new UTF8Encoding(false));
			string line;
			while ((line = reader.ReadLine()) != null)
				incoming.Enqueue(JsonNode.Parse(line).AsObject());
		}
		catch (Exception)
		{
		}
		incoming.Enqueue(new JsonObject { ["ev"] = "closed", ["client"] = client.GetHashCode() });
	}

	static PhotonPlayer Player(int actor, string name)
	{
		return actor == localPlayer.ID ? localPlayer : new PhotonPlayer(false, actor, name);
	}

	/// <summary>Turns the relay's messages into the callbacks and state changes the game sees.</summary>
	internal static void Dispatch()
	{
		JsonObject m;
		while (isMessageQueueRunning && incoming.TryDequeue(out m))
		{
			switch ((string)m["ev"])
			{
				case "connected":
					localPlayer = new PhotonPlayer(true, (int)m["actor"], localPlayer.name);
					connectionState = ConnectionState.Connected;
					Send("OnConnectedToPhoton");
					Send("OnReceivedRoomList");
					break;
				case "joined":
					currentRoom = new Room { name = (string)m["room"] };
					foreach (JsonNode p in m["players"].AsArray())
						currentRoom.players.Add(Player((int)p["actor"], (string)p["name"]));
					Send("OnJoinedRoom");
					break;
				case "created":
					Send("OnCreatedRoom");
					break;
				case "joinFailed":
					Send("OnPhotonJoinRoomFailed");
					break;
				case "createFailed":
					Send("OnPhotonCreateRoomFailed");
					break;
				case "left":
					currentRoom = null;
					Send("OnLeftRoom");
					break;
				case "playerJoined":
					PhotonPlayer joined = Player((int)m["actor"], (string)m["name"]);
					if (currentRoom != null)
						currentRoom.players.Add(joined);
					Send("OnPhotonPlayerConnected", joined);
					break;
				case "playerLeft":
					PhotonPlayer left = currentRoom == null ? null : currentRoom.players.FirstOrDefault(p => p.ID == (int)m["actor"]);
					if (left != null)
						currentRoom.players.Remove(left);
					Send("OnPhotonPlayerDisconnected", left);
					break;
				case "rpc":
					object[] args = m["args"].AsArray().Select(Decode).ToArray();
					// Every PhotonView in the scene gets the call here. Photon delivers an RPC
					// only to the view whose view ID the sender used.
					foreach (PhotonView view in UnityEngine.Object.FindObjectsOfType(typeof(PhotonView)))
						view.Receive((string)m["method"], args);
					break;
				case "closed":
					if (relay != null && relay.GetHashCode() == (int)m["client"])
					{
						relay = null;
						relayWriter = null;
						currentRoom = null;
						connectionState = ConnectionState.Disconnected;
						Send("OnDisconnectedFromPhoton");
					}
					break;
			}
		}
	}

	/// <summary>
	/// Only int and int[] keep their type on the way through the relay. Any other argument travels
	/// as its ToString text and arrives as a string. Photon sends floats, bools, vectors and other
	/// supported types as themselves.
	/// </summary>
	static object Encode(object arg)
	{
		if (arg is int[])
			return new JsonArray(((int[])arg).Select(i => (JsonNode)i).ToArray());
		if (arg is int)
			return (JsonNode)(int)arg;
		return (JsonNode)(arg == null ? null : arg.ToString());
	}

	static object Decode(JsonNode node)
	{
		if (node is JsonArray)
			return node.AsArray().Select(n => (int)n).ToArray();
		JsonValue v = node.AsValue();
		int i;
		return v.TryGetValue(out i) ? (object)i : (string)v;
	}

	public static void Disconnect()
	{
		if (relay != null)
		{
			TcpClient closing = relay;
			relay = null;
			relayWriter = null;
			closing.Close();
			currentRoom = null;
			connectionState = ConnectionState.Disconnected;
			Send("OnDisconnectedFromPhoton");
			return;
		}
		if (currentRoom != null)
			LeaveRoom();
		connectionState = ConnectionState.Disconnected;
		Send("OnDisconnectedFromPhoton");
	}

	public static void CreateRoom(string roomName)
	{
		if (relay != null && !offline)
		{
			SendToRelay(new JsonObject { ["op"] = "create", ["room"] = roomName });
			return;
		}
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
		if (relay != null && !offline)
			SendToRelay(new JsonObject { ["op"] = "join", ["room"] = roomName });
		else
			Send("OnPhotonJoinRoomFailed");
	}

	public static void LeaveRoom()
	{
		if (relay != null && !offline)
		{
			SendToRelay(new JsonObject { ["op"] = "leave" });
			return;
		}
		currentRoom = null;
		Send("OnLeftRoom");
	}

	/// <summary>Runs an RPC here where the targets include this client; online the relay delivers it.</summary>
	internal static void RPC(PhotonView view, string methodName, string target, object[] parameters, bool buffered)
	{
		if (relay != null && !offline)
		{
			SendToRelay(new JsonObject { ["op"] = "rpc", ["method"] = methodName, ["target"] = target, ["buffered"] = buffered,
				["args"] = new JsonArray(parameters.Select(p => (JsonNode)Encode(p)).ToArray()) });
			return;
		}
		if (target == "all" || (target == "master" && isMasterClient) || target == localPlayer.ID.ToString())
			view.Receive(methodName, parameters);
	}
}

public class PhotonView : UnityEngine.MonoBehaviour
{

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		string to = target == PhotonTargets.All || target == PhotonTargets.AllBuffered ? "all" : target == PhotonTargets.MasterClient ? "master" : "others";
		PhotonNetwork.RPC(this, methodName, to, parameters, target == PhotonTargets.AllBuffered || target == PhotonTargets.OthersBuffered);
	}

	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
	{
		PhotonNetwork.RPC(this, methodName, targetPlayer.ID.ToString(), parameters, false);
	}

	/// <summary>Calls the [RPC] method of that name on this object's behaviours, on the main thread.</summary>
	internal void Receive(string methodName, object[] parameters)
	{
		foreach (UnityEngine.MonoBehaviour b in GetComponents<UnityEngine.MonoBehaviour>())
		{
			System.Reflection.MethodInfo m = b.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
			if (m != null && m.IsDefined(typeof(RPC), true))
				m.Invoke(b, parameters);
		}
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
	}
}
