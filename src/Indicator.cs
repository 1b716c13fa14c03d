using System;
using UnityEngine;

/// <summary>
/// A scene marker that shows whose turn it is.
/// </summary>
public class Indicator : MonoBehaviour
{
	const string Issue = "Local two-player duel";

	public void OnRoundBegin(int playerIndex)
	{
		throw new NotImplementedException(Issue);
	}

	public void Switch()
	{
		throw new NotImplementedException(Issue);
	}

	public void Disable()
	{
		throw new NotImplementedException(Issue);
	}
}
