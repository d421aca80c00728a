// A plain stand-in for the Google Play Games plugin's clients, whose service can't be reached
// here: only the calls that GameManager makes. Each call is written through Debug.Log and answered
// with false.
using System;
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
    public interface IPlayGamesClient
    {
        void SubmitScore(string leaderboardId, long score, Action<bool> callback);
        void UnlockAchievement(string achievementId, Action<bool> callback);
    }

    /// <summary>The editor's client: no Play Games service is reachable.</summary>
    public class DummyClient : IPlayGamesClient
    {
        protected virtual string Note => "no Play Games service";

        public void SubmitScore(string leaderboardId, long score, Action<bool> callback)
        {
            Debug.Log(GetType().Name + ".SubmitScore(" + leaderboardId + ", " + score + "): " + Note);
            callback(false);
        }

        public void UnlockAchievement(string achievementId, Action<bool> callback)
        {
            Debug.Log(GetType().Name + ".UnlockAchievement(" + achievementId + "): " + Note);
            callback(false);
        }
    }
}

namespace GooglePlayGames.Android
{
    /// <summary>The device's client: no device is present.</summary>
    public class AndroidClient : GooglePlayGames.BasicApi.DummyClient
    {
        protected override string Note => "no device is present";
    }
}
