/*
 * Keeps achievement state in a dictionary keyed by id and writes the whole dictionary to
 * achievements.json after each change. Ini must run after MyAchieveThat.Achievements.TotalSteps is
 * filled. It loads any saved states but keeps only ids found in that table, and takes each total
 * from the table. Increment and unlock both go through SetStepsAchievement, which raises steps,
 * caps them at the total and marks the achievement unlocked when the total is reached.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// A local stand-in for an achievement server: the backends keep the achievements' state here,
/// by bare id, in achievements.json under Application.persistentDataPath. Steps are never lowered;
/// at the total the achievement is unlocked.
/// </summary>
public class ATFakeSarver : MonoBehaviour
{
	public AchieveThat MyAchieveThat;

	Dictionary<string, ATAchievements.Achievement> Achievements = new Dictionary<string, ATAchievements.Achievement>();
	/// <summary>
	/// IncludeFields is needed because Achievement stores its state in public fields, which
	/// System.Text.Json skips by default.
	/// </summary>
	static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { IncludeFields = true };

	static string SavePath { get { return Path.Combine(Application.persistentDataPath, "achievements.json"); } }

	public void Ini()
	{
		// With no file every achievement starts fresh. Saved ids missing from the totals table are
		// dropped.
		Dictionary<string, ATAchievements.Achievement> saved = File.Exists(SavePath)
			? JsonSerializer.Deserialize<Dictionary<string, ATAchievements.Achievement>>(File.ReadAllText(SavePath), JsonOptions)
			: new Dictionary<string, ATAchievements.Achievement>();
		foreach (KeyValuePair<string, int> entry in MyAchieveThat.Achievements.TotalSteps)
		{
			ATAchievements.Achievement achievement;
			if (!saved.TryGetValue(entry.Key, out achievement))
				achievement = new ATAchievements.Achievement();
			// The total always comes from the table, so it replaces any saved total.
			achievement.TotalSteps = entry.Value;
			Achievements[entry.Key] = achievement;
		}
	}

	public List<ATAchievements.Achievement> GetAllAchievements()
	{
		// The list is a new copy, but the Achievement objects in it are the live ones.
		return new List<ATAchievements.Achievement>(Achievements.Values);
	}

	/// <summary>Null for an id that is not one of the game's achievements.</summary>
	public ATAchievements.Achievement GetAchievement(string id)
	{
		ATAchievements.Achievement achievement;
		Achievements.TryGetValue(id, out achievement);
		return achievement;
	}

	public void IncrementAchievement(string id, int numSteps)
	{
		ATAchievements.Achievement achievement = GetAchievement(id);
		// For an unknown id the steps are passed on as given, and SetStepsAchievement then logs
		// the error.
		SetStepsAchievement(id, achievement == null ? numSteps : achievement.CurrentSteps + numSteps);
	}

	public void RevealAchievement(string id)
	{
		ATAchievements.Achievement achievement = GetAchievement(id);
		// Only a hidden achievement becomes revealed; revealed or unlocked ones are left as they
		// are.
		if (achievement != null && achievement.State == ATAchievements.Achievement.STATE.HIDDEN)
		{
			achievement.State = ATAchievements.Achievement.STATE.REVEALED;
			Save();
		}
	}

	public void SetStepsAchievement(string id, int numSteps)
	{
		ATAchievements.Achievement achievement = GetAchievement(id);
		if (achievement == null)
		{
			MyAchieveThat.DebugError("No achievement " + id);
			return;
		}
		// Equal or lower counts change nothing and save nothing: with 3 current steps, a call with
		// 2 or 3 returns here.
		if (numSteps <= achievement.CurrentSteps)
			return;
		// Example: with a total of 5 and 3 current steps, a call with 7 stores 5 and unlocks the
		// achievement.
		achievement.CurrentSteps = Mathf.Min(numSteps, achievement.TotalSteps);
		if (achievement.CurrentSteps == achievement.TotalSteps)
			achievement.State = ATAchievements.Achievement.STATE.UNLOCKED;
		Save();
	}

	public void UnlockAchievement(string id)
	{
		// int.MaxValue is above any current count, so the step is capped at the total and the
		// achievement unlocks.
		SetStepsAchievement(id, int.MaxValue);
	}

	void Save()
	{
		File.WriteAllText(SavePath, JsonSerializer.Serialize(Achievements, JsonOptions));
	}
}
