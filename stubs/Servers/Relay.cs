/*
 * The multiplayer relay stand-in (in place of Photon's cloud) on 127.0.0.1: each client keeps one
 * TCP connection and speaks JSON lines. Requests: {"op":"connect"|"name"|"join"|"create"|"leave"|
 * "room"|"rpc"}; replies and events: {"ev":"connected"|"joined"|"created"|"joinFailed"|
 * "createFailed"|"left"|"playerJoined"|"playerLeft"|"rpc"}. A room holds two players at most and
 * the first in it is the master; an RPC goes to the room's others, all, the master or one actor,
 * and a buffered one also reaches those who join later.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Servers
{
	public class RelayServer
	{
		class Client
		{
			public int actor;
			public string name = "";
			public StreamWriter writer;
			public Room room;
		}

		class Room
		{
			public string name;
			public bool open = true;
			public readonly List<Client> players = new List<Client>();
			public readonly List<JsonObject> buffered = new List<JsonObject>();
		}

		readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
		int nextActor = 1;
		public int Port;

		public void Start(int port)
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			HttpServer.AcceptAll(listener, Serve);
		}

		static void Send(Client c, JsonObject message)
		{
			lock (c)
			{
				try
				{
					c.writer.WriteLine(message.ToJsonString());
					c.writer.Flush();
				}
				catch (IOException)
				{
				}
			}
		}

		static JsonObject Players(Room room)
		{
			JsonArray players = new JsonArray();
			foreach (Client p in room.players)
				players.Add(new JsonObject { ["actor"] = p.actor, ["name"] = p.name });
			return new JsonObject { ["ev"] = "joined", ["room"] = room.name, ["players"] = players };
		}

		void Serve(TcpClient tcp)
		{
			Client me = new Client();
			using (tcp)
			using (StreamReader reader = new StreamReader(tcp.GetStream(), new UTF8Encoding(false)))
			{
				me.writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false));
				try
				{
					string line;
					while ((line = reader.ReadLine()) != null)
						lock (rooms)
							Handle(me, JsonNode.Parse(line).AsObject());
				}
				catch (IOException)
				{
				}
				lock (rooms)
					Leave(me);
			}
		}

		void Handle(Client me, JsonObject m)
		{
			string op = (string)m["op"];
			string roomName = m.ContainsKey("room") ? (string)m["room"] : null;
			Room room;
			switch (op)
			{
				case "connect":
					// Actor numbers here are handed out once per connection and count up across
					// the whole server, while Photon numbers actors within each room, starting
					// again at 1 in every new room.
					me.actor = nextActor++;
					me.name = (string)m["name"] ?? "";
					Send(me, new JsonObject { ["ev"] = "connected", ["actor"] = me.actor });
					break;
				case "name":
					me.name = (string)m["name"];
					break;
				case "create":
					if (rooms.ContainsKey(roomName))
					{
						Send(me, new JsonObject { ["ev"] = "createFailed" });
						break;
					}
					rooms[roomName] = new Room { name = roomName };
					Send(me, new JsonObject { ["ev"] = "created" });
					Enter(me, rooms[roomName]);
					break;
				case "join":
					// Here a room takes two players at most, whatever the client asks for; in
					// Photon the limit comes from the room's MaxPlayers option, where zero means
					// no limit.
					if (!rooms.TryGetValue(roomName, out room) || !room.open || room.players.Count >= 2)
						Send(me, new JsonObject { ["ev"] = "joinFailed" });
					else
						Enter(me, room);
					break;
				case "leave":
					Leave(me);
					Send(me, new JsonObject { ["ev"] = "left" });
					break;
				case "room":
					if (me.room != null)
						me.room.open = (bool)m["open"];
					break;
				case "rpc":
					if (me.room == null)
						break;
					JsonObject message = new JsonObject { ["ev"] = "rpc", ["method"] = (string)m["method"], ["args"] = m["args"].DeepClone(), ["sender"] = me.actor };
					string target = (string)m["target"];
					if ((bool)m["buffered"])
						me.room.buffered.Add(message);
					foreach (Client p in me.room.players.ToArray())
						if (target == "all" || (target == "others" && p != me) || (target == "master" && p == me.room.players[0]) || target == p.actor.ToString())
							Send(p, message);
					break;
			}
		}

		void Enter(Client me, Room room)
		{
			Leave(me);
			room.players.Add(me);
			me.room = room;
			Send(me, Players(room));
			foreach (Client p in room.players)
				if (p != me)
					Send(p, new JsonObject { ["ev"] = "playerJoined", ["actor"] = me.actor, ["name"] = me.name });
			foreach (JsonObject rpc in room.buffered)
				if ((int)rpc["sender"] != me.actor)
					Send(me, rpc);
		}

		void Leave(Client me)
		{
			Room room = me.room;
			if (room == null)
				return;
			room.players.Remove(me);
			me.room = null;
			foreach (Client p in room.players)
				Send(p, new JsonObject { ["ev"] = "playerLeft", ["actor"] = me.actor });
			if (room.players.Count == 0)
				rooms.Remove(room.name);
		}
	}
}
