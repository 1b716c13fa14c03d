using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
	/// <summary>The online menu "multijoining", the "OSMAINNET" prefab, and the host's stand-in for the online selection.</summary>
	public static class OnlineMenu
	{
		/// <summary>The command "online STAGE GENTLEMAN": what the selection screen would set for an online duel.</summary>
		public static string Choose(string[] args)
		{
			if (args.Length != 2 || Google2u.SceneList.Instance.GetRow(args[0]) == null) return "usage: online STAGE GENTLEMAN\n";
			GameSettings.Instance.GameType = GameSettings.EGameType.MULTIPLAYER;
			GameSettings.Instance.NetGentelmanIndex = 0;
			GameSettings.Instance.SetGentelmanOneId(args[1]);
			if (GameSettings.Instance.GetMyNetGentelmanId(true).Length == 0) return "no such gentleman\n";
			GameSettings.Instance.NetMySceneId = GameSettings.Instance.SceneId = args[0];
			return "";
		}

		public static void Build()
		{
			MenuScene.Managers();
			new GameObject("EventSystem", typeof(EventSystem));
			var menu = Scenes.Make("Online", Scenes.Make("Canvas", null, typeof(Canvas)).transform);
			var panel = menu.AddComponent<MultiJoiningButtonPanel>();
			panel.Buttons = Buttons(panel, new[] { "Public", "Private", "Join", "Back" }, new[] { "OnlineMulti/PUBLIC_GAME", "OnlineMulti/PRIVATE_GAME", "OnlineMulti/JOIN", "MainMenu/BACK" });
			panel.Label = Label(menu.transform);
			panel.Password = Scenes.Make("Password", menu.transform, typeof(Image), typeof(InputField)).GetComponent<InputField>();
			panel.Password.textComponent = Scenes.Make("Text", panel.Password.transform, typeof(Text)).GetComponent<Text>();
		}

		/// <summary>A menu's buttons, one under the other, and the hands that point at them.</summary>
		public static MainMenuButton[] Buttons(VerticalButtonPanel panel, string[] names, string[] terms)
		{
			panel.ButtonsGetUpCurve = panel.ShrinkingCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
			var buttons = new MainMenuButton[names.Length];
			for (int i = 0; i < names.Length; i++)
			{
				buttons[i] = Scenes.Make(names[i], panel.transform, typeof(Image), typeof(MainMenuButton)).GetComponent<MainMenuButton>();
				buttons[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 50 - 50 * i);
				buttons[i].LabelText = MenuScene.Label("Label", buttons[i].transform, terms[i]);
				buttons[i].onClick.AddListener(buttons[i].OnClick);
			}
			var hands = Scenes.Make("Hands", panel.transform, typeof(CanvasGroup), typeof(MainMenuHands));
			hands.GetComponent<MainMenuHands>().MyCanvasGroup = hands.GetComponent<CanvasGroup>();
			panel.Hands = hands.GetComponent<MainMenuHands>();
			return buttons;
		}

		public static MainMenuLabel Label(Transform parent)
		{
			var label = Scenes.Make("Label", parent, typeof(MainMenuLabel));
			Scenes.Make("Text", label.transform, typeof(Text));
			return label.GetComponent<MainMenuLabel>();
		}

		/// <summary>The kept net object: matchmaking, the PhotonView (ID 1 on every copy) and its RPC receiver.</summary>
		public static Object NetPrefab()
		{
			var go = new GameObject("OSMAINNET", typeof(OSNetController), typeof(PhotonView), typeof(OSNetViewController));
			go.GetComponent<PhotonView>().viewID = 1;
			return go;
		}
	}
}
