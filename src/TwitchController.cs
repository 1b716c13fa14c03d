using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

/// <summary>
/// Lets a Twitch audience vote on which sentence of the round was better: "1" in the chat for the
/// left one, "2" for the right one, one vote a nick, for one turn's time; each vote is a point of
/// damage.
/// </summary>
public class TwitchController : MonoBehaviour
{
	public static TwitchController Instance;

	HashSet<string> Voters = new HashSet<string>();
	int[] Scores;
	bool Voting;

	void Awake()
	{
		Instance = this;
	}

	public void OnPrepareGame()
	{
		TwitchChat.Listener = OnChat;
	}

	public void StartVoting()
	{
		Voters.Clear();
		Scores = new int[2];
		VotePanel.Instance.Clear();
		VotePanel.Instance.Show();
		VotePanel.Instance.AddNotification(ScriptLocalization.Get("Twitch/VOTE"));
		Voting = true;
		LeanTween.delayedCall(Timer.Instance.TurnTime, OnVotingFinished);
	}

	void OnChat(string nick, string text)
	{
		string vote = text.Trim();
		int side = vote == "1" ? 0 : vote == "2" ? 1 : -1;
		if (!Voting || side < 0 || !Voters.Add(nick))
		{
			return;
		}
		Scores[side]++;
		if (side == 0)
		{
			VotePanel.Instance.AddEntryLeft(nick, 1);
		}
		else
		{
			VotePanel.Instance.AddEntryRight(nick, 1);
		}
	}

	void OnVotingFinished()
	{
		Voting = false;
		VotePanel.Instance.Hide();
		GameBaseController.Instance.OnTwitchVotingFinished(Scores[0], Scores[1]);
	}

	public void OnSceneCleanUp()
	{
		Voting = false;
		TwitchChat.Listener = null;
	}
}
