using System;
using UnityEngine;

/// <summary>
/// The speech bubbles and the notice in the middle of the screen (FIGHT, DRAW, THE END).
/// </summary>
public class SentenceUIController : MonoBehaviour
{
	public static SentenceUIController Instance;

	void Awake()
	{
		Instance = this;
	}

	public void ClearSentences()
	{
		throw new NotImplementedException("Local two-player duel");
	}

	/// <summary>
	/// Shows a notice in the middle; its end calls GameBaseController.OnMiddleNotificationFinished.
	/// </summary>
	public void Middle(string text, bool big)
	{
		throw new NotImplementedException("Local two-player duel");
	}
}
