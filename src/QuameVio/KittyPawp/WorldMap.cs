using System;
using UnityEngine;

namespace QuameVio.KittyPawp
{
    /// <summary>
    /// The WorldMap scene: the age gate and the Facebook button.
    /// </summary>
    public class WorldMap : MonoBehaviour
    {
        public static WorldMap s_instance;

        public void OpenAgeGatePopup(Action<bool> callback) { throw new NotImplementedException("issue 8"); }
    }
}
