/*
 * Drives the main menu through a Player started on a fresh save folder, passed through the
 * GAME_DATA_DIR variable. The tests cover the splash, menu labels and layout, the quit box, the
 * tutorial prompt, the entries that set the game type and change scene, the fullscreen toggle, the
 * pointer hands and the private online menu. StartGame is also called by other test classes and
 * records its folder in the static saveDir, so a later StartGame(saveDir) restarts on the same
 * save. xUnit creates an instance per test and disposes it, so Dispose clears GAME_STEAM_RUNNING
 * after every test.
 */
using System;
using System.IO;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	public class MenuTests : IDisposable
	{
		/// <summary>
		/// Static, so it is shared by every test and by callers in other classes. It holds the
		/// folder of the latest StartGame call or of the splash test.
		/// </summary>
		static string saveDir;

		/// <summary>A new start of the program on the given save folder (a fresh one when null), past the splash.</summary>
		public static Player StartGame(string dir = null)
		{
			// A new GUID on each call gives an empty folder unless the caller passes one.
			saveDir = dir ?? Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid());
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", saveDir);
			// The state is loaded after the variable is set, so it reads the chosen folder.
			// KillingApp and WasSplashScreen are static and would otherwise keep values from the
			// previous player.
			GameState.Instance.Load();
			GameState.KillingApp = false;
			NewStartController.WasSplashScreen = false;
			var player = new Player();
			player.Start();
			// Waits one second past the splash length, so the menu is up when the player is
			// returned.
			player.Wait(MenuScene.SplashLength + 1f);
			return player;
		}

		public void Dispose() { Environment.SetEnvironmentVariable("GAME_STEAM_RUNNING", null); }

		[Fact]
		public void StartShowsTheLabelledMenuAfterTheSplash()
		{
			// Repeats StartGame's set-up by hand, without loading state or waiting, so the splash
			// can be checked while it is still showing.
			saveDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid());
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", saveDir);
			NewStartController.WasSplashScreen = false;
			var player = new Player();
			player.Start();
			player.Wait(1f);
			// One second in, WasSplashScreen is still false. Two seconds later the menu labels are
			// expected.
			Assert.False(NewStartController.WasSplashScreen);
			player.Wait(2f);
			var screen = player.Run("screen");
			foreach (var line in new[] { "SinglePlayer/Label: \"Single Player\"", "LocalMultiplayer/Label: \"Local Duel\"", "OnlineMultiplayer/Label: \"Online Duel\"", "Workshop/Label: \"Workshop\"", "Quit/Label: \"Quit\"" })
				Assert.Contains("/Canvas/Menu/" + line, screen);
			// Single Player is the top entry at y 100, compared to three decimal places.
			Assert.Equal(100f, GameObject.Find("/Canvas/Menu/SinglePlayer").GetComponent<RectTransform>().anchoredPosition.y, 3);
		}

		[Fact]
		public void QuitAsksThenEndsAfterKillingSteam()
		{
			// Marks Steam as running so that the Yes answer can be checked through
			// SteamManager.Initialized turning false.
			Environment.SetEnvironmentVariable("GAME_STEAM_RUNNING", "1");
			var player = StartGame();
			player.Run("click /Canvas/Menu/Quit");
			player.Wait(1.5f);
			Assert.Contains("/Canvas/ConfirmBox/Text", player.Run("screen"));
			// Answering No closes the box and puts Quit back at its place, y -100.
			player.Run("click /Canvas/ConfirmBox/No");
			player.Wait(1f);
			Assert.DoesNotContain("ConfirmBox", player.Run("screen"));
			Assert.Equal(-100f, GameObject.Find("/Canvas/Menu/Quit").GetComponent<RectTransform>().anchoredPosition.y, 3);

			player.Run("click /Canvas/Menu/Quit");
			player.Wait(1.5f);
			Assert.True(SteamManager.Initialized);
			player.Run("click /Canvas/ConfirmBox/Yes");
			player.Wait(2f);
			// Yes ends the player, and Steam is no longer initialized.
			Assert.True(player.Ended);
			Assert.False(SteamManager.Initialized);
		}

		[Fact]
		public void EscapeAnswersTheQuitBoxAsItsNo()
		{
			var player = StartGame();
			player.Run("click /Canvas/Menu/Quit");
			player.Wait(1.5f);
			player.Run("key Escape");
			player.Wait(1f);
			Assert.DoesNotContain("ConfirmBox", player.Run("screen"));
			// Entries are spaced 50 apart downward from 100. Quit, at index 4, sits at 100 - 50 *
			// 4 = -100.
			string[] entries = { "SinglePlayer", "LocalMultiplayer", "OnlineMultiplayer", "Workshop", "Quit" };
			for (int i = 0; i < entries.Length; i++)
				Assert.Equal(100f - 50 * i, GameObject.Find("/Canvas/Menu/" + entries[i]).GetComponent<RectTransform>().anchoredPosition.y, 3);
			player.Run("click /Canvas/Menu/Workshop");
			player.Wait(1.5f);
			Assert.Equal("workshop_main_menu", SceneManager.GetActiveScene().name);
		}

		[Fact]
		public void SinglePlayerPromptsForTheTutorialOnce()
		{
			var player = StartGame();
			player.Run("click /Canvas/Menu/SinglePlayer");
			player.Wait(1.5f);
			player.Run("click /Canvas/TutorialPromptBox/Tutorial");
			player.Wait(1.5f);
			Assert.Equal("tutorial", SceneManager.GetActiveScene().name);
			Assert.Equal(GameSettings.ESinglePlayerGameType.TUTORIAL, GameSettings.Instance.SinglePlayerGameType);
			Assert.Equal("Newcomer", GameSettings.Instance.GetGentelmanOneId(true));
			Assert.Equal("Teacher", GameSettings.Instance.GetGentelmanTwoId(true));

			// Restarting on the same folder skips the prompt, so Single Player goes straight to
			// selection.
			player = StartGame(saveDir);
			player.Run("click /Canvas/Menu/SinglePlayer");
			player.Wait(1.5f);
			Assert.Equal("newselection", SceneManager.GetActiveScene().name);
			Assert.Equal(GameSettings.EGameType.SINGLE_PLAYER, GameSettings.Instance.GameType);

			// A fresh folder prompts again. Declining the tutorial also writes TutorialPrompted to
			// that folder's save.json.
			player = StartGame();
			player.Run("click /Canvas/Menu/SinglePlayer");
			player.Wait(1.5f);
			player.Run("click /Canvas/TutorialPromptBox/NoTutorial");
			player.Wait(0.5f);
			Assert.Equal("newselection", SceneManager.GetActiveScene().name);
			Assert.Equal(GameSettings.EGameType.SINGLE_PLAYER, GameSettings.Instance.GameType);
			Assert.Contains("\"TutorialPrompted\":true", File.ReadAllText(Path.Combine(saveDir, "save.json")));
		}

		[Theory]
		[InlineData("LocalMultiplayer", GameSettings.EGameType.LOCAL_MULTIPLAYER, "newselection")]
		[InlineData("Workshop", GameSettings.EGameType.WORKSHOP, "workshop_main_menu")]
		public void EntriesSetTheGameTypeAndLeave(string entry, GameSettings.EGameType type, string scene)
		{
			var player = StartGame();
			player.Run("click /Canvas/Menu/" + entry);
			player.Wait(1.5f);
			Assert.Equal(type, GameSettings.Instance.GameType);
			Assert.Equal(scene, SceneManager.GetActiveScene().name);
		}

		[Fact]
		public void FullscreenButtonTogglesItsLabel()
		{
			var player = StartGame();
			player.Run("click /Canvas/Options/FullScreenButton");
			Assert.True(Screen.fullScreen);
			Assert.Contains("/Canvas/Options/FullScreenButton/Label: \"ON\"", player.Run("screen"));
			player.Run("click /Canvas/Options/FullScreenButton");
			Assert.Contains("/Canvas/Options/FullScreenButton/Label: \"OFF\"", player.Run("screen"));
		}

		[Fact]
		public void PointingSelectsAndBringsTheHands()
		{
			var player = StartGame();
			player.Run("point /Canvas/Menu/Workshop");
			player.Wait(0.2f);
			var hands = GameObject.Find("/Canvas/Menu/Hands");
			Assert.True(MainMenuHands.Instance.IsShowed);
			Assert.Equal(1f, hands.GetComponent<CanvasGroup>().alpha, 3);
			// The hands sit 10 below the pointed entry. Workshop, at index 3, is at y -50, so the
			// hands are at -60.
			Assert.Equal(-50f - 10f, hands.transform.localPosition.y, 3);
			Assert.Equal("Workshop", UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
			// A point command with no target clears the selection and hides the hands.
			player.Run("point");
			player.Wait(0.2f);
			Assert.False(MainMenuHands.Instance.IsShowed);
			Assert.Null(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject);
		}

		/// <summary>Main menu, Online Duel, then Private with no stage chosen yet.</summary>
		static Player OpenPrivateOnlineMenu()
		{
			var player = StartGame();
			player.Run("click /Canvas/Menu/OnlineMultiplayer");
			player.Wait(2.5f);
			player.Run("click /Canvas/Online/Private");
			player.Wait(2.5f);
			// The Join button shows that the private panel is open before the caller goes on.
			Assert.Contains("[button] /Canvas/Online/Join", player.Run("screen"));
			return player;
		}

		[Fact]
		public void OnlineMenuWithNoStageChosenGoesPrivateEscapesAndGoesBackToTheMainMenu()
		{
			var player = OpenPrivateOnlineMenu();
			player.Run("key Escape");
			player.Wait(2.5f);
			Assert.Contains("[button] /Canvas/Online/Public", player.Run("screen"));
			player.Run("click /Canvas/Online/Back");
			player.Wait(1.5f);
			Assert.Equal("menu", SceneManager.GetActiveScene().name);
		}

		[Fact]
		public void AnEmptyPasswordStartsNoJoin()
		{
			var player = OpenPrivateOnlineMenu();
			// Stage and gentleman are chosen but the password is left empty, so Join stays on
			// screen and no connection is made.
			player.Run("online Library Baron");
			player.Run("click /Canvas/Online/Join");
			player.Wait(1.5f);
			var screen = player.Run("screen");
			Assert.Contains("[button] /Canvas/Online/Join", screen);
			Assert.DoesNotContain("/Canvas/Online/Label", screen);
			Assert.False(PhotonNetwork.connected);
		}
	}
}
