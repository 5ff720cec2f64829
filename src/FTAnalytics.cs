/*
 * Holds the player's web-side data in one static PlayerDataWeb shared by all callers, with small
 * getters and setters over it. Event windows are active while Now(), in Unix seconds, is below
 * their stored end time. Analytics attributes build up per event name in a static dictionary, and
 * LogEvent writes them to the Unity log as one line. Rewarded ads go through one static
 * RewardedAd: CreateRewardedAd loads it, RewardedAdsAvailable reads its isReady flag, and
 * ShowRewardedAd shows it and relays the result.
 */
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
        /// <summary>
        /// A new player starts on the "default" kitty in group "A", with no unlocked or pending
        /// kitties.
        /// </summary>
        public string currentKitty = "default";
        public List<string> unlockedKitties = new List<string>();
        public List<string> pendingKitties = new List<string>();
        public string abGroup = "A";
        public bool hasDoneIAP;
        public double challengeEventEndTime;
        public string challengeRewardPrize = string.Empty;
        public double unlimitedLivesEventEndTime;
    }

    public static PlayerDataWeb playerDataWeb = new PlayerDataWeb();
    public static bool newChallengeEventKittyRewardHistoryFlag;

    public static string GetABGroup() { return playerDataWeb.abGroup; }

    /// <summary>
    /// Attributes for each event name, kept until ResetEvent replaces that name's dictionary.
    /// </summary>
    static readonly Dictionary<string, Dictionary<string, string>> s_eventAttributes = new Dictionary<string, Dictionary<string, string>>();
    static readonly Ads.RewardedAd s_rewardedAd = new Ads.RewardedAd();

    static double Now()
    {
        // Subtraction ignores DateTime.Kind, so the unspecified-kind epoch still gives UTC seconds
        // when taken from UtcNow.
        return (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
    }

    public static bool IsUnlimitedLivesEventInUse()
    {
        // The test is strict, so the event counts as over at the exact end second. Any current
        // time exceeds an end time of 0.
        return Now() < playerDataWeb.unlimitedLivesEventEndTime;
    }

    public static bool HasDoneIAP() { return playerDataWeb.hasDoneIAP; }
    public static string GetCurrentKitty() { return playerDataWeb.currentKitty; }
    public static void SetCurrentKitty(string kitty) { playerDataWeb.currentKitty = kitty; }
    /// <summary>
    /// ToArray returns new arrays, so changing the result does not change the stored lists.
    /// </summary>
    public static string[] GetUnlockedKitties() { return playerDataWeb.unlockedKitties.ToArray(); }
    public static string[] GetPendingKitties() { return playerDataWeb.pendingKitties.ToArray(); }

    /// <summary>
    /// A pending kitty (won while away) becomes an unlocked one.
    /// </summary>
    public static void RedeemKitty(string kitty)
    {
        // Remove has no effect if the kitty was not pending, and the kitty is still unlocked. The
        // Contains check keeps the unlocked list free of duplicates.
        playerDataWeb.pendingKitties.Remove(kitty);
        if (!playerDataWeb.unlockedKitties.Contains(kitty))
        {
            playerDataWeb.unlockedKitties.Add(kitty);
        }
    }

    public static bool IsChallengeEventActive() { return Now() < playerDataWeb.challengeEventEndTime; }
    public static string GetChallengeRewardPrize() { return playerDataWeb.challengeRewardPrize; }

    /// <summary>
    /// Hours, minutes and seconds left, e.g. "26:05:09"; "0:00:00" once the event has ended.
    /// </summary>
    public static string GetChallengeEventRemainingTime()
    {
        // A negative remaining time is clamped to zero. TotalHours is used instead of Hours so
        // days fold into hours: 93909 seconds gives 26.08 hours, which becomes 26, with minutes 5
        // and seconds 9, so the result is "26:05:09".
        TimeSpan left = TimeSpan.FromSeconds(Math.Max(0.0, playerDataWeb.challengeEventEndTime - Now()));
        return string.Format("{0}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds);
    }

    /// <summary>
    /// Reads straight from the static SaveService.activePlayerData.
    /// </summary>
    public static int GetHighestCompletedLevel() { return QuameVio.KittyPawp.SaveService.activePlayerData.highestLevelCompletedIndex; }

    public static void ResetEvent(string eventName)
    {
        // Replaces the dictionary rather than clearing it, so the event starts with no attributes.
        s_eventAttributes[eventName] = new Dictionary<string, string>();
    }

    public static void SetEventAttribute(string eventName, string attribute, string value)
    {
        // The first attribute for an unseen event creates that event's dictionary. Setting the
        // same attribute again overwrites its value.
        if (!s_eventAttributes.ContainsKey(eventName))
        {
            ResetEvent(eventName);
        }
        s_eventAttributes[eventName][attribute] = value;
    }

    /// <summary>
    /// Logs the event with the attributes set since its last reset.
    /// </summary>
    public static void LogEvent(string eventName)
    {
        // The line is the name followed by "; key: value" for each attribute, e.g. "Level; score:
        // 10". Logging does not reset the event, so its attributes carry over to the next log
        // until ResetEvent.
        string line = eventName;
        Dictionary<string, string> attributes;
        if (s_eventAttributes.TryGetValue(eventName, out attributes))
        {
            foreach (var attribute in attributes)
            {
                line += "; " + attribute.Key + ": " + attribute.Value;
            }
        }
        Debug.Log(line);
    }

    public static void Log(string message) { Debug.Log(message); }
    /// <summary>
    /// Writes the same way as Log.
    /// </summary>
    public static void Log2(string message) { Debug.Log(message); }
    public static void CreateRewardedAd() { s_rewardedAd.Load(); }
    public static bool RewardedAdsAvailable() { return s_rewardedAd.isReady; }

    public static void ShowRewardedAd(Action<bool> callback, string placement, string eventName)
    {
        // The callback runs inside the ad's completion delegate, after the result has been logged
        // with the event name and placement.
        s_rewardedAd.Show(delegate(bool watched)
        {
            Log(eventName + " at " + placement + ", watched: " + watched);
            callback(watched);
        });
    }
}
