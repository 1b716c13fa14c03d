using System;
using UnityEngine;

/// <summary>
/// A gentleman's speech bubble: it types his sentence out and expands on hover.
/// </summary>
public class SentenceUI : MonoBehaviour
{
	const string Issue = "Local two-player duel";

	public NextTurnTypingListener typingListener;
	public NextTurnTypingListener typingListenerWhenExpanded;

	public string GetText()
	{
		throw new NotImplementedException(Issue);
	}

	public bool IsExpanding()
	{
		throw new NotImplementedException(Issue);
	}

	public bool IsSlidingByMouse()
	{
		throw new NotImplementedException(Issue);
	}
}
