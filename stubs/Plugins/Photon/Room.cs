// Stand-in for the Photon PUN classic client: rooms, players, lobby, disconnect causes, the
// ExitGames Hashtable and PUN's small helpers (GetActive, SceneManagerHelper).
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RoomInfo
{
	internal bool isOpen = true, isVisible = true;
	internal List<PhotonPlayer> players = new List<PhotonPlayer>();
	public string name { get; internal set; }
	public int playerCount { get { return players.Count; } }
	public bool open { get { return isOpen; } set { isOpen = value; PhotonNetwork.SendRoomState(this as Room); } }
	public bool visible { get { return isVisible; } set { isVisible = value; PhotonNetwork.SendRoomState(this as Room); } }
	public Hashtable customProperties { get; internal set; } = new Hashtable();
}

/// <summary>The room this client is in; setting open or visible tells the server.</summary>
public class Room : RoomInfo
{
	internal Room() { }
}
public class RoomOptions
{
	public bool isVisible = true;
	public bool isOpen = true;
	public int maxPlayers;
	public Hashtable customRoomProperties;
	public string[] customRoomPropertiesForLobby = new string[0];
}

public class TypedLobby
{
	public static readonly TypedLobby Default = new TypedLobby();
}

public class PhotonPlayer
{
	public readonly bool isLocal;
	public int ID { get; internal set; }
	public Hashtable customProperties { get; internal set; } = new Hashtable();

	public PhotonPlayer(bool isLocal, int actorID)
	{
		this.isLocal = isLocal;
		ID = actorID;
	}

	public override string ToString() { return "#" + ID.ToString("00"); }
}

public enum DisconnectCause
{
	ExceptionOnConnect = 1023,
	Exception = 1026,
	DisconnectByClientTimeout = 1040,
	DisconnectByServerTimeout = 1041,
	DisconnectByServerLogic = 1043
}

public static class GameObjectExtensions
{
	/// <summary>PUN's replacement for the old "active": the object is active in the hierarchy.</summary>
	public static bool GetActive(this GameObject target) { return target.activeInHierarchy; }
}

public static class SceneManagerHelper
{
	public static string ActiveSceneName { get { return SceneManager.GetActiveScene().name; } }
}

namespace ExitGames.Client.Photon
{
	/// <summary>Photon's Hashtable: a missing key reads as null.</summary>
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key]
		{
			get { TryGetValue(key, out var value); return value; }
			set { base[key] = value; }
		}
	}
}
