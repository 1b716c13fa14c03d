// Stand-in for Steamworks.NET (the Steam client): whether Steam runs and the user is logged on comes
// from GAME_STEAM_RUNNING=1 and GAME_STEAM_LOGGED_ON=1 (default: not running); the overlay records
// and prints the page it was asked to open (the overlay reports itself through GameOverlayActivated_t); StoreStats
// sends the user's stats and achievements, each told by a line on standard error, the unlocked recorded for the run.
// A leaderboard is the file "leaderboard NAME.json" in the Workshop's folder (SteamUGC.Folder): each user's score by
// name; the user is GAME_STEAM_USER (default: the system's user name). Call results and callbacks are delivered by
// RunCallbacks, a frame later; a call made while Steam has stopped running fails (IO failure).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace Steamworks
{
	public static class SteamAPI
	{
		internal static bool initialized;
		static readonly List<Func<bool>> work = new List<Func<bool>>();
		static readonly Dictionary<ulong, Action<object, bool>> bound = new Dictionary<ulong, Action<object, bool>>();
		static ulong lastCall;
		static SteamAPI() { UnityEngine.Engine.ResetHooks += () => { initialized = false; SteamFriends.LastOverlayWebPage = null; SteamUserStats.Reset(); work.Clear(); bound.Clear(); }; }

		static bool Env(string name) { return Environment.GetEnvironmentVariable(name) == "1"; }
		internal static bool LoggedOn { get { return initialized && Env("GAME_STEAM_LOGGED_ON"); } }

		public static bool IsSteamRunning() { return Env("GAME_STEAM_RUNNING"); }
		public static bool Init() { return initialized = IsSteamRunning(); }
		public static void Shutdown() { initialized = false; }
		/// <summary>Each frame every pending job takes a step; a job is done when its step answers true.</summary>
		public static void RunCallbacks() { foreach (var job in work.ToArray()) if (job()) work.Remove(job); }

		internal static void Post(Func<bool> job) { work.Add(job); }
		internal static void Bind(SteamAPICall_t call, Action<object, bool> handler) { bound[call.m_SteamAPICall] = handler; }

		/// <summary>A call whose step answers its result when done (null: not yet).</summary>
		internal static SteamAPICall_t Call(Func<object> step)
		{
			var call = new SteamAPICall_t { m_SteamAPICall = ++lastCall };
			Post(() =>
			{
				bool failed = !IsSteamRunning();
				object result = failed ? null : step();
				if (!failed && result == null) return false;
				if (bound.TryGetValue(call.m_SteamAPICall, out var handler)) handler(result, failed);
				return true;
			});
			return call;
		}
	}

	public static class SteamUser
	{
		public static bool BLoggedOn() { return SteamAPI.LoggedOn; }
		internal static string Name { get { return Environment.GetEnvironmentVariable("GAME_STEAM_USER") ?? Environment.UserName; } }
	}

	public static class SteamFriends
	{
		/// <summary>The last page the overlay was asked to open (null when none).</summary>
		public static string LastOverlayWebPage { get; internal set; }

		/// <summary>The overlay opens the page: a line on standard error names it.</summary>
		public static void ActivateGameOverlayToWebPage(string pchURL)
		{
			if (!SteamAPI.initialized) return;
			LastOverlayWebPage = pchURL;
			Console.Error.WriteLine("Steam: overlay opens " + pchURL);
			SteamAPI.Post(() => { Callback<GameOverlayActivated_t>.Dispatch(new GameOverlayActivated_t { m_bActive = 1 }); return true; });
		}
	}

	public static class SteamUserStats
	{
		/// <summary>The achievements StoreStats sent as unlocked; and the progress last shown for each achievement.</summary>
		public static readonly Dictionary<string, int> Progress = new Dictionary<string, int>();
		public static readonly HashSet<string> Achieved = new HashSet<string>();
		static readonly List<(string line, Action set)> pending = new List<(string, Action)>();

		static bool Set(string line, Action set) { if (SteamAPI.initialized) pending.Add((line, set)); return SteamAPI.initialized; }
		public static bool SetStat(string pchName, int nData) { return Set("stat " + pchName + " = " + nData, () => { }); }
		public static bool SetAchievement(string pchName) { return Set("achievement " + pchName + " unlocked", () => Achieved.Add(pchName)); }
		public static bool IndicateAchievementProgress(string pchName, uint nCurProgress, uint nMaxProgress) { if (SteamAPI.initialized) Progress[pchName] = (int)nCurProgress; return SteamAPI.initialized; }
		/// <summary>Sends what was set; a line on standard error tells of each.</summary>
		public static bool StoreStats()
		{
			if (SteamAPI.initialized) foreach (var p in pending) { p.set(); Console.Error.WriteLine("Steam: " + p.line); }
			pending.Clear();
			return SteamAPI.initialized;
		}
		internal static void Reset() { Progress.Clear(); Achieved.Clear(); pending.Clear(); }

		/// <summary>The boards found in this run; a handle is the index here plus one.</summary>
		static readonly List<string> boards = new List<string>();

		static string BoardFile(SteamLeaderboard_t board) { return Path.Combine(SteamUGC.Folder, "leaderboard " + boards[(int)board.m_SteamLeaderboard - 1] + ".json"); }

		/// <summary>The board of that name (a new empty one when there is none); every board here sorts the highest score first.</summary>
		public static SteamAPICall_t FindOrCreateLeaderboard(string pchLeaderboardName, ELeaderboardSortMethod eLeaderboardSortMethod, ELeaderboardDisplayType eLeaderboardDisplayType)
		{
			return SteamAPI.Call(() =>
			{
				if (!boards.Contains(pchLeaderboardName)) boards.Add(pchLeaderboardName);
				var board = new SteamLeaderboard_t { m_SteamLeaderboard = (ulong)boards.IndexOf(pchLeaderboardName) + 1 };
				if (!File.Exists(BoardFile(board))) File.WriteAllText(BoardFile(board), "{}");
				return new LeaderboardFindResult_t { m_hSteamLeaderboard = board, m_bLeaderboardFound = 1 };
			});
		}

		/// <summary>The score replaces the user's own; his global rank is one more than the number of higher scores.</summary>
		public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
		{
			return SteamAPI.Call(() =>
			{
				var scores = JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(BoardFile(hSteamLeaderboard)));
				scores[SteamUser.Name] = nScore;
				File.WriteAllText(BoardFile(hSteamLeaderboard), JsonSerializer.Serialize(scores));
				return new LeaderboardScoreUploaded_t { m_bSuccess = 1, m_nGlobalRankNew = 1 + scores.Values.Count(score => score > nScore) };
			});
		}
	}

	public static class SteamUtils
	{
		public static bool IsOverlayEnabled() { return SteamAPI.initialized; }
		/// <summary>Valve's example app id, as a development steam_appid.txt gives it.</summary>
		public static AppId_t GetAppID() { return new AppId_t(480); }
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
		k_EResultFail = 2,
		k_EResultFileNotFound = 9,
		k_EResultLimitExceeded = 25
	}

	public struct SteamAPICall_t { public ulong m_SteamAPICall; }

	public struct GameOverlayActivated_t { public byte m_bActive; }

	public struct SteamLeaderboard_t { public ulong m_SteamLeaderboard; }

	public enum ELeaderboardSortMethod { k_ELeaderboardSortMethodDescending = 2 }

	public enum ELeaderboardDisplayType { k_ELeaderboardDisplayTypeNumeric = 1 }

	public enum ELeaderboardUploadScoreMethod { k_ELeaderboardUploadScoreMethodForceUpdate = 2 }

	public struct LeaderboardFindResult_t
	{
		public SteamLeaderboard_t m_hSteamLeaderboard;
		public byte m_bLeaderboardFound;
	}

	public struct LeaderboardScoreUploaded_t
	{
		public byte m_bSuccess;
		public int m_nGlobalRankNew;
	}

	/// <summary>The result of one call, handed to its handler by RunCallbacks.</summary>
	public sealed class CallResult<T>
	{
		public delegate void APIDispatchDelegate(T param, bool bIOFailure);
		APIDispatchDelegate func;
		public static CallResult<T> Create(APIDispatchDelegate func = null) { return new CallResult<T> { func = func }; }
		public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
		{
			if (func != null) this.func = func;
			SteamAPI.Bind(hAPICall, (result, failed) => this.func(result == null ? default(T) : (T)result, failed));
		}
	}

	/// <summary>A callback that Steam sends on its own, to every handler created for it.</summary>
	public sealed class Callback<T>
	{
		public delegate void DispatchDelegate(T param);
		static readonly List<DispatchDelegate> handlers = new List<DispatchDelegate>();
		public static Callback<T> Create(DispatchDelegate func) { handlers.Add(func); return new Callback<T>(); }
		internal static void Dispatch(T param) { handlers.ForEach(h => h(param)); }
	}
}
