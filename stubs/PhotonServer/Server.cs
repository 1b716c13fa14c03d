// Stand-in for the Photon cloud (its master and game servers): a relay on 127.0.0.1 for the PUN
// client stand-in of stubs/Plugins/Photon, one JSON message a line. A lobby with the list of
// visible rooms, rooms made or joined by name or at random, room and player properties, the
// master client (the earliest player left in the room), RPCs passed on, leave notices.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;

namespace PhotonServer
{
	public class Server
	{
		class Client { public int Id; public TcpClient Tcp; public StreamWriter Out; public JsonObject Props = new JsonObject(); public Room Room; public bool InLobby; }
		class Room { public string Name; public bool Open, Visible; public int Max; public JsonObject Props; public JsonArray Lobby; public List<Client> Players = new List<Client>(); }

		readonly TcpListener listener;
		readonly List<Client> clients = new List<Client>();
		readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
		int lastId;

		/// <summary>The setting GAME_PHOTON_PORT, 5055 when unset.</summary>
		public static int PortSetting { get { return int.TryParse(Environment.GetEnvironmentVariable("GAME_PHOTON_PORT"), out var p) ? p : 5055; } }
		public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

		public static void Main()
		{
			Console.WriteLine("Photon stand-in on 127.0.0.1:" + new Server(PortSetting).Port);
			Thread.Sleep(Timeout.Infinite);
		}

		/// <summary>Listens on 127.0.0.1:port (0: any free port).</summary>
		public Server(int port)
		{
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			new Thread(() =>
			{
				try { while (true) { var tcp = listener.AcceptTcpClient(); new Thread(() => Serve(tcp)) { IsBackground = true }.Start(); } }
				catch (Exception) { }
			}) { IsBackground = true }.Start();
		}

		/// <summary>The server goes away: every connection is dropped.</summary>
		public void Stop()
		{
			listener.Stop();
			lock (this) foreach (var c in clients.ToArray()) c.Tcp.Close();
		}

		void Serve(TcpClient tcp)
		{
			var c = new Client { Tcp = tcp, Out = new StreamWriter(tcp.GetStream()) { AutoFlush = true } };
			try
			{
				var reader = new StreamReader(tcp.GetStream());
				for (string line; (line = reader.ReadLine()) != null;)
					lock (this) Handle(c, JsonNode.Parse(line).AsObject());
			}
			catch (IOException) { }
			catch (ObjectDisposedException) { }
			lock (this)
			{
				clients.Remove(c);
				Leave(c);
			}
			tcp.Close();
		}

		void Handle(Client c, JsonObject m)
		{
			Room room;
			switch ((string)m["op"])
			{
				case "hello":
					c.Id = ++lastId;
					c.InLobby = true;
					clients.Add(c);
					Send(c, new JsonObject { ["op"] = "welcome", ["id"] = c.Id });
					Send(c, RoomList());
					break;
				case "props":
					// The properties are only stored, for later join and room-list messages;
					// unlike Photon, the players already in the room are not sent the change.
					foreach (var pair in m["props"].AsObject()) c.Props[pair.Key] = pair.Value?.DeepClone();
					break;
				case "leavelobby":
					c.InLobby = false;
					break;
				case "create":
					var name = (string)m["name"] ?? Guid.NewGuid().ToString();
					if (rooms.ContainsKey(name)) { Fail(c, "OnPhotonCreateRoomFailed", 32766, "A game with the specified id already exist."); break; }
					rooms[name] = room = new Room { Name = name, Open = (bool)m["open"], Visible = (bool)m["visible"], Max = (int)m["max"], Props = m["props"].DeepClone().AsObject(), Lobby = m["lobby"].DeepClone().AsArray() };
					Join(c, room, true);
					break;
				case "join":
					rooms.TryGetValue((string)m["name"], out room);
					if (room == null) Fail(c, "OnPhotonJoinRoomFailed", 32758, "Game does not exist");
					else if (!room.Open) Fail(c, "OnPhotonJoinRoomFailed", 32764, "Game closed");
					else if (room.Max > 0 && room.Players.Count >= room.Max) Fail(c, "OnPhotonJoinRoomFailed", 32765, "Game full");
					else Join(c, room, false);
					break;
				case "random":
					room = rooms.Values.FirstOrDefault(r => r.Open && r.Visible && (r.Max == 0 || r.Players.Count < r.Max));
					if (room == null) Fail(c, "OnPhotonRandomJoinFailed", 32760, "No match found");
					else Join(c, room, false);
					break;
				case "room":
					c.Room.Open = (bool)m["open"];
					c.Room.Visible = (bool)m["visible"];
					// Only clients in the lobby get the new list; unlike Photon, the other players
					// in the room are not told, so their copies keep the old open and visible
					// values.
					Lobby();
					break;
				case "rpc":
					foreach (var p in c.Room.Players)
						if (p != c && ((string)m["target"] != "MasterClient" || p == c.Room.Players[0])) Send(p, m);
					break;
			}
		}

		void Join(Client c, Room room, bool created)
		{
			c.InLobby = false;
			c.Room = room;
			room.Players.Add(c);
			Send(c, new JsonObject { ["op"] = "joined", ["created"] = created, ["room"] = RoomNode(room, false) });
			foreach (var p in room.Players) if (p != c) Send(p, new JsonObject { ["op"] = "enter", ["player"] = PlayerNode(c) });
			Lobby();
		}

		void Leave(Client c)
		{
			var room = c.Room;
			if (room == null) return;
			room.Players.Remove(c);
			c.Room = null;
			if (room.Players.Count == 0) rooms.Remove(room.Name);
			foreach (var p in room.Players) Send(p, new JsonObject { ["op"] = "left", ["id"] = c.Id, ["master"] = room.Players[0].Id });
			Lobby();
		}

		void Fail(Client c, string callback, int code, string message)
		{
			Send(c, new JsonObject { ["op"] = "fail", ["call"] = callback, ["code"] = code, ["msg"] = message });
		}

		void Lobby()
		{
			var list = RoomList();
			foreach (var c in clients) if (c.InLobby) Send(c, list);
		}

		JsonObject RoomList()
		{
			return new JsonObject { ["op"] = "rooms", ["rooms"] = new JsonArray(rooms.Values.Where(r => r.Visible).Select(r => (JsonNode)RoomNode(r, true)).ToArray()) };
		}

		/// <summary>A room; in the lobby only its properties named for the lobby, and its players without theirs.</summary>
		static JsonObject RoomNode(Room r, bool lobby)
		{
			var props = new JsonObject();
			foreach (var pair in r.Props)
				if (!lobby || r.Lobby.Any(k => (string)k == pair.Key)) props[pair.Key] = pair.Value?.DeepClone();
			return new JsonObject
			{
				["name"] = r.Name, ["open"] = r.Open, ["visible"] = r.Visible, ["max"] = r.Max, ["props"] = props,
				["players"] = new JsonArray(r.Players.Select(p => (JsonNode)(lobby ? new JsonObject { ["id"] = p.Id } : PlayerNode(p))).ToArray())
			};
		}

		static JsonObject PlayerNode(Client c) { return new JsonObject { ["id"] = c.Id, ["props"] = c.Props.DeepClone() }; }

		static void Send(Client c, JsonObject m)
		{
			try { c.Out.WriteLine(m.ToJsonString()); }
			catch (IOException) { }
			catch (ObjectDisposedException) { }
		}
	}
}
