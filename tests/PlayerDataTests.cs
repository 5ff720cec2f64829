/*
 * Tests SaveService and PlayerData: creating and reloading a local save, switching users, merging
 * a remote save string, clamping lives and the refill timer, writing Parse rows through
 * ParseSaver, and merging a cloud save at social login. The constructor resets the shared scene.
 * Some tests also reset the save service, reload player prefs or Parse rows to act out a new run.
 * Saves are checked by serializing PlayerData with the FullInspector JSON.NET serializer, and Rows
 * fetches every row of a Parse class by blocking on FindAsync.
 */
using System;
using System.Linq;
using FullInspector;
using Parse;
using QuameVio.KittyPawp;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerDataTests
{
    public PlayerDataTests()
    {
        Scene.Reset();
    }

    static SaveService StartSaveService()
    {
        return new GameObject("SaveService").AddComponent<SaveService>();
    }

    static LevelResult Result(int levelIndex, int score, int stars)
    {
        return new LevelResult { levelIndex = levelIndex, score = score, stars = stars };
    }

    static string Serialize(PlayerData data)
    {
        return SerializationHelpers.SerializeToContent<PlayerData, JsonNetSerializer>(data);
    }

    static PlayerData Deserialize(object saveString)
    {
        return SerializationHelpers.DeserializeFromContent<PlayerData, JsonNetSerializer>((string)saveString);
    }

    static ParseObject[] Rows(string className)
    {
        // Result blocks until the query finishes, so the test reads rows synchronously.
        return ParseObject.GetQuery(className).FindAsync().Result.ToArray();
    }

    [Fact]
    public void NewSaveHasFullLivesAndASecondStartReadsItBackWithItsWebData()
    {
        SaveService service = StartSaveService();
        // A new service runs as the anonymous user with full lives and no results; -1 as highest
        // completed index means no level completed yet.
        Assert.Equal(SaveService.anonymousUserId, SaveService.activeUser);
        Assert.Equal(PlayerData.maxLife, service.playerData.life);
        Assert.Empty(service.playerData.levelResults);
        Assert.Equal(-1, service.playerData.highestLevelCompletedIndex);

        service.playerData.SaveLevelResult(Result(0, 120, 2));
        FTAnalytics.playerDataWeb.currentKitty = "tabby";
        service.Save();

        // The service, player prefs and web data are all replaced, so the second start must read
        // both the level result and the web data back from storage.
        Scene.ResetSaveService();
        PlayerPrefs.Reload();
        FTAnalytics.playerDataWeb = new FTAnalytics.PlayerDataWeb();
        service = StartSaveService();

        Assert.Equal(120, service.playerData.levelResults[0].score);
        Assert.Equal("tabby", FTAnalytics.playerDataWeb.currentKitty);
    }

    [Fact]
    public void SetUserKeepsAnonymousProgressUnderTheNewIdAndLoadsEachUsersOwn()
    {
        SaveService service = StartSaveService();
        service.playerData.SaveLevelResult(Result(0, 100, 1));

        // Switching from anonymous to a user id keeps the anonymous progress under that id; saving
        // writes a prefs key named by the id and records it as the current user.
        service.SetUser("alice");
        service.Save();
        Assert.True(service.playerData.levelResults.ContainsKey(0));
        Assert.True(PlayerPrefs.HasKey("alice"));
        Assert.Equal("alice", PlayerPrefs.GetString(SaveService.currentUserIdKey));

        service.SetUser("bob");
        // A user with no save starts empty, and switching back loads only that user's own results.
        Assert.Empty(service.playerData.levelResults);
        service.playerData.SaveLevelResult(Result(1, 200, 3));
        service.Save();

        service.SetUser("alice");
        Assert.Equal(new[] { 0 }, service.playerData.levelResults.Keys.ToArray());

        // An anonymous player signing in as a user with a save gets that save.
        PlayerPrefs.DeleteKey(SaveService.currentUserIdKey);
        Scene.ResetSaveService();
        service = StartSaveService();
        service.SetUser("bob");
        Assert.Equal(new[] { 1 }, service.playerData.levelResults.Keys.ToArray());
    }

    [Fact]
    public void SyncPlayerDataStringMergesByItsRulesAndRefusesEmptyOrBrokenStrings()
    {
        SaveService service = StartSaveService();
        PlayerData local = service.playerData;
        local.highestLevelCompletedIndex = 2;
        // Merge rules as asserted: the higher completed index wins (2 vs 4 gives 4); score and
        // stars each take the larger (100, 1 vs 50, 3 gives 100, 3); levels found only remotely
        // are added; coins take the larger (3 vs 5 gives 5) and local-only items stay (7); both
        // flags end up true; life and timer come from remote when the local timer is older (0 vs
        // 1000).
        local.SaveLevelResult(Result(0, 100, 1));
        local.inventory.Add(ItemType.coin, 3);
        local.inventory.Add(ItemType.laserPointer, 7);
        local.receivedFreeCoins = true;

        PlayerData remote = new PlayerData();
        remote.highestLevelCompletedIndex = 4;
        remote.SaveLevelResult(Result(0, 50, 3));
        remote.SaveLevelResult(Result(1, 80, 2));
        remote.inventory.Add(ItemType.coin, 5);
        remote.receivedFacebookCoins = true;
        remote.life = 2;
        remote.lastLifeReplenished = 1000;

        Assert.True(service.SyncPlayerDataString(Serialize(remote), PlayerData.version));
        Assert.Equal(4, local.highestLevelCompletedIndex);
        Assert.Equal(100, local.levelResults[0].score);
        Assert.Equal(3, local.levelResults[0].stars);
        Assert.Equal(80, local.levelResults[1].score);
        Assert.Equal(5, local.inventory.GetQuantity(ItemType.coin));
        Assert.Equal(7, local.inventory.GetQuantity(ItemType.laserPointer));
        Assert.True(local.receivedFreeCoins && local.receivedFacebookCoins);
        Assert.Equal(2, local.life);
        Assert.Equal(1000, local.lastLifeReplenished);

        // A newer local timer keeps the local life; equal timers keep the lower one.
        local.life = 4;
        local.lastLifeReplenished = 2000;
        remote.life = 1;
        Assert.True(service.SyncPlayerDataString(Serialize(remote), PlayerData.version));
        Assert.Equal(4, local.life);
        remote.lastLifeReplenished = 2000;
        Assert.True(service.SyncPlayerDataString(Serialize(remote), PlayerData.version));
        Assert.Equal(1, local.life);

        // An empty string and truncated JSON are both refused with false.
        Assert.False(service.SyncPlayerDataString("", PlayerData.version));
        Assert.False(service.SyncPlayerDataString("{\"life\":", PlayerData.version));
    }

    [Fact]
    public void LifeIsClampedStartsTheRefillTimerFromFullAndHoldsDuringUnlimitedLives()
    {
        PlayerData data = new PlayerData();
        // Above the maximum, life is clamped to maxLife and the timer stays 0; dropping from full
        // to 4 starts the timer at the current Unix seconds, within 5 seconds.
        data.life = 7;
        Assert.Equal(PlayerData.maxLife, data.life);
        Assert.Equal(0, data.lastLifeReplenished);

        data.life = 4;
        double now = (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
        Assert.InRange(data.lastLifeReplenished, now - 5, now);

        data.lastLifeReplenished = 0;
        // With the timer reset to 0, setting -1 clamps to 0 and doesn't start the timer again.
        data.life = -1;
        Assert.Equal(0, data.life);
        Assert.Equal(0, data.lastLifeReplenished);

        // While the unlimited-lives event runs (an hour ahead), lowering life from 3 to 1 has no
        // effect.
        FTAnalytics.playerDataWeb.unlimitedLivesEventEndTime = now + 3600;
        data.life = 3;
        data.life = 1;
        Assert.Equal(3, data.life);
    }

    [Fact]
    public void ParseSaverWritesRemotelyOnlyWhenLoggedInThenCreatesAndUpdatesTheRow()
    {
        var social = new KittyPawpSocialService("fb1", "Kit", "kit@example.com");
        var saver = new ParseSaver(social);
        PlayerData data = new PlayerData();

        // Before login the save is kept locally, so HasSaveData is true, but no Parse row exists.
        saver.Save("fb1", data);
        Assert.True(saver.HasSaveData("fb1"));
        Assert.Empty(Rows("PlayerData"));

        social.Login(null);
        // After login a PlayerData row holds the user id, email and save version; the
        // PlayerDataWeb row first appears on the second save.
        saver.Save("fb1", data);
        ParseObject row = Rows("PlayerData").Single();
        Assert.Equal("fb1", row["userId"]);
        Assert.Equal("kit@example.com", row["email"]);
        Assert.Equal(PlayerData.version, row["version"]);
        Assert.Empty(Rows("PlayerDataWeb"));

        data.highestLevelCompletedIndex = 3;
        FTAnalytics.playerDataWeb.abGroup = "B";
        // The second save updates the same row instead of adding one, and writes the web data,
        // name and A/B group, into its own row.
        saver.Save("fb1", data);
        Assert.Equal(3, Deserialize(Rows("PlayerData").Single()["saveString"]).highestLevelCompletedIndex);
        ParseObject web = Rows("PlayerDataWeb").Single();
        Assert.Equal("fb1", web["userId"]);
        Assert.Equal("Kit", web["name"]);
        Assert.Equal("B", web["abGroup"]);
        Assert.Equal("B", SerializationHelpers.DeserializeFromContent<FTAnalytics.PlayerDataWeb, JsonNetSerializer>((string)web["saveString"]).abGroup);
    }

    [Fact]
    public void FacebookLoginMergesTheCloudSaveAndSwitchesToParseSaver()
    {
        PlayerData cloud = new PlayerData();
        cloud.highestLevelCompletedIndex = 6;
        cloud.SaveLevelResult(Result(6, 300, 3));
        // A cloud save for the user is stored before the service starts, so login has a remote
        // save to merge with local level 0.
        ParseObject row = new ParseObject("PlayerData");
        row["userId"] = "fb1";
        row["saveString"] = Serialize(cloud);
        row["version"] = PlayerData.version;
        row.SaveAsync();

        SaveService service = StartSaveService();
        service.playerData.SaveLevelResult(Result(0, 100, 1));
        Button button = new GameObject("FacebookButton").AddComponent<Button>();
        GameObject map = new GameObject("WorldMap");
        map.SetActive(false);
        WorldMap worldMap = map.AddComponent<WorldMap>();
        // Fields are set while the map object is inactive, and it is activated only after they
        // hold the button, service and social service.
        KittyPawp.Example.Prefabs.Set(worldMap, "facebookButton", button);
        KittyPawp.Example.Prefabs.Set(worldMap, "saveService", service);
        worldMap.socialService = new KittyPawpSocialService("fb1", "Kit", "kit@example.com");
        map.SetActive(true);

        // Login makes this map the instance, switches the active user and the saver to ParseSaver,
        // keeps levels 0 and 6, saves locally and writes the merged save, with level 0, back to
        // the row.
        button.onClick.Invoke();

        Assert.Same(worldMap, WorldMap.s_instance);
        Assert.Equal("fb1", SaveService.activeUser);
        Assert.Equal(6, service.playerData.highestLevelCompletedIndex);
        Assert.Equal(new[] { 0, 6 }, service.playerData.levelResults.Keys.OrderBy(k => k).ToArray());
        Assert.IsType<ParseSaver>(service.saver);
        Assert.True(PlayerPrefs.HasKey("fb1"));
        PlayerData saved = Deserialize(Rows("PlayerData").Single()["saveString"]);
        Assert.True(saved.levelResults.ContainsKey(0));
    }

    [Fact]
    public void AFacebookLoginInANewRunMergesTheEarlierRunsCloudSave()
    {
        // First run: a level result and 40 coins, then login writes them to the cloud before
        // quitting.
        KittyPawp.Example.WorldMapScene.Build();
        SaveService service = UnityEngine.Object.FindObjectOfType<SaveService>();
        service.playerData.SaveLevelResult(Result(2, 250, 3));
        service.playerData.inventory.Add(ItemType.coin, 40);
        GameObject.Find("Facebook").GetComponent<Button>().onClick.Invoke();
        PlayerLoop.Quit();

        // Player prefs are wiped and the scene rebuilt, so the second run starts empty and only
        // the Parse rows carry the first run's progress into the login merge.
        PlayerPrefs.DeleteAll();
        ParseObject.Reload();
        Scene.ResetSaveService();
        PlayerLoop.Clear();
        KittyPawp.Example.WorldMapScene.Build();
        service = UnityEngine.Object.FindObjectOfType<SaveService>();
        Assert.Empty(service.playerData.levelResults);
        GameObject.Find("Facebook").GetComponent<Button>().onClick.Invoke();

        Assert.Equal(250, service.playerData.levelResults[2].score);
        Assert.Equal(40, service.playerData.inventory.GetQuantity(ItemType.coin));
    }
}
