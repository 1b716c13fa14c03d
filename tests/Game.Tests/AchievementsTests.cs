/*
 * Checks which achievement backend the game picks from environment variables and settings, and
 * that achievement progress survives a restart from the same data directory. Dispose clears the
 * variables and the GOG Galaxy flag the tests set, so later tests in the same process start with
 * the default backend.
 */
using System;
using System.IO;
using Steamworks;
using UnityEngine;
using Xunit;
using STATE = ATAchievements.Achievement.STATE;

namespace Game.Tests
{
	public class AchievementsTests : IDisposable
	{
		public void Dispose()
		{
			Environment.SetEnvironmentVariable("GAME_STEAM_RUNNING", null);
			Environment.SetEnvironmentVariable("GAME_PLATFORM", null);
			GameState.Instance.GOGGalaxyEnabled = false;
		}

		[Fact]
		public void TheBackendIsSteamsOnThisMachineAndTheFakeOneInFakeMode()
		{
			Environment.SetEnvironmentVariable("GAME_STEAM_RUNNING", "1");
			MenuTests.StartGame();
			// GOG Galaxy is switched on as well and the Steam backend is still expected, so a
			// running Steam takes precedence.
			GameState.Instance.GOGGalaxyEnabled = true;
			Assert.IsType<ATSteamMethods>(AchieveThat.Get().Methods);
			AchieveThat.Get().Achievements.SetSteps("ITS_A_LONG_WAY_TO_THE_TOP", 3);
			AchieveThat.Get().Achievements.Unlock("THE_FIRST_FILM");
			Assert.Equal(3, SteamUserStats.Progress["ITS_A_LONG_WAY_TO_THE_TOP"]);
			Assert.Equal(new[] { "THE_FIRST_FILM" }, SteamUserStats.Achieved);

			MenuTests.StartGame();
			((GameObject)Resources.Load("ACHIEVETHAT")).GetComponent<AchieveThat>().FakeMode = true;
			Assert.IsType<ATFakeMethods>(AchieveThat.Get().Methods);
			AchieveThat.Get().Achievements.Unlock("YOURE_THE_INSULT_MASTER");
			Assert.Empty(SteamUserStats.Achieved);
		}

		[Fact]
		public void UnlocksAndStepsAreKeptAcrossARestartNeverLoweredAndUnlockedAtTheTotal()
		{
			var dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid());
			MenuTests.StartGame(dir);
			var achievements = AchieveThat.Get().Achievements;
			Assert.Null(achievements.GetAchievementSavedState("NO_SUCH_ACHIEVEMENT"));
			achievements.Unlock("THE_FIRST_FILM");
			achievements.SetSteps("ITS_A_LONG_WAY_TO_THE_TOP", 10);
			// A lower count after a higher one must not lower the saved 10, and 10 is still short
			// of unlocking.
			achievements.SetSteps("ITS_A_LONG_WAY_TO_THE_TOP", 4);
			var stages = GameState.Instance.Data.GetOrGreateGentelman("Baron").CampaignStageData;
			// Two finished Baron stages are expected to show as 2 PARROT_COLLECTOR steps after the
			// restart.
			stages[0].Finished = stages[2].Finished = true;
			GameState.Instance.Save();

			MenuTests.StartGame(dir);
			achievements = AchieveThat.Get().Achievements;
			Assert.Equal(STATE.UNLOCKED, achievements.GetAchievementSavedState("THE_FIRST_FILM").State);
			var top = achievements.GetAchievementSavedState("ITS_A_LONG_WAY_TO_THE_TOP");
			Assert.Equal((10, STATE.HIDDEN), (top.CurrentSteps, top.State));
			Assert.Equal(2, achievements.GetAchievementSavedState("PARROT_COLLECTOR").CurrentSteps);
			// top was fetched before this call and is checked after it, so SetSteps must update
			// that same saved-state object; 25 reaches the unlock.
			achievements.SetSteps("ITS_A_LONG_WAY_TO_THE_TOP", 25);
			Assert.Equal((25, STATE.UNLOCKED), (top.CurrentSteps, top.State));
		}

		[Fact]
		public void WinningAFirstLocalDuelOnTheMacReportsTheFirstFilmToGameCenterAndKeepsItForGood()
		{
			Environment.SetEnvironmentVariable("GAME_PLATFORM", "OSXPlayer");
			// With 1 HP, one valid atom ends the duel; the OSXPlayer platform selects the Mac App
			// Store backend, which reports 100 under a grp.-prefixed id.
			var p = DuelTests.StartDuel(1f);
			Assert.IsType<ATMacAppStoreMethods>(AchieveThat.Get().Methods);
			var before = AchieveThat.Get().Achievements.GetAchievementSavedState("THE_FIRST_FILM");
			Assert.True(before == null || before.State != STATE.UNLOCKED);
			DuelTests.Click(p, DuelTests.Button(true));
			DuelTests.Click(p, DuelTests.Player(DuelTests.Current).Pass);
			DuelTests.Click(p, DuelTests.Player(DuelTests.Current).Pass);
			p.Wait(8f);
			Assert.Equal(100, Social.ReportedProgress["grp.THE_FIRST_FILM"]);
			Assert.Equal(STATE.UNLOCKED, AchieveThat.Get().Achievements.GetAchievementSavedState("THE_FIRST_FILM").State);
			var dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
			MenuTests.StartGame(dir);
			Assert.Equal(STATE.UNLOCKED, AchieveThat.Get().Achievements.GetAchievementSavedState("THE_FIRST_FILM").State);
		}
	}
}
