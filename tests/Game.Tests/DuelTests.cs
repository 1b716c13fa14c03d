/*
 * Drives local duels through the test host's text commands and frame stepping, then checks game
 * singletons, the screen dump and the save. Shared helpers, also used by the achievement tests,
 * start a duel, pick a playable atom button of the player on turn, click controls by hierarchy
 * path and play whole rounds. The turn and the players are read from GameBaseController.
 */
using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>The local duel, played through the host as two players on one machine would.</summary>
	public class DuelTests : IDisposable
	{
		/// <summary>
		/// Two tests set GAME_DEBUG_BUILD to get the F-key debug commands; clearing it keeps them
		/// off for later tests.
		/// </summary>
		public void Dispose() { Environment.SetEnvironmentVariable("GAME_DEBUG_BUILD", null); }

		/// <summary>A local duel on Library, Baron left and Captain right, with the given starting HP, up to its first turn.</summary>
		public static Player StartDuel(float hp = 100f, string gentlemen = "Baron Captain")
		{
			var p = MenuTests.StartGame();
			// The HP is set before the duel command runs, so the duel starts with it. The 7 s wait
			// covers the intro and the Fight! banner, which the first test sees at about 1 s and 4
			// s, up to the first deal.
			GameSettings.Instance.GentelmenOneHP = GameSettings.Instance.GentelmenTwoHP = hp;
			Assert.Equal("", p.Run("duel local Library " + gentlemen));
			p.Wait(7f);
			return p;
		}

		public static int Current { get { return GameBaseController.Instance.GetCurrentPlayerIndex(); } }
		public static PersonController Player(int index) { return GameBaseController.Instance.Players[index]; }
		static string Side(int index) { return index == 0 ? "Left" : "Right"; }

		/// <summary>An active, interactable atom button of the current player (his hand, else the cloud) whose atom may come next, or not.</summary>
		public static AtomButton Button(bool valid, bool fromHand = false)
		{
			// Hand buttons come first, so a hand atom is preferred; fromHand leaves the cloud out.
			var buttons = Player(Current).Hand.Cast<AtomButton>().Concat(fromHand ? new AtomButton[0] : Cloud.Instance.CloudButtons);
			// Gives null when nothing matches, which PlayOrPass uses to decide to pass.
			return buttons.FirstOrDefault(b => b.gameObject.activeInHierarchy && b.interactable && b.AtomHolder.Atom && AtomManager.Instance.IsNextAtomValid(Current, b.AtomHolder.Atom) == valid);
		}

		public static void Click(Player p, Component target, float wait = 1f)
		{
			// The click goes through the host by the target's hierarchy path, as a player's would,
			// and must get an empty reply; the wait lets the turn change settle.
			Assert.Equal("", p.Run("click " + Host.Player.PathOf(target.transform)));
			p.Wait(wait);
		}

		/// <summary>Runs frames until the condition holds (at most 10 s of game time).</summary>
		public static void Until(Player p, Func<bool> condition)
		{
			for (int i = 0; i < 600 && !condition(); i++) p.Frames(1);
			Assert.True(condition());
		}

		/// <summary>The current player plays a valid atom (true), or passes when none is left.</summary>
		public static bool PlayOrPass(Player p)
		{
			var button = Player(Current).HasPassed() ? null : Button(true);
			Click(p, button != null ? (Component)button : Player(Current).Pass);
			return button != null;
		}

		/// <summary>Both players play up to atoms valid atoms each, then pass, and the round is spoken and hit.</summary>
		public static void PlayRound(Player p, int atoms = 2)
		{
			int rounds = GameBaseController.Instance.RoundsCount;
			// Turns alternate, so 2 * atoms clicks give each player about atoms plays; the loop
			// stops at the first pass, and atoms = 0 plays nothing.
			for (int i = 0; i < 2 * atoms && PlayOrPass(p); i++) { }
			// The non-short-circuit | still means that either player has not passed; up to 4 Pass
			// clicks bring both to passed.
			for (int i = 0; i < 4 && !Player(0).HasPassed() | !Player(1).HasPassed(); i++)
				Click(p, Player(Current).Pass);
			// Waits at most 30 s for the round counter to move, the game to end or the controller
			// to vanish after a scene change.
			for (int i = 0; i < 30 && GameBaseController.Instance && GameBaseController.Instance.RoundsCount == rounds && !GameBaseController.Instance.IsGameFinished(); i++)
				p.Wait(1f);
		}

		[Fact]
		public void ADuelStartsWithTheIntroThenFightThenDealsToTheStagesFirstSpeaker()
		{
			var p = MenuTests.StartGame();
			p.Run("duel local Library Baron Captain");
			p.Wait(1f);
			var screen = p.Run("screen");
			Assert.Contains("\"Shh! This is a library, sir.\"", screen);
			Assert.True(GameObject.Find("Main Camera").GetComponent<CameraController>().FadeProgress > 0.5f);
			p.Wait(3f);
			Assert.Contains("/InGameUI/Middle/Text: \"Fight!\"", p.Run("screen"));
			p.Wait(3f);
			var row = Google2u.SceneList.Instance.GetRow("Library");
			// The scene row names the starting role; RoleIndexToPlayerIndex turns it into the
			// player index expected on turn.
			Assert.Equal(SceneController.Instance.RoleIndexToPlayerIndex[row._GentelmanToStartIndex], Current);
			Assert.Equal(10, Cloud.Instance.CloudButtons.Count(b => b.gameObject.activeSelf && b.interactable));
			Assert.All(new[] { 0, 1 }, i => Assert.Equal(2, Player(i).Hand.Count(h => h.gameObject.activeSelf && h.AtomHolder.Atom)));
			Assert.True(Timer.Instance.IsEnabled());
			Assert.Equal(100f, Player(0).HP);
		}

		[Fact]
		public void TurnsExtendTheSentenceFailAndTimeoutEndTheTurnTeaDealsAFreshHand()
		{
			var p = StartDuel();
			int first = Current, second = 1 - first;
			Click(p, Button(true));
			Assert.Equal(AtomManager.Instance.CurrentSentences[first].String, Player(first).SentenceUI.GetText());
			Assert.Contains(Player(first).SentenceUI.GetText(), p.Run("screen"));
			Assert.Equal(second, Current);

			var hand = Player(second).Hand.Select(h => h.AtomHolder.Atom).ToList();
			// The cup redeals the hand once: the atoms differ afterwards and the cup is no longer
			// interactable.
			Click(p, Player(second).CupButton);
			Assert.NotEqual(hand, Player(second).Hand.Select(h => h.AtomHolder.Atom).ToList());
			Assert.False(Player(second).CupButton.interactable);
			// An invalid atom fails the turn: FAIL shows within 0.5 s, and by 2 s the player is
			// down 5 HP (100 to 95) with the turn back at the first player.
			Click(p, Button(false), 0.5f);
			Assert.Contains("/InGameUI/Fail/Text: \"FAIL\"", p.Run("screen"));
			p.Wait(1.5f);
			Assert.Equal(95f, Player(second).HP);
			Assert.Equal(first, Current);

			// Waiting out the turn time plus the timeout lockout hands the turn over without a
			// click.
			p.Wait(Timer.Instance.TurnTime + GameSettings.Instance.TimeoutDisableUITime + 0.5f);
			Assert.Equal(second, Current);
			// A comeback adds one COMEBACK atom and also counts as passing, so the Waiting
			// notifier shows.
			Click(p, Player(second).MyComebackPanel.MainButton);
			Assert.Equal(1, Player(second).TotalComebacksUsed);
			Assert.Single(AtomManager.Instance.CurrentSentences[second].Atoms, a => a.GetAtomType() == Atom.AtomType.COMEBACK);
			Assert.True(Player(second).HasPassed());
			Assert.Contains("/InGameUI/" + Side(second) + "SideNotifiers/Waiting", p.Run("screen"));
			Assert.Equal(first, Current);
			Click(p, Player(first).Pass, 0.1f);
			Assert.True(Player(first).HasPassed());
		}

		[Fact]
		public void ARoundEndsWithBothHitsLoggedAndTheOtherOpensTheNext()
		{
			var p = StartDuel();
			int opener = Current;
			PlayRound(p);
			var score = new[] { 0, 1 }.Select(i => float.Parse(GameObject.Find("/InGameUI/" + Side(i) + "LogPanel/ScrollView/Viewport/Content/Sentence(Clone)/Points").GetComponent<Text>().text)).ToArray();
			// Each score comes off the other player's HP: if left scores 12, right goes from 100
			// to 88.
			Assert.Equal(100f - score[1], Player(0).HP);
			Assert.Equal(100f - score[0], Player(1).HP);
			Assert.True(score.Sum() > 0);
			Assert.Equal(score[0], GameState.Instance.LastGameStats.BestInsultScore);
			Assert.Equal(2, GameBaseController.Instance.RoundsCount);
			Assert.Equal(1 - opener, Current);
			Assert.All(new[] { 0, 1 }, i => Assert.Equal("", Player(i).SentenceUI.GetText()));
		}

		[Fact]
		public void LogRowsAreClonesThatFadeInAndDimAsTheyAge()
		{
			var p = StartDuel();
			PlayRound(p);
			PlayRound(p);
			p.Wait(1f);
			// Active left log rows in hierarchy order: after two rounds the first is fully visible
			// and the second dimmed to 0.6.
			var alphas = GameObject.Find("/InGameUI/LeftLogPanel/ScrollView/Viewport/Content").transform.Cast<Transform>()
				.Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<CanvasGroup>().alpha).ToArray();
			Assert.True(alphas.Length >= 2);
			Assert.Equal(1f, alphas[0], 3);
			Assert.Equal(0.6f, alphas[1], 3);
			var viewport = GameObject.Find("/InGameUI/LeftLogPanel/ScrollView/Viewport").GetComponent<RectTransform>();
			Assert.Equal(((RectTransform)viewport.parent).rect.size, viewport.rect.size);
		}

		[Fact]
		public void AWinnerEndsTheDuelWithOutroStatsAndTheWayBackToSelection()
		{
			// With 1 HP each, the first player's valid atom kills the other once both pass.
			var p = StartDuel(1f);
			int first = Current;
			Click(p, Button(true));
			Click(p, Player(Current).Pass);
			Click(p, Player(Current).Pass);
			Until(p, () => GameBaseController.Instance.IsGameFinished());
			Assert.Equal(first, GameBaseController.Instance.GetWinnerIndex());
			Assert.Equal("SelectAndApprove", Player(first).GentelmanAnimator.Animation);
			Assert.Equal("LooseHit_CRITICAL", Player(1 - first).GentelmanAnimator.Animation);
			p.Wait(3f);
			Assert.Contains("/InGameUI/Middle/Text: \"The End\"", p.Run("screen"));
			p.Wait(3f);
			Assert.Equal("newselection", SceneManager.GetActiveScene().name);
			// Time is checked before Load and counters after it, so the finished duel must be both
			// in memory and in the save.
			Assert.True(GameState.Instance.Data.GetOrGreateGentelman("Captain").GetOrCreateLocalMultiStats("Library").TotalTimeInGame > 5f);
			GameState.Instance.Load();
			Assert.Equal(1, GameState.Instance.Data.LocalMultiFinishedDuelsCount);
			Assert.Equal(1, GameState.Instance.Data.GetOrGreateGentelman("Baron").GetOrCreateLocalMultiStats("Library").TotalPlays);
		}

		[Fact]
		public void ADuelsStatsReachTheSaveWhenTheGameQuits()
		{
			Environment.SetEnvironmentVariable("GAME_DEBUG_BUILD", "1");
			var p = StartDuel();
			// If the right player opens, an invalid atom hands the turn to the left, so the
			// Captain on the right ends up using the comeback.
			if (Current == 1) Click(p, Button(false), 2f);
			Click(p, Button(true));
			Click(p, Player(1).MyComebackPanel.MainButton);
			p.Run("key F3");
			p.Wait(15f);
			Assert.Equal("newselection", SceneManager.GetActiveScene().name);
			// The stats are read from the save after quitting, so quitting must write them.
			p.Run("quit");
			GameState.Instance.Load();
			var stats = GameState.Instance.Data.GetOrGreateGentelman("Captain").GetOrCreateLocalMultiStats("Library");
			Assert.Equal(1, stats.TotalComebacksUsed);
			Assert.True(stats.TotalTimeInGame > 5f);
		}

		[Fact]
		public void AComebackUsedInOneRoundCanBeUsedInTheNext()
		{
			var p = StartDuel();
			int user = Current;
			// The user fails, the other plays, the user comes back; PlayRound with 0 atoms only
			// passes to close the round.
			Click(p, Button(false), 2f);
			Click(p, Button(true));
			Click(p, Player(user).MyComebackPanel.MainButton);
			PlayRound(p, 0);
			Assert.NotEqual(user, Current);
			Click(p, Button(true));
			Click(p, Player(user).MyComebackPanel.MainButton);
			Assert.Equal(2, Player(user).TotalComebacksUsed);
		}

		[Fact]
		public void BothDownInOneRoundIsADrawThenSuddenDeathDecides()
		{
			var p = StartDuel(1f);
			Click(p, Button(true));
			Click(p, Button(true));
			Click(p, Player(Current).Pass);
			Click(p, Player(Current).Pass);
			Until(p, () => GameBaseController.Instance.IsSuddenDeath());
			Assert.Contains("/InGameUI/Middle/Text: \"Draw!\"", p.Run("screen"));
			// The draw leaves both at 1 HP for sudden death, where the first to score wins.
			Assert.Equal(new[] { 1f, 1f }, new[] { Player(0).HP, Player(1).HP });
			p.Wait(2f);
			int scorer = Current;
			Click(p, Button(true));
			Click(p, Player(Current).Pass);
			Click(p, Player(Current).Pass);
			Until(p, () => GameBaseController.Instance.IsGameFinished());
			Assert.Equal(scorer, GameBaseController.Instance.GetWinnerIndex());
			Assert.True(Player(scorer).HP > 0f);
			Assert.True(Player(1 - scorer).IsDead());
		}

		[Fact]
		public void PauseStopsTheDuelAndTheMenuLeavesIt()
		{
			var p = StartDuel();
			// Both the Pause button and Escape pause; Main Menu leaves without counting a finished
			// duel.
			p.Run("click /InGameUI/Canvas/Pause");
			Assert.True(GameBaseController.Instance.Paused);
			Assert.Contains("[button] /InGameUI/Canvas/PauseMenu/MainMenu", p.Run("screen"));
			p.Run("click /InGameUI/Canvas/PauseMenu/Resume");
			Assert.False(GameBaseController.Instance.Paused);
			p.Run("key Escape");
			Assert.True(GameBaseController.Instance.Paused);
			p.Run("click /InGameUI/Canvas/PauseMenu/MainMenu");
			p.Wait(2f);
			Assert.Equal("newselection", SceneManager.GetActiveScene().name);
			Assert.Equal(0, GameState.Instance.Data.LocalMultiFinishedDuelsCount);
		}

		[Fact]
		public void DebugKeysOpenTheAtomPickerPauseTheTimerAndEndTheRound()
		{
			Environment.SetEnvironmentVariable("GAME_DEBUG_BUILD", "1");
			var p = StartDuel();
			int player = Current;
			p.Run("key F2");
			// F2 toggles the timer: time left holds over one second, and a second F2 resumes it.
			float paused = Timer.Instance.TimeLeft;
			p.Wait(1f);
			Assert.Equal(paused, Timer.Instance.TimeLeft);
			p.Run("key F2");

			p.Run("key F1");
			var picker = TestGrammarAtomsContainer.Instance;
			Assert.True(picker.gameObject.activeInHierarchy);
			var atom = picker.ButtonsList.First(b => b.gameObject.activeInHierarchy && AtomManager.Instance.IsNextAtomValid(player, b.Atom));
			Click(p, atom);
			Assert.Equal(atom.Atom.Text, Player(player).SentenceUI.GetText());
			Assert.False(picker.gameObject.activeInHierarchy);

			// Puts player 0 on turn first; F3 then must leave player 1 dead.
			if (Current != 0) Click(p, Player(Current).Pass);
			p.Run("key F3");
			p.Wait(5f);
			Assert.True(Player(1).IsDead());
		}
	}
}
