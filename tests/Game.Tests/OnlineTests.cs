/*
 * Runs online duels between this process, the master, and a second copy of the game. The second
 * copy is started with dotnet on the Player assembly, and both talk to a local PhotonServer relay
 * whose port is passed through GAME_PHOTON_PORT. The child is driven over its standard input, and
 * each batch of commands ends with an echoed marker that the reader waits for. Both and Until
 * advance the two copies in quarter-second steps so that network messages can pass between them.
 * xUnit makes a new instance per test, so the constructor starts both copies, and Dispose kills
 * the child, stops the relay and clears the Steam variables. Hands, cloud and turn are read only
 * from this process, through DuelTests.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using Host;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	/// <summary>Online duels: this process is one copy of the game (the master), a child host process the other, on a relay started here.</summary>
	public class OnlineTests : IDisposable
	{
		/// <summary>
		/// Created with port 0 and read back through Port when the test connects or passes the port
		/// on. Each test instance gets its own relay.
		/// </summary>
		readonly PhotonServer.Server server = new PhotonServer.Server(0);
		Player me;
		Process other;
		/// <summary>
		/// Cleared in Dispose. The Steam board test sets all four before it restarts the copies.
		/// </summary>
		static readonly string[] Steam = { "GAME_STEAM_RUNNING", "GAME_STEAM_LOGGED_ON", "GAME_STEAM_WORKSHOP_DIR", "GAME_STEAM_USER" };

		public OnlineTests() { Start(); }

		/// <summary>Both copies start, past the splash; the other one, Steam user "Other", with this process's settings but its own save folder.</summary>
		void Start()
		{
			// This must be set before the child's environment is built, because ProcessStartInfo
			// copies this process's variables into it.
			Environment.SetEnvironmentVariable("GAME_PHOTON_PORT", server.Port.ToString());
			// Input and output are redirected so that Other can send commands and read their
			// output. Error output is redirected and read asynchronously in the line after.
			var start = new ProcessStartInfo("dotnet", typeof(Player).Assembly.Location) { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
			start.Environment["GAME_DATA_DIR"] = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid());
			start.Environment["GAME_STEAM_USER"] = "Other";
			other = Process.Start(start);
			other.BeginErrorReadLine();
			// The local copy starts through MenuTests.StartGame, which also points this process at
			// its own data folder. The child gets three seconds to reach the same point.
			me = MenuTests.StartGame();
			Other("wait 3");
			// Both gentlemen start each duel at 25 HP unless a test lowers this before QuickMatch.
			GameSettings.Instance.GentelmenOneHP = GameSettings.Instance.GentelmenTwoHP = 25f;
		}

		public void Dispose()
		{
			other.Kill();
			server.Stop();
			foreach (var name in Steam) Environment.SetEnvironmentVariable(name, null);
		}

		/// <summary>Runs commands in the other copy and returns what they print.</summary>
		string Other(params string[] commands)
		{
			foreach (var c in commands) other.StandardInput.WriteLine(c);
			// The echoed @done closes the batch. Reading stops on it, so the output holds only
			// what these commands printed.
			other.StandardInput.WriteLine("echo @done");
			var output = new StringBuilder();
			// A null line means the child closed its output. It becomes an EndOfStreamException
			// instead of a silent null.
			for (string line; (line = other.StandardOutput.ReadLine()) != "@done";) output.AppendLine(line ?? throw new EndOfStreamException("the other copy ended"));
			return output.ToString();
		}

		/// <summary>A command in the copy of that gentleman (0: this one, the master; 1: the other).</summary>
		string Run(int gentleman, string command) { return gentleman == 0 ? me.Run(command) : Other(command); }

		/// <summary>Both copies run, a quarter second at a time, with a moment for the network between.</summary>
		void Both(float seconds)
		{
			// One second runs four rounds, at t = 0, 0.25, 0.5 and 0.75. A length that is not a
			// multiple of 0.25, such as 0.3, rounds up to two rounds.
			for (float t = 0; t < seconds; t += 0.25f)
			{
				me.Wait(0.25f);
				Other("wait 0.25");
				System.Threading.Thread.Sleep(5);
			}
		}

		/// <summary>Both run until that copy shows the text (at most 30 s).</summary>
		void Until(int gentleman, string text)
		{
			// The assertion after the loop turns a timeout into a failure that names the missing
			// text.
			for (int i = 0; i < 120 && !Run(gentleman, "screen").Contains(text); i++) Both(0.25f);
			Assert.Contains(text, Run(gentleman, "screen"));
		}

		/// <summary>What both copies show alike: the screen without its buttons (only the local player's are on).</summary>
		static string Shown(string screen) { return string.Join("\n", screen.Split('\n').Where(l => !l.StartsWith("[button]"))); }

		static int Current { get { return DuelTests.Current; } }

		/// <summary>A shown hand or cloud button of the gentleman whose atom may come next (or not), as the master's deal says.</summary>
		static string Atom(int gentleman, bool valid)
		{
			var buttons = DuelTests.Player(gentleman).Hand.Cast<AtomButton>().Concat(Cloud.Instance.CloudButtons);
			// Picks the first active button holding an atom whose validity for that gentleman
			// equals the asked value. The check runs in the master's AtomManager, and the returned
			// click is sent to that gentleman's copy.
			return "click " + Player.PathOf(buttons.First(b => b.gameObject.activeInHierarchy && b.AtomHolder.Atom && AtomManager.Instance.IsNextAtomValid(gentleman, b.AtomHolder.Atom) == valid).transform);
		}

		static string Side(int gentleman) { return gentleman == 0 ? "Left" : "Right"; }

		void Online(string gentleman)
		{
			me.Run("click /Canvas/Menu/OnlineMultiplayer");
			Other("click /Canvas/Menu/OnlineMultiplayer");
			Both(2.5f);
			// The online command prints nothing when stage and gentleman are accepted. The master
			// always plays the Baron.
			Assert.Equal("", me.Run("online Library Baron"));
			Assert.Equal("", Other("online Library " + gentleman));
		}

		/// <summary>Both choose the public game, this copy first: it makes the room and is the master. Then the intro, up to the first turn.</summary>
		void QuickMatch()
		{
			Online("Captain");
			me.Run("click /Canvas/Online/Public");
			// Waiting for the room before the other copy joins keeps this copy the room's creator
			// and master.
			Until(0, "\"Waiting for an opponent...\"");
			Other("click /Canvas/Online/Public");
			Until(0, "/InGameUI/Middle/Text: \"Fight!\"");
			Both(3f);
		}

		/// <summary>The first speaker plays an atom that may not come first: he fails, dies (at 5 HP) and the duel ends for both.</summary>
		void LoseAtOnce()
		{
			int first = Current;
			Run(first, Atom(first, false));
			Until(0, "/Canvas/Labels/Header/Title");
			Until(1, "/Canvas/Labels/Header/Title");
			Both(2f);
			Assert.Equal("winlose", SceneManager.GetActiveScene().name);
			Assert.Contains(first == 0 ? "\"You lost!\"" : "\"You won!\"", me.Run("screen"));
		}

		[Fact]
		public void QuickMatchMeetsInARoomThatClosesAndBothLoadTheStageWithTheSameRoles()
		{
			GameSettings.Instance.WinLoseILeft = true;
			QuickMatch();
			Assert.False(GameBaseController.Instance.IsAbandoned());
			Assert.Equal("library", SceneManager.GetActiveScene().name);
			Assert.Contains("\"The Captain\"", me.Run("screen"));
			Assert.Equal(Shown(me.Run("screen")), Shown(Other("screen")));
			// Only the copy whose turn it is shows that side's Pass button.
			Assert.Contains("[button] /InGameUI/" + Side(Current) + "Cards/Pass\n", Run(Current, "screen"));
			Assert.DoesNotContain("[button] /InGameUI/" + Side(Current) + "Cards/Pass\n", Run(1 - Current, "screen"));

			// A newcomer connecting to the relay after the match sees an empty room list, so the
			// full room is no longer offered. The first reply line is skipped.
			using (var newcomer = new TcpClient("127.0.0.1", server.Port))
			{
				var stream = newcomer.GetStream();
				stream.Write(Encoding.UTF8.GetBytes("{\"op\":\"hello\"}\n"));
				var reader = new StreamReader(stream);
				reader.ReadLine();
				Assert.Equal("{\"op\":\"rooms\",\"rooms\":[]}", reader.ReadLine());
			}
		}

		[Fact]
		public void PrivateRoomMeetsOnTheSamePasswordAndRefusesAnOlderOrClosedRoom()
		{
			Online("Captain");
			// The master's older match version makes the other copy's join fail with the version
			// message.
			GameSettings.Instance.CurrentMatchVer = "0.9";
			me.Run("click /Canvas/Online/Private");
			Other("click /Canvas/Online/Private");
			Both(2f);
			me.Run("type /Canvas/Online/Password secret");
			Other("type /Canvas/Online/Password secret");
			me.Run("click /Canvas/Online/Join");
			Until(0, "\"Waiting for an opponent...\"");
			Other("click /Canvas/Online/Join");
			Until(1, "\"Your opponent plays another version of the game.\"");
			Both(5f);

			// With the master's room closed, the next join reports the password as already in use.
			PhotonNetwork.room.open = false;
			Other("click /Canvas/Online/Join");
			Until(1, "\"This password is already in use. Please pick another one.\"");
			Both(5f);

			me.Run("click /Canvas/Online/Back");
			Both(2f);
			// After Back, the master rejoins with the matching version, and the same password
			// meets.
			GameSettings.Instance.CurrentMatchVer = "1.0";
			me.Run("click /Canvas/Online/Join");
			Until(0, "\"Waiting for an opponent...\"");
			Other("click /Canvas/Online/Join");
			Until(0, "/InGameUI/Middle/Text: \"Fight!\"");
			Both(3f);
			Assert.Equal("library", SceneManager.GetActiveScene().name);
			Assert.Equal(Shown(me.Run("screen")), Shown(Other("screen")));
		}

		[Fact]
		public void EachChoiceReachesTheOtherSideAndBothSeeTheResultThenTheServerLoss()
		{
			QuickMatch();
			int first = Current, second = 1 - first;
			Run(first, Atom(first, true));
			Both(1.5f);
			// Playing a valid atom passes the turn to the second speaker.
			Assert.Equal(second, Current);
			Run(second, "click /InGameUI/" + Side(second) + "Cards/HandAndTea/Tea");
			Both(0.5f);
			Assert.Equal(Shown(me.Run("screen")), Shown(Other("screen")));
			// After tea, the second speaker's comeback gives the turn back and leaves text in that
			// player's sentence.
			Run(second, "click /InGameUI/" + Side(second) + "Cards/ComebackPanel/Comeback");
			Both(2f);
			Assert.Equal(first, Current);
			var screen = me.Run("screen");
			Assert.NotEqual("", DuelTests.Player(second).SentenceUI.GetText());
			Assert.Equal(Shown(screen), Shown(Other("screen")));

			// After 21 seconds with nobody playing, the first speaker is at 20 of 25 HP.
			Both(21f);
			Assert.Equal(20f, DuelTests.Player(first).HP);
			Run(first, "click /InGameUI/" + Side(first) + "Cards/Pass");
			Until(0, "/Canvas/Labels/Header/Title");
			Until(1, "/Canvas/Labels/Header/Title");
			Both(2f);
			Assert.Equal("winlose", SceneManager.GetActiveScene().name);
			screen = me.Run("screen");
			var others = Other("screen");
			Assert.Contains(first == 0 ? "\"You lost!\"" : "\"You won!\"", screen);
			Assert.Contains(first == 0 ? "\"You won!\"" : "\"You lost!\"", others);
			foreach (var shown in new[] { screen, others })
				foreach (var line in new[] { "Left", "Right" }.Select((side, i) => "/Canvas/" + side + "Portrait/Stats/WinLose: \"" + (first == i ? "0/1" : "1/0") + "\"\n/Canvas/" + side + "Portrait/Stats/Abandoned: \"0\""))
					Assert.Contains(line, shown);
			// Only the master's save is read, from the folder StartGame set for this process.
			Assert.Contains("\"MultiLosesCount\":" + (first == 0 ? 1 : 0), File.ReadAllText(Path.Combine(Environment.GetEnvironmentVariable("GAME_DATA_DIR"), "save.json")));

			// Stopping the relay sends both copies to a menu labelled Disconnected.
			server.Stop();
			Until(0, "/Canvas/Menu/Label/Text: \"Disconnected\"");
			Until(1, "/Canvas/Menu/Label/Text: \"Disconnected\"");
		}

		[Fact]
		public void RematchAndRandomRematchStartNewDuelsForBothAndBackLeavesTheRoom()
		{
			// At 5 HP, the single failed atom in LoseAtOnce ends the duel.
			GameSettings.Instance.GentelmenOneHP = GameSettings.Instance.GentelmenTwoHP = 5f;
			QuickMatch();
			LoseAtOnce();
			me.Run("click /Canvas/Menu/Rematch");
			Both(2f);
			Assert.Contains("\"Waiting for your opponent...\"", me.Run("screen"));
			Other("click /Canvas/Menu/Rematch");
			// Polls in 0.05 s steps, up to 2 s, for the third win/lose button to become
			// non-interactive, then expects the START state.
			for (int i = 0; i < 40 && WinLoseController.Instance.WinLoseButtonPanel.Buttons[2].interactable; i++) me.Wait(0.05f);
			Assert.Equal(WinLoseController.WinLoseState.START, WinLoseController.Instance.State);
			Until(0, "/InGameUI/Middle/Text: \"Fight!\"");
			Both(3f);
			Assert.Equal("library", SceneManager.GetActiveScene().name);
			Assert.Equal(Shown(me.Run("screen")), Shown(Other("screen")));
			LoseAtOnce();

			// The other copy asks first this time. The stage chosen for the random rematch must be
			// among the available scenes.
			Other("click /Canvas/Menu/RandomRematch");
			Both(1f);
			me.Run("click /Canvas/Menu/RandomRematch");
			Until(0, "/InGameUI/Middle/Text: \"Fight!\"");
			Both(3f);
			Assert.Contains(GameSettings.Instance.SceneId, GameState.Instance.GetAvailableScenes().List);
			Assert.Equal(Shown(me.Run("screen")), Shown(Other("screen")));
			LoseAtOnce();

			// Back from the master leaves the room: this copy goes to multijoining, and the other
			// copy is told its opponent left.
			me.Run("click /Canvas/Menu/Back");
			Both(2f);
			Assert.Equal("multijoining", SceneManager.GetActiveScene().name);
			Assert.Contains("\"Your opponent has left.\"", Other("screen"));
		}

		[Fact]
		public void WhoLeavesMidDuelLosesByAbandonAndTheOtherWins()
		{
			QuickMatch();
			// The other copy pauses and goes to the main menu in the middle of the duel.
			Other("click /InGameUI/Canvas/Pause", "wait 0.5", "click /InGameUI/Canvas/PauseMenu/MainMenu");
			Until(0, "\"Your opponent has left.\"");
			Until(1, "\"Duel abandoned\"");
			Assert.Equal("winlose", SceneManager.GetActiveScene().name);
			var screen = me.Run("screen");
			Assert.Contains("\"You won!\"", screen);
			Assert.Contains("\"Your opponent has left.\"", screen);
			// Both screens show one abandon on the right portrait. The master's own data records a
			// win and no abandon.
			Assert.Contains("/Canvas/RightPortrait/Stats/Abandoned: \"1\"", screen);
			Assert.Equal(1, GameState.Instance.Data.MultiWinsCount);
			Assert.Equal(0, GameState.Instance.Data.MultiAbandonedCount);
			var others = Other("screen");
			Assert.Contains("\"Duel abandoned\"", others);
			Assert.Contains("/Canvas/RightPortrait/Stats/Abandoned: \"1\"", others);
		}

		[Fact]
		public void AFinishedOnlineDuelRaisesTheLongWayToItsTotalAndNeverLowersSteps()
		{
			GameSettings.Instance.GentelmenOneHP = GameSettings.Instance.GentelmenTwoHP = 5f;
			QuickMatch();
			// Set to 24 so that this duel's finish brings it to 25, where the long-way achievement
			// is expected to be unlocked. The insult-master steps, set to 30, must not go down.
			GameState.Instance.Data.OnlineMultiFinishedDuelsCount = 24;
			AchieveThat.Get().Achievements.SetSteps("YOURE_THE_INSULT_MASTER", 30);
			LoseAtOnce();
			var top = AchieveThat.Get().Achievements.GetAchievementSavedState("ITS_A_LONG_WAY_TO_THE_TOP");
			Assert.Equal((25, ATAchievements.Achievement.STATE.UNLOCKED), (top.CurrentSteps, top.State));
			Assert.Equal(30, AchieveThat.Get().Achievements.GetAchievementSavedState("YOURE_THE_INSULT_MASTER").CurrentSteps);
		}

		[Fact]
		public void AnOpponentWhoLeavesDuringMyOutroIsShownAsLeftOnMyResultScreen()
		{
			GameSettings.Instance.GentelmenOneHP = GameSettings.Instance.GentelmenTwoHP = 5f;
			QuickMatch();
			Run(Current, Atom(Current, false));
			// Advances both copies until the master's game is finished, then lets only the other
			// copy reach its Back button and leave.
			for (int i = 0; i < 120 && !GameBaseController.Instance.IsGameFinished(); i++) Both(0.25f);
			Both(0.5f);
			for (int i = 0; i < 120 && !Other("screen").Contains("[button] /Canvas/Menu/Back"); i++) Other("wait 0.25");
			Other("wait 2.5", "click /Canvas/Menu/Back", "wait 2");
			Assert.Equal("library", SceneManager.GetActiveScene().name);
			var log = new StringWriter();
			var console = Console.Error;
			// Standard error is captured while the master waits, so any exception logged during
			// its outro fails the test.
			Console.SetError(log);
			try { Until(0, "\"Your opponent has left.\""); }
			finally { Console.SetError(console); }
			Assert.Equal("winlose", SceneManager.GetActiveScene().name);
			Assert.DoesNotContain("Exception", log.ToString());
		}

		[Fact]
		public void AfterAnOnlineDuelBothPortraitsShowThePlacesFromTheSteamBoard()
		{
			var workshop = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid());
			Directory.CreateDirectory(workshop);
			File.WriteAllText(Path.Combine(workshop, "leaderboard GLOBAL_RANKING.json"), "{\"Rival\":2,\"Me\":1,\"Other\":1}");
			// Sets the four Steam variables in order, with this copy as user Me, then kills the
			// child and starts both copies again so that they pick the variables up. The child's
			// user is still set to Other by Start.
			foreach (var (name, value) in Steam.Zip(new[] { "1", "1", workshop, "Me" })) Environment.SetEnvironmentVariable(name, value);
			other.Kill();
			Start();
			GameSettings.Instance.GentelmenOneHP = GameSettings.Instance.GentelmenTwoHP = 5f;
			QuickMatch();
			int first = Current;
			LoseAtOnce();
			// The winner's 1 win is second behind the rival's 2, the loser's 0 third (both had 1 on the board before,
			// so the order of the two uploads does not matter).
			foreach (var screen in new[] { me.Run("screen"), Other("screen") })
			{
				Assert.Contains("/Canvas/LeftPortrait/Stats/Place: \"" + (first == 0 ? 3 : 2) + "\"", screen);
				Assert.Contains("/Canvas/RightPortrait/Stats/Place: \"" + (first == 0 ? 2 : 3) + "\"", screen);
			}
		}
	}
}
