/*
 * Runs the Game scene's popups. The age gate hands its caller's callback straight to the confirm
 * popup. The second-chance offer shows a video ad alongside the give-up button; a watched ad
 * resumes the level through KittyPawp.SecondChance, while giving up hides both and sends "GIVE UP"
 * to the game state machine.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace QuameVio.KittyPawp
{
    /// <summary>
    /// The Game scene's UI: the age gate and the second-chance offer.
    /// </summary>
    public class GameUI : MonoBehaviour
    {
        public static GameUI s_instance;

        [SerializeField]
        ConfirmPopup ageGatePopup;
        [SerializeField]
        KittyPawp kittyPawp;
        [SerializeField]
        PlayMakerFSM gameFsm;
        [SerializeField]
        VideoAd videoAd;
        [SerializeField]
        Button giveUpButton;

        void Awake()
        {
            // Each Awake overwrites s_instance, so it points at the most recently woken GameUI.
            s_instance = this;
            giveUpButton.gameObject.SetActive(false);
        }

        void OnEnable()
        {
            giveUpButton.onClick.AddListener(GiveUp);
        }

        void OnDisable()
        {
            giveUpButton.onClick.RemoveListener(GiveUp);
        }

        public void OpenAgeGatePopup(Action<bool> callback)
        {
            ageGatePopup.Open(callback);
        }

        /// <summary>
        /// Shows the video-ad panel for a second chance; an offer that cannot show gives up.
        /// </summary>
        public void OfferSecondChance()
        {
            giveUpButton.gameObject.SetActive(true);
            // A false return from Show is taken as the ad not showing, so the level goes straight
            // to giving up.
            if (!videoAd.Show(VideoAd.VideoAdType.gamePlaySecondChance, OnSecondChanceWatched, "Need More?", BaseGame.CurrentLevelIndex(), kittyPawp.gameMode, kittyPawp.shotsLeft))
            {
                GiveUp();
            }
        }

        void OnSecondChanceWatched(bool watched)
        {
            // When watched is false nothing happens here; the ad panel and the give-up button both
            // stay up.
            if (watched)
            {
                videoAd.Hide();
                giveUpButton.gameObject.SetActive(false);
                kittyPawp.SecondChance();
            }
        }

        void GiveUp()
        {
            videoAd.Hide();
            giveUpButton.gameObject.SetActive(false);
            gameFsm.SendEvent("GIVE UP");
        }
    }
}
