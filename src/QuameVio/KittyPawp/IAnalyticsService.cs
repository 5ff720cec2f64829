/*
 * Declares the analytics sink as one logging method per event class. The events cover app start
 * and end, first purchase, coin store, levels, the more-hearts popup, social login, sending lives,
 * the world map and the FTUE steps. Each method takes only its own event object, so adding an
 * event type means adding a method here and in every implementation.
 */
namespace QuameVio.KittyPawp
{
    public interface IAnalyticsService
    {
        void LogAppStartEvent(AppStartEvent e);
        void LogAppEndEvent(AppEndEvent e);
        void LogFirstIAPEvent(FirstIAPEvent e);
        void LogCoinStoreEvent(CoinStoreEvent e);
        void LogLevelEvent(LevelEvent e);
        void LogMoreHeartsPopupEvent(MoreHeartsPopupEvent e);
        void LogFacebookLoginEvent(FacebookLoginEvent e);
        void LogSendLifeEvent(SendLifeEvent e);
        void LogWorldMapEvent(WorldMapEvent e);
        void LogFTUETutorialPopupEvent(FTUETutorialPopupEvent e);
        void LogFTUELevelCanCompleteEvent(FTUELevelCanCompleteEvent e);
        void LogFTUELevelCompletedEvent(FTUELevelCompletedEvent e);
        void LogFTUELevelLoadedEvent(FTUELevelLoadedEvent e);
        void LogFTUEMapLoadedEvent(FTUEMapLoadedEvent e);
        void LogFTUEFirstShotEvent(FTUEFirstShotEvent e);
        void LogFTUESuperUsedEvent(FTUESuperUsedEvent e);
        void LogFTUERainbowBoosterUsedEvent(FTUERainbowBoosterUsedEvent e);
        void LogFTUEFreeBellsCollectedEvent(FTUEFreeBellsCollectedEvent e);
        void LogFTUELevelSelectedEvent(FTUELevelSelectedEvent e);
    }
}
