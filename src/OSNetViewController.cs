using System;
using UnityEngine;

/// <summary>
/// Sits next to the PhotonView on the net controller object and receives the duel's RPCs.
/// </summary>
public class OSNetViewController : MonoBehaviour
{
	public static OSNetViewController Instance;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Whether the opponent's handshake arrived before this scene could take it.
	/// </summary>
	public bool CheckHandshake()
	{
		throw new NotImplementedException("Online duel over the Photon stand-in");
	}
}
