using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GameCenterScript : MonoBehaviour
{

    string leadBrd;
    IAchievement[] allAchievements;
    bool userLoggedIn;
    bool reportAfterwards;
    float toReport;
    AchievmentClass[] achievementsToReach;

    static bool gameCenterScriptActive = false;
    // the script whose callbacks the achievements report to
    static GameCenterScript instance;

    /// <summary>
    /// Added to a run's distance before it is kept as a score.
    /// </summary>
    public const float DIFFERENCE_CONSTANT = 0f;

    void Awake()
    {
        instance = this;
        leadBrd = "levelsReached";

        // Each level's script signs in; a user already signed in is answered at once.
        gameCenterScriptActive = true;
        StartGameCenter();
    }

    public void StartGameCenter()
    {
        Social.localUser.Authenticate(CheckAuth);
    }

    void CheckAuth(bool success)
    {
        userLoggedIn = success;
        Debug.Log("GameCenter: authenticated " + success);

        if (success)
        {
            Social.LoadAchievements(LoadedAchievements);

            // A score that came while signed out is reported now.
            if (reportAfterwards)
            {
                reportAfterwards = false;
                ReportScore(toReport);
            }
        }
    }

    public void LoadedAchievements(IAchievement[] achievements)
    {
        allAchievements = achievements;
        UpdateAchievementData();
    }

    public void ShowGameCenter()
    {
        if (userLoggedIn)
        {
            Social.ShowLeaderboardUI();
        }
        else
        {
            StartGameCenter();
        }
    }

    public void ReportScore(float timeValue)
    {
        toReport = timeValue;
        if (!userLoggedIn)
        {
            reportAfterwards = true;
            return;
        }
        Social.ReportScore((long)timeValue, leadBrd, ReportScoreCB);
    }

    public void ReportScoreCB(bool success)
    {
        Debug.Log("GameCenter: score reported " + success);
        // A failed score is tried again after the next sign-in.
        reportAfterwards = !success;
    }

    public void ReportAchievementCB(bool success)
    {
        Debug.Log("GameCenter: achievement reported " + success);
    }

    /// <summary>
    /// The level number reached is the score; the mission udid is only logged.
    /// </summary>
    public void SubmitScore(string udid, int levelNr)
    {
        Debug.Log("GameCenter: level " + levelNr + " done (" + udid + ")");
        ReportScore(levelNr);
    }

    /// <summary>
    /// The achievement of the mission at index x is completed.
    /// </summary>
    public void SubmitNewProgress(int x)
    {
        UpdateAchievementData();
        achievementsToReach[x].SetProgressPercentage(100);
    }

    /// <summary>
    /// The achievement of the mission at index x gains collectedNr.
    /// </summary>
    public void SubmitNewProgress(int x, int collectedNr)
    {
        UpdateAchievementData();
        achievementsToReach[x].SetProgress(collectedNr);
    }

    /// <summary>
    /// One achievement for each mission udid of the system (its id), to be reached at 100; the
    /// progress that Game Center gave back is taken over.
    /// </summary>
    void UpdateAchievementData()
    {
        SystemInit system = mainCameraUse.System;
        // Until the system holds its udids the loaded progress waits here.
        if (system == null || system.achievementUdids == null) return;
        string[] udids = system.achievementUdids;
        if (achievementsToReach == null || achievementsToReach.Length != udids.Length)
        {
            achievementsToReach = new AchievmentClass[udids.Length];
            for (int x = 0; x < udids.Length; x++)
            {
                achievementsToReach[x] = new AchievmentClass(udids[x], 100);
            }
        }

        if (allAchievements == null) return;
        foreach (IAchievement achievement in allAchievements)
        {
            for (int x = 0; x < udids.Length; x++)
            {
                if (udids[x] == achievement.id)
                {
                    achievementsToReach[x].SetProgressPercentage((float)achievement.percentCompleted);
                }
            }
        }
        allAchievements = null;
    }

    public class AchievmentClass
    {
        string id;
        float currentProgress;
        float progressToReach;

        public AchievmentClass(string _id, float _progressToReach)
        {
            id = _id;
            progressToReach = _progressToReach;
        }

        public void SetProgress(float valToIncrease)
        {
            currentProgress = Mathf.Min(currentProgress + valToIncrease, progressToReach);
            Social.ReportProgress(id, currentProgress / progressToReach * 100.0, instance.ReportAchievementCB);
        }

        public void SetProgressPercentage(float val)
        {
            currentProgress = progressToReach * val / 100f;
            Social.ReportProgress(id, val, instance.ReportAchievementCB);
        }
    }

    /// <summary>
    /// Numeric values are explicit; notAvailable is 10, outside the 0 to 2 progress range.
    /// </summary>
    public enum AchievementStatus
    {
        locked = 0,
        unlocked = 1,
        completed = 2,
        notAvailable = 10
    }
}
