/*
 * Checks that going fullscreen, by the options button or by the window command, switches to the
 * last entry of Screen.resolutions, and that going back restores the earlier window size and sets
 * the button label.
 */
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	public class EngineTests
	{
		[Fact]
		public void WindowGoingFullscreenTakesLastResolutionAndRestoresWindow()
		{
			var player = MenuTests.StartGame();
			// The window size is read before any toggle so that each return to windowed mode can
			// be compared with it.
			int width = Screen.width, height = Screen.height;
			var last = Screen.resolutions[Screen.resolutions.Length - 1];
			player.Run("click /Canvas/Options/FullScreenButton");
			Assert.Equal((last.width, last.height), (Screen.width, Screen.height));
			player.Run("click /Canvas/Options/FullScreenButton");
			Assert.Equal((width, height), (Screen.width, Screen.height));

			player.Run("window fullscreen");
			Assert.Equal((last.width, last.height), (Screen.width, Screen.height));
			Assert.Contains("/Canvas/Options/FullScreenButton/Label: \"ON\"", player.Run("screen"));
			player.Run("window windowed");
			Assert.Equal((width, height), (Screen.width, Screen.height));
			Assert.Contains("/Canvas/Options/FullScreenButton/Label: \"OFF\"", player.Run("screen"));
		}
	}
}
