using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A local stand-in for an achievement server: the backends keep the achievements' state here,
/// by bare id.
/// </summary>
public class ATFakeSarver : MonoBehaviour
{
	public AchieveThat MyAchieveThat;

	public void Ini()
	{
		throw new NotImplementedException("Achievements");
	}

	public List<ATAchievements.Achievement> GetAllAchievements()
	{
		throw new NotImplementedException("Achievements");
	}

	public ATAchievements.Achievement GetAchievement(string id)
	{
		throw new NotImplementedException("Achievements");
	}

	public void IncrementAchievement(string id, int numSteps)
	{
		throw new NotImplementedException("Achievements");
	}

	public void RevealAchievement(string id)
	{
		throw new NotImplementedException("Achievements");
	}

	public void SetStepsAchievement(string id, int numSteps)
	{
		throw new NotImplementedException("Achievements");
	}

	public void UnlockAchievement(string id)
	{
		throw new NotImplementedException("Achievements");
	}
}
