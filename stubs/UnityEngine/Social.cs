// Stand-in for the Unity engine: Social (the platform's achievement service, which can't be had):
// a report succeeds and its value is recorded; showing the achievements UI is recorded as asked.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Social
	{
		/// <summary>The last progress reported for each achievement id.</summary>
		public static readonly Dictionary<string, double> ReportedProgress = new Dictionary<string, double>();
		public static int AchievementsUIShown { get; private set; }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			ReportedProgress[achievementID] = progress;
			callback?.Invoke(true);
		}
		public static void ShowAchievementsUI() { AchievementsUIShown++; }
		internal static void Reset() { ReportedProgress.Clear(); AchievementsUIShown = 0; }
	}
}

namespace UnityEngine.SocialPlatforms { }
