using Steamworks;

/// <summary>Steam's achievements: kept in the local record and, while Steam runs, sent to the user's stats.</summary>
public class ATSteamMethods : ATFakeMethods
{
	public override void SetStepsAchievement(string id, int numSteps)
	{
		base.SetStepsAchievement(id, numSteps);
		StoreInSteam(id);
	}

	public override void UnlockAchievement(string id)
	{
		base.UnlockAchievement(id);
		StoreInSteam(id);
	}

	void StoreInSteam(string id)
	{
		ATAchievements.Achievement achievement = GetAchievement(id);
		if (achievement == null || !SteamManager.Initialized)
			return;
		if (achievement.State == ATAchievements.Achievement.STATE.UNLOCKED)
			SteamUserStats.SetAchievement(id);
		else
			SteamUserStats.IndicateAchievementProgress(id, (uint)achievement.CurrentSteps, (uint)achievement.TotalSteps);
		SteamUserStats.StoreStats();
	}
}
