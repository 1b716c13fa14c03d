/*
 * Checks GameState persistence and the gentlemen lookup table, both reached through static
 * singletons. The save test points GAME_DATA_DIR at a fresh temp folder, writes stats, drops Data
 * and loads again. The list test resets GentelmenListManager before and after adding a row, so the
 * added row does not leak into other tests.
 */
using System;
using System.IO;
using Google2u;
using Host;
using Xunit;

namespace Game.Tests
{
	public class StateTests
	{
		[Fact]
		public void GameStateSavesAndLoadsBackItsStats()
		{
			var dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid());
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
			GameState.Instance.Load();
			var stats = GameState.Instance.Data.GetOrGreateGentelman("Baron").GetOrCreateLocalMultiStats("library");
			stats.TotalPlays = 3;
			stats.BestInsultScore = 42.5f;
			GameState.Instance.Data.TutorialPrompted = true;
			GameState.Instance.Save();

			// Nulling Data makes the values asserted below come from Load, not from the objects
			// just set.
			GameState.Instance.Data = null;
			GameState.Instance.Load();
			var back = GameState.Instance.Data.GetOrGreateGentelman("Baron").GetOrCreateLocalMultiStats("library");
			Assert.Equal(3, back.TotalPlays);
			Assert.Equal(42.5f, back.BestInsultScore);
			Assert.True(GameState.Instance.Data.TutorialPrompted);
			Assert.True(File.Exists(Path.Combine(dir, "save.json")));
		}

		[Fact]
		public void GentelmenListLooksUpBuiltInAndAddedRows()
		{
			// Starts the host before the gentleman tables are used.
			new Player().Start();
			GentelmenListManager.Reset();
			Assert.Equal("The Baron", GentelmenListManager.GetGentelmanDesc("Baron")._Name);
			Assert.Null(GentelmenListManager.GetGentelmanDesc("Nobody"));
			Assert.False(GentelmenListManager.IsGentelmanAvailableInGame("Newcomer"));
			Assert.True(GentelmenListManager.IsGentelmanAvailableInGame("God"));

			var mod = GentelmenList.Instance.GetRow("Captain");
			// An added row is found under its new id, but not when GetGentelmanDesc's second
			// argument is true. A reverse lookup of the row gives its built-in id Captain, and the
			// list grows by exactly one.
			GentelmenListManager.AddGentelman("mod_1", mod);
			Assert.Same(mod, GentelmenListManager.GetGentelmanDesc("mod_1"));
			Assert.Null(GentelmenListManager.GetGentelmanDesc("mod_1", true));
			Assert.Equal("Captain", GentelmenListManager.GetGentelmanIDByGentelmenListRow(mod));
			Assert.Equal(GentelmenList.Instance.rowNames.Length + 1, GentelmenListManager.GetGentelmanList().Count);
			// Reset drops added rows, so mod_1 is no longer found.
			GentelmenListManager.Reset();
			Assert.Null(GentelmenListManager.GetGentelmanDesc("mod_1"));
		}
	}
}
