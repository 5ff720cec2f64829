/*
 * Declares the social-network service the game uses for initialization and login, profile data and
 * the access token, friends and profile pictures, and sending and accepting lives. It also covers
 * leaderboards and score sharing. Most operations report their outcome through optional callbacks.
 * Events separately announce initialization, login result, logout and send-life results for
 * listeners that did not make the call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace QuameVio.KittyPawp
{
    public interface IKittyPawpSocialService
    {
        event Action InitializedEvent;
        event Action<bool> LoginResultEvent;
        event Action LogoutEvent;
        event Action<string, bool> SendLifeResult;

        string appId { get; }
        string userId { get; }
        string email { get; }
        int age { get; }
        string accessToken { get; }
        DateTime accessTokenExpiresAt { get; }
        bool isInitialized { get; }
        bool isLoggedIn { get; }

        void Init(Action callback = null);
        void Login(string[] permissions, Action<bool> callback = null);
        void RefreshPlayerData();
        void Logout();
        /// <summary>
        /// Every parameter after message is optional. maxRecipients is nullable, so leaving it out
        /// passes null rather than a number.
        /// </summary>
        void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "", Action<bool> callback = null);
        void SendLifeDialog(string[] to, Action<bool> callback = null);
        void AskLifeDialog(string[] to, Action<bool> callback = null);
        void CheckPermissions(string[] permissions, Action<bool> callback = null);
        void GetInvitableFriends(Action<string[], string[]> callback);
        string[] GetFriends();
        void GetProfilePicture(string userId, Action<string, Texture2D> callback);
        void GetProfilePictureFromURL(string userId, string _url, Action<string, Texture2D> callback);
        string GetName(string userId = "");
        void SendLife(string recipientId, Action<bool> callback = null);
        void AcceptLife(string senderId);
        void GetSendableLives(Action<bool, string[]> callback = null);
        void GetPendingLives(Action<bool, string[]> callback = null);
        /// <summary>
        /// Unlike most members, GetFriends and the two leaderboard lookups return their result
        /// directly instead of through a callback.
        /// </summary>
        LeaderboardEntry[] GetLeaderboard(int levelIndex);
        MapLeaderboardEntry[] GetMapLeaderboard();
        void ShareScore(int score, int level, int stars, GameMode mode, Action<bool> callback = null);
        void ShareBeatHighscore(int score, int level, int scoreDelta, string friendId, Action<bool> callback = null);
    }
}
