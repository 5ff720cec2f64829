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

        public void OpenAgeGatePopup(Action<bool> callback) { throw new NotImplementedException("issue 8"); }
        public void OfferSecondChance() { throw new NotImplementedException("issue 4"); }
    }
}
