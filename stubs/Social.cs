// Stand-in for the Unity engine (UnityEngine): Social is Google Play Games' sign-in, scores and
// achievements, a sign-in service that is not rebuilt: no account here, so sign-in answers false, and
// reports and screens log what they were given and answer false.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        public static LocalUser localUser = new LocalUser();

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log("Social.ReportProgress: " + achievementID + " " + progress);
            callback(false);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log("Social.ReportScore: " + score + " on " + board);
            callback(false);
        }

        public static void ShowLeaderboardUI()
        {
            Debug.Log("Social.ShowLeaderboardUI");
        }

        public static void ShowAchievementsUI()
        {
            Debug.Log("Social.ShowAchievementsUI");
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public class LocalUser
    {
        public void Authenticate(Action<bool> callback)
        {
            Debug.Log("Social.localUser.Authenticate: no account here");
            callback(false);
        }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    // Tutorial imports this namespace and uses nothing from it.
    class GameCenterPlatform
    {
    }
}

namespace UnityEngine.Networking
{
    // Player imports this namespace and uses nothing from it.
    class UnityWebRequest
    {
    }
}
