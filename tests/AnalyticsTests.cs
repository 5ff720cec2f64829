using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DeltaDNA;
using QuameVio.KittyPawp;
using UnityEngine;
using Xunit;

public class AnalyticsTests
{
    class RecordingService : QuameVio.KittyPawp.IAnalyticsService
    {
        public string name;

        void Add(BaseAnalyticsEvent e) { s_log.Add(name + " " + e.GetType().Name); }

        public void LogAppStartEvent(AppStartEvent e) { Add(e); }
        public void LogAppEndEvent(AppEndEvent e) { Add(e); }
        public void LogFirstIAPEvent(FirstIAPEvent e) { Add(e); }
        public void LogCoinStoreEvent(CoinStoreEvent e) { Add(e); }
        public void LogLevelEvent(LevelEvent e) { Add(e); }
        public void LogMoreHeartsPopupEvent(MoreHeartsPopupEvent e) { Add(e); }
        public void LogFacebookLoginEvent(FacebookLoginEvent e) { Add(e); }
        public void LogSendLifeEvent(SendLifeEvent e) { Add(e); }
        public void LogWorldMapEvent(WorldMapEvent e) { Add(e); }
        public void LogFTUETutorialPopupEvent(FTUETutorialPopupEvent e) { Add(e); }
        public void LogFTUELevelCanCompleteEvent(FTUELevelCanCompleteEvent e) { Add(e); }
        public void LogFTUELevelCompletedEvent(FTUELevelCompletedEvent e) { Add(e); }
        public void LogFTUELevelLoadedEvent(FTUELevelLoadedEvent e) { Add(e); }
        public void LogFTUEMapLoadedEvent(FTUEMapLoadedEvent e) { Add(e); }
        public void LogFTUEFirstShotEvent(FTUEFirstShotEvent e) { Add(e); }
        public void LogFTUESuperUsedEvent(FTUESuperUsedEvent e) { Add(e); }
        public void LogFTUERainbowBoosterUsedEvent(FTUERainbowBoosterUsedEvent e) { Add(e); }
        public void LogFTUEFreeBellsCollectedEvent(FTUEFreeBellsCollectedEvent e) { Add(e); }
        public void LogFTUELevelSelectedEvent(FTUELevelSelectedEvent e) { Add(e); }
    }

    /// <summary>
    /// Static so the nested RecordingService can write to it without a reference to the test. Each
    /// test clears it in the constructor, so entries never carry over between tests.
    /// </summary>
    static readonly List<string> s_log = new List<string>();
    readonly AnalyticsManager manager;

    public AnalyticsTests()
    {
        PlayerLoop.Clear();
        // DDNA.Instance is a shared singleton, so its recorded events are cleared for each test to
        // keep the counts per test.
        DDNA.Instance.recordedEvents.Clear();
        s_log.Clear();
        manager = new GameObject("Analytics").AddComponent<AnalyticsManager>();
        // Each test starts with no services, so any service that records an event was added by
        // that test.
        manager.analyticsServices = new QuameVio.KittyPawp.IAnalyticsService[0];
    }

    [Fact]
    public void ManagerForwardsEachEventToEveryServiceInOrderAndDeltaDnaRecordsEach()
    {
        manager.analyticsServices = new QuameVio.KittyPawp.IAnalyticsService[] { new RecordingService { name = "A" }, new DDNAAnalyticsService(), new RecordingService { name = "B" } };
        // The interface declares one Log method per event type, each taking a single event.
        // Invoking them on the manager also proves that the manager implements the interface.
        MethodInfo[] logMethods = typeof(QuameVio.KittyPawp.IAnalyticsService).GetMethods();

        foreach (MethodInfo method in logMethods)
        {
            method.Invoke(manager, new[] { Activator.CreateInstance(method.GetParameters()[0].ParameterType) });
        }

        string[] events = logMethods.Select(m => m.GetParameters()[0].ParameterType.Name).ToArray();
        Assert.Equal(19, events.Length);
        // The DDNA service in the middle does not write to s_log, so each event must show up as A
        // and then B.
        Assert.Equal(events.SelectMany(e => new[] { "A " + e, "B " + e }), s_log);
        Assert.Equal(19, DDNA.Instance.recordedEvents.Count);
    }

    [Fact]
    public void GameRegistersDeltaDnaWhichRecordsALevelEventWithItsParameters()
    {
        new GameObject("Game").AddComponent<BaseGame>();

        manager.LogLevelEvent(new LevelEvent { facebookId = "fb-7", level = 4, score = 1500, isLevelWon = true, gameMode = GameMode.timeAttack });

        // Assert.Single needs exactly one recorded event. The manager began with no services, so
        // the service that recorded it was added when BaseGame was created.
        GameEvent recorded = Assert.Single(DDNA.Instance.recordedEvents);
        Assert.Equal("fb-7", recorded.Parameters["facebookId"]);
        // The assert compares boxed values, so level must be stored as an int; a long 4 would not
        // equal it.
        Assert.Equal(4, recorded.Parameters["level"]);
        Assert.Equal(1500, recorded.Parameters["score"]);
        Assert.Equal(true, recorded.Parameters["isLevelWon"]);
        Assert.Equal(GameMode.timeAttack, recorded.Parameters["gameMode"]);
    }
}
