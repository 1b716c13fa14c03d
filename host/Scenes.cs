/*
 * Builds the scenes and prefabs that the engine loads by name. RegisterAll maps each name to a
 * builder, and those builders create their objects through Make and Text. Make gives every UI
 * object a RectTransform and can parent it under another transform. NewSelection puts up a plain
 * screen saying that duels are started with the host's duel command instead.
 */
using UnityEngine;

namespace Host
{
	/// <summary>The builders of the scenes and prefabs that the code loads by name.</summary>
	public static class Scenes
	{
		/// <summary>
		/// Must run before anything is loaded by name, since the engine can only build names
		/// registered here.
		/// </summary>
		public static void RegisterAll()
		{
			Engine.RegisterScene("menu", MenuScene.Build);
			Engine.RegisterScene("newselection", NewSelection);
			Engine.RegisterScene("workshop_main_menu", WorkshopScenes.MainMenu);
			Engine.RegisterScene("workshop_selection", WorkshopScenes.Selection);
			Engine.RegisterScene("workshop_editor", WorkshopScenes.Editor);
			Engine.RegisterPrefab("ACHIEVETHAT", AchievementsPrefab.Build);
			Engine.RegisterScene("testgrammar", GrammarScene.Build);
			Engine.RegisterPrefab("TestGrammarButton", GrammarScene.ButtonPrefab);
			StageScene.RegisterAll();
			Engine.RegisterScene("multijoining", OnlineMenu.Build);
			Engine.RegisterPrefab("OSMAINNET", OnlineMenu.NetPrefab);
			Engine.RegisterScene("winlose", WinLoseScene.Build);
			// Each lambda captures its own controller type, so the four controller prefabs share
			// one builder and differ only in the component it adds.
			Engine.RegisterPrefab("MultiMasterGameController", () => StageScene.ControllerPrefab(typeof(MultiMasterGameController)));
			Engine.RegisterPrefab("MultiSlaveGameController", () => StageScene.ControllerPrefab(typeof(MultiSlaveGameController)));
			Engine.RegisterPrefab("SinglePlayerGameController", () => StageScene.ControllerPrefab(typeof(SinglePlayerGameController)));
			Engine.RegisterPrefab("TutorialGameController", () => StageScene.ControllerPrefab(typeof(TutorialGameController)));
			Engine.RegisterScene("singlemodefinished", SingleModeScenes.Finished);
			Engine.RegisterPrefab("SummaryRow", SingleModeScenes.SummaryRow);
			Engine.RegisterScene("singlemodeinfo", SingleModeScenes.Info);
		}

		/// <summary>A Text object under parent showing text.</summary>
		public static UnityEngine.UI.Text Text(string name, Transform parent, string text = "")
		{
			var label = Make(name, parent, typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>();
			label.text = text;
			return label;
		}

		/// <summary>A UI object under parent (a root when null) with a RectTransform and the given components.</summary>
		public static GameObject Make(string name, Transform parent, params System.Type[] components)
		{
			var go = new GameObject(name, typeof(RectTransform));
			// Passing false keeps the local position, rotation and scale, so the new object sits
			// at the parent's origin rather than keeping its world placement.
			if (parent != null) go.transform.SetParent(parent, false);
			// Components are added in the order given; OnlineMenu's password field, for one, gets
			// its Image before its InputField.
			foreach (var c in components) go.AddComponent(c);
			return go;
		}

		/// <summary>The character selection screen is not part of this code: the host's duel command stands for it.</summary>
		static void NewSelection()
		{
			MenuScene.Managers();
			new GameObject("EventSystem", typeof(UnityEngine.EventSystems.EventSystem));
			Make("Canvas", null, typeof(Canvas));
			// Finds by name the canvas made on the line above and puts the explanatory text on it.
			Make("Text", GameObject.Find("Canvas").transform, typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>().text =
				"The selection screen is not part of this code: start a duel with the host command duel local|single STAGE GENTLEMAN_ONE GENTLEMAN_TWO, or duel story GENTLEMAN_ONE";
		}
	}
}
