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
		public void PhraseContainerFadeSplitsAlphaAcrossOutlines()
		{
			var player = new Player();
			player.Start();
			var row = Scenes.Make("Row", null, typeof(PhraseContainer));
			for (int i = 0; i < 3; i++) Scenes.Make("Outline" + i, row.transform, typeof(Text), typeof(Outline));
			Assert.Equal(0f, row.GetComponent<CanvasGroup>().alpha);

			row.GetComponent<PhraseContainer>().FadeTo(0.6f);
			player.Run("wait 0.25");
			Assert.InRange(row.GetComponent<CanvasGroup>().alpha, 0.01f, 0.59f);
			player.Run("wait 0.25");

			Assert.Equal(0.6f, row.GetComponent<CanvasGroup>().alpha, 3);
			foreach (var o in row.GetComponentsInChildren<Outline>(true)) Assert.Equal(0.2f, o.effectColor.a, 3);
		}

		[Fact]
		public void FullscreenToggleTakesLastResolutionAndRestoresWindow()
		{
			var player = new Player();
			player.Start();
			var root = Scenes.Make("Options", null, typeof(FullscreenToggler));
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
