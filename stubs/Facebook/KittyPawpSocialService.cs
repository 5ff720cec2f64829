// Stand-in for the game's Facebook sign-in and social service (a sign-in service: plain). Login signs
// in the local player given to the constructor; profile pictures are blank textures; lives and
// requests are kept in memory; leaderboards come from the scores shared through it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace QuameVio.KittyPawp
{
    public class KittyPawpSocialService : IKittyPawpSocialService
    {
        readonly string m_userId;
        readonly string m_name;
        readonly string m_email;
        readonly List<string> m_pendingLives = new List<string>();
        readonly List<LeaderboardEntry> m_scores = new List<LeaderboardEntry>();
        readonly Dictionary<string, int> m_highestLevels = new Dictionary<string, int>();

        public event Action InitializedEvent;
        public event Action<bool> LoginResultEvent;
        public event Action LogoutEvent;
        public event Action<string, bool> SendLifeResult;

        public KittyPawpSocialService(string userId, string name, string email)
        {
            m_userId = userId;
            m_name = name;
            m_email = email;
        }

        public string appId { get { return "local"; } }
        public string userId { get { return isLoggedIn ? m_userId : null; } }
        public string email { get { return isLoggedIn ? m_email : null; } }
        public int age { get { return 0; } }
        public string accessToken { get { return isLoggedIn ? "local-" + m_userId : null; } }
        /// <summary>
        /// A fixed, far-off expiry in this stub; Facebook access tokens do expire.
        /// </summary>
        public DateTime accessTokenExpiresAt { get { return DateTime.MaxValue; } }
        public bool isInitialized { get; private set; }
        public bool isLoggedIn { get; private set; }

        public void Init(Action callback = null)
        {
            isInitialized = true;
            if (InitializedEvent != null)
            {
                InitializedEvent();
            }
            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// Ignores the permissions and reports success on every call, whereas a Facebook login can
        /// be cancelled by the player.
        /// </summary>
        public void Login(string[] permissions, Action<bool> callback = null)
        {
            isLoggedIn = true;
            if (LoginResultEvent != null)
            {
                LoginResultEvent(true);
            }
            if (callback != null)
            {
                callback(true);
            }
        }

        public void RefreshPlayerData()
        {
        }

        public void Logout()
        {
            isLoggedIn = false;
            if (LogoutEvent != null)
            {
                LogoutEvent();
            }
        }

        public void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "", Action<bool> callback = null)
        {
            Reply(callback, isLoggedIn);
        }

        public void SendLifeDialog(string[] to, Action<bool> callback = null)
        {
            Reply(callback, isLoggedIn);
        }

        public void AskLifeDialog(string[] to, Action<bool> callback = null)
        {
            Reply(callback, isLoggedIn);
        }

        public void CheckPermissions(string[] permissions, Action<bool> callback = null)
        {
            Reply(callback, isLoggedIn);
        }

        public void GetInvitableFriends(Action<string[], string[]> callback)
        {
            callback(new string[0], new string[0]);
        }

        public string[] GetFriends()
        {
            return new string[0];
        }

        public void GetProfilePicture(string userId, Action<string, Texture2D> callback)
        {
            callback(userId, new Texture2D(50, 50));
        }

        public void GetProfilePictureFromURL(string userId, string _url, Action<string, Texture2D> callback)
        {
            GetProfilePicture(userId, callback);
        }

        public string GetName(string userId = "")
        {
            return string.IsNullOrEmpty(userId) || userId == m_userId ? m_name : userId;
        }

        /// <summary>
        /// A life sent to oneself arrives as a pending life; others are out of reach here.
        /// </summary>
        public void SendLife(string recipientId, Action<bool> callback = null)
        {
            bool sent = isLoggedIn && recipientId == m_userId;
            if (sent)
            {
                m_pendingLives.Add(m_userId);
            }
            if (SendLifeResult != null)
            {
                SendLifeResult(recipientId, sent);
            }
            Reply(callback, sent);
        }

        public void AcceptLife(string senderId)
        {
            m_pendingLives.Remove(senderId);
        }

        public void GetSendableLives(Action<bool, string[]> callback = null)
        {
            if (callback != null)
            {
                callback(isLoggedIn, isLoggedIn ? new[] { m_userId } : new string[0]);
            }
        }

        public void GetPendingLives(Action<bool, string[]> callback = null)
        {
            if (callback != null)
            {
                callback(isLoggedIn, m_pendingLives.ToArray());
            }
        }

        /// <summary>
        /// The best shared score per player for the level, highest first.
        /// </summary>
        public LeaderboardEntry[] GetLeaderboard(int levelIndex)
        {
            return m_scores.Where(e => e.levelIndex == levelIndex)
                .GroupBy(e => e.userData.userId)
                .Select(g => g.OrderByDescending(e => e.score).First())
                .OrderByDescending(e => e.score)
                .ToArray();
        }

        public MapLeaderboardEntry[] GetMapLeaderboard()
        {
            return m_highestLevels.Select(pair => new MapLeaderboardEntry { levelIndex = pair.Value, userData = new LeaderboardUserData { userId = pair.Key, name = GetName(pair.Key) } }).ToArray();
        }

        public void ShareScore(int score, int level, int stars, GameMode mode, Action<bool> callback = null)
        {
            if (isLoggedIn)
            {
                m_scores.Add(new LeaderboardEntry { score = score, levelIndex = level, userData = new LeaderboardUserData { userId = m_userId, name = m_name } });
                int highest;
                m_highestLevels[m_userId] = m_highestLevels.TryGetValue(m_userId, out highest) ? Math.Max(highest, level) : level;
            }
            Reply(callback, isLoggedIn);
        }

        public void ShareBeatHighscore(int score, int level, int scoreDelta, string friendId, Action<bool> callback = null)
        {
            Reply(callback, isLoggedIn);
        }

        static void Reply(Action<bool> callback, bool result)
        {
            if (callback != null)
            {
                callback(result);
            }
        }
    }
}
