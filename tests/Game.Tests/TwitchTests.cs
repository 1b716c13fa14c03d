/*
 * Checks audience voting in local duels when GAME_TWITCH is set. StartVote turns voting on, starts
 * a duel and plays until the vote panel rests in view. Chat feeds lines through the host. EndVote
 * waits out the turn until the panel closes and a new round begins or the game ends. Dispose
 * unsets the variable so later duels play without voting.
 */
using System;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Twitch audience voting in a local duel, the chat's lines sent with the host's chat command.</summary>
	public class TwitchTests : IDisposable
	{
		public void Dispose() { Environment.SetEnvironmentVariable("GAME_TWITCH", null); }

		/// <summary>
		/// Side 0 is the left player and side 1 the right.
		/// </summary>
		static PersonController Player(int index) { return DuelTests.Player(index); }

		/// <summary>Both play an atom each and pass; the vote panel has slid in.</summary>
		static void PlayToTheVote(Player p)
		{
			DuelTests.PlayOrPass(p);
			DuelTests.PlayOrPass(p);
			while (!Player(0).HasPassed() || !Player(1).HasPassed()) DuelTests.Click(p, Player(DuelTests.Current).Pass);
			// An anchored y of 0 is where the panel rests once shown.
			DuelTests.Until(p, () => VotePanel.Instance.gameObject.activeSelf && VotePanel.Instance.GetComponent<RectTransform>().anchoredPosition.y == 0f);
		}

		static Player StartVote(float hp = 100f)
		{
			Environment.SetEnvironmentVariable("GAME_TWITCH", "1");
			var p = DuelTests.StartDuel(hp);
			PlayToTheVote(p);
			return p;
		}

		/// <summary>
		/// Every chat line must give empty command output.
		/// </summary>
		static void Chat(Player p, params string[] lines) { foreach (var line in lines) Assert.Equal("", p.Run("chat " + line)); }

		static void EndVote(Player p)
		{
			int rounds = GameBaseController.Instance.RoundsCount;
			p.Wait(Timer.Instance.TurnTime);
			// A round count above the saved one, or a finished game, shows the vote was applied.
			DuelTests.Until(p, () => !VotePanel.Instance.gameObject.activeSelf && (GameBaseController.Instance.RoundsCount > rounds || GameBaseController.Instance.IsGameFinished()));
		}

		static string Column(string side) { return "/InGameUI/VotePanel/" + side + "/Votes/Viewport/Content/"; }

		[Fact]
		public void BothSentencesGoToTheVoteAndTheVotesAreTheRoundsDamage()
		{
			var p = StartVote();
			// While the vote runs, both sentences are drawn at half alpha.
			Assert.All(new[] { 0, 1 }, i => Assert.Equal(0.5f, Player(i).SentenceUI.SentenceText.color.a));
			var screen = p.Run("screen");
			Assert.Contains("/InGameUI/VotePanel/Left/Sentence: \"" + Player(0).SentenceUI.GetText() + "\"", screen);
			Assert.Contains("/InGameUI/VotePanel/Right/Sentence: \"" + Player(1).SentenceUI.GetText() + "\"", screen);
			float fist = VotePanel.Instance.FistLeft.sizeDelta.x;
			// Two votes go left and one goes right. The fists shift by 10, left up and right down.
			// Each side then loses the other side's votes: left takes 1 and ends at 99, right
			// takes 2 and ends at 98.
			Chat(p, "alice 1", "bob 2", "carol 1");
			p.Wait(0.2f);
			screen = p.Run("screen");
			Assert.Contains(Column("Left") + "Entry(Clone)#2/Nick: \"carol\"", screen);
			Assert.Contains(Column("Right") + "Entry(Clone)#1/Nick: \"bob\"", screen);
			Assert.Equal(fist + 10f, VotePanel.Instance.FistLeft.sizeDelta.x);
			Assert.Equal(fist - 10f, VotePanel.Instance.FistRight.sizeDelta.x);
			EndVote(p);
			Assert.Equal(new[] { 99f, 98f }, new[] { Player(0).HP, Player(1).HP });
			Assert.DoesNotContain("LogPanel/ScrollView", p.Run("screen"));
		}

		[Fact]
		public void ANickVotesOnceAndOtherLinesAreNoVotes()
		{
			var p = StartVote();
			// Only a nick's first vote counts, and only as a bare 1 or 2. Just one left vote
			// stands, so left keeps 100 and right ends at 99.
			Chat(p, "alice 1", "alice 2", "alice 1", "bob 12", "bob left", "bob I say 2");
			var screen = p.Run("screen");
			Assert.Contains(Column("Left") + "Entry(Clone)#1/Nick: \"alice\"", screen);
			Assert.DoesNotContain(Column("Left") + "Entry(Clone)#2", screen);
			Assert.DoesNotContain(Column("Right") + "Entry(Clone)#1", screen);
			EndVote(p);
			Assert.Equal(new[] { 100f, 99f }, new[] { Player(0).HP, Player(1).HP });
		}

		[Fact]
		public void WithoutTwitchThePanelIsOffAndTheSentencesHit()
		{
			// Without GAME_TWITCH, the panel stays off, chat lines are ignored and the round's
			// sentences deal damage directly.
			var p = DuelTests.StartDuel();
			Assert.False(VotePanel.Instance.gameObject.activeSelf);
			DuelTests.PlayRound(p);
			Chat(p, "alice 1");
			Assert.DoesNotContain("VotePanel", p.Run("screen"));
			Assert.Equal(2, GameBaseController.Instance.RoundsCount);
			Assert.True(Player(0).HP + Player(1).HP < 200f);
		}
	}
}
