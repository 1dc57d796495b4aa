/*
 * Reports achievement progress through Unity's Social API, and does nothing while the user is not
 * authenticated.
 */
using UnityEngine;

public class GooglePlayAchievements : MonoBehaviour {

    public const string CollectorCode = "ACHIEVEMENT_ID_COLLECTOR";
    public const string ChampionCode = "ACHIEVEMENT_ID_CHAMPION";
    public const string BigBankCode = "ACHIEVEMENT_ID_BIGBANK";
    public const string TrainingCode = "ACHIEVEMENT_ID_TRAINING";
    public const string CreativeCode = "ACHIEVEMENT_ID_CREATIVE";

    public static void RevealAchievements()
    {
        if (!UserInfo.IsAutenticated)
            return;

        // Reports 0 progress for each of the five codes and ignores the result.
        string[] codes = new string[] { CollectorCode, ChampionCode, BigBankCode, TrainingCode, CreativeCode };

        foreach (var code in codes)
        {
            Social.ReportProgress(code, 0, (bool good) =>{});
        }
    }

    public static void ReportAchievement(string code, float percent)
    {
        if (!UserInfo.IsAutenticated)
            return;
        // percent is passed unchanged to Social.ReportProgress, and the callback only logs whether
        // the report succeeded.
        Social.ReportProgress(code, percent, (bool success) => 
        {
            if (success)
                Debug.Log("Achievement " + code + " unlocked");
            else
                Debug.Log("Achievement percent:"+percent);
        });
    }
}
