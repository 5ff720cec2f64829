/*
 * Converts the game's analytics event objects into DeltaDNA.GameEvent parameter sets and hands
 * each one to the shared DeltaDNA.DDNA.Instance. Each public Log method follows the same path:
 * PopulateBaseEvent creates the GameEvent and fills the common fields, then the method adds its
 * own fields and records the result. The class keeps no state of its own, so the Log methods can
 * be called in any order.
 */
namespace QuameVio.KittyPawp
{
/// <summary>
/// Implements IAnalyticsService by turning each game event into a DeltaDNA.GameEvent; every Log
/// method builds the event and records it through DeltaDNA.
/// </summary>
public class DDNAAnalyticsService : IAnalyticsService
{
    #region IAnalyticsService

    /// <summary>
    /// Nothing is set up here. The service stores no fields, and every call goes straight to the
    /// DDNA singleton.
    /// </summary>
    public DDNAAnalyticsService()
    {

    }

    #region Event Handling Methods

    /// <summary>
    /// Creates the GameEvent through the out parameter and copies the seventeen fields shared by
    /// every BaseAnalyticsEvent. Callers must run this before any AddParam on g, because g does not
    /// exist until it returns. None of the extra keys added by the Log methods repeat these base
    /// keys.
    /// </summary>
    void PopulateBaseEvent(BaseAnalyticsEvent e, out DeltaDNA.GameEvent eventBuilder)
    {
        eventBuilder = new DeltaDNA.GameEvent(string.Empty);
        eventBuilder.AddParam("facebookId", e.facebookId);
        eventBuilder.AddParam("currentScreen", e.currentScreen);
        eventBuilder.AddParam("previousScreen", e.previousScreen);
        eventBuilder.AddParam("deviceId", e.deviceId);
        eventBuilder.AddParam("livesDelta", e.livesDelta);
        eventBuilder.AddParam("livesStart", e.livesStart);
        eventBuilder.AddParam("livesEnd", e.livesEnd);
        eventBuilder.AddParam("catBellsDelta", e.catBellsDelta);
        eventBuilder.AddParam("catBellsStart", e.catBellsStart);
        eventBuilder.AddParam("catBellsEnd", e.catBellsEnd);
        eventBuilder.AddParam("playerLevel", e.playerLevel);
        eventBuilder.AddParam("timeDelta", e.timeDelta);
        eventBuilder.AddParam("timeStart", e.timeStart);
        eventBuilder.AddParam("timeEnd", e.timeEnd);
        eventBuilder.AddParam("timeSinceBirth", e.timeSinceBirth);
        eventBuilder.AddParam("timeSinceStart", e.timeSinceStart);
        eventBuilder.AddParam("isFTUE", e.isFTUE);
    }

    /// <summary>
    /// AppStart, AppEnd, FacebookLogin and FTUEFreeBellsCollected add nothing after the base
    /// fields, so their parameters are identical in shape.
    /// </summary>
    public void LogAppStartEvent(AppStartEvent e)
    {
        DeltaDNA.GameEvent g;
        PopulateBaseEvent(e, out g);
        DeltaDNA.DDNA.Instance.RecordEvent(g);
    }

    public void LogAppEndEvent(AppEndEvent e)
    {
        DeltaDNA.GameEvent g;
        PopulateBaseEvent(e, out g);
        DeltaDNA.DDNA.Instance.RecordEvent(g);
    }

    public void LogFirstIAPEvent(FirstIAPEvent e)
    {
        DeltaDNA.GameEvent g;
        PopulateBaseEvent(e, out g);

        // itemName is sent under the key itemSKU and usdAmount under usd. LogCoinStoreEvent writes
        // its totals under the same catBells and usd keys, so values from both purchase events
        // share those two keys.
        g.AddParam("itemSKU", e.itemName);
        g.AddParam("catBells", e.catBells);
        g.AddParam("usd", e.usdAmount);
        DeltaDNA.DDNA.Instance.RecordEvent(g);
    }

    public void LogCoinStoreEvent(CoinStoreEvent e)
    {
        DeltaDNA.GameEvent g;
        PopulateBaseEvent(e, out g);

        // Each of the six pack flags is added on its own line; a seventh pack would need another
        // line here. totalCatbells and totalAmount are renamed to catBells and usd, matching the
        // first-purchase event.
        g.AddParam("coinPack1Purchased", e.coinPack1Purchased);
        g.AddParam("coinPack2Purchased", e.coinPack2Purchased);
        g.AddParam("coinPack3Purchased", e.coinPack3Purchased);
        g.AddParam("coinPack4Purchased", e.coinPack4Purchased);
        g.AddParam("coinPack5Purchased", e.coinPack5Purchased);
        g.AddParam("coinPack6Purchased", e.coinPack6Purchased);
        g.AddParam("catBells", e.totalCatbells);
        g.AddParam("usd", e.totalAmount);
        DeltaDNA.DDNA.Instance.RecordEvent(g);
    }

    public void LogLevelEvent(LevelEvent e)
    {
        DeltaDNA.GameEvent g;
        PopulateBaseEvent(e, out g);

        // This is the largest parameter set. Boosters are tracked twice, once as purchased and
        // once as used, for each of laser, rainbow and catnip. isLevelWon and isLevelLost are
        // passed through as given.
        g.AddParam("level", e.level);
        g.AddParam("score", e.score);
        g.AddParam("stars", e.stars);
        g.AddParam("bubblesFired", e.bubblesFired);
        g.AddParam("bubblesRemaining", e.bubblesRemaining);
        g.AddParam("secondChancePurchased", e.secondChancePurchased);
        g.AddParam("laserBoosterPurchased", e.laserBoosterPurchased);
        g.AddParam("rainbowBoosterPurchased", e.rainbowBoosterPurchased);
        g.AddParam("catnipBoosterPurchased", e.catnipBoosterPurchased);
        g.AddParam("laserBoosterUsed", e.laserBoosterUsed);
        g.AddParam("rainbowBoosterUsed", e.rainbowBoosterUsed);
        g.AddParam("catnipBoosterUsed", e.catnipBoosterUsed);
        g.AddParam("isLevelWon", e.isLevelWon);
        g.AddParam("isLevelLost", e.isLevelLost);
        g.AddParam("gameMode", e.gameMode);
        g.AddParam("super1Used", e.super1Used);
        g.AddParam("catastropheTimeBefore1Star", e.catastropheTimeBefore1Star);
        g.AddParam("timeSpentToWinCatTrap", e.timeSpentToWinCatTrap);
        g.AddParam("candiesSaved", e.candiesSaved);
        DeltaDNA.DDNA.Instance.RecordEvent(g);
    }

    public void LogMoreHeartsPopupEvent(MoreHeartsPopupEvent e)
    {
        DeltaDNA.GameEvent g;
        PopulateBaseEvent(e, out g);

        // Records whether the refill happened, together with its cat-bell cost, so a declined
        // popup still reports the cost that was offered.
        g.AddParam("didRefill", e.didRefill);
        g.AddParam("catBellCost", e.catBellCost);
        DeltaDNA.DDNA.Instance.RecordEvent(g);
    }

    public void LogFacebookLoginEvent(FacebookLoginEvent e)
    {
        DeltaDNA.GameEvent g;
        PopulateBaseEvent(e, out g);
        DeltaDNA.DDNA.Instance.RecordEvent(g);
    }

    public void LogSendLifeEvent(SendLifeEvent e)
    {
        DeltaDNA.GameEvent g;
        PopulateBaseEvent(e, out g);
        // The recipient id is the only field added beyond the base set.
        g.AddParam("reciepientId", e.reciepientId);
        DeltaDNA.DDNA.Instance.RecordEvent(g);
    }

    public void LogWorldMapEvent(WorldMapEvent e)
    {
        DeltaDNA.GameEvent g;
        PopulateBaseEvent(e, out g);
        // Pairs the level entered with three click flags from the map screen, each copied straight
        // from the event.
        g.AddParam("levelEntered", e.levelEntered);
        g.AddParam("didClickSettings", e.didClickSettings);
        g.AddParam("didClickSendLives", e.didClickSendLives);
        g.AddParam("didClickInviteFriends", e.didClickInviteFriends);
        DeltaDNA.DDNA.Instance.RecordEvent(g);
    }

    public void LogFTUETutorialPopupEvent(FTUETutorialPopupEvent e)
    {
        DeltaDNA.GameEvent g;
        PopulateBaseEvent(e, out g);
        g.AddParam("level", e.level);
        g.AddParam("title", e.title);
        DeltaDNA.DDNA.Instance.RecordEvent(g);
    }

    public void LogFTUELevelCanCompleteEvent(FTUELevelCanCompleteEvent e)
    {
        DeltaDNA.GameEvent g;
        PopulateBaseEvent(e, out g);
        g.AddParam("level", e.level);
        DeltaDNA.DDNA.Instance.RecordEvent(g);
    }

    public void LogFTUELevelCompletedEvent(FTUELevelCompletedEvent e)
    {
        DeltaDNA.GameEvent g;
        PopulateBaseEvent(e, out g);
        g.AddParam("level", e.level);
        g.AddParam("score", e.score);
        DeltaDNA.DDNA.Instance.RecordEvent(g);
    }

    public void LogFTUELevelLoadedEvent(FTUELevelLoadedEvent e)
    {
        DeltaDNA.GameEvent g;
        PopulateBaseEvent(e, out g);
        g.AddParam("level", e.level);
        DeltaDNA.DDNA.Instance.RecordEvent(g);
    }

    public void LogFTUEMapLoadedEvent(FTUEMapLoadedEvent e)
    {
        DeltaDNA.GameEvent g;
        PopulateBaseEvent(e, out g);
        // mapLoaded is always the string "true" rather than a bool, and nothing from e feeds it.
        // Recording the event at all is the signal.
        g.AddParam("mapLoaded", "true");
        DeltaDNA.DDNA.Instance.RecordEvent(g);
    }

   
    public void LogFTUEFirstShotEvent(FTUEFirstShotEvent e)
    {
        DeltaDNA.GameEvent g;
        PopulateBaseEvent(e, out g);
        g.AddParam("level", e.level);
        // FirstShot, SuperUsed and RainbowBoosterUsed each send the same constant action "true".
        // Only level, together with the base fields, differs between them.
        g.AddParam("action", "true");
        DeltaDNA.DDNA.Instance.RecordEvent(g);
    }

    public void LogFTUESuperUsedEvent(FTUESuperUsedEvent e)
    {
        DeltaDNA.GameEvent g;
        PopulateBaseEvent(e, out g);
        g.AddParam("level", e.level);
        g.AddParam("action", "true");
        DeltaDNA.DDNA.Instance.RecordEvent(g);
    }
    

    public void LogFTUERainbowBoosterUsedEvent(FTUERainbowBoosterUsedEvent e)
    {
        DeltaDNA.GameEvent g;
        PopulateBaseEvent(e, out g);
        g.AddParam("level", e.level);
        g.AddParam("action", "true");
        DeltaDNA.DDNA.Instance.RecordEvent(g);
    }
    

    public void LogFTUEFreeBellsCollectedEvent(FTUEFreeBellsCollectedEvent e)
    {
        DeltaDNA.GameEvent g;
        PopulateBaseEvent(e, out g);
        DeltaDNA.DDNA.Instance.RecordEvent(g);
    }

    public void LogFTUELevelSelectedEvent(FTUELevelSelectedEvent e)
    {
        DeltaDNA.GameEvent g;
        PopulateBaseEvent(e, out g);
        // Unlike the other FTUE methods, which pass e.level unchanged, this one sends level as
        // text. For example, level 3 is sent as "3".
        g.AddParam("level", e.level.ToString());
        DeltaDNA.DDNA.Instance.RecordEvent(g);
    }

    #endregion
    #endregion
}
}
