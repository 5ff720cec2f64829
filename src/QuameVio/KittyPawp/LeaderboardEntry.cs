namespace QuameVio.KittyPawp
{
    public class LeaderboardUserData
    {
        public string name;
        public string userId;
    }

    public class LeaderboardEntry
    {
        public int score;
        public int levelIndex;
        public LeaderboardUserData userData = new LeaderboardUserData();
    }

    /// <summary>
    /// A player's place on the world map: the highest level they completed.
    /// </summary>
    public class MapLeaderboardEntry
    {
        public int levelIndex;
        public LeaderboardUserData userData = new LeaderboardUserData();
    }
}
