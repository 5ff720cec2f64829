/*
 * A small value type that ties a bubble color mask to a float weight; unlike the classes beside
 * it, it is not marked serializable.
 */
namespace QuameVio.KittyPawp
{
    public struct ColorWeight
    {
        public BubbleColorMask color;
        public float weight;

        public ColorWeight(BubbleColorMask color, float weight)
        {
            this.color = color;
            this.weight = weight;
        }
    }
}
