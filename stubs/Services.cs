// Stand-ins for Google Play Games (GooglePlayGames, a sign-in service that is not rebuilt: each call
// logs and answers false) and for the analytics services GameAnalytics (GameAnalyticsSDK) and Fabric
// Answers (Fabric.Answers): each call logs its event and values.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static bool DebugLogEnabled;
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public static void Activate()
        {
            Debug.Log("PlayGamesPlatform.Activate");
        }

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            Debug.Log("PlayGamesPlatform.IncrementAchievement: " + achievementID + " " + steps);
            callback(false);
        }
    }
}

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Complete }

    public static class GameAnalytics
    {
        public static void NewDesignEvent(string eventName)
        {
            Debug.Log("GameAnalytics.NewDesignEvent: " + eventName);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, int score)
        {
            Debug.Log("GameAnalytics.NewProgressionEvent: " + progressionStatus + " " + progression01 + " " + score);
        }
    }
}

namespace Fabric.Answers
{
    public static class Answers
    {
        public static void LogCustom(string eventName, Dictionary<string, object> customAttributes)
        {
            Debug.Log("Answers.LogCustom: " + eventName + " " + string.Join(", ", customAttributes.Select(a => a.Key + "=" + a.Value)));
        }
    }
}
