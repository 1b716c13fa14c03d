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
		public void FullscreenToggleTakesLastResolutionAndRestoresWindow()
		{
			var player = new Player();
			player.Start();
			var root = Scenes.Make("Options", null, typeof(Canvas), typeof(FullscreenToggler));
			var button = Scenes.Make("FullScreenButton", root.transform, typeof(Button));
			Scenes.Make("Label", button.transform, typeof(Text));
			root.GetComponent<FullscreenToggler>().FullScreenButton = button;
			player.Frames(1);
			Assert.Contains("/Options/FullScreenButton/Label: \"OFF\"", player.Run("screen"));
			int width = Screen.width, height = Screen.height;
			var last = Screen.resolutions[Screen.resolutions.Length - 1];

			root.GetComponent<FullscreenToggler>().OnToggleFullscreenButton();
			Assert.True(Screen.fullScreen);
			Assert.Equal((last.width, last.height), (Screen.width, Screen.height));
			Assert.Contains("Label: \"ON\"", player.Run("screen"));

			root.GetComponent<FullscreenToggler>().OnToggleFullscreenButton();
			Assert.False(Screen.fullScreen);
			Assert.Equal((width, height), (Screen.width, Screen.height));
			Assert.Contains("Label: \"OFF\"", player.Run("screen"));
		}
	}
}
