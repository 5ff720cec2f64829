/*
 * Shows a rewarded-video offer panel that slides up and grows in, or slides down and shrinks out,
 * and runs the ad when the player taps watch. Show checks per-type view caps kept in PlayerPrefs,
 * sets up the panel text and icons, stores the caller's callback and starts the animation that
 * Update plays each frame. A tap may first pass an age gate. _OnWatchButton then mutes audio,
 * plays the ad, records successful views, reports the result to the stored callback and restores
 * the volumes. Start must run before Show or Hide, because it records the panel's base and target
 * positions.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace QuameVio.KittyPawp
{
public class VideoAd : MonoBehaviour
{
    public Transform baseTransform;
    public Button watchButton;
    public Text watchText;
    public Text buttonText;
    public GameObject lifesIcon;
    public GameObject bubblesIcon;
    public GameObject rowsIcon;

    public enum VideoAdType
    {
        worldMapOutOfLives=0,
        gamePlayOutOfLives=1,
        gamePlaySecondChance=2
    }

    /// <summary>
    /// Shared by every instance. Show blocks a second-chance offer for the level stored here, and a
    /// failed view resets it to -1 so that level can be offered again.
    /// </summary>
    public static int lastSecondChanceLevel = -1;

    /// <summary>
    /// Set in Start from the panel's scene position. hiddenY is where the panel was placed, and
    /// visibleY is 400 units above it.
    /// </summary>
    float visibleY;
    float hiddenY;
    float baseX;
    float baseZ;

    float animPos;
    float animTime = 0.3f;
    /// <summary>
    /// Used only when showing: the slide-in waits this many seconds before it moves, while hiding
    /// starts at once.
    /// </summary>
    float delayTime = 0.75f;

    float startY;
    float targetY;

    float startScale;
    float targetScale;

    bool animating;

    Action<bool> watchCallback;

    VideoAdType lastType;
    bool visible;

    void Awake()
    {

    }

    // Start is called before the first frame update
    void Start()
    {
        // The panel's position in the scene is taken as its hidden resting place.
        hiddenY = baseTransform.localPosition.y;
        visibleY = hiddenY+400;

        baseX = baseTransform.localPosition.x;
        baseZ = baseTransform.localPosition.z;

        baseTransform.localPosition = new Vector3(baseX, hiddenY, baseZ);

        watchButton.onClick.AddListener(OnWatchButton);
        FTAnalytics.CreateRewardedAd();
    }

    void OnDestroy()
    {
        watchButton.onClick.RemoveListener(OnWatchButton);
        watchCallback = null;
    }

    void Update()
    {
        if (!animating)
        {
            return;
        }

        // Eases out with a quarter sine. When showing at animPos 0.9 the amount is (0.9 - 0.75) /
        // 0.3 = 0.5, so r = sin(π/4) ≈ 0.71 of the way to the target. Once amount passes 1 it is
        // clamped, the last frame lands exactly on the target and animation stops.
        animPos += Time.deltaTime;
        float amount = animPos / animTime;
        if (visible)
        {
            amount = (animPos - delayTime) / animTime;
            if (amount < 0f)
            {
                amount = 0f;
            }
        }
        if (amount > 1f)
        {
            amount = 1f;
            animating = false;
        }

        float r = Mathf.Sin(amount * Mathf.PI * 0.5f);

        float y = startY + (r * (targetY - startY));
        baseTransform.localPosition = new Vector3(baseX, y, baseZ);

        float sv = startScale + (r * (targetScale - startScale));
        baseTransform.localScale = new Vector3(sv, sv, sv);
    }

    public void OnWatchButton()
    {
        // The age gate belongs to whichever screen is active. The ad runs only if the gate reports
        // success, and with neither screen present it runs directly.
        if(WorldMap.s_instance != null)
        {
            WorldMap.s_instance.OpenAgeGatePopup((success) => {
                if (success == true)
                    _OnWatchButton();
            });
        }
        else if(GameUI.s_instance != null)
        {
            GameUI.s_instance.OpenAgeGatePopup((success) => {
                if (success == true)
                    _OnWatchButton();
            });
        }
        else
        {
            _OnWatchButton();
        }

        
        
    }

    public void _OnWatchButton()
    {
        // Turned off so repeated taps can't start a second ad while one is playing. It comes back
        // only if the view fails.
        watchButton.interactable = false;

        AudioManager am = AudioManager.instance;
        float sVolume = 0f;
        float mVolume = 0f;
        // Current volumes are saved and both channels muted for the ad. The completion callback
        // captures them and restores them.
        if(am != null)
        {
            sVolume = am.sfxVolume;
            mVolume = am.bgmVolume;

            am.SetBackgroundMusicVolume(0f);
            am.SetSoundEffectsVolume(0f);
        }
        
        FTAnalytics.ShowRewardedAd((success) =>
        {
            // Seconds since the DateTime epoch in UTC, the same unit Show compares against its
            // four-hour window.
            long currentTime = System.DateTime.UtcNow.Ticks / TimeSpan.TicksPerSecond;
            // Only successful views count: the time of the view and the running count are saved
            // per type, which feeds the caps in Show.
            if (lastType == VideoAdType.gamePlayOutOfLives || lastType == VideoAdType.worldMapOutOfLives)
            {
                if(success == true)
                {
                    PlayerPrefs.SetString("lastVideoAdViewedOutOfLives", currentTime.ToString());

                    int views = PlayerPrefs.GetInt("videoAdViewsOutOfLives", 0);
                    PlayerPrefs.SetInt("videoAdViewsOutOfLives", views + 1);
                }
            }
            else if(lastType == VideoAdType.gamePlaySecondChance)
            {
                if (success == true)
                {
                    PlayerPrefs.SetString("lastVideoAdViewedSecondChance", currentTime.ToString());

                    int views = PlayerPrefs.GetInt("videoAdViewsSecondChance", 0);
                    PlayerPrefs.SetInt("videoAdViewsSecondChance", views + 1);
                }
            }

                
            // The callback is cleared after a successful view so a later result cannot reach a
            // caller from an earlier Show; a failed view keeps it for the player's next tap.
            if (watchCallback != null)
                watchCallback(success);

            if (success == true)
                watchCallback = null;

            // After a failure the same level can be offered a second chance again, and the button
            // is re-enabled for another try.
            if (success == false)
            {
                lastSecondChanceLevel = -1;
                watchButton.interactable = true;
            }
                

            if (am != null)
            {
                am.SetBackgroundMusicVolume(mVolume);
                am.SetSoundEffectsVolume(sVolume);
            }
                
        }, lastType.ToString(), lastType.ToString());
    }
    

    /// <summary>
    /// Returns false and leaves the panel untouched when no rewarded ad is available or the view
    /// caps are reached. On true, the callback is kept until a successful view or Hide.
    /// </summary>
    public bool Show(VideoAdType type, Action<bool> callback, string text = "Need More?", int level=-1, GameMode mode = GameMode.undefined, int bubbleCount = 0)  //show.
    {
        if (!FTAnalytics.RewardedAdsAvailable())
        {
            FTAnalytics.Log2("-- 20160323 -- videoAd.Show: not available.");
            return false;
        }


        // The view window in seconds, four hours or 14400 seconds. A gap longer than this since
        // the last successful view resets the count.
        long delay = 4 * 60 * 60;

        lastType = type;

        long currentTime = System.DateTime.UtcNow.Ticks / TimeSpan.TicksPerSecond;

        bool spender = FTAnalytics.HasDoneIAP();

        if (type == VideoAdType.gamePlayOutOfLives || type == VideoAdType.worldMapOutOfLives)
        {
            // Caps depend on progress. At or below level 10 there is no limit. Above 10 both kinds
            // of player get 5. Above 20 a player who has bought something gets 2 and everyone else
            // 4. Example: highest level 25, no purchase, 4 views with the last one an hour ago
            // (3600 ≤ 14400), so 4 ≥ 4 and Show returns false.
            int maxViewsInTimeSpan = int.MaxValue;
            int maxViews = int.MaxValue;
            if (FTAnalytics.GetHighestCompletedLevel() > 20)
            {
                maxViewsInTimeSpan = 2;
                maxViews = 4;
            }
            else if (FTAnalytics.GetHighestCompletedLevel() > 10)
            {
                maxViewsInTimeSpan = 5;
                maxViews = 5;
            }

            // With no saved time the value is 0, so delta is the whole current time, the window
            // counts as expired and the count starts again at zero.
            long lastHintTime = Convert.ToInt64(PlayerPrefs.GetString("lastVideoAdViewedOutOfLives", "0"));
            long delta = currentTime - lastHintTime;
            int viewsInTimeSpan = PlayerPrefs.GetInt("videoAdViewsOutOfLives", 0);
            if(delta > delay)
            {
                viewsInTimeSpan = 0;
                PlayerPrefs.SetInt("videoAdViewsOutOfLives", 0);
            }
                

            if ( (spender == true && viewsInTimeSpan >= maxViewsInTimeSpan) ||
                (spender == false && viewsInTimeSpan >= maxViews) )
            {
                FTAnalytics.Log2("-- 20160323 -- videoAd.Show: conditions not met - spender: " + spender + " views: " + viewsInTimeSpan);
                return false;
            }
        }
        else if(type == VideoAdType.gamePlaySecondChance)
        {
            int maxViewsInTimeSpan = int.MaxValue;
            int maxViews = int.MaxValue;
            if (FTAnalytics.GetHighestCompletedLevel() > 20)
            {
                maxViewsInTimeSpan = 2;
                maxViews = 4;
            }
            else if (FTAnalytics.GetHighestCompletedLevel() > 10)
            {
                maxViewsInTimeSpan = 5;
                maxViews = 5;
            }

            long lastHintTime = Convert.ToInt64(PlayerPrefs.GetString("lastVideoAdViewedSecondChance", "0"));
            long delta = currentTime - lastHintTime;
            int viewsInTimeSpan = PlayerPrefs.GetInt("videoAdViewsSecondChance", 0);
            if (delta > delay)
            {
                viewsInTimeSpan = 0;
                PlayerPrefs.SetInt("videoAdViewsSecondChance", 0);
            }

            // Besides the count cap, a second chance is refused for the level stored by the last
            // offer that was shown.
            if ( (spender == true && (viewsInTimeSpan >= maxViewsInTimeSpan || lastSecondChanceLevel == level))  ||
                (spender == false && (viewsInTimeSpan >= maxViews || lastSecondChanceLevel == level)))
            {
                FTAnalytics.Log2("-- 20160323 -- videoAd.Show: conditions not met - spender: " + spender + " views: " + viewsInTimeSpan);
                return false;
            }

            // Recorded only once the offer passes its checks, so the next Show for this level is
            // refused.
            lastSecondChanceLevel = level;
        }


        visible = true;

        Localization.SetText(watchText, string.IsNullOrEmpty(text) ? "Need More?" : text);

        watchCallback = callback;

        // The animation starts from wherever the panel is now, so a Show during a running Hide
        // continues smoothly from the midpoint.
        startY = baseTransform.localPosition.y;
        targetY = visibleY;

        startScale = baseTransform.localScale.x;
        targetScale = 1f;

        animPos = 0f;
        animating = true;

        watchButton.interactable = true;

        // All three icons are cleared first so that exactly one matching icon is visible for the
        // chosen reward.
        bubblesIcon.SetActive(false);
        lifesIcon.SetActive(false);
        rowsIcon.SetActive(false);

        // rewards text check

        buttonText.text = string.Empty;
        Localization.SetText(watchText, "GET REWARDS");

        if (type == VideoAdType.gamePlayOutOfLives || type == VideoAdType.worldMapOutOfLives)
        {
            Localization.SetText(buttonText, "FREE LIFE");
            lifesIcon.SetActive(true);
        }
        else 
        {
            // In falling-ceiling mode with bubbles left, the reward is shown as rows. Any other
            // non-lives case is shown as bubbles.
            if (mode == GameMode.fallingCeiling && bubbleCount > 0)
            {
                Localization.SetText(buttonText, "FREE ROWS");
                rowsIcon.SetActive(true);
            }
            else
            {
                Localization.SetText(buttonText, "FREE BUBBLES");
                bubblesIcon.SetActive(true);
            }
        }

        return true;
    }

    public void Hide()
    {
        // Dropping the callback means an ad finishing after the panel is hidden reports to no one.
        watchCallback = null;

        startY = baseTransform.localPosition.y;
        targetY = hiddenY;

        startScale = baseTransform.localScale.x;
        // Shrinking to zero scale along with the slide down makes the panel vanish by the end of
        // the move.
        targetScale = 0f;

        animPos = 0f;
        animating = true;

        visible = false;

        watchButton.interactable = false;
    }

}
}
