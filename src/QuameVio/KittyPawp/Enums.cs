/*
 * Defines the game's enumerations for boosters, bubble kinds and colors, coin packs, login-button
 * state, game modes, hex-grid neighbor directions, collectible items and random-choice modes.
 * BubbleColorMask alone is a bit-flag set, where values combine with bitwise OR; the others name
 * one choice each.
 */
using System;

namespace QuameVio.KittyPawp
{
    /// <summary>
    /// Values run 0 to 7 and differ from the ItemType numbers for the same booster names.
    /// </summary>
    public enum BoosterType
    {
        rainbowBubble = 0,
        catNipBubble = 1,
        laserPointer = 2,
        catScratch = 3,
        catTrapSlow = 4,
        plusTime = 5,
        plusBubble = 6,
        racoonBubble = 7
    }

    /// <summary>
    /// Each color is a distinct power of two, so one mask can hold several colors. For example, red
    /// | blue is 1 + 8 = 9, and none (0) means no color is set.
    /// </summary>
    [Flags]
    public enum BubbleColorMask
    {
        none = 0,
        red = 1,
        yellow = 2,
        green = 4,
        blue = 8,
        purple = 16,
        teal = 32
    }

    /// <summary>
    /// undefined is 0, so a default-initialized BubbleType reads as undefined rather than normal.
    /// </summary>
    public enum BubbleType
    {
        undefined = 0,
        normal = 1,
        food = 2,
        steel = 3,
        wildcard = 4,
        anchor = 5,
        rainbow = 6,
        catNip = 7,
        kittyLitter = 8,
        yarnBall = 9,
        catScratch = 10,
        retractableSpike = 11,
        morph = 12,
        racoon = 13,
        fireball = 14,
        movingSteel = 15,
        vanishing = 16
    }

    public enum CoinPackType
    {
        coinPack1 = 0,
        coinPack2 = 1,
        coinPack3 = 2,
        coinPack4 = 3,
        coinPack5 = 4,
        coinPack6 = 5,
        coinPack7 = 6,
        coinPack8 = 7
    }

    /// <summary>
    /// A default-initialized value is notReady (0).
    /// </summary>
    public enum FacebookButtonState
    {
        notReady = 0,
        readyForLogin = 1,
        connecting = 2,
        failed = 3,
        readyForLogout = 4
    }

    /// <summary>
    /// As with BubbleType, undefined is 0, so an unset GameMode is distinguishable from regular.
    /// </summary>
    public enum GameMode
    {
        undefined = 0,
        regular = 1,
        timeAttack = 2,
        fallingCeiling = 3
    }

    /// <summary>
    /// Six neighbor directions of a hexagonal cell: four diagonal and two horizontal.
    /// </summary>
    public enum HexDirection
    {
        topLeft = 0,
        topRight = 1,
        bottomLeft = 2,
        bottomRight = 3,
        left = 4,
        right = 5
    }

    /// <summary>
    /// ItemType puts coin at 0, which shifts the booster names up by one, and adds life at 9.
    /// Casting a BoosterType value straight to ItemType therefore gives a different kind. For
    /// example, rainbowBubble (0) would become coin.
    /// </summary>
    public enum ItemType
    {
        coin = 0,
        rainbowBubble = 1,
        catNipBubble = 2,
        laserPointer = 3,
        catScratchBubble = 4,
        catTrapSlow = 5,
        plusTime = 6,
        plusBubble = 7,
        racoonBubble = 8,
        life = 9
    }

    /// <summary>
    /// undefined is 0, so a default value selects neither notOnce nor notEach.
    /// </summary>
    public enum RandomComplementMethod
    {
        undefined = 0,
        notOnce = 1,
        notEach = 2
    }

    public enum RandomMethod
    {
        each = 0,
        once = 1
    }

    public enum SuperType
    {
        catNip = 0,
        catScratch = 1
    }
}
