using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's web-side player data (kitties, A/B group, events) and its analytics and rewarded-ad
/// calls.
/// </summary>
public static class FTAnalytics
{
    [Serializable]
    public class PlayerDataWeb
    {
    }

    public static PlayerDataWeb playerDataWeb = new PlayerDataWeb();
    public static bool newChallengeEventKittyRewardHistoryFlag;

    public static string GetABGroup() { throw new NotImplementedException("issue 7"); }
    public static bool IsUnlimitedLivesEventInUse() { return false; }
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
