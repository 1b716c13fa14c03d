using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An achievement backend. This base is the blank one, for platforms without an achievement
/// service; the others override what their service does.
/// </summary>
public class ATMethods : MonoBehaviour
{
	public AchieveThat MyAchieveThat;

	public virtual void Ini()
	{
	}

	public virtual List<ATAchievements.Achievement> GetAllAchievements()
	{
		return null;
	}

	public virtual ATAchievements.Achievement GetAchievement(string id)
	{
		return null;
	}

	public virtual void IncrementAchievement(string id, int numSteps)
	{
	}

	public virtual void RevealAchievement(string id)
	{
	}

	public virtual void SetStepsAchievement(string id, int numSteps)
	{
	}

	public virtual void UnlockAchievement(string id)
	{
	}

	public virtual void DisplayAchievements()
	{
	}
}
