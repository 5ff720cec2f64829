/// <summary>
/// Fields shared by every analytics event. Times are in seconds.
/// </summary>
public class BaseAnalyticsEvent
{
    public string facebookId;
    public string currentScreen;
    public string previousScreen;
    public string deviceId;
    /// <summary>
    /// Lives and cat bells each have a start, end and delta field. Nothing here derives the delta
    /// from the other two; each field is filled in separately.
    /// </summary>
    public int livesDelta;
    public int livesStart;
    public int livesEnd;
    public int catBellsDelta;
    public int catBellsStart;
    public int catBellsEnd;
    public int playerLevel;
    public float timeDelta;
    public float timeStart;
    public float timeEnd;
    public float timeSinceBirth;
    public float timeSinceStart;
    /// <summary>
    /// Marks whether the event happened during the first-time user experience.
    /// </summary>
    public bool isFTUE;
}

/// <summary>
/// Events with no fields of their own differ from the base only by their type.
/// </summary>
public class AppStartEvent : BaseAnalyticsEvent
{
}

public class AppEndEvent : BaseAnalyticsEvent
{
}

public class FirstIAPEvent : BaseAnalyticsEvent
{
    /// <summary>
    /// Fields of the first in-app purchase: the item, the cat bells it gave and its price in US
    /// dollars.
    /// </summary>
    public string itemName;
    public int catBells;
    public float usdAmount;
}

public class CoinStoreEvent : BaseAnalyticsEvent
{
    /// <summary>
    /// There is one counter per coin pack, six in all, so a seventh pack needs a new field.
    /// </summary>
    public int coinPack1Purchased;
    public int coinPack2Purchased;
    public int coinPack3Purchased;
    public int coinPack4Purchased;
    public int coinPack5Purchased;
    public int coinPack6Purchased;
    /// <summary>
    /// Totals across all packs: cat bells gained and the amount paid.
    /// </summary>
    public int totalCatbells;
    public float totalAmount;
}

public class LevelEvent : BaseAnalyticsEvent
{
    public int level;
    public int score;
    public int stars;
    public int bubblesFired;
    public int bubblesRemaining;
    /// <summary>
    /// Purchase and use of each booster are tracked separately, so a booster can be bought and not
    /// used.
    /// </summary>
    public bool secondChancePurchased;
    public bool laserBoosterPurchased;
    public bool rainbowBoosterPurchased;
    public bool catnipBoosterPurchased;
    public bool laserBoosterUsed;
    public bool rainbowBoosterUsed;
    public bool catnipBoosterUsed;
    /// <summary>
    /// isLevelWon and isLevelLost are separate flags, not one value.
    /// </summary>
    public bool isLevelWon;
    public bool isLevelLost;
    /// <summary>
    /// The game mode enum comes from the QuameVio.KittyPawp namespace.
    /// </summary>
    public QuameVio.KittyPawp.GameMode gameMode;
    public bool super1Used;
    public float catastropheTimeBefore1Star;
    public float timeSpentToWinCatTrap;
    public int candiesSaved;
}

public class MoreHeartsPopupEvent : BaseAnalyticsEvent
{
    /// <summary>
    /// Whether the player refilled hearts, and what the refill cost in cat bells.
    /// </summary>
    public bool didRefill;
    public int catBellCost;
}

public class FacebookLoginEvent : BaseAnalyticsEvent
{
}

public class SendLifeEvent : BaseAnalyticsEvent
{
    public string reciepientId;
}

public class WorldMapEvent : BaseAnalyticsEvent
{
    /// <summary>
    /// The world-map event records which level was entered and which map buttons were clicked.
    /// </summary>
    public int levelEntered;
    public bool didClickSettings;
    public bool didClickSendLives;
    public bool didClickInviteFriends;
}

public class FTUETutorialPopupEvent : BaseAnalyticsEvent
{
    /// <summary>
    /// Most first-time-user events carry only the level they happened on. The tutorial popup also
    /// carries its title.
    /// </summary>
    public int level;
    public string title;
}

public class FTUELevelCanCompleteEvent : BaseAnalyticsEvent
{
    public int level;
}

public class FTUELevelCompletedEvent : BaseAnalyticsEvent
{
    public int level;
    /// <summary>
    /// A completed first-time level also records its score.
    /// </summary>
    public int score;
}

public class FTUELevelLoadedEvent : BaseAnalyticsEvent
{
    public int level;
}

public class FTUEMapLoadedEvent : BaseAnalyticsEvent
{
}

public class FTUEFirstShotEvent : BaseAnalyticsEvent
{
    public int level;
}

public class FTUESuperUsedEvent : BaseAnalyticsEvent
{
    public int level;
}

public class FTUERainbowBoosterUsedEvent : BaseAnalyticsEvent
{
    public int level;
}

public class FTUEFreeBellsCollectedEvent : BaseAnalyticsEvent
{
}

public class FTUELevelSelectedEvent : BaseAnalyticsEvent
{
    public int level;
}
