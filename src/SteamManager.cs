using Steamworks;
using UnityEngine;

/// <summary>
/// The usual Steamworks.NET helper: a kept object that initialises the Steam API once and runs its
/// callbacks every frame; Kill shuts the API down before quitting.
/// </summary>
public class SteamManager : MonoBehaviour
{
	static SteamManager instance;
	bool initialized;

	static SteamManager Instance
	{
		get
		{
			if (!instance)
			{
				var go = new GameObject("SteamManager");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<SteamManager>();
				instance.initialized = SteamAPI.Init();
				if (!instance.initialized) Debug.LogWarning("[Steamworks.NET] SteamAPI_Init() failed: Steam is not running.");
			}
			return instance;
		}
	}

	public static bool Initialized { get { return Instance.initialized; } }

	/// <summary>Shuts the Steam API down before quitting.</summary>
	public static void Kill()
	{
		if (!instance || !instance.initialized) return;
		instance.initialized = false;
		SteamAPI.Shutdown();
	}

	void Update()
	{
		if (initialized) SteamAPI.RunCallbacks();
	}

	void OnDestroy()
	{
		if (instance != this) return;
		instance = null;
		if (initialized) SteamAPI.Shutdown();
	}
}
