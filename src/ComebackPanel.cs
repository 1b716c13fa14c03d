using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A gentleman's comeback button, usable once a duel.
/// </summary>
public class ComebackPanel : MonoBehaviour
{
	public Button MainButton;

	int PlayerIndex;

	public void SetPlayerIndex(int playerIndex)
	{
		PlayerIndex = playerIndex;
	}

	public void Use()
	{
		throw new NotImplementedException("Local two-player duel");
	}
}
