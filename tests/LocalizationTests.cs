/*
 * Tests Localization: looking up translations from the localization file, setting text and fonts
 * on Text, TextMeshProUGUI, TextMeshPro and TextMesh, and localizing a scene at start. The
 * constructor clears the frame loop, player prefs and the static locale fonts, because
 * Localization keeps them in static fields across tests. StartLocalization sets the locale before
 * adding the component, then gives it "en" and the tested locale, with fonts at matching
 * positions: index 0 Latin, index 1 the other locale.
 */
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LocalizationTests
{
    readonly Font latin = new Font();
    readonly Font asian = new Font();
    /// <summary>
    /// Only the Latin TextMeshPro font has a creation size of 36; one test checks that the other
    /// font also reads 36 after a swap.
    /// </summary>
    readonly TextMeshProFont latinTMPro = new TextMeshProFont { fontCreationSettings = new FontCreationSetting { fontSize = 36 } };
    readonly TextMeshProFont asianTMPro = new TextMeshProFont();

    public LocalizationTests()
    {
        PlayerLoop.Clear();
        PlayerPrefs.DeleteAll();
        Localization.localeFont = null;
        Localization.localeTMProFont = null;
    }

    Localization StartLocalization(string locale)
    {
        Localization.SetLocale(locale);
        Localization localization = new GameObject("Localization").AddComponent<Localization>();
        localization.locales = new[] { "en", locale };
        localization.fonts = new[] { latin, asian };
        localization.tmproFonts = new[] { latinTMPro, asianTMPro };
        localization.parentObjects = new GameObject[0];
        return localization;
    }

    static Text UIText(string text, GameObject parent = null)
    {
        GameObject go = new GameObject(text);
        if (parent != null)
        {
            go.transform.parent = parent.transform;
        }
        // The RectTransform is added first so the Text's rect can be sized later.
        go.AddComponent<RectTransform>();
        Text ui = go.AddComponent<Text>();
        ui.text = text;
        return ui;
    }

    [Fact]
    public void LocalizeSplicesNumbersUppercasesAndSkipsEntriesMissingTheLocale()
    {
        string path = Path.Combine(Application.dataPath, "DynamicAssets", "Resources", "Localized", "localization.txt");
        // The shipped file is read first and written back in finally, so the test's three entries
        // never stay in it.
        string shipped = File.ReadAllText(path);
        try
        {
            File.WriteAllText(path, "{ \"Win 20 coins\": { \"en\": \"Win 20 coins\", \"jp\": \"コイン20枚 get\", \"kr\": \"코인 20개\", \"tc\": \"20金幣\", \"sc\": \"20金币\" },"
                + " \"1st prize\": { \"en\": \"1st prize\", \"jp\": \"一等賞\", \"kr\": \"일등상\", \"tc\": \"一等獎\", \"sc\": \"一等奖\" },"
                + " \"Hello\": { \"en\": \"Hello\", \"jp\": \"こんにちは\" } }");
            StartLocalization("jp");

            // The "Win 20 coins" entry matches "Win 300 coins!": 300 is put in place of 20, the
            // "!" is dropped and the Latin part becomes "GET". "hello" matches "Hello" regardless
            // of case, and "Goodbye", with no entry, comes back unchanged.
            Assert.Equal("コイン300枚 GET", Localization.Localize("Win 300 coins!"));
            Assert.Equal("一等賞", Localization.Localize("1st prize"));
            Assert.Equal("こんにちは", Localization.Localize("hello"));
            Assert.Equal("Goodbye", Localization.Localize("Goodbye"));

            StartLocalization("kr");

            // The "Hello" entry has no kr value, so the key is returned.
            Assert.Equal("Hello", Localization.Localize("Hello"));
        }
        finally
        {
            File.WriteAllText(path, shipped);
        }
    }

    [Fact]
    public void SetTextTranslatesEachTextKindAndSwapsItsFont()
    {
        StartLocalization("jp");
        Text ui = UIText("Share");
        ui.font = latin;
        ui.fontSize = 40;
        ui.rectTransform.rect = new Rect(0f, 0f, 50f, 20f);
        TextMeshProUGUI tmproUI = new GameObject("Rewards").AddComponent<TextMeshProUGUI>();
        tmproUI.font = latinTMPro;
        TextMeshPro label = new GameObject("Label").AddComponent<TextMeshPro>();
        label.font = latinTMPro;
        TextMeshPro tmpro = new GameObject("Life").AddComponent<TextMeshPro>();
        tmpro.font = latinTMPro;
        TextMesh mesh = new GameObject("Bubbles").AddComponent<TextMesh>();
        mesh.fontSize = 200;

        // Translated text also gets the other locale's font: the Text shrinks from 40 to 33 in its
        // 50 by 20 rect, and the TextMesh from 200 to 128. "E2" stays as it is and keeps its Latin
        // font.
        Localization.SetText(ui, "Share");
        Localization.SetText(tmproUI, "GET REWARDS");
        Localization.SetText(label, "E2");
        Localization.SetText(tmpro, "FREE LIFE");
        Localization.SetText(mesh, "FREE BUBBLES");

        Assert.Equal("シェア", ui.text);
        Assert.Same(asian, ui.font);
        Assert.Equal(33, ui.fontSize);
        Assert.Equal("報酬をもらう", tmproUI.text);
        Assert.Same(asianTMPro, tmproUI.font);
        Assert.Equal(0.2f, tmproUI.outlineWidth);
        Assert.Equal(36, asianTMPro.fontCreationSettings.fontSize);
        Assert.Equal("E2", label.text);
        Assert.Same(latinTMPro, label.font);
        Assert.Equal("無料ライフ", tmpro.text);
        Assert.Same(asianTMPro, tmpro.font);
        Assert.Equal("無料バブル", mesh.text);
        Assert.Same(asian, mesh.font);
        Assert.Equal(128, mesh.fontSize);
    }

    [Fact]
    public void StartLocalizesTheSceneAndChineseLocalesHideFacebookObjects()
    {
        Localization localization = StartLocalization("jp");
        Text share = UIText("Share");
        GameObject popup = new GameObject("Popup");
        Text needMore = UIText("Need More?", popup);
        popup.SetActive(false);
        localization.parentObjects = new[] { popup };
        GameObject facebook = new GameObject("Facebook") { tag = "facebook" };
        Animator animator = facebook.AddComponent<Animator>();

        // The first frame localizes text already in the scene, including text under the inactive
        // popup listed in parentObjects; a Localizable added later translates its text on the next
        // frame.
        PlayerLoop.Frame(0.1f);
        Text freeLife = UIText("FREE LIFE");
        freeLife.gameObject.AddComponent<Localizable>();
        PlayerLoop.Frame(0.1f);

        Assert.Equal("シェア", share.text);
        Assert.Equal("もっと欲しい？", needMore.text);
        Assert.Equal("無料ライフ", freeLife.text);
        Assert.Same(asian, freeLife.font);
        Assert.True(facebook.activeSelf);

        // Switching to tc hides objects tagged "facebook" and disables their animator; GetFont
        // gives the Latin font, and tc is not in this component's locale list.
        Localization.SetLocale("tc");

        Assert.False(facebook.activeSelf);
        Assert.False(animator.enabled);
        Assert.Equal("分享", Localization.Localize("Share"));
        Assert.Same(latin, Localization.GetFont());

        // Even with localeString cleared, a new component still translates as tc.
        Localization.localeString = null;
        new GameObject("Next start").AddComponent<Localization>();

        Assert.Equal("分享", Localization.Localize("Share"));
    }
}
