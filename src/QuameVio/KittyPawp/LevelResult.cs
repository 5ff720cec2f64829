/*
 * The score and stars saved for one level index.
 */
using System;

namespace QuameVio.KittyPawp
{
    [Serializable]
    public class LevelResult
    {
        public int levelIndex;
        public int score;
        public int stars;
    }
}
