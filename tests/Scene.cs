/*
 * Sets up the board world shared by the tests and wipes global state. The constructor clears the
 * player loop, then creates a camera, an audio manager, localisation, the bubble database and an
 * initialised board. Place takes pooled bubble prefabs and puts them into board cells. Reset
 * clears static and saved game state, and Run advances the loop in fixed thirtieth-of-a-second
 * frames.
 */
using System.Reflection;
using KittyPawp.Example;
using QuameVio.KittyPawp;
using UnityEngine;

/// <summary>
/// A board scene for the tests: camera, sound, localisation, bubble prefabs and a board.
/// </summary>
class Scene
{
    public readonly Board board;
    public readonly BubbleDatabase database;

    public Scene()
    {
        PlayerLoop.Clear();
        Prefabs.Camera();
        Prefabs.AudioManager();
        Prefabs.Localization();
        database = Prefabs.BubbleDatabase();
        // The board is instantiated and initialised before any Place call, because Place writes
        // into its cells.
        board = Object.Instantiate(Prefabs.Board());
        board.Init();
    }

    public T Place<T>(BubbleType bubbleType, int col, int row, BubbleColorMask color = BubbleColorMask.none) where T : BaseBubble
    {
        // The default of none keeps the colour the pooled prefab already has.
        T bubble = PoolManager.GetInstance(database.GetBubblePrefab(bubbleType)).GetComponent<T>();
        if (color != BubbleColorMask.none)
        {
            bubble.bubbleColorMask = color;
        }
        // The bubble's own layer decides which board layer the cell is written to.
        board.SetCell(col, row, bubble, bubble.layer);
        return bubble;
    }

    public ColoredBubble Place(int col, int row, BubbleColorMask color)
    {
        return Place<ColoredBubble>(BubbleType.normal, col, row, color);
    }

    /// <summary>
    /// Clears the world and the game's saved and static state.
    /// </summary>
    public static void Reset()
    {
        PlayerLoop.Clear();
        Random.InitState(1);
        PlayerPrefs.DeleteAll();
        Parse.ParseObject.ClearTable();
        FTAnalytics.playerDataWeb = new FTAnalytics.PlayerDataWeb();
        // Using -1 as the last second-chance level lets a second chance be offered on any real
        // level again.
        VideoAd.lastSecondChanceLevel = -1;
        ResetSaveService();
    }

    public static void ResetSaveService()
    {
        foreach (string name in new[] { "s_activeUser", "s_activePlayerData", "s_saver" })
        {
            // The fields are cleared by reflection because they are non-public statics. If a name
            // does not match, GetField returns null and the call throws.
            typeof(SaveService).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
    }

    public static void Run(float seconds)
    {
        // Steps about thirty frames per requested second. For example, 0.6 seconds runs roughly 18
        // frames, and the exact count depends on float accumulation.
        for (float time = 0f; time < seconds; time += 1f / 30f)
        {
            PlayerLoop.Frame(1f / 30f);
        }
    }
}
