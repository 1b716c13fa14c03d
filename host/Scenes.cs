using UnityEngine;

namespace Host
{
	/// <summary>The builders of the scenes and prefabs that the code loads by name.</summary>
	public static class Scenes
	{
		public static void RegisterAll()
		{
			Engine.RegisterScene("menu", Menu);
			Engine.RegisterScene("testgrammar", GrammarScene.Build);
			Engine.RegisterPrefab("TestGrammarButton", GrammarScene.ButtonPrefab);
		}

		/// <summary>A UI object under parent (a root when null) with a RectTransform and the given components.</summary>
		public static GameObject Make(string name, Transform parent, params System.Type[] components)
		{
			var go = new GameObject(name, typeof(RectTransform));
			if (parent != null) go.transform.SetParent(parent, false);
			foreach (var c in components) go.AddComponent(c);
			return go;
		}

		static void Menu()
		{
		}
	}
}
