using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's web-side player data (kitties, A/B group, events) and its analytics and rewarded-ad
/// calls.
/// </summary>
public static class FTAnalytics
{
    /// <summary>
    /// Event end times are seconds since the Unix epoch (UTC), like PlayerData.lastLifeReplenished;
    /// 0 means no event.
    /// </summary>
    [Serializable]
    public class PlayerDataWeb
    {
        public string currentKitty = "default";
        public List<string> unlockedKitties = new List<string>();
        public List<string> pendingKitties = new List<string>();
        public string abGroup = "A";
        public bool hasDoneIAP;
        public double challengeEventEndTime;
        public double unlimitedLivesEventEndTime;
    }

    public static PlayerDataWeb playerDataWeb = new PlayerDataWeb();
    public static bool newChallengeEventKittyRewardHistoryFlag;

    public static string GetABGroup() { return playerDataWeb.abGroup; }

    public static bool IsUnlimitedLivesEventInUse()
    {
        return (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds < playerDataWeb.unlimitedLivesEventEndTime;
    }

    public static bool HasDoneIAP() { throw new NotImplementedException("issue 8"); }
    public static string GetCurrentKitty() { throw new NotImplementedException("issue 8"); }
    public static void SetCurrentKitty(string kitty) { throw new NotImplementedException("issue 8"); }
    public static string[] GetUnlockedKitties() { throw new NotImplementedException("issue 8"); }
    public static string[] GetPendingKitties() { throw new NotImplementedException("issue 8"); }
    public static void RedeemKitty(string kitty) { throw new NotImplementedException("issue 8"); }
    public static bool IsChallengeEventActive() { throw new NotImplementedException("issue 8"); }
    public static string GetChallengeRewardPrize() { throw new NotImplementedException("issue 8"); }
    public static string GetChallengeEventRemainingTime() { throw new NotImplementedException("issue 8"); }
    public static int GetHighestCompletedLevel() { throw new NotImplementedException("issue 8"); }
    public static void ResetEvent(string eventName) { throw new NotImplementedException("issue 8"); }
    public static void SetEventAttribute(string eventName, string attribute, string value) { throw new NotImplementedException("issue 8"); }
    public static void LogEvent(string eventName) { throw new NotImplementedException("issue 8"); }
    public static void Log(string message) { Debug.Log(message); }
    public static void Log2(string message) { Debug.Log(message); }
    public static void CreateRewardedAd() { throw new NotImplementedException("issue 8"); }
    public static bool RewardedAdsAvailable() { throw new NotImplementedException("issue 8"); }
    public static void ShowRewardedAd(Action<bool> callback, string placement, string eventName) { throw new NotImplementedException("issue 8"); }
}
