using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's achievements (Resources/Achievements: an id and its total steps a line); the game sets
/// them here and the backend keeps their state.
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
	public Dictionary<string, int> TotalSteps = new Dictionary<string, int>();

	public void Ini(AchieveThat achieveThat)
	{
		MyAchieveThat = achieveThat;
		foreach (string line in ((TextAsset)Resources.Load("Achievements")).text.Split('\n'))
		{
			string[] cells = line.Split('\t');
			if (cells.Length == 2)
				TotalSteps[cells[0]] = int.Parse(cells[1]);
		}
	}

	/// <summary>Null when the backend keeps no state.</summary>
	public Achievement GetAchievementSavedState(string id)
	{
		return MyAchieveThat.Methods.GetAchievement(id);
	}

	public void SetSteps(string id, int steps)
	{
		MyAchieveThat.Methods.SetStepsAchievement(id, steps);
	}

	public void Unlock(string id)
	{
		MyAchieveThat.Methods.UnlockAchievement(id);
	}
}
