/*
 * Routes achievement calls through an ATFakeSarver that holds each achievement's step counts, and
 * mirrors the progress to Unity's Social API as a percentage under a prefixed id. Each changing
 * method runs the base implementation first, then updates FakeServer, then reports to Social.
 * Lookups read only from FakeServer.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class ATMacAppStoreMethods : ATMethods {

    public ATFakeSarver FakeServer;

    /// <summary>
    /// Added only to ids sent to Social. FakeServer keeps the bare id.
    /// </summary>
    private string Prefix = "grp.";

    public override void Ini()
    {
        base.Ini();        
    }

    public override List<ATAchievements.Achievement> GetAllAchievements()
    {
        // Returns null when no FakeServer is assigned.
        if (FakeServer) return FakeServer.GetAllAchievements();
        return null;
    }

    public override ATAchievements.Achievement GetAchievement(string id)
    {
        if (FakeServer) return FakeServer.GetAchievement(id);
        return null;
    }

    public override void IncrementAchievement(string id, int numSteps)
    {
        base.IncrementAchievement(id, numSteps);

        // Unlike the getters, there is no check here, so FakeServer must be assigned before any
        // progress call.
        FakeServer.IncrementAchievement(id, numSteps);
        ATAchievements.Achievement achievement = FakeServer.GetAchievement(id);
        if (achievement != null)
        {
            // Sends a percentage: 3 of 10 steps gives 30.0. The double cast keeps integer division
            // from turning this into 0.
            Social.ReportProgress(Prefix + id, achievement.CurrentSteps / (double)achievement.TotalSteps * 100, result => {
                Debug.Log(result ? "Reported achievement" : "Failed to report achievement");
            });
        }
    }

    public override void RevealAchievement(string id)
    {
        base.RevealAchievement(id);
        FakeServer.RevealAchievement(id);
    }

    public override void SetStepsAchievement(string id, int numSteps)
    {
        base.SetStepsAchievement(id, numSteps);

        FakeServer.SetStepsAchievement(id, numSteps);
        ATAchievements.Achievement achievement = FakeServer.GetAchievement(id);
        if (achievement != null)
        {
            Social.ReportProgress(Prefix + id, achievement.CurrentSteps / (double)achievement.TotalSteps * 100, result => {
                Debug.Log(result ? "Reported achievement" : "Failed to report achievement");
            });
        }
    }


    public override void UnlockAchievement(string id)
    {
        base.UnlockAchievement(id);

        FakeServer.UnlockAchievement(id);
        // Reports a full 100 whatever steps FakeServer has stored.
        Social.ReportProgress(Prefix + id, 100, result => {
            Debug.Log(result ? "Reported achievement" : "Failed to report achievement");
        });
    }

    public override void DisplayAchievements()
    {
        base.DisplayAchievements();
        Social.ShowAchievementsUI();
    }
}
