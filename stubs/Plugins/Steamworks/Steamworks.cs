// Stand-in for Steamworks.NET (the Steam client): whether Steam runs and the user is logged on comes
// from GAME_STEAM_RUNNING=1 and GAME_STEAM_LOGGED_ON=1 (default: not running); the overlay records
// the page it was asked to open; the user's stats and achievements record what StoreStats sent, for the run.
using System;
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamAPI
	{
		internal static bool initialized;
		static SteamAPI() { UnityEngine.Engine.ResetHooks += () => { initialized = false; SteamFriends.LastOverlayWebPage = null; SteamUserStats.Reset(); }; }

		static bool Env(string name) { return Environment.GetEnvironmentVariable(name) == "1"; }
		internal static bool LoggedOn { get { return initialized && Env("GAME_STEAM_LOGGED_ON"); } }

		public static bool IsSteamRunning() { return Env("GAME_STEAM_RUNNING"); }
		public static bool Init() { return initialized = IsSteamRunning(); }
		public static void Shutdown() { initialized = false; }
		public static void RunCallbacks() { }
	}

	public static class SteamUser
	{
		public static bool BLoggedOn() { return SteamAPI.LoggedOn; }
	}

	public static class SteamFriends
	{
		/// <summary>The last page the overlay was asked to open (null when none).</summary>
		public static string LastOverlayWebPage { get; internal set; }

		public static void ActivateGameOverlayToWebPage(string pchURL) { if (SteamAPI.initialized) LastOverlayWebPage = pchURL; }
	}

	public static class SteamUserStats
	{
		/// <summary>What StoreStats sent: stat values and unlocked achievements; and the progress last shown for each achievement.</summary>
		public static readonly Dictionary<string, int> Stats = new Dictionary<string, int>(), Progress = new Dictionary<string, int>();
		public static readonly HashSet<string> Achieved = new HashSet<string>();
		static readonly List<Action> pending = new List<Action>();

		static bool Set(Action set) { if (SteamAPI.initialized) pending.Add(set); return SteamAPI.initialized; }
		public static bool SetStat(string pchName, int nData) { return Set(() => Stats[pchName] = nData); }
		public static bool SetAchievement(string pchName) { return Set(() => Achieved.Add(pchName)); }
		public static bool IndicateAchievementProgress(string pchName, uint nCurProgress, uint nMaxProgress) { if (SteamAPI.initialized) Progress[pchName] = (int)nCurProgress; return SteamAPI.initialized; }
		public static bool StoreStats() { if (SteamAPI.initialized) pending.ForEach(set => set()); pending.Clear(); return SteamAPI.initialized; }
		internal static void Reset() { Stats.Clear(); Progress.Clear(); Achieved.Clear(); pending.Clear(); }
	}

	public static class SteamUtils
	{
		public static bool IsOverlayEnabled() { return SteamAPI.initialized; }
	}

	public struct AppId_t
	{
		public static readonly AppId_t Invalid = new AppId_t(0);
		public uint m_AppId;
		public AppId_t(uint value) { m_AppId = value; }
	}

	public enum EItemUpdateStatus
	{
		k_EItemUpdateStatusInvalid,
		k_EItemUpdateStatusPreparingConfig,
		k_EItemUpdateStatusPreparingContent,
		k_EItemUpdateStatusUploadingContent,
		k_EItemUpdateStatusUploadingPreviewFile,
		k_EItemUpdateStatusCommittingChanges
	}

	public enum EResult
	{
		k_EResultOK = 1,
		k_EResultLimitExceeded = 25
	}
}
