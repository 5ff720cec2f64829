using System;
using System.Collections.Generic;

namespace QuameVio.KittyPawp
{
    /// <summary>
    /// A level as it is saved: its settings, its bubbles and its colour randomizers.
    /// </summary>
    [Serializable]
    public class LevelData
    {
        public int rowCount;
        public LevelSettings levelSettings;
        public List<BubbleTypeBubbleDataPair> bubbles;
        public ColorRandomizer[] colorRandomizers;
    }
}
