/*
 * Keeps one AchieveThat object alive across scene loads. It loads local achievement data, then
 * attaches one ATMethods backend chosen from FakeMode, the runtime platform and GameState store
 * flags. Get creates the object on demand from the "ACHIEVETHAT" resource and caches its
 * component. GetInstance only reads that cache, and ResetInstance clears it. Most backends can
 * also get an optional fake server, made from a prefab, parented to this object and initialized
 * after the backend's own Ini.
 */
using UnityEngine;

public class AchieveThat : MonoBehaviour {
	private static AchieveThat m_Instance;
	/// <summary>
	/// Set to true on the first LateUpdate and stays true afterwards; nothing shown here reads it.
	/// </summary>
	private bool WasFirstLateUpdate = false;
	
	public ATMethods Methods;
	public ATAchievements Achievements;
	public bool FakeMode = true;
	public GameObject FakeSarverPrefab;
	public bool ShowAchievementsButton = true;
	public bool DebugMode = true;
	
	/// <summary>
	/// On the first call, or after ResetInstance, any scene object named "ACHIEVETHAT" is destroyed
	/// and a fresh copy is instantiated from Resources. The cached instance therefore always comes
	/// from the resource prefab and is marked to survive scene loads.
	/// </summary>
	public static AchieveThat Get() {
		if (m_Instance == null) {
			GameObject ATObject = GameObject.Find("ACHIEVETHAT");
			if (ATObject)
			{
				GameObject.Destroy(ATObject);
				ATObject = null;
			}
			
			if (!ATObject)
			{
				ATObject = Instantiate(Resources.Load("ACHIEVETHAT")) as GameObject;
				ATObject.name = "ACHIEVETHAT";
				DontDestroyOnLoad(ATObject);
			}
			// If the prefab has no AchieveThat component, m_Instance stays null, and the next Get
			// destroys this object and loads another.
			m_Instance = ATObject.GetComponent<AchieveThat>();
			
			if (m_Instance)
				DontDestroyOnLoad(m_Instance);
		}
		
		return m_Instance;
	}
	
	/// <summary>
	/// Never creates anything; returns null before the first Get or after ResetInstance.
	/// </summary>
	public static AchieveThat GetInstance() {
		return m_Instance;
	}
	
	/// <summary>
	/// Only drops the cached reference; the live object remains until the next Get finds it by name
	/// and destroys it.
	/// </summary>
	public static void ResetInstance() {
		m_Instance = null;
	}

	void OnDestroy()
	{

	}
	
	void OnApplicationQuit()
	{

	}
	
	/// <summary>
	/// Achievements are set up first, then exactly one Methods component is added to this
	/// GameObject.
	/// </summary>
	void Awake() {
		// Load local achievments
		Achievements = new ATAchievements();
		Achievements.Ini(this);

		// FakeMode or the Windows editor always takes this branch, so the WindowsEditor case in
		// the switch below is reached only when neither holds.
		if ((FakeMode)||(Application.platform == RuntimePlatform.WindowsEditor)) {
			Methods = gameObject.AddComponent<ATFakeMethods>();
			Methods.MyAchieveThat = this;
			DebugLog("Create Fake Methods.");
			// Setup faker
			if (FakeSarverPrefab) {
				((ATFakeMethods)Methods).FakeServer = ((GameObject)Instantiate(FakeSarverPrefab)).GetComponent<ATFakeSarver>();
				((ATFakeMethods)Methods).FakeServer.transform.parent = this.transform;
				((ATFakeMethods)Methods).FakeServer.MyAchieveThat = this;
			}
			Methods.Ini();
			// FakeServer stays null when no prefab is assigned, so only Methods.Ini runs;
			// otherwise the server is initialized after its backend.
			if (((ATFakeMethods)Methods).FakeServer) {
				((ATFakeMethods)Methods).FakeServer.Ini();
			}
		} else {
		
			switch (Application.platform) {
				case RuntimePlatform.OSXPlayer:
					// On a Mac player, Steam is used when neither store flag is set. GOG wins when
					// both flags are set, and the Mac App Store is used only when GOG is off.
					if ((!GameState.Instance.MacAppStore)&&!GameState.Instance.GOGGalaxyEnabled) {
						//Steam SDK
						DebugLog("Create Steam Methods.");
						Methods = gameObject.AddComponent<ATSteamMethods>();
						Methods.MyAchieveThat = this;
						DebugLog("Create Fake Methods.");
						// Setup faker
						if (FakeSarverPrefab) {
							((ATSteamMethods)Methods).FakeServer = ((GameObject)Instantiate(FakeSarverPrefab)).GetComponent<ATFakeSarver>();
							((ATSteamMethods)Methods).FakeServer.transform.parent = this.transform;
							((ATSteamMethods)Methods).FakeServer.MyAchieveThat = this;
						}
						Methods.Ini();
						if (((ATSteamMethods)Methods).FakeServer) {
							((ATSteamMethods)Methods).FakeServer.Ini();
						}
					} else if (GameState.Instance.GOGGalaxyEnabled) {
						//GOG Galaxy SDK
						DebugLog("Create GOG Galaxy Methods.");
						Methods = gameObject.AddComponent<ATGOGGalaxyMethods>();
						Methods.MyAchieveThat = this;
						DebugLog("Create Fake Methods.");
						// Setup faker
						if (FakeSarverPrefab) {
							((ATGOGGalaxyMethods)Methods).FakeServer = ((GameObject)Instantiate(FakeSarverPrefab)).GetComponent<ATFakeSarver>();
							((ATGOGGalaxyMethods)Methods).FakeServer.transform.parent = this.transform;
							((ATGOGGalaxyMethods)Methods).FakeServer.MyAchieveThat = this;
						}
						Methods.Ini();
						if (((ATGOGGalaxyMethods)Methods).FakeServer) {
							((ATGOGGalaxyMethods)Methods).FakeServer.Ini();
						}
					} else if (GameState.Instance.MacAppStore)	{
						Methods = gameObject.AddComponent<ATMacAppStoreMethods>();
						Methods.MyAchieveThat = this;
						DebugLog("Create Fake Methods.");
						// Setup faker
						if (FakeSarverPrefab) {
							((ATMacAppStoreMethods)Methods).FakeServer = ((GameObject)Instantiate(FakeSarverPrefab)).GetComponent<ATFakeSarver>();
							((ATMacAppStoreMethods)Methods).FakeServer.transform.parent = this.transform;
							((ATMacAppStoreMethods)Methods).FakeServer.MyAchieveThat = this;
						}
						Methods.Ini();
						if (((ATMacAppStoreMethods)Methods).FakeServer) {
							((ATMacAppStoreMethods)Methods).FakeServer.Ini();
						}
					}
					break;
				case RuntimePlatform.OSXEditor:
				case RuntimePlatform.WindowsPlayer:
				case RuntimePlatform.WindowsEditor:
				case RuntimePlatform.LinuxPlayer:
					// With GOG enabled, the macOS editor and Windows get the GOG backend, while
					// the Linux player falls through to Steam.
					if (GameState.Instance.GOGGalaxyEnabled) {
						//GOG Galaxy SDK
						if ((Application.platform == RuntimePlatform.OSXEditor)
							||(Application.platform == RuntimePlatform.OSXPlayer)
							||(Application.platform == RuntimePlatform.WindowsEditor)
							||(Application.platform == RuntimePlatform.WindowsPlayer)) {
							DebugLog("Create GOG Galaxy Methods.");
							Methods = gameObject.AddComponent<ATGOGGalaxyMethods>();
							Methods.MyAchieveThat = this;
							DebugLog("Create Fake Methods.");
							// Setup faker
							if (FakeSarverPrefab) {
								((ATGOGGalaxyMethods)Methods).FakeServer = ((GameObject)Instantiate(FakeSarverPrefab)).GetComponent<ATFakeSarver>();
								((ATGOGGalaxyMethods)Methods).FakeServer.transform.parent = this.transform;
								((ATGOGGalaxyMethods)Methods).FakeServer.MyAchieveThat = this;
							}
							Methods.Ini();
							if (((ATGOGGalaxyMethods)Methods).FakeServer) {
								((ATGOGGalaxyMethods)Methods).FakeServer.Ini();
							}
							// Leaves the switch so the Steam setup below is skipped; without it a
							// second component would be added and would replace Methods.
							break;
						} 
					}
					//Steam SDK
					DebugLog("Create Steam Methods.");
					// Desktop default whenever GOG is disabled or unsupported.
					Methods = gameObject.AddComponent<ATSteamMethods>();
					Methods.MyAchieveThat = this;
					DebugLog("Create Fake Methods.");
					// Setup faker
					if (FakeSarverPrefab) {
						((ATSteamMethods)Methods).FakeServer = ((GameObject)Instantiate(FakeSarverPrefab)).GetComponent<ATFakeSarver>();
						((ATSteamMethods)Methods).FakeServer.transform.parent = this.transform;
						((ATSteamMethods)Methods).FakeServer.MyAchieveThat = this;
					}
					Methods.Ini();
					if (((ATSteamMethods)Methods).FakeServer) {
						((ATSteamMethods)Methods).FakeServer.Ini();
					}
					break;
				case RuntimePlatform.IPhonePlayer:
				case RuntimePlatform.Android:
					Methods = gameObject.AddComponent<ATMobileMethods>();
					Methods.MyAchieveThat = this;
					DebugLog("Create Fake Methods.");
					// Setup faker
					if (FakeSarverPrefab) {
						((ATMobileMethods)Methods).FakeServer = ((GameObject)Instantiate(FakeSarverPrefab)).GetComponent<ATFakeSarver>();
						((ATMobileMethods)Methods).FakeServer.transform.parent = this.transform;
						((ATMobileMethods)Methods).FakeServer.MyAchieveThat = this;
					}
					Methods.Ini();
					if (((ATMobileMethods)Methods).FakeServer) {
						((ATMobileMethods)Methods).FakeServer.Ini();
					}
					break;
				// Unlisted platforms get the base ATMethods with no fake server.
				default:
					DebugLog("Create Blank Methods.");
					Methods = gameObject.AddComponent<ATMethods>();
					Methods.MyAchieveThat = this;
					Methods.Ini();
					break;
			}	
		}
	}
	
	void LateUpdate () {
		if (!WasFirstLateUpdate) {
			WasFirstLateUpdate = true;
		}
	}
	
	/// <summary>
	/// Output goes to the warning log with an "AchieveThat: " prefix and is suppressed entirely
	/// when DebugMode is off.
	/// </summary>
	public void DebugLog(string logText) {
		if (!DebugMode)
			return;
		
		Debug.LogWarning("AchieveThat: " + logText);
	}
	
	public void DebugError(string logText) {
		if (!DebugMode)
			return;
		
		Debug.LogError("AchieveThat: " + logText);
	}
}
