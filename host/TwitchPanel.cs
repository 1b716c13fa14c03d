/*
 * Builds a stage's Twitch vote UI under the given parent: a TwitchController object, then a
 * VotePanel whose fields are pointed at child objects made here. Side builds one half, returning
 * its ScrollRect and handing the other parts back through out parameters that write straight into
 * the panel's fields, so the left and right halves get the same shape under different names.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	/// <summary>A stage's Twitch vote: the TwitchController and the VotePanel with a column of votes, a fist, a portrait and the sentence per side.</summary>
	public static class TwitchPanel
	{
		public static void Build(Transform parent)
		{
			Scenes.Make("Twitch", parent, typeof(TwitchController));
			var panel = Scenes.Make("VotePanel", parent, typeof(VotePanel)).GetComponent<VotePanel>();
			panel.TwitchHat = Scenes.Make("TwitchHat", panel.transform, typeof(Image)).GetComponent<RectTransform>();
			// After these two calls every per-side reference on the VotePanel is set, as the out
			// arguments are the panel's own fields.
			panel.LeftScrollRect = Side(panel.transform, "Left", out panel.VotePanelEntryLeftPrefab, out panel.FistLeft, out panel.PortraitLeft, out panel.TextLeft);
			panel.RightScrollRect = Side(panel.transform, "Right", out panel.VotePanelEntryRightPrefab, out panel.FistRight, out panel.PortraitRight, out panel.TextRight);
		}

		static ScrollRect Side(Transform panel, string name, out GameObject entry, out RectTransform fist, out Image portrait, out Text sentence)
		{
			var side = Scenes.Make(name, panel).transform;
			portrait = Scenes.Make("Portrait", side, typeof(Image)).GetComponent<Image>();
			sentence = Scenes.Make("Sentence", side, typeof(Text)).GetComponent<Text>();
			fist = Scenes.Make("Fist", side, typeof(Image)).GetComponent<RectTransform>();
			// Only the fist gets an explicit size of 100 by 100.
			fist.sizeDelta = new Vector2(100, 100);
			var scroll = Scenes.Make("Votes", side, typeof(ScrollRect)).GetComponent<ScrollRect>();
			// Viewport is a child of the scroll object and Content a child of Viewport; the vote
			// entry template is then placed inside Content.
			scroll.viewport = Scenes.Make("Viewport", scroll.transform).GetComponent<RectTransform>();
			scroll.content = Scenes.Make("Content", scroll.viewport).GetComponent<RectTransform>();
			// This entry is handed out as the panel's entry prefab, with its number and nick texts
			// set on the row component below.
			entry = Scenes.Make("Entry", scroll.content, typeof(VotePanelEntry));
			var row = entry.GetComponent<VotePanelEntry>();
			row.NrText = Scenes.Make("Nr", entry.transform, typeof(Text)).GetComponent<Text>();
			row.NickText = Scenes.Make("Nick", entry.transform, typeof(Text)).GetComponent<Text>();
			return scroll;
		}
	}
}
