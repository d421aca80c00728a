using UnityEngine;
using GooglePlayGames;

/// <summary>
/// Posts the best score and unlocks achievements through the Play Games client that
/// PlayGamesClientFactory picks for the platform.
/// </summary>
public class GameManager
{
    // Placeholders: put the game's leaderboard and achievement ids from the Play Console here.
    const string LEADERBOARD_ID = "LEADERBOARD_ID";
    const string ACHIEVEMENT_ID_25 = "ACHIEVEMENT_ID_25";
    const string ACHIEVEMENT_ID_100 = "ACHIEVEMENT_ID_100";
    const string ACHIEVEMENT_ID_BOSS = "ACHIEVEMENT_ID_BOSS";

    public static readonly GameManager Instance = new GameManager();

    public void PostToLeaderboard()
    {
        PlayGamesClientFactory.GetPlatformPlayGamesClient().SubmitScore(LEADERBOARD_ID, PlayerPrefs.GetInt("maxScore", 0), success => { });
    }

    /// <summary>
    /// Unlocks each achievement whose PlayerPrefs flag is 1.
    /// </summary>
    public void UnlockAllAchievement()
    {
        UnlockAchievement("ACHIEVEMENT_ID_25", ACHIEVEMENT_ID_25);
        UnlockAchievement("ACHIEVEMENT_ID_100", ACHIEVEMENT_ID_100);
        UnlockAchievement("ACHIEVEMENT_ID_BOSS", ACHIEVEMENT_ID_BOSS);
    }

    void UnlockAchievement(string flag, string achievementId)
    {
        if (PlayerPrefs.GetInt(flag, 0) == 1)
        {
            PlayGamesClientFactory.GetPlatformPlayGamesClient().UnlockAchievement(achievementId, success => { });
        }
    }
}
