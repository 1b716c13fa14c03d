using System;
using UnityEngine;

/// <summary>
/// Lets a Twitch audience vote on which sentence of the round was better.
/// </summary>
public class TwitchController : MonoBehaviour
{
	const string Issue = "Twitch audience voting";

	public static TwitchController Instance;

	void Awake()
	{
		Instance = this;
	}

	public void OnPrepareGame()
	{
		throw new NotImplementedException(Issue);
	}

	public void StartVoting()
	{
		throw new NotImplementedException(Issue);
	}

	public void OnSceneCleanUp()
	{
		throw new NotImplementedException(Issue);
	}
}
