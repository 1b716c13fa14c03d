// Stand-in for the Unity engine: Time, Input, Application, Screen, Debug and the attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }
		internal static void Advance(float step)
		{
			frameCount++;
			unscaledDeltaTime = step;
			unscaledTime += step;
			deltaTime = step * timeScale;
			time += deltaTime;
		}
		internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = 0; timeScale = 1; frameCount = 0; }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		public static bool simulateMouseWithTouches { get; set; }
		public static bool multiTouchEnabled { get; set; }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		/// <summary>The host presses a key: GetKeyDown is true for the next frame.</summary>
		public static void PressKey(KeyCode key) { down.Add(key); }
		internal static void EndFrame() { down.Clear(); }
		internal static void Reset() { down.Clear(); }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

	public static class Application
	{
		/// <summary>The save folder: GAME_DATA_DIR, or ~/.local/share/InsultDuel by default.</summary>
		public static string persistentDataPath
		{
			get
			{
				var dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir))
					dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "InsultDuel");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}
		/// <summary>The platform the player runs on: GAME_PLATFORM (a RuntimePlatform name), LinuxPlayer by default.</summary>
		public static RuntimePlatform platform { get { return Enum.TryParse(Environment.GetEnvironmentVariable("GAME_PLATFORM"), out RuntimePlatform p) ? p : RuntimePlatform.LinuxPlayer; } }
		public static bool isMobilePlatform { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isLoadingLevel { get { return false; } }
		/// <summary>Every address the game asked to open, in order.</summary>
		public static readonly List<string> OpenedURLs = new List<string>();
		public static void OpenURL(string url) { OpenedURLs.Add(url); }
		public static void Quit() { Engine.Quit(); }
	}

	[Serializable]
	public struct Resolution
	{
		public int width, height, refreshRate;
		public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
	}

	public static class Screen
	{
		// The stand-in display: its modes, smallest first as Unity lists them, and a window that starts in the middle one.
		static readonly Resolution[] modes = new[] { (1024, 768), (1280, 720), (1366, 768), (1600, 900), (1920, 1080) }
			.Select(m => new Resolution { width = m.Item1, height = m.Item2, refreshRate = 60 }).ToArray();
		public static int width { get; private set; } = 1366;
		public static int height { get; private set; } = 768;
		public static bool fullScreen { get; set; }
		public static Resolution[] resolutions { get { return (Resolution[])modes.Clone(); } }
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
		internal static void Reset() { SetResolution(1366, 768, false); }
	}

	public static class Debug
	{
		/// <summary>Set false to silence the console (tests).</summary>
		public static bool Enabled = true;
		/// <summary>A development build when GAME_DEBUG_BUILD is 1.</summary>
		public static bool isDebugBuild { get { return Environment.GetEnvironmentVariable("GAME_DEBUG_BUILD") == "1"; } }
		public static void Log(object message) { if (Enabled) Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { Log("Warning: " + message); }
		public static void LogError(object message) { Log("Error: " + message); }
		public static void LogException(Exception e) { Log("Exception: " + e); }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
}
