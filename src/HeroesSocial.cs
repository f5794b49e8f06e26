/*
 * Thin static wrappers over Unity's Social API: they authenticate the local user, report progress
 * on a fixed test achievement, and open the platform's achievements screen.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class HeroesSocial
{
    public static void Authenticate(System.Action<bool> callback)
    {
        Social.localUser.Authenticate(callback);
    }

    public static void CreateTestAchievements()
    {
        IAchievement a2 = Social.CreateAchievement();
        a2.id = "TestAchievement01";
        a2.percentCompleted = 50.0;
        // The result is only logged. The caller learns nothing about whether the report succeeded.
        a2.ReportProgress(delegate(bool result) {
            if (result)
            {
                Debug.Log("Successfully reported progress");
            }
            else
            {
                Debug.Log("Failed to report progress");
            }
        });
    }

    public static void ShowAchievementsUI()
    {
        Social.ShowAchievementsUI();
    }
}
