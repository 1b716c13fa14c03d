/*
 * Drives the single-player game end to end through the host Player's text commands (duel, click,
 * screen, scene, wait), and checks both the screens it reports and the saved GameState. Each test
 * starts a seeded game with Start. Some tests lower the gentlemen's HP through GameSettings so a
 * duel ends in a few hits. A test then either lets PlayToResults click through the human's turns
 * or leaves through the pause menu. Saved reloads GameState before reading it, so assertions see
 * the stats as loaded. The last test calls GameState.FinishStage directly to check the counting,
 * unlock and credits rules without playing.
 */
using System;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	public class SinglePlayerTests
	{
		/// <summary>
		/// Name of the active Unity scene. The tests use it to tell which screen the flow reached,
		/// such as "singlemodefinished", "winlose" or "library".
		/// </summary>
		static string Scene { get { return SceneManager.GetActiveScene().name; } }

		/// <summary>
		/// Calls Load first, so the returned Data is what GameState loads back, not an object a
		/// test changed earlier.
		/// </summary>
		static GameState.GameData Saved()
		{
			GameState.Instance.Load();
			return GameState.Instance.Data;
		}

		/// <summary>Plays the player's turns until the results (scene results): a valid atom from his hand or the cloud (unless he only passes), else a pass.</summary>
		static void PlayToResults(Player p, bool onlyPass = false, string results = "singlemodefinished")
		{
			// The cap of 2000 passes of 20 frames each bounds a duel that never reaches the
			// results scene. The loop then stops and the Assert below fails instead of hanging.
			for (int i = 0; i < 2000 && Scene != results; i++)
			{
				p.Frames(20);
				var game = GameBaseController.Instance;
				// Skips frames with no game controller, frames where the current player is not
				// index 0, and frames where Pass cannot be clicked yet. Clicks therefore land only
				// on the human's turn.
				if (!game || game.GetCurrentPlayerIndex() != 0 || !game.Players[0].Pass.IsInteractable()) continue;
				// Button(true) supplies a playable atom button. When it returns null, or onlyPass
				// is set, the ?? below falls back to the Pass button.
				Component pick = onlyPass ? null : DuelTests.Button(true);
				p.Run("click " + Player.PathOf((pick ?? game.Players[0].Pass).transform));
			}
			p.Wait(1f);
			Assert.Equal(results, Scene);
		}

		/// <summary>The game past the splash, its deals and the computer's picks repeatable.</summary>
		static Player Start()
		{
			var p = MenuTests.StartGame();
			// The seed is set after StartGame returns, so random draws made during startup do not
			// shift the duel's sequence.
			UnityEngine.Random.InitState(1);
			return p;
		}

		[Fact]
		public void TheComputerPlaysHisTurnsAndWinsAnInstantDuel()
		{
			var p = Start();
			// With 20 HP each and the human only passing, the computer's atoms alone decide the
			// duel, which ends with "You lost!".
			GameSettings.Instance.GentelmenOneHP = GameSettings.Instance.GentelmenTwoHP = 20;
			// Arguments are the mode, the scene, then the two gentlemen. The first one's stats are
			// recorded below and the second one is shown in the right portrait.
			p.Run("duel single Library Baron Captain");
			PlayToResults(p, true);
			Assert.Contains("/Canvas/LabelContainer/Label: \"You lost!\"", p.Run("screen"));
			Assert.Contains("/Canvas/RightPortrait/Name: \"The Captain\"", p.Run("screen"));
			// A finished instant duel adds one to SingleFinishedDuelsCount and one play to the
			// Baron's Library stats, with some time in game.
			var saved = Saved();
			Assert.Equal(1, saved.SingleFinishedDuelsCount);
			var stats = saved.Gentelmans["Baron"].InstantSingleStats["Library"];
			Assert.Equal(1, stats.TotalPlays);
			Assert.True(stats.TotalTimeInGame > 0f);
			p.Run("click /Canvas/BottomRight/Button");
			p.Wait(2f);
			Assert.Equal("newselection", Scene);
		}

		[Fact]
		public void LeavingThroughTheMenuCountsThePlayButNotAFinishedDuel()
		{
			// Waits 8 s into the duel before pausing and choosing the main menu.
			var p = Start();
			p.Run("duel single Harbour Duchess Baron");
			p.Wait(8f);
			p.Run("click /InGameUI/Canvas/Pause");
			p.Run("click /InGameUI/Canvas/PauseMenu/MainMenu");
			p.Wait(3f);
			Assert.Contains("/Canvas/LabelContainer/Label: \"Duel abandoned\"", p.Run("screen"));
			// Abandoning still counts a play in the Duchess's Harbour stats, but not a finished
			// duel.
			var saved = Saved();
			Assert.Equal(0, saved.SingleFinishedDuelsCount);
			Assert.Equal(1, saved.Gentelmans["Duchess"].InstantSingleStats["Harbour"].TotalPlays);
			// From the abandoned results, the bottom-left button leads to the main menu.
			p.Run("click /Canvas/BottomLeft/Button");
			p.Wait(1f);
			Assert.Equal("menu", Scene);
		}

		[Fact]
		public void AWonStoryStageEarnsItsParrotAndLeadsToTheNextStage()
		{
			var p = Start();
			// With the opponent at 1 HP, the first damage the human deals ends the stage.
			GameSettings.Instance.GentelmenTwoHP = 1;
			// Opens the Baron's story screen on stage 1, whose condition names The Duchess and The
			// Library. Stage 2's button is disabled until stage 1 is finished.
			p.Run("duel story Baron");
			p.Wait(0.5f);
			Assert.Contains("/Canvas/Condition/Text: \"Defeat The Duchess in The Library\"", p.Run("screen"));
			Assert.Contains("[button] /Canvas/Stage2/Button (disabled)", p.Run("screen"));
			p.Run("click /Canvas/Play");
			p.Wait(1f);
			Assert.Equal("library", Scene);
			Assert.Equal("Duchess", GameSettings.Instance.GetGentelmanTwoId(true));
			// Here PlayToResults plays atoms rather than only passing, so the human can win.
			PlayToResults(p);
			p.Wait(2f);
			var screen = p.Run("screen");
			Assert.Contains("/Canvas/LabelContainer/Label: \"You won!\"", screen);
			Assert.Contains("/Canvas/ConditionCompleted/Text: \"A parrot for your collection!\"", screen);
			Assert.Contains("/Canvas/BottomLeft/Button/Label: \"Story Mode\"", screen);
			Assert.Contains("/Canvas/Summary/Content/SummaryRow(Clone)/Label: \"Cliffhangers\"", screen);
			var baron = Saved().Gentelmans["Baron"];
			// Stage index 0 is finished with one play, and index 1 has none yet.
			Assert.True(baron.CampaignStageData[0].Finished);
			Assert.Equal(1, baron.CampaignStageData[0].StageStats.TotalPlays);
			Assert.Equal(0, baron.CampaignStageData[1].StageStats.TotalPlays);

			// The bottom-right button goes straight to the next stage: harbour against the
			// Captain, with CurrentCampaignStageIndex now 1.
			p.Run("click /Canvas/BottomRight/Button");
			p.Wait(2f);
			Assert.Equal("harbour", Scene);
			Assert.Equal(1, GameSettings.Instance.CurrentCampaignStageIndex);
			Assert.Equal("Captain", GameSettings.Instance.GetGentelmanTwoId(true));
			// Abandoning stage 2, then using the results' bottom-left button, leads to the story
			// screen (singlemodeinfo) instead of the main menu.
			p.Wait(8f);
			p.Run("click /InGameUI/Canvas/Pause");
			p.Run("click /InGameUI/Canvas/PauseMenu/MainMenu");
			p.Wait(3f);
			p.Run("click /Canvas/BottomLeft/Button");
			p.Wait(1f);
			Assert.Equal("singlemodeinfo", Scene);
			// The story screen now preselects element 1. Stage 1 shows the gold parrot. Stage 2's
			// screen line ends with no "(disabled)". The abandoned stage 2 still counted a play.
			Assert.Equal(1, SingleModeInfoController.Instance.GetCurrentStageElementID());
			var stage1 = SingleModeInfoController.Instance.StageElements[0];
			Assert.Same(stage1.GoldParotSprite, stage1.ParrotsImages[0].sprite);
			Assert.Contains("[button] /Canvas/Stage2/Button\n", p.Run("screen"));
			Assert.Equal(1, Saved().Gentelmans["Baron"].CampaignStageData[1].StageStats.TotalPlays);
		}

		[Fact]
		public void ALostStoryStageLeadsToWinLoseWherePlayAgainReplaysItAndBackKeepsTheGentleman()
		{
			var p = Start();
			// With the human at 1 HP and only passing, every duel here is a quick loss.
			GameSettings.Instance.GentelmenOneHP = 1;
			// Stage 0 is marked finished before the story screen opens. The first duel is
			// abandoned through the pause menu, and the test then selects Stage1 explicitly before
			// playing.
			GameState.Instance.FinishStage("Baron", 0);
			p.Run("duel story Baron");
			p.Wait(0.5f);
			p.Run("click /Canvas/Play");
			p.Wait(8f);
			p.Run("click /InGameUI/Canvas/Pause");
			p.Wait(0.5f);
			p.Run("click /InGameUI/Canvas/PauseMenu/MainMenu");
			p.Wait(4f);
			p.Run("click /Canvas/BottomLeft/Button");
			p.Wait(2f);
			p.Run("click /Canvas/Stage1/Button");
			p.Run("click /Canvas/Play");
			// A lost story stage ends in the winlose scene, so PlayToResults waits for that scene
			// instead of its default.
			PlayToResults(p, true, "winlose");
			p.Wait(2f);
			var screen = p.Run("screen");
			Assert.Contains("/Canvas/Labels/Header/Title: \"Stage 1/3\"", screen);
			Assert.Contains("/Canvas/Labels/Header/Subtitle: \"You lost!\"", screen);
			Assert.Contains("/Canvas/Menu/RandomRematch/Label: \"Play Again\"", screen);
			// Play Again (RandomRematch) replays the same stage in the library.
			p.Run("click /Canvas/Menu/RandomRematch");
			p.Wait(2f);
			Assert.Equal("library", Scene);
			PlayToResults(p, true, "winlose");
			p.Wait(2f);
			// Back returns to the story screen with the Baron still chosen, and the next duel
			// labels him "The Baron".
			p.Run("click /Canvas/Menu/Back");
			p.Wait(2f);
			Assert.Equal("singlemodeinfo", Scene);
			Assert.Equal("Baron", GameSettings.Instance.GetGentelmanOneId(true));
			p.Run("click /Canvas/Play");
			p.Wait(8f);
			Assert.Contains("/InGameUI/HPBarLeft/NameInputField/Text: \"The Baron\"", p.Run("screen"));
		}

		[Fact]
		public void TheTutorialShowsItsStepsThenDuelsTheTeacherToTheEnd()
		{
			var p = Start();
			// Both sides are set to 1 HP, yet MaxHP below is 11 for both players, so the tutorial
			// duel uses its own HP values.
			GameSettings.Instance.GentelmenOneHP = GameSettings.Instance.GentelmenTwoHP = 1;
			p.Run("click /Canvas/Menu/SinglePlayer");
			p.Wait(1.5f);
			p.Run("click /Canvas/TutorialPromptBox/Tutorial");
			p.Wait(8f);
			Assert.Equal("tutorial", Scene);
			Assert.Contains("/InGameUI/Tutorial/Text: \"Your cards lie below you", p.Run("screen"));
			Assert.Contains("/InGameUI/HPBarLeft/NameInputField/Text: \"You\"", p.Run("screen"));
			// Six Next clicks step through the tutorial texts, after which the Tutorial panel is
			// gone from the screen.
			for (int i = 0; i < 6; i++) p.Run("click /InGameUI/Tutorial/Next");
			Assert.DoesNotContain("/InGameUI/Tutorial", p.Run("screen"));
			p.Wait(2f);
			Assert.Equal(11f, GameBaseController.Instance.Players[0].MaxHP);
			Assert.Equal(11f, GameBaseController.Instance.Players[1].MaxHP);
			PlayToResults(p);
			// The tutorial duel does not count as a finished single duel.
			Assert.Equal(0, Saved().SingleFinishedDuelsCount);
		}

		[Fact]
		public void OnlyAFirstWinOfAStageCountsAndUnlocks()
		{
			var p = Start();
			GameSettings.Instance.GameType = GameSettings.EGameType.SINGLE_PLAYER;
			// Stage indexes start at 0. Finishing Baron 0 twice and Duchess 1 gives
			// FreshFinishedConditionsInLastGame = 2, so the repeat of Baron 0 is not counted.
			GameState.Instance.FinishStage("Baron", 0);
			GameState.Instance.FinishStage("Baron", 0);
			GameState.Instance.FinishStage("Duchess", 1);
			Assert.Equal(2, GameSettings.Instance.FreshFinishedConditionsInLastGame);
			// Professor stays locked until Baron's stage index 2 is finished. That finish also
			// unlocks Garden, while Library is still reported as locked.
			Assert.False(GameState.Instance.IsGentelmanUnlocked("Professor"));
			Assert.False(GameSettings.Instance.IsShowingCreditsAfterLastUnlock);
			GameState.Instance.FinishStage("Baron", 2);
			Assert.True(GameState.Instance.IsGentelmanUnlocked("Professor"));
			Assert.True(GameState.Instance.IsSceneUnlocked("Garden"));
			Assert.False(GameState.Instance.IsSceneUnlocked("Library"));
			Assert.False(GameSettings.Instance.IsShowingCreditsAfterLastUnlock);
			// Finishing Baron 1 completes all three of the Baron's stages and sets
			// IsShowingCreditsAfterLastUnlock. PARROT_COLLECTOR now counts 4 steps: Baron 0, 1 and
			// 2 plus Duchess 1.
			GameState.Instance.FinishStage("Baron", 1);
			Assert.True(GameSettings.Instance.IsShowingCreditsAfterLastUnlock);
			Assert.Equal(4, AchieveThat.Get().Achievements.GetAchievementSavedState("PARROT_COLLECTOR").CurrentSteps);
			GameSettings.Instance.SetGentelmanOneId("Baron");
			GameSettings.Instance.SetGentelmanTwoId("Captain");
			// Opening the results scene while credits are pending shows the credits first.
			// CampaignCompleted appears only after the credits' button is clicked, 12 s later, and
			// that click also clears the flag.
			p.Run("scene singlemodefinished");
			p.Wait(1f);
			Assert.Contains("/Canvas/Credits/Text: \"Written", p.Run("screen"));
			Assert.DoesNotContain("CampaignCompleted", p.Run("screen"));
			p.Wait(12f);
			p.Run("click /Canvas/BottomCenter/Button");
			p.Wait(1.5f);
			Assert.DoesNotContain("/Canvas/Credits", p.Run("screen"));
			Assert.Contains("/Canvas/CampaignCompleted/Text: \"Story completed!\"", p.Run("screen"));
			Assert.False(GameSettings.Instance.IsShowingCreditsAfterLastUnlock);

			// In instant mode, SetupScene(0) keeps the SceneId that was already chosen.
			GameSettings.Instance.SinglePlayerGameType = GameSettings.ESinglePlayerGameType.INSTANT;
			GameSettings.Instance.SceneId = "Harbour";
			GameState.Instance.SetupScene(0);
			Assert.Equal("Harbour", GameSettings.Instance.SceneId);
		}
	}
}
