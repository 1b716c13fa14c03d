/*
 * Builds the win/lose result scene from code. It sets up the managers, an event system and a
 * canvas, and puts the rematch menu panel on that canvas. A WinLoseController is then created and
 * its fields are pointed at objects made here: the panel, two portraits, a header layout, the
 * parrot image with its two sprites, and the unlocked-content hand. The menu panel is built first
 * so that it can be assigned to the controller.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
	/// <summary>The result screen "winlose": header and parrot, the portraits with the online counts, the rematch menu.</summary>
	public static class WinLoseScene
	{
		public static void Build()
		{
			MenuScene.Managers();
			new GameObject("EventSystem", typeof(EventSystem));
			var canvas = Scenes.Make("Canvas", null, typeof(Canvas)).transform;
			var panel = Scenes.Make("Menu", canvas).AddComponent<WinLoseButtonPanel>();
			// Button names and localization terms pair up by position, so the two arrays must keep
			// the same length and order.
			panel.Buttons = OnlineMenu.Buttons(panel, new[] { "Rematch", "RandomRematch", "Back" }, new[] { "StageMenu/REMATCH", "StageMenu/RANDOM_REMATCH", "StageMenu/BACK" });
			panel.JoiningOnlineLabel = OnlineMenu.Label(panel.transform);

			var win = new GameObject("WinLoseController").AddComponent<WinLoseController>();
			MenuScene.Camera(win);
			win.WinLoseButtonPanel = panel;
			win.LeftPortrait = Portrait("LeftPortrait", canvas, out win.LeftPortraitPanel);
			win.RightPortrait = Portrait("RightPortrait", canvas, out win.RightPortraitPanel);
			// Labels is the container that the header layout below is made under.
			win.Labels = Rect("Labels", canvas);
			var layout = Scenes.Make("Header", win.Labels, typeof(MenuLayout)).GetComponent<MenuLayout>();
			// The layout's label container is the layout object's own RectTransform.
			layout.LabelContainerRectTransform = layout.GetComponent<RectTransform>();
			layout.Label = Scenes.Text("Title", layout.transform);
			layout.Icon = Scenes.Make("Icon", layout.transform, typeof(Image)).GetComponent<Image>();
			layout.SubLabel = Scenes.Text("Subtitle", layout.transform);
			win.MyMenuLayout = layout;
			win.WinLoseImage = Scenes.Make("Parrot", canvas, typeof(Image)).GetComponent<Image>();
			// Both parrot sprites cover a fresh 64 by 64 texture in full, with a centred pivot;
			// each gets its own texture.
			win.ParrotWin = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
			win.ParrotLose = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
			win.ContentUnlockedHand = Rect("ContentUnlockedHand", canvas);
			// The stored field is the text's RectTransform, not its Text component.
			win.ContentUnlockedHandText = Scenes.Text("Text", win.ContentUnlockedHand).rectTransform;
		}

		/// <summary>
		/// Returns the RectTransform of a plain named child of parent.
		/// </summary>
		static RectTransform Rect(string name, Transform parent) { return Scenes.Make(name, parent).GetComponent<RectTransform>(); }


		/// <summary>A portrait with the name and the online stats: wins/losses, abandons, place.</summary>
		static RectTransform Portrait(string name, Transform canvas, out PortraitPanel panel)
		{
			panel = Scenes.Make(name, canvas, typeof(PortraitPanel)).GetComponent<PortraitPanel>();
			panel.PortraitImage = Scenes.Make("Image", panel.transform, typeof(Image)).GetComponent<Image>();
			panel.PortraitName = Scenes.Text("Name", panel.transform);
			// The three stat texts below are children of this Stats object, not of the portrait
			// panel itself.
			panel.PortraitMultiStat = Scenes.Make("Stats", panel.transform);
			panel.PortraitWinLoseText = Scenes.Text("WinLose", panel.PortraitMultiStat.transform);
			panel.PortraitAbandonedText = Scenes.Text("Abandoned", panel.PortraitMultiStat.transform);
			panel.PortraitPlaceText = Scenes.Text("Place", panel.PortraitMultiStat.transform);
			// The PortraitPanel goes out through panel, and its RectTransform from the same object
			// is returned.
			return panel.GetComponent<RectTransform>();
		}
	}
}
