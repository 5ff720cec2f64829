using System;
using UnityEngine;

namespace QuameVio.KittyPawp
{
    /// <summary>
    /// A world's background and music.
    /// </summary>
    [Serializable]
    public class WorldSettings
    {
        public Texture2D background;
        public AudioClip music;
        /// <summary>
        /// The first level index of this world.
        /// </summary>
        public int firstLevelIndex;
    }

    public class LocalLevelDatabase : MonoBehaviour
    {
        public WorldSettings[] worlds;

        /// <summary>
        /// The world the level belongs to: the last one starting at or before it; null when none.
        /// </summary>
        public WorldSettings GetLevelBackgroundMusic(int levelIndex)
        {
            WorldSettings found = null;
            foreach (WorldSettings world in worlds ?? new WorldSettings[0])
            {
                if (world.firstLevelIndex <= levelIndex && (found == null || world.firstLevelIndex > found.firstLevelIndex))
                {
                    found = world;
                }
            }
            return found;
        }
    }
}
