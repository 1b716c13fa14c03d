// Stand-in for the Unity engine: Social (the platform's achievement service, which can't be had):
// a report succeeds, its value is recorded and a line on standard error tells of it, as of the achievements UI shown.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Social
	{
		/// <summary>The last progress reported for each achievement id.</summary>
		public static readonly Dictionary<string, double> ReportedProgress = new Dictionary<string, double>();
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			ReportedProgress[achievementID] = progress;
			Console.Error.WriteLine("Social: progress of " + achievementID + " reported: " + progress);
			callback?.Invoke(true);
		}
		public static void ShowAchievementsUI() { Console.Error.WriteLine("Social: the achievements UI is shown"); }
		internal static void Reset() { ReportedProgress.Clear(); }
	}
}

namespace UnityEngine.SocialPlatforms { }
