/*
 * Tests the level editor scene: painting, replacing and erasing bubbles from a palette, saving and
 * loading level files, trimming rows, placing the container at the top or bottom, drawing the grid
 * markers and opening the editor from another scene. Open resets the shared scene, clears the
 * editor's private static level request through reflection, builds the editor and runs one frame.
 * Open sets the editor field, which Cell, Markers and SaveStrings read. Input is simulated in
 * three steps: clicking a palette item with a pointer button, moving the mouse over a cell's world
 * position, and holding a mouse button for one frame.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using KittyPawp.Example;
using QuameVio.KittyPawp;
using QuameVio.KittyPawp.LevelEditor;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class LevelEditorTests
{
    LevelEditor editor;

    [Fact]
    public void PalettePaintsReplacesAndErasesAtTheHoveredCell()
    {
        Open();
        // The left pointer button puts red on mouse button 0 and the right one puts the eraser on
        // mouse button 1; the preview then follows the hovered cell.
        Select("normal red", PointerEventData.InputButton.Left);
        Select("Eraser", PointerEventData.InputButton.Right);
        Hover(2, 1);
        GameObject preview = GameObject.Find("Preview");
        Assert.Equal(Cell(2, 1), preview.transform.position);

        Press(0);
        IBubble red = editor.board.GetCell(2, 1);
        Assert.Equal(BubbleColorMask.red, red.bubbleColorMask);
        Assert.Equal(Cell(2, 1), red.gameObject.transform.position);

        // Painting over an occupied cell replaces its bubble: one bubble stays at (2, 1), and the
        // old one's object is destroyed, which Unity's == reports as null.
        Select("food blue", PointerEventData.InputButton.Left);
        Press(0);
        IBubble food = editor.board.GetCells(2, 1).Single();
        Assert.Equal(new object[] { BubbleType.food, BubbleColorMask.blue }, new object[] { food.bubbleType, food.bubbleColorMask });
        Assert.True(red.gameObject == null);

        Press(1);
        Assert.Empty(editor.board.GetCells(2, 1));
        Assert.True(food.gameObject == null);

        // Row -3 is off the board, so the preview is hidden.
        Hover(2, -3);
        Assert.False(preview.activeSelf);
    }

    [Fact]
    public void SavedLevelLoadsBackWithItsBubblesSettingsAndRandomizers()
    {
        Open();
        Paint("normal red", 0, 0);
        Paint("kittyLitter teal", 3, 1);
        Paint("movingSteel", 5, 2);
        Paint("normal green", 6, 4);
        ColoredBubble random = (ColoredBubble)editor.board.GetCell(6, 4);
        // The green bubble becomes randomizable with no colour and type r2; after reloading it
        // shows the label "R2".
        random.bubbleColorMask = BubbleColorMask.none;
        random.isRandomizable = true;
        random.randomType = RandomType.r2;
        editor.levelSettings.gameMode = GameMode.fallingCeiling;
        editor.levelSettings.bubbleCount = 42;
        editor.levelSettings.colorWeights[2].weight = 3f;
        editor.colorRandomizers[1].randomMethod = RandomMethod.once;
        editor.colorRandomizers[1].tealRandomWeight = 7f;
        // The bubbles are captured as sorted strings before saving, so the round-trip check
        // doesn't depend on cell order.
        string[] bubbles = SaveStrings();
        string path = Application.dataPath + "/DynamicAssets/Resources/LevelData/level_editortest.txt";
        // The file goes under Resources so Load can find it by name, and finally deletes it even
        // when Save or Load fails.
        try
        {
            Assert.True(editor.Save("level_editortest.txt"));
            Open();
            Assert.True(editor.Load("level_editortest"));
        }
        finally
        {
            File.Delete(path);
        }

        Assert.Equal(bubbles, SaveStrings());
        Assert.Equal(new object[] { GameMode.fallingCeiling, 42, 3f }, new object[] { editor.levelSettings.gameMode, editor.levelSettings.bubbleCount, editor.levelSettings.colorWeights[2].weight });
        Assert.Equal(new object[] { RandomType.r2, RandomMethod.once, 7f }, new object[] { editor.colorRandomizers[1].randomType, editor.colorRandomizers[1].randomMethod, editor.colorRandomizers[1].tealRandomWeight });
        Assert.Equal("R2", editor.board.GetCell(6, 4).gameObject.GetComponentInChildren<TextMeshPro>().text);

        // Loading a missing file returns false and keeps the level already loaded, with its name
        // and its 4 bubbles.
        Assert.False(editor.Load("level_missing"));
        Assert.Equal("level_editortest", editor.fileNameWithoutExt);
        Assert.Equal(4, editor.board.GetSize());
    }

    [Fact]
    public void TrimKeepsRowParityAndTopAndBottomPlaceTheContainer()
    {
        Open();
        // Red at row 3 and blue at row 6 end up at rows 1 and 4 after trimming: a shift of 2, an
        // even number, so odd and even rows keep their parity, and 5 rows remain.
        Paint("normal red", 4, 3);
        Paint("normal blue", 2, 6);
        Click("Trim");
        IBubble red = editor.board.GetCell(4, 1);
        Assert.Equal(BubbleColorMask.red, red.bubbleColorMask);
        Assert.Equal(BubbleColorMask.blue, editor.board.GetCell(2, 4).bubbleColorMask);
        Assert.Equal(5, editor.board.rowCount);
        Assert.Equal(Cell(4, 1), red.gameObject.transform.position);
        Frame();
        // Rows alternate 11 and 10 markers, so 5 rows give 3 × 11 + 2 × 10 = 53.
        Assert.Equal(5 * 11 - 2, Markers().Length);

        Click("Top");
        // Top places the container at the board's maxY; Bottom places the row-4 cell 0.5 plus 9
        // row spacings below the top of the screen.
        Assert.Equal(editor.board.maxY, editor.board.bubbleContainer.position.y, 3);
        Click("Bottom");
        float top = Camera.main.ScreenToWorldPoint(Vector3.up * Screen.height).y;
        Assert.Equal(top - 0.5f - 9 * editor.board.verticalDistanceBetweenBubbles, Cell(2, 4).y, 3);
    }

    [Fact]
    public void GridDrawerMarksEveryValidCellAndRedrawsOnResize()
    {
        Open();
        // A new editor shows 10 rows, five of 11 and five of 10, which is 105 markers, and (9, 9)
        // is one of them.
        Assert.Equal(5 * 11 + 5 * 10, Markers().Length);
        Assert.Contains(Cell(9, 9), Markers().Select(m => m.transform.position));

        editor.Top();
        // Painting at row 12 grows the grid to 13 rows: 7 × 11 + 6 × 10 = 137 markers.
        Paint("racoon", 3, 12);
        Assert.Equal(7 * 11 + 6 * 10, Markers().Length);
        Assert.Contains(Cell(3, 12), Markers().Select(m => m.transform.position));
    }

    [Fact]
    public void GoToSceneAndLoadLevelOpensTheEditorOnThatLevel()
    {
        Reset();
        // This object stands for the scene being left; after the request and two frames it is
        // destroyed and the editor opens level_2 as index 1 in time attack, with every bubble from
        // the resource file.
        GameObject game = new GameObject("Game");
        PlayerLoop.RegisterScene("LevelEditor", () => LevelEditorScene.Build());
        try
        {
            LevelEditor.GoToSceneAndLoadLevel("level_2");
            Frame();
            Frame();
        }
        finally
        {
            // The static request is cleared even on failure, so later tests don't open level_2.
            SetRequestedLevel(null);
        }
        editor = Object.FindObjectOfType<LevelEditor>();

        Assert.True(game == null);
        Assert.Equal(new object[] { "level_2", 1, GameMode.timeAttack }, new object[] { editor.fileNameWithoutExt, editor.levelIndex, editor.levelSettings.gameMode });
        Assert.Equal(new LocalLevelLoader().LoadFromResources("level_2").bubbles.Count, editor.board.GetSize());
    }

    void Reset()
    {
        Scene.Reset();
        SetRequestedLevel(null);
    }

    void Open()
    {
        Reset();
        editor = LevelEditorScene.Build();
        Frame();
    }

    static void SetRequestedLevel(string name)
    {
        // The field is static and private, so the reflection call passes a null target.
        typeof(LevelEditor).GetField("s_levelFileNameWithoutExt", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, name);
    }

    static void Select(string item, PointerEventData.InputButton button)
    {
        // Calls the palette item's click handler directly with the given button and skips the
        // event system.
        GameObject.Find(item).GetComponent<BasePaintable>().OnPointerClick(new PointerEventData { button = button });
    }

    static void Click(string button)
    {
        GameObject.Find(button).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
    }

    void Paint(string item, int col, int row)
    {
        Select(item, PointerEventData.InputButton.Left);
        Hover(col, row);
        Press(0);
    }

    void Hover(int col, int row)
    {
        Input.mousePosition = Camera.main.WorldToScreenPoint(Cell(col, row));
        Frame();
    }

    static void Press(int button)
    {
        // Holds the button for exactly one frame; the release comes after it without another
        // frame, so the next frame sees the button up.
        Input.SetMouseButton(button, true);
        Frame();
        Input.SetMouseButton(button, false);
    }

    Vector3 Cell(int col, int row)
    {
        // World position of a cell: the container's position plus the cell's offset on the board,
        // used both to place the mouse and to check positions.
        return editor.board.bubbleContainer.position + (Vector3)editor.board.GetPositionOnBoard(col, row);
    }

    SpriteRenderer[] Markers()
    {
        return editor.boardGridDrawer.GetComponentsInChildren<SpriteRenderer>();
    }

    string[] SaveStrings()
    {
        // Prefixing the type and sorting lets two boards be compared whatever their cell order.
        return editor.board.cells.Select(b => b.bubbleType + b.ToSaveString()).OrderBy(s => s).ToArray();
    }

    static void Frame()
    {
        PlayerLoop.Frame(1f / 30f);
    }
}
