/// <summary>Achievements kept by the local fake server only (FakeMode, the Windows editor).</summary>
public class ATFakeMethods : ATMethods
{
	public ATFakeSarver FakeServer;

	public override ATAchievements.Achievement GetAchievement(string id)
	{
		return FakeServer.GetAchievement(id);
	}

	public override void SetStepsAchievement(string id, int numSteps)
	{
		FakeServer.SetStepsAchievement(id, numSteps);
	}

	public override void UnlockAchievement(string id)
	{
		FakeServer.UnlockAchievement(id);
	}
}
