using System.Collections.Generic;

/// <summary>
/// The saved state of each achievement, kept by AchieveThat beside the platform backend.
/// </summary>
public class ATAchievements
{
	public class Achievement
	{
		public enum STATE
		{
			HIDDEN,
			REVEALED,
			UNLOCKED
		}

		public STATE State;
		public int CurrentSteps;
		public int TotalSteps;
	}

	public AchieveThat MyAchieveThat;

	Dictionary<string, Achievement> SavedStates = new Dictionary<string, Achievement>();

	public void Ini(AchieveThat achieveThat)
	{
		MyAchieveThat = achieveThat;
	}

	/// <summary>Null while nothing was recorded for that id.</summary>
	public Achievement GetAchievementSavedState(string id)
	{
		Achievement achievement;
		SavedStates.TryGetValue(id, out achievement);
		return achievement;
	}

	public void SetSteps(string id, int steps)
	{
		GetOrAddSavedState(id).CurrentSteps = steps;
	}

	public void Unlock(string id)
	{
		GetOrAddSavedState(id).State = Achievement.STATE.UNLOCKED;
	}

	Achievement GetOrAddSavedState(string id)
	{
		Achievement achievement = GetAchievementSavedState(id);
		if (achievement == null)
		{
			SavedStates[id] = achievement = new Achievement();
		}
		return achievement;
	}
}
