/*
 * Tests the kitty skin store, the dressing room popup, the video ad offer rules and the
 * beat-highscore popup against a built world map scene. The constructor resets global state and
 * forces rewarded ads to have fill. It also clears the locale and the last viewed kitty, sends
 * Debug output into a StringWriter the tests read, and builds the world map. Dispose points Debug
 * output back at standard error. Tests change shared player data in FTAnalytics or SaveService,
 * then run frames or invoke button clicks and check what the components did.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using KittyPawp.Example;
using Parse;
using QuameVio.KittyPawp;
using SmoothMoves;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoreAndPopupTests : IDisposable
{
    /// <summary>
    /// Holds the Debug output so the analytics summary text can be asserted.
    /// </summary>
    readonly StringWriter log = new StringWriter();

    public StoreAndPopupTests()
    {
        Scene.Reset();
        Ads.RewardedAd.hasFill = true;
        Localization.localeString = null;
        DressingRoomPopup.previouslyViewedKitty = null;
        Debug.output = log;
        WorldMapScene.Build();
    }

    public void Dispose()
    {
        Debug.output = Console.Error;
    }

    static T Find<T>() where T : Component
    {
        // Searches inactive children too, since popups start hidden.
        return WorldMap.s_instance.GetComponentInChildren<T>(true);
    }

    static DressingRoomPopup OpenStore()
    {
        // One frame lets the scene start before the dressing room button is clicked.
        PlayerLoop.Frame(0.1f);
        Find<DressingRoomButton>().GetComponent<Button>().onClick.Invoke();
        return Find<DressingRoomPopup>();
    }

    static void Click(Button button)
    {
        // Invokes the click listeners directly, with no input events involved.
        button.onClick.Invoke();
    }

    [Fact]
    public void StoreListsPendingCurrentPrizeUnlockedPurchasableThenComingSoonAndLeavesOutAnEndedKitty()
    {
        FTAnalytics.playerDataWeb.pendingKitties.Add("siamese");
        FTAnalytics.playerDataWeb.unlockedKitties.AddRange(new[] { "default", "tabby" });
        FTAnalytics.playerDataWeb.currentKitty = "tabby";
        FTAnalytics.playerDataWeb.challengeRewardPrize = "ginger";
        // The challenge end is one hour from now in Unix seconds, so the prize kitty still counts
        // as current.
        FTAnalytics.playerDataWeb.challengeEventEndTime = (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds + 3600;

        // The expected order is the pending kitty, then the current one, then the prize, then the
        // other unlocked kitty, then the remaining ones.
        Assert.Equal(new[] { "siamese", "tabby", "ginger", "default", "garfield", "tuxedo" }, KittySkinManager.GetStoreKitties());
    }

    [Fact]
    public void RemoteKittyInfoOverridesLocalValuesAndIsCachedForTheNextStart()
    {
        ParseObject unknown = new ParseObject("KittyStore");
        unknown["kittyId"] = "sphynx";
        // Each saved row is a KittyStore entry that the scene picks up once a frame runs.
        unknown.SaveAsync();
        ParseObject garfield = new ParseObject("KittyStore");
        garfield["kittyId"] = "garfield";
        garfield["kittyTitle"] = "Big Cat";
        garfield["kittyPrice"] = -299;
        garfield.SaveAsync();
        ParseObject siamese = new ParseObject("KittyStore");
        siamese["kittyId"] = "siamese";
        siamese["kittyPrice"] = 500;
        // Siamese's window ended yesterday, and it is expected to be missing from the store list.
        siamese["startsAt"] = DateTime.Now.AddDays(-10);
        siamese["endsAt"] = DateTime.Now.AddDays(-1);
        siamese.SaveAsync();
        ParseObject ginger = new ParseObject("KittyStore");
        ginger["kittyId"] = "ginger";
        ginger["kittyPrice"] = 700;
        // kittyOrder 0 is expected to move ginger to second place, right after default.
        ginger["kittyOrder"] = 0;
        ginger.SaveAsync();

        // After the first pass the remote table and the loop are cleared and the scene is rebuilt.
        // The second pass must therefore get the same results from values kept from the first
        // start.
        for (int start = 0; start < 2; start++)
        {
            PlayerLoop.Frame(0.1f);

            Assert.Equal("Big Cat", KittySkinManager.GetSkinTitle("garfield"));
            // The remote row has no description, so the local value must remain while its title
            // and price win.
            Assert.Equal("Loves lasagna", KittySkinManager.GetSkinDescription("garfield"));
            Assert.Equal(-299, KittySkinManager.GetSkinPrice("garfield"));
            Assert.Equal(new[] { "default", "ginger", "tabby", "garfield", "tuxedo" }, KittySkinManager.GetStoreKitties());

            ParseObject.ClearTable();
            PlayerLoop.Clear();
            WorldMapScene.Build();
        }
    }

    [Fact]
    public void PagingWrapsBothWaysShowsMoneyPricesAndRequestsABuy()
    {
        // Paging starts on Kitty. Left wraps to the last entry, Tuxedo, which is coming soon with
        // no buy group. Two rights then reach Tabby at 300 in virtual currency.
        DressingRoomPopup popup = OpenStore();
        var requests = new List<string>();
        popup.RequestEvent += (kitty, price) => requests.Add(kitty + " " + price);

        Assert.Equal("Kitty", popup.kittyName.text);
        Click(popup.leftButton);
        Assert.Equal("Tuxedo", popup.kittyName.text);
        Assert.True(popup.comingSoonImage.activeSelf);
        Assert.False(popup.buyGroup.activeSelf);
        Click(popup.rightButton);
        Click(popup.rightButton);
        Assert.Equal("Tabby", popup.kittyName.text);
        Assert.Equal("300", popup.priceText.text);
        Assert.True(popup.virtualCurrencyIcon.activeSelf);
        // Buying only raises RequestEvent with kitty and price. The popup stays open on Tabby, and
        // previouslyViewedKitty stays null.
        Click(popup.buyButton);
        Assert.Equal(new object[] { true, "Tabby", null }, new object[] { popup.isOn, popup.kittyName.text, DressingRoomPopup.previouslyViewedKitty });
        Click(popup.rightButton);
        Click(popup.rightButton);
        Assert.Equal("Garfield", popup.kittyName.text);
        // Garfield shows a money price text in place of the currency icon.
        Assert.Equal("$1.99", popup.priceText.text);
        Assert.True(popup.moneyPriceText.gameObject.activeSelf);
        Assert.False(popup.virtualCurrencyIcon.activeSelf);
        Click(popup.rightButton);
        Click(popup.rightButton);
        // Kitty is index 0 and Tuxedo the last index, since one right from Tuxedo gave Kitty.
        // Tabby is 1 and Garfield 3, and two more rights land on 5, which wraps to 0, so the store
        // holds five entries.
        Assert.Equal("Kitty", popup.kittyName.text);

        // Only the single buy click produced a request.
        Assert.Equal(new[] { "tabby 300" }, requests);
    }

    [Fact]
    public void RedeemAndSelectChangeTheCurrentKittyItsButtonsAndTheMenuButton()
    {
        FTAnalytics.playerDataWeb.unlockedKitties.Add("garfield");
        FTAnalytics.playerDataWeb.pendingKitties.Add("ginger");
        DressingRoomPopup popup = OpenStore();
        int cancels = 0, plays = 0;
        popup.CancelEvent += () => cancels++;
        popup.PlayChallengeEvent += () => plays++;

        // With ginger pending, the store opens on Ginger and shows the redeem button.
        Assert.Equal("Ginger", popup.kittyName.text);
        Assert.True(popup.redeemButton.gameObject.activeSelf);
        // Redeeming makes ginger current and moves it from pending to unlocked after garfield. The
        // redeem group is replaced by the selected group.
        Click(popup.redeemButton);
        Assert.Equal("ginger", FTAnalytics.GetCurrentKitty());
        Assert.Equal(new[] { "garfield", "ginger" }, FTAnalytics.GetUnlockedKitties());
        Assert.Empty(FTAnalytics.GetPendingKitties());
        Assert.False(popup.redeemGroup.activeSelf);
        Assert.True(popup.selectedGroup.activeSelf);

        Click(popup.rightButton);
        Click(popup.rightButton);
        Assert.Equal("Garfield", popup.kittyName.text);
        Assert.True(popup.selectButton.gameObject.activeSelf);
        // Selecting garfield makes it current, hides the select button and shows the gold name.
        Click(popup.selectButton);
        Assert.Equal("garfield", FTAnalytics.GetCurrentKitty());
        Assert.False(popup.selectButton.gameObject.activeSelf);
        Assert.True(popup.kittyNameGold.gameObject.activeSelf);
        // A frame lets the menu button pick up the new kitty's background sprite and swapped
        // material.
        PlayerLoop.Frame(0.1f);
        DressingRoomButton menuButton = Find<DressingRoomButton>();
        Assert.Equal("GarfieldBackground", menuButton.backgroundImage.sprite.name);
        Assert.Equal("garfield", menuButton.GetComponentInChildren<BoneAnimation>().swappedMaterials.Values.Single().name);

        Click(popup.playButton);
        Click(popup.closeButton);
        Assert.Equal(1, plays);
        Assert.Equal(1, cancels);
        // The log must hold one summary recording the redeem, the last selected skin and no
        // purchase.
        Assert.Contains("Kitty Skin Store; Redeemed Skin: Yes; Changed Skin: garfield; Purchased Skin: No", log.ToString());
        // After 0.6 seconds the popup's close has run its course and the object is inactive.
        Scene.Run(0.6f);
        Assert.False(popup.gameObject.activeSelf);
    }

    [Fact]
    public void NewKittyMarkFollowsViewedAndPendingKitties()
    {
        GameObject mark = Find<DressingRoomButton>().newKittyObject;
        PlayerLoop.Frame(0.1f);
        // Before anything is viewed, the new-kitty mark is on after a frame.
        Assert.True(mark.activeSelf);

        foreach (string kitty in KittySkinManager.GetStoreKitties())
        {
            KittySkinManager.RecordViewedKitty(kitty);
        }
        // The test waits just over two seconds before each check. Viewing every store kitty turns
        // the mark off, and adding a pending kitty turns it back on.
        Scene.Run(2.1f);
        Assert.False(mark.activeSelf);

        FTAnalytics.playerDataWeb.pendingKitties.Add("ginger");
        Scene.Run(2.1f);
        Assert.True(mark.activeSelf);
    }

    [Fact]
    public void VideoAdCapsOutOfLivesViewsByLevelAndSpenderStatusWithinFourHoursAndReportsOnce()
    {
        VideoAd videoAd = Find<VideoAd>();
        PlayerLoop.Frame(0.1f);
        var results = new List<bool>();
        bool muted = false;
        // offer shows the out-of-lives ad. The callback records whether it was watched and whether
        // both volumes were zero at that moment.
        Func<bool> offer = () => videoAd.Show(VideoAd.VideoAdType.worldMapOutOfLives, watched =>
        {
            results.Add(watched);
            muted = AudioManager.instance.bgmVolume == 0f && AudioManager.instance.sfxVolume == 0f;
        });
        // Views accumulate across this test. At index 21 two views are allowed and a third is
        // refused, and a spender is refused after one. Moving to 15 allows a third and refuses a
        // fourth, and moving to 10 allows a fourth.
        SaveService.activePlayerData.highestLevelCompletedIndex = 21;

        Assert.True(offer());
        Assert.Equal("FREE LIFE", videoAd.buttonText.text);
        Assert.True(videoAd.lifesIcon.activeSelf);
        videoAd._OnWatchButton();
        // The second press adds nothing, so results keeps one entry. The music volume is back at 1
        // after the ad.
        videoAd._OnWatchButton();
        Assert.Equal(new[] { true }, results);
        Assert.True(muted);
        Assert.Equal(1f, AudioManager.instance.bgmVolume);
        FTAnalytics.playerDataWeb.hasDoneIAP = true;
        Assert.False(offer());
        FTAnalytics.playerDataWeb.hasDoneIAP = false;
        Assert.True(offer());
        videoAd._OnWatchButton();
        videoAd._OnWatchButton();
        Assert.False(offer());
        SaveService.activePlayerData.highestLevelCompletedIndex = 15;
        Assert.True(offer());
        videoAd._OnWatchButton();
        Assert.False(offer());
        SaveService.activePlayerData.highestLevelCompletedIndex = 10;
        Assert.True(offer());

        SaveService.activePlayerData.highestLevelCompletedIndex = 21;
        // Stores a last-view time one second more than four hours ago, in whole seconds of
        // DateTime ticks. The next offer passes and the view counter is reset to 0.
        long overFourHoursAgo = DateTime.UtcNow.Ticks / TimeSpan.TicksPerSecond - 4 * 60 * 60 - 1;
        PlayerPrefs.SetString("lastVideoAdViewedOutOfLives", overFourHoursAgo.ToString());
        Assert.True(offer());
        Assert.Equal(0, PlayerPrefs.GetInt("videoAdViewsOutOfLives", -1));
    }

    [Fact]
    public void SecondChanceIsOfferedOncePerLevelAFailedViewFreesItAndTheAgeGateCanRefuse()
    {
        VideoAd videoAd = Find<VideoAd>();
        PlayerLoop.Frame(0.1f);
        var results = new List<bool>();
        // The callback is results.Add. Level, mode and the value 3 are passed to Show for each
        // second-chance offer.
        Func<int, bool> offer = level => videoAd.Show(VideoAd.VideoAdType.gamePlaySecondChance, results.Add, null, level, GameMode.fallingCeiling, 3);

        Assert.True(offer(3));
        Assert.Equal("FREE ROWS", videoAd.buttonText.text);
        // The same level is refused the second time, and another level is offered.
        Assert.False(offer(3));
        Assert.True(offer(4));
        Ads.RewardedAd.hasFill = false;
        // Recreating the rewarded ad after turning fill off makes the next watch fail. The
        // callback gets false and the watch button stays usable.
        FTAnalytics.CreateRewardedAd();
        videoAd._OnWatchButton();
        Assert.Equal(new[] { false }, results);
        Assert.True(videoAd.watchButton.interactable);
        Ads.RewardedAd.hasFill = true;
        FTAnalytics.CreateRewardedAd();
        // With fill restored, the same offer is watched again and reports true.
        videoAd._OnWatchButton();
        Assert.Equal(new[] { false, true }, results);
        Ads.RewardedAd.hasFill = false;
        FTAnalytics.CreateRewardedAd();
        // Without fill the offer itself is refused. Once fill returns, level 4 is offered again.
        Assert.False(offer(4));
        Ads.RewardedAd.hasFill = true;
        FTAnalytics.CreateRewardedAd();
        Assert.True(offer(4));

        // The age gate is found by name among the inactive ConfirmPopups. Answering No leaves
        // results unchanged and the button usable, while Yes lets the view proceed and report
        // true.
        ConfirmPopup ageGate = WorldMap.s_instance.GetComponentsInChildren<ConfirmPopup>(true).Single(popup => popup.name == "AgeGatePopup");
        Button[] answers = ageGate.GetComponentsInChildren<Button>(true);
        Click(videoAd.watchButton);
        Assert.True(ageGate.isOn);
        Click(answers.Single(button => button.name == "No"));
        Assert.Equal(new[] { false, true }, results);
        Assert.True(videoAd.watchButton.interactable);
        Click(videoAd.watchButton);
        Click(answers.Single(button => button.name == "Yes"));
        Assert.Equal(new[] { false, true, true }, results);
    }

    /// <summary>
    /// Builds a popup without a prefab. Every public field declared on BeatHighscorePopup gets a
    /// new component of the field's type on a child named after the field. The root is left
    /// inactive.
    /// </summary>
    static BeatHighscorePopup HighscorePopup()
    {
        GameObject root = new GameObject("BeatHighscorePopup");
        root.SetActive(false);
        root.AddComponent<Animator>();
        BeatHighscorePopup popup = root.AddComponent<BeatHighscorePopup>();
        foreach (FieldInfo field in typeof(BeatHighscorePopup).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
        {
            field.SetValue(popup, Prefabs.Child(root, field.Name).AddComponent(field.FieldType));
        }
        return popup;
    }

    [Fact]
    public void BeatHighscorePopupFillsBothSidesSharesOrClosesAndEscapeClosesOncePerPressWhenSettled()
    {
        BeatHighscorePopup first = HighscorePopup(), second = HighscorePopup();
        int shares = 0, closes = 0;
        foreach (BeatHighscorePopup popup in new[] { first, second })
        {
            popup.ShareEvent += () => shares++;
            popup.CloseEvent += () => closes++;
            popup.isOn = true;
        }
        var social = new KittyPawpSocialService("me", "Me", "me@example.com");
        // The expected texts show 2 and 1 as ranks, matching the last argument of each call. Both
        // raw images are expected to receive a texture.
        first.SetMyInfo(new LeaderboardEntry { score = 900, userData = { name = "Me", userId = "me" } }, 3, 2, social);
        first.SetTheirInfo(new LeaderboardEntry { score = 800, userData = { name = "Bo", userId = "bo" } }, 3, 1, social);
        Text[] texts = { first.myName, first.myRank, first.myScore, first.theirName, first.theirRank, first.theirScore, first.shareButtonText };
        Assert.Equal(new[] { "Me", "2", "900", "Bo", "1", "800", "Share" }, texts.Select(text => text.text));
        Assert.NotNull(first.myRawImage.texture);
        Assert.NotNull(first.theirRawImage.texture);

        // The first Escape, pressed right after opening, is ignored. Once 0.6 seconds have passed,
        // each press raises exactly one close even with two popups open.
        Input.PressKey(KeyCode.Escape);
        PlayerLoop.Frame(0.1f);
        Assert.Equal(0, closes);
        Scene.Run(0.6f);
        Input.PressKey(KeyCode.Escape);
        PlayerLoop.Frame(0.1f);
        Assert.Equal(1, closes);
        Input.PressKey(KeyCode.Escape);
        PlayerLoop.Frame(0.1f);
        Assert.Equal(2, closes);

        // Share and close buttons raise their events directly, and this close brings the total to
        // three.
        Click(first.shareButton);
        Click(first.closeButton);
        Assert.Equal(1, shares);
        Assert.Equal(3, closes);
    }
}
