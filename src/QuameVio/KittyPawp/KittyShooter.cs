using System;
using UnityEngine;

namespace QuameVio.KittyPawp
{
    /// <summary>
    /// The kitty beside the launcher, wearing the current skin.
    /// </summary>
    public class KittyShooter : MonoBehaviour
    {
        public void PlayLevelStart() { throw new NotImplementedException("issue 4"); }
        public void PlayWin() { throw new NotImplementedException("issue 4"); }
        public void PlayLose() { throw new NotImplementedException("issue 4"); }
    }
}
