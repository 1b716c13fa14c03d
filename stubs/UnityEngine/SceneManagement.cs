// Stand-in for the Unity engine: SceneManager over the scene builders that the host registers.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public enum LoadSceneMode { Single, Additive }

	public static class SceneManager
	{
		static Scene active;
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static Scene GetActiveScene() { return active; }
		/// <summary>Loads at the end of the frame: the old scene's objects go, the builder runs.</summary>
		public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.LoadScene(sceneName); }
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			var op = new AsyncOperation();
			Engine.LoadScene(sceneName);
			loading = op;
			return op;
		}
		static AsyncOperation loading;
		internal static void SetActive(string name) { active = new Scene { name = name }; }
		internal static void OnLoaded(string name)
		{
			if (loading != null) { loading.isDone = true; loading = null; }
			sceneLoaded?.Invoke(active, LoadSceneMode.Single);
		}
		internal static void Reset() { active = default; sceneLoaded = null; loading = null; }
	}
}
