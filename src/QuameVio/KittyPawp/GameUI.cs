using System;
using UnityEngine;

namespace QuameVio.KittyPawp
{
    /// <summary>
    /// The Game scene's UI: the age gate and the second-chance offer.
    /// </summary>
    public class GameUI : MonoBehaviour
    {
        public static GameUI s_instance;

        [SerializeField] private ConfirmPopup ageGatePopup;

        void Awake()
        {
            s_instance = this;
        }

        public void OpenAgeGatePopup(Action<bool> callback)
        {
            ageGatePopup.Open(callback);
        }

        public void OfferSecondChance() { throw new NotImplementedException("issue 4"); }
    }
}
