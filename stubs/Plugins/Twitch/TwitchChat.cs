// Stand-in for Twitch's chat (the channel's chat the game joins): no service; each line comes from
// the host's command `chat NICK TEXT` and goes to the game while it listens.
using System;
using UnityEngine;

public static class TwitchChat
{
	static TwitchChat() { Engine.ResetHooks += () => Listener = null; }

	/// <summary>Gets each line as (nick, text); null: nobody has joined the chat.</summary>
	public static Action<string, string> Listener;

	public static void Say(string nick, string text) { Listener?.Invoke(nick, text); }
}
