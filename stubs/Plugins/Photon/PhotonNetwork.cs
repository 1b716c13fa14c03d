// Stand-in for the Photon PUN classic client: PhotonNetwork, offline for now (no server is reached:
// a connect fails through the callbacks). Callbacks go by name to every active MonoBehaviour on the
// next frame, as PUN sends them. RPCs go through RpcRelay when one is set (the online seam).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;

public static class PhotonNetwork
{
	internal static bool isConnected;
	internal static Room currentRoom;
	internal static int masterClientId;
	internal static PhotonPlayer localPlayer = new PhotonPlayer(true, -1);
	/// <summary>Sends an RPC to the other clients (and back as they ask); null while offline.</summary>
	internal static Action<PhotonView, string, PhotonTargets, object[]> RpcRelay = null;
	static bool offline;

	static PhotonNetwork()
	{
		Engine.ResetHooks += () =>
		{
			isConnected = offline = false;
			currentRoom = null;
			masterClientId = 0;
			localPlayer = new PhotonPlayer(true, -1);
			lobby = TypedLobby.Default;
			PhotonHandler.Clear();
		};
	}

	public static bool offlineMode
	{
		get { return offline; }
		set
		{
			if (value == offline) return;
			offline = value;
			currentRoom = null;
			localPlayer.ID = -1;
			if (value) PhotonHandler.Send("OnConnectedToMaster");
		}
	}

	public static bool connected { get { return offline || isConnected; } }
	public static bool isMasterClient { get { return offline || isConnected && masterClientId == localPlayer.ID; } }
	public static Room room { get { return currentRoom; } }
	public static PhotonPlayer player { get { return localPlayer; } }
	public static TypedLobby lobby { get; set; } = TypedLobby.Default;
	public static int ServerTimestamp { get { return (int)(Time.realtimeSinceStartup * 1000f); } }

	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (offline)
		{
			Debug.LogWarning("ConnectUsingSettings() disabled the offline mode. No longer offline.");
			offlineMode = false;
		}
		PhotonHandler.Send("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
		PhotonHandler.Send("OnDisconnectedFromPhoton");
		return true;
	}

	public static void Disconnect()
	{
		if (!connected) return;
		offline = isConnected = false;
		currentRoom = null;
		localPlayer.ID = -1;
		PhotonHandler.Send("OnDisconnectedFromPhoton");
	}

	public static bool SendOutgoingCommands() { return connected; }
	public static bool LeaveLobby() { return false; }
	public static RoomInfo[] GetRoomList() { return new RoomInfo[0]; }

	public static bool JoinRandomRoom() { return OfflineJoin("JoinRandomRoom", null, null, false); }
	public static bool JoinRoom(string roomName) { return OfflineJoin("JoinRoom", roomName, null, false); }
	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		return OfflineJoin("CreateRoom", roomName, roomOptions, true);
	}

	static bool OfflineJoin(string operation, string roomName, RoomOptions options, bool create)
	{
		if (!offline)
		{
			Debug.LogError(operation + " failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
			return false;
		}
		if (currentRoom != null)
		{
			Debug.LogError(operation + " failed. In offline mode you still have to leave a room to enter another.");
			return false;
		}
		currentRoom = new Room(roomName ?? "offline room", options ?? new RoomOptions());
		localPlayer.ID = masterClientId = 1;
		if (create) PhotonHandler.Send("OnCreatedRoom");
		PhotonHandler.Send("OnJoinedRoom");
		return true;
	}

	public static void SetPlayerCustomProperties(Hashtable customProperties)
	{
		foreach (var pair in customProperties)
			if (pair.Value == null) localPlayer.customProperties.Remove(pair.Key);
			else localPlayer.customProperties[pair.Key] = pair.Value;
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
		if (RpcRelay != null && !offline) RpcRelay(view, methodName, target, parameters);
		else if (target != PhotonTargets.Others && target != PhotonTargets.OthersBuffered) view.ExecuteRpc(methodName, parameters);
	}
}

/// <summary>Runs on the hidden "PhotonMono" object: delivers the queued callbacks, one frame later.</summary>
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
		if (!instance)
		{
			var go = new GameObject("PhotonMono");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<PhotonHandler>();
		}
		queue.Add(new KeyValuePair<string, object[]>(methodName, parameters));
	}

	void Update()
	{
		var due = queue.ToArray();
		queue.Clear();
		foreach (var m in due) SendMonoMessage(m.Key, m.Value);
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
