using System;
using Parse;
using UnityEngine;
using UnityEngine.UI;

namespace QuameVio.KittyPawp
{
    /// <summary>
    /// The WorldMap scene: the age gate and the Facebook button.
    /// </summary>
    public class WorldMap : MonoBehaviour
    {
        public static WorldMap s_instance;

        [SerializeField] private Button facebookButton;
        [SerializeField] private SaveService saveService;
        [SerializeField] private ConfirmPopup ageGatePopup;

        /// <summary>
        /// Set by whoever starts the scene; the social service is not a scene object.
        /// </summary>
        public KittyPawpSocialService socialService { get; set; }

        void Awake()
        {
            s_instance = this;
        }

        void OnEnable()
        {
            facebookButton.onClick.AddListener(OnFacebookButtonClick);
        }

        void OnDisable()
        {
            facebookButton.onClick.RemoveListener(OnFacebookButtonClick);
        }

        public void OpenAgeGatePopup(Action<bool> callback)
        {
            ageGatePopup.Open(callback);
        }

        void OnFacebookButtonClick()
        {
            socialService.Login(new[] { "public_profile", "email" }, OnLogin);
        }

        /// <summary>
        /// Reads the player's cloud save, merges it into the local one, and from then on saves
        /// through Parse too.
        /// </summary>
        void OnLogin(bool loggedIn)
        {
            if (!loggedIn)
            {
                return;
            }
            string userId = socialService.userId;
            var query = ParseObject.GetQuery("PlayerData").WhereEqualTo("userId", userId);
            ParseRunner.ParseQuery(query.FirstAsync(), delegate(bool success, ParseObject cloudSave)
            {
                if (!success)
                {
                    return;
                }
                string saveString = null;
                string version = null;
                if (cloudSave != null)
                {
                    cloudSave.TryGetValue("saveString", out saveString);
                    cloudSave.TryGetValue("version", out version);
                }
                saveService.SetUser(userId);
                saveService.SyncPlayerDataString(saveString, version);
                saveService.saver = new ParseSaver(socialService);
                saveService.Save();
            });
        }
    }
}
