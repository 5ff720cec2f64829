/*
 * Shows the player's leaderboard entry next to another player's. SetMyInfo and SetTheirInfo fill
 * in names, scores and ranks, and ask the social service for profile pictures, which arrive later
 * through SetMyImage and SetTheirImage. The close button, the share button and Escape do not hide
 * the popup themselves; they only raise CloseEvent or ShareEvent for listeners. Button listeners
 * are attached on enable and removed on disable.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QuameVio.KittyPawp {
    public class BeatHighscorePopup : AnimatorPopup {
        public Button shareButton;
        public Button closeButton;
        public RawImage myRawImage;
        public Text myName;
        public Text myRank;
        public Text myScore;
        public RawImage theirRawImage;
        public Text theirName;
        public Text theirRank;
        public Text theirScore;
        public Text shareButtonText;
        /// <summary>
        /// When false, the share button raises CloseEvent instead of ShareEvent. Only SetTheirInfo
        /// assigns it, always to true.
        /// </summary>
        private bool canSendMessage = true;
        public event System.Action ShareEvent;
        public event System.Action CloseEvent;
        private void OnEnable() {
            closeButton.onClick.AddListener(OnCloseClicked);
            shareButton.onClick.AddListener(OnShareClicked);
        }

        private void OnDisable() {
            // A destroyed Unity object tests false here, so teardown skips buttons that are
            // already gone.
            if (closeButton) {
                closeButton.onClick.RemoveListener(OnCloseClicked);
            }

            if (shareButton) {
                shareButton.onClick.RemoveListener(OnShareClicked);
            }
        }

        private void OnCloseClicked() {
            if (CloseEvent != null) {
                CloseEvent();
            }
        }

        private void OnShareClicked() {
            if (canSendMessage) {
                if (ShareEvent != null) {
                    ShareEvent();
                }
            } else {
                if (CloseEvent != null) {
                    CloseEvent();
                }
            }
        }

        public void SetMyInfo(LeaderboardEntry entry, int level, int rank, IKittyPawpSocialService social) {
            myName.text = entry.userData.name;
            myScore.text = entry.score.ToString();
            myRank.text = rank.ToString();
            // The picture arrives through a callback, so the old image stays until SetMyImage
            // receives a non-null texture.
            social.GetProfilePicture(entry.userData.userId, SetMyImage);
        }

        public void SetTheirInfo(LeaderboardEntry entry, int level, int rank, IKittyPawpSocialService social) {
            theirName.text = entry.userData.name;
            theirScore.text = entry.score.ToString();
            theirRank.text = rank.ToString();
            social.GetProfilePicture(entry.userData.userId, SetTheirImage);
            // Each new opponent puts the share button back into share mode with its "Share" label.
            canSendMessage = true;
            Localization.SetText(shareButtonText, "Share");
        }

        public void SetMyImage(string userId, Texture2D texture) {
            if (texture != null) {
                myRawImage.texture = texture;
            }
        }

        public void SetTheirImage(string userId, Texture2D texture) {
            if (texture != null) {
                theirRawImage.texture = texture;
            }
        }


        protected virtual void Update() {
            // Escape works only while the popup is fully shown and not animating, and acts the
            // same as clicking close.
            if (isOn && !isTransitioningIn && !isTransitioningOut && InputManager.Instance.KeyDownCanBeenHandled(KeyCode.Escape)) {
                OnCloseClicked();
            }
        }
    }
}
