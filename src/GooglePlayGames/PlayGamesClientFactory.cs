/*
 * Picks the Play Games client for the platform: a DummyClient inside the Unity editor, otherwise
 * an AndroidClient, returned as IPlayGamesClient.
 */
using UnityEngine;
using GooglePlayGames.BasicApi;
using GooglePlayGames.Android;

namespace GooglePlayGames
{
    internal class PlayGamesClientFactory
    {
        internal static IPlayGamesClient GetPlatformPlayGamesClient()
        {
            if (Application.isEditor)
            {
                return new GooglePlayGames.BasicApi.DummyClient();
            }
            else
            {
                return new AndroidClient();
            }
        }
    }
}
