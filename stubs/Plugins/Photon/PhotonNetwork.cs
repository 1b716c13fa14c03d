// Stand-in for the Photon PUN classic client: PhotonNetwork. It talks to the Photon cloud's
// stand-in (stubs/PhotonServer) on 127.0.0.1, port GAME_PHOTON_PORT (default 5055), one JSON
// message a line, and joins the lobby once connected (PUN's autoJoinLobby). Server messages are
// handled on the hidden "PhotonMono" object each frame; their callbacks go by name to every
// active MonoBehaviour then, local ones on the next frame, and RPCs to the [PunRPC] methods of
// the PhotonView's object. The offline mode is not stood in for: it stays off.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json.Nodes;
using System.Threading;
using ExitGames.Client.Photon;
using UnityEngine;

public static class PhotonNetwork
{
	internal static bool isConnected;
	internal static Room currentRoom;
	internal static int masterClientId;
	internal static PhotonPlayer localPlayer = new PhotonPlayer(true, -1);
	static bool inLobby;
	static RoomInfo[] roomList = new RoomInfo[0];
	static Connection connection;

	static PhotonNetwork()
	{
		Engine.ResetHooks += () =>
		{
			if (connection != null) connection.Close();
			connection = null;
			isConnected = inLobby = false;
			currentRoom = null;
			roomList = new RoomInfo[0];
			masterClientId = 0;
			localPlayer = new PhotonPlayer(true, -1);
			lobby = TypedLobby.Default;
			PhotonHandler.Clear();
		};
	}

	/// <summary>The game only turns it off.</summary>
	public static bool offlineMode { get { return false; } set { } }

	public static bool connected { get { return isConnected; } }
	public static bool isMasterClient { get { return isConnected && masterClientId == localPlayer.ID; } }
	public static Room room { get { return currentRoom; } }
	public static PhotonPlayer player { get { return localPlayer; } }
	public static TypedLobby lobby { get; set; } = TypedLobby.Default;
	/// <summary>
	/// This is local time since this client started, so unlike PUN's server-synced timestamp,
	/// values from two clients cannot be compared.
	/// </summary>
	public static int ServerTimestamp { get { return (int)(Time.realtimeSinceStartup * 1000f); } }

	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (connection != null)
		{
			Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'.");
			return false;
		}
		// The connect blocks until the server answers, and gameVersion is ignored, so unlike PUN,
		// clients of any version share the lobby and the rooms.
		try { connection = new Connection(int.TryParse(Environment.GetEnvironmentVariable("GAME_PHOTON_PORT"), out var port) ? port : 5055); }
		catch (SocketException)
		{
			PhotonHandler.Send("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
			PhotonHandler.Send("OnDisconnectedFromPhoton");
			return true;
		}
		PhotonHandler.Run();
		connection.Send(new JsonObject { ["op"] = "hello" });
		connection.Send(new JsonObject { ["op"] = "props", ["props"] = Codec.Props(localPlayer.customProperties) });
		return true;
	}

	public static void Disconnect()
	{
		if (!connected && connection == null) return;
		if (connection != null) connection.Close();
		connection = null;
		isConnected = inLobby = false;
		currentRoom = null;
		roomList = new RoomInfo[0];
		localPlayer.ID = -1;
		PhotonHandler.Send("OnDisconnectedFromPhoton");
	}

	/// <summary>
	/// Each message is already written when it is sent, so nothing is flushed here, unlike PUN,
	/// which sends its queued commands.
	/// </summary>
	public static bool SendOutgoingCommands() { return connected; }

	public static bool LeaveLobby()
	{
		if (!inLobby) return false;
		inLobby = false;
		connection.Send(new JsonObject { ["op"] = "leavelobby" });
		return true;
	}

	public static RoomInfo[] GetRoomList() { return roomList; }

	public static bool JoinRandomRoom() { return Join("JoinRandomRoom", new JsonObject { ["op"] = "random" }); }
	public static bool JoinRoom(string roomName) { return Join("JoinRoom", new JsonObject { ["op"] = "join", ["name"] = roomName }); }
	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		roomOptions = roomOptions ?? new RoomOptions();
		// Neither the typedLobby argument nor the lobby property is sent; the server keeps one
		// lobby for all rooms.
		return Join("CreateRoom", new JsonObject
		{
			["op"] = "create", ["name"] = roomName, ["open"] = roomOptions.isOpen, ["visible"] = roomOptions.isVisible, ["max"] = roomOptions.maxPlayers,
			["props"] = Codec.Props(roomOptions.customRoomProperties ?? new Hashtable()),
			["lobby"] = new JsonArray(roomOptions.customRoomPropertiesForLobby.Select(k => (JsonNode)k).ToArray())
		});
	}

	/// <summary>Asks the server to create or join a room.</summary>
	static bool Join(string operation, JsonObject message)
	{
		if (!isConnected)
		{
			Debug.LogError(operation + " failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
			return false;
		}
		if (currentRoom != null)
		{
			Debug.LogError(operation + " failed. You have to leave a room to enter another.");
			return false;
		}
		connection.Send(message);
		return true;
	}

	public static void SetPlayerCustomProperties(Hashtable customProperties)
	{
		foreach (var pair in customProperties)
			if (pair.Value == null) localPlayer.customProperties.Remove(pair.Key);
			else localPlayer.customProperties[pair.Key] = pair.Value;
		// Unlike PUN, no OnPhotonPlayerPropertiesChanged callback follows, on this client or on
		// the others in the room.
		if (connection != null) connection.Send(new JsonObject { ["op"] = "props", ["props"] = Codec.Props(customProperties) });
	}

	internal static void SendRoomState(Room changed)
	{
		if (changed != null && changed == currentRoom && isConnected) connection.Send(new JsonObject { ["op"] = "room", ["open"] = changed.open, ["visible"] = changed.visible });
	}

	internal static void RPC(PhotonView view, string methodName, PhotonTargets target, object[] parameters)
	{
		if (!connected)
		{
			Debug.LogError("Cannot send messages when not connected. Either connect to Photon OR use offline mode!");
			return;
		}
		if (room == null)
		{
			Debug.LogWarning("RPCs can only be sent in rooms. Call of \"" + methodName + "\" gets executed locally only, if at all.");
			return;
		}
		connection.Send(new JsonObject { ["op"] = "rpc", ["view"] = view.viewID, ["method"] = methodName, ["target"] = target.ToString(), ["args"] = new JsonArray(parameters.Select(Codec.Value).ToArray()) });
		// AllViaServer and AllBufferedViaServer never run on the sender, since neither this line
		// nor the server runs them for it, whereas Photon echoes them back.
		if (target == PhotonTargets.All || target == PhotonTargets.AllBuffered || target == PhotonTargets.MasterClient && isMasterClient)
			view.ExecuteRpc(methodName, parameters);
	}

	/// <summary>Handles what the server sent since the last frame; callbacks and RPCs run now.</summary>
	internal static void Receive()
	{
		for (var c = connection; c != null && c == connection && c.Incoming.TryDequeue(out var m);)
		{
			if (m == null)
			{
				Disconnect();
				PhotonHandler.SendMonoMessage("OnConnectionFail", new object[] { DisconnectCause.Exception });
				continue;
			}
			switch ((string)m["op"])
			{
				case "welcome":
					isConnected = inLobby = true;
					localPlayer.ID = (int)m["id"];
					Call("OnConnectedToMaster");
					Call("OnJoinedLobby");
					break;
				case "rooms":
					roomList = m["rooms"].AsArray().Select(r => Codec.ReadRoom(new RoomInfo(), r)).ToArray();
					Call("OnReceivedRoomListUpdate");
					break;
				case "joined":
					inLobby = false;
					currentRoom = Codec.ReadRoom(new Room(), m["room"]);
					masterClientId = currentRoom.players[0].ID;
					if ((bool)m["created"]) Call("OnCreatedRoom");
					Call("OnJoinedRoom");
					break;
				case "enter":
					var entered = Codec.Player(m["player"]);
					currentRoom.players.Add(entered);
					Call("OnPhotonPlayerConnected", entered);
					break;
				case "left":
					var left = currentRoom.players.First(p => p.ID == (int)m["id"]);
					currentRoom.players.Remove(left);
					// PUN would also raise OnMasterClientSwitched when this id changes; this stub
					// sends no such callback.
					masterClientId = (int)m["master"];
					Call("OnPhotonPlayerDisconnected", left);
					break;
				case "fail":
					Call((string)m["call"], new object[] { (short)(int)m["code"], (string)m["msg"] });
					break;
				case "rpc":
					var view = PhotonView.Find((int)m["view"]);
					if (view) view.ExecuteRpc((string)m["method"], m["args"].AsArray().Select(Codec.Read).ToArray());
					else Debug.LogError("Received RPC \"" + m["method"] + "\" for viewID " + m["view"] + " but this PhotonView does not exist!");
					break;
			}
		}
	}

	static void Call(string methodName, object parameter = null)
	{
		PhotonHandler.SendMonoMessage(methodName, parameter == null ? new object[0] : new[] { parameter });
	}

	/// <summary>The server's values: each a [type, value] pair, so that they come back as they went.</summary>
	static class Codec
	{
		internal static JsonNode Value(object v)
		{
			switch (v)
			{
				case null: return null;
				case int i: return new JsonArray("i", i);
				case short h: return new JsonArray("h", h);
				case float f: return new JsonArray("f", f);
				case bool b: return new JsonArray("b", b);
				case string s: return new JsonArray("s", s);
				case string[] a: return new JsonArray("S", new JsonArray(a.Select(x => (JsonNode)x).ToArray()));
				case float[] a: return new JsonArray("F", new JsonArray(a.Select(x => (JsonNode)x).ToArray()));
				// PUN also serializes types such as byte, long, double, Vector3 and Hashtable, but
				// anything other than these seven throws here, so the RPC or property call fails.
				default: throw new ArgumentException("cannot serialize(): " + v.GetType());
			}
		}

		internal static object Read(JsonNode n)
		{
			if (n == null) return null;
			var v = n[1];
			switch ((string)n[0])
			{
				case "i": return (int)v;
				case "h": return (short)v;
				case "f": return (float)v;
				case "b": return (bool)v;
				case "s": return (string)v;
				case "S": return v.AsArray().Select(x => (string)x).ToArray();
				default: return v.AsArray().Select(x => (float)x).ToArray();
			}
		}

		internal static JsonObject Props(Hashtable table)
		{
			var o = new JsonObject();
			foreach (var pair in table) o[pair.Key.ToString()] = Value(pair.Value);
			return o;
		}

		static Hashtable Props(JsonNode n)
		{
			var table = new Hashtable();
			foreach (var pair in n.AsObject()) table[pair.Key] = Read(pair.Value);
			return table;
		}

		internal static PhotonPlayer Player(JsonNode n)
		{
			var id = (int)n["id"];
			var p = id == localPlayer.ID ? localPlayer : new PhotonPlayer(false, id);
			if (n["props"] != null) p.customProperties = Props(n["props"]);
			return p;
		}

		internal static T ReadRoom<T>(T room, JsonNode n) where T : RoomInfo
		{
			room.name = (string)n["name"];
			room.isOpen = (bool)n["open"];
			room.isVisible = (bool)n["visible"];
			room.customProperties = Props(n["props"]);
			room.players = n["players"].AsArray().Select(Player).ToList();
			return room;
		}
	}

	/// <summary>The line to the server; a thread reads its messages into Incoming (null: the line dropped).</summary>
	class Connection
	{
		readonly TcpClient tcp = new TcpClient();
		readonly StreamWriter writer;
		internal readonly ConcurrentQueue<JsonObject> Incoming = new ConcurrentQueue<JsonObject>();

		internal Connection(int port)
		{
			tcp.Connect(IPAddress.Loopback, port);
			writer = new StreamWriter(tcp.GetStream()) { AutoFlush = true };
			var reader = new StreamReader(tcp.GetStream());
			new Thread(() =>
			{
				try { for (string line; (line = reader.ReadLine()) != null;) Incoming.Enqueue(JsonNode.Parse(line).AsObject()); }
				catch (IOException) { }
				catch (ObjectDisposedException) { }
				Incoming.Enqueue(null);
			}) { IsBackground = true }.Start();
		}

		internal void Send(JsonObject message)
		{
			try { writer.WriteLine(message.ToJsonString()); }
			catch (IOException) { }
			catch (ObjectDisposedException) { }
		}

		internal void Close() { tcp.Close(); }
	}
}

/// <summary>Runs on the hidden "PhotonMono" object: delivers the queued callbacks one frame later, then what the server sent.</summary>
internal class PhotonHandler : MonoBehaviour
{
	static readonly List<KeyValuePair<string, object[]>> queue = new List<KeyValuePair<string, object[]>>();
	static PhotonHandler instance;

	internal static void Clear()
	{
		queue.Clear();
		instance = null;
	}

	internal static void Send(string methodName, params object[] parameters)
	{
		Run();
		queue.Add(new KeyValuePair<string, object[]>(methodName, parameters));
	}

	internal static void Run()
	{
		if (instance) return;
		var go = new GameObject("PhotonMono");
		DontDestroyOnLoad(go);
		instance = go.AddComponent<PhotonHandler>();
	}

	void Update()
	{
		var due = queue.ToArray();
		queue.Clear();
		foreach (var m in due) SendMonoMessage(m.Key, m.Value);
		PhotonNetwork.Receive();
	}

	/// <summary>As Unity's SendMessage: one parameter goes as itself, several as one object[].</summary>
	internal static void SendMonoMessage(string methodName, object[] parameters)
	{
		object arg = parameters.Length == 1 ? parameters[0] : parameters;
		foreach (var mb in FindObjectsOfType<MonoBehaviour>())
		{
			MethodInfo m = null;
			for (var t = mb.GetType(); t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length <= 1);
			if (m == null || !mb) continue;
			try { m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (Exception e) { Debug.LogException(e.InnerException ?? e); }
		}
	}
}
