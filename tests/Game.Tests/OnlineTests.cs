using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	/// <summary>Online duels: this process plays one copy of the game, a child host process the other, both on a relay started here.</summary>
	public class OnlineTests : IDisposable
	{
		readonly PhotonServer.Server server = new PhotonServer.Server(0);
		readonly Player me;
		readonly Process other;

		public OnlineTests()
		{
			Environment.SetEnvironmentVariable("GAME_PHOTON_PORT", server.Port.ToString());
			var start = new ProcessStartInfo("dotnet", typeof(Player).Assembly.Location) { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
			start.Environment["GAME_DATA_DIR"] = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid());
			other = Process.Start(start);
			var log = new StreamWriter("/tmp/other.log") { AutoFlush = true };
			other.ErrorDataReceived += (s, e) => log.WriteLine(e.Data);
			Console.SetError(new StreamWriter("/tmp/me.log") { AutoFlush = true });
			other.BeginErrorReadLine();
			me = MenuTests.StartGame();
			Other("wait 3");
		}

		public void Dispose()
		{
			other.Kill();
			server.Stop();
		}

		/// <summary>Runs commands in the other copy and returns what they print.</summary>
		string Other(params string[] commands)
		{
			foreach (var c in commands) other.StandardInput.WriteLine(c);
			other.StandardInput.WriteLine("echo @done");
			var output = new StringBuilder();
			for (string line; (line = other.StandardOutput.ReadLine()) != "@done";) output.AppendLine(line);
			return output.ToString();
		}

		/// <summary>Both copies run, a quarter second at a time.</summary>
		void Both(float seconds)
		{
			for (float t = 0; t < seconds; t += 0.25f)
			{
				me.Wait(0.25f);
				Other("wait 0.25");
			}
		}

		/// <summary>Both choose the quick match: this copy first, so it makes the room and is the master.</summary>
		void QuickMatch()
		{
			me.Run("click /Canvas/Menu/OnlineMultiplayer");
			Other("click /Canvas/Menu/OnlineMultiplayer");
			Both(2f);
			me.Run("online Library Baron");
			Other("online Library Captain");
			me.Run("click /Canvas/Online/Public");
			Both(5f);
			Other("click /Canvas/Online/Public");
			Both(3f);
		}

		[Fact]
		public void QuickMatchMeetsInOneClosedRoomOnTheSameStage()
		{
			QuickMatch();
			Both(8f);
			File.WriteAllText("/tmp/online.txt", me.Run("screen") + "\n=====\n" + Other("screen"));
			Assert.Equal("library", SceneManager.GetActiveScene().name);
			Assert.Contains("??", Other("screen"));
		}
	}
}
