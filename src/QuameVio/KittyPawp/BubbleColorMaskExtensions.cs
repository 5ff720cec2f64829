namespace QuameVio.KittyPawp
{
    public static class BubbleColorMaskExtensions
    {
        public static bool HasColor(this BubbleColorMask mask)
        {
            return mask != BubbleColorMask.none;
        }

        /// <summary>
        /// More than one colour bit is set.
        /// </summary>
        public static bool HasMultipleColors(this BubbleColorMask mask)
        {
            int bits = (int)mask;
            return (bits & (bits - 1)) != 0;
        }

        /// <summary>
        /// The two masks share a colour.
        /// </summary>
        public static bool IsColor(this BubbleColorMask mask, BubbleColorMask other)
        {
            return (mask & other) != BubbleColorMask.none;
        }
    }
}
