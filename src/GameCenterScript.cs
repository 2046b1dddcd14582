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

    void Awake()
    {
    }

    public void StartGameCenter()
    {
    }

    void CheckAuth(bool success)
    {
    }

    public void LoadedAchievements(IAchievement[] achievements)
    {
    }

    public void ShowGameCenter()
    {
    }

    public void ReportScore(float timeValue)
    {
    }

    public void ReportScoreCB(bool success)
    {
    }

    public void ReportAchievementCB(bool success)
    {
    }

    void UpdateAchievementData()
    {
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
        }

        public void SetProgressPercentage(float val)
        {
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
