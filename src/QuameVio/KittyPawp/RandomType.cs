namespace QuameVio.KittyPawp
{
    /// <summary>
    /// Which randomizer of the level a random bubble draws from; its name is the bubble's label.
    /// </summary>
    public enum RandomType
    {
        r1 = 1, r2, r3, r4, r5, r6, r7, r8, r9, r10, r11, r12, r13, r14, r15
    }
}
