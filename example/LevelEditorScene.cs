using System;
using System.Collections.Generic;
using QuameVio.KittyPawp;
using QuameVio.KittyPawp.LevelEditor;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace KittyPawp.Example
{
    /// <summary>
    /// The LevelEditor scene: the editor with its board and grid drawer, a palette of bubble
    /// paints and an eraser, and the Save, Load, Trim, Top and Bottom buttons.
    /// </summary>
    public static class LevelEditorScene
    {
        public static LevelEditor Build()
        {
            Prefabs.Camera();
            Prefabs.Localization();

            BoardGridDrawer drawer = Prefabs.Prefab("BoardGridDrawer").AddComponent<BoardGridDrawer>();
            drawer.circle1Prefab = Prefabs.Art("GridCircleEven");
            drawer.circle2Prefab = Prefabs.Art("GridCircleOdd");

            GameObject editorObject = Prefabs.Prefab("LevelEditor");
            LevelEditor editor = editorObject.AddComponent<LevelEditor>();
            editor.bubbleDatabase = Prefabs.BubbleDatabase();
            Prefabs.Set(editor, "boardPrefab", Prefabs.Board());
            Prefabs.Set(editor, "boardGridDrawerPrefab", drawer);
            editorObject.SetActive(true);

            GameObject palette = Prefabs.Prefab("Palette");
            GameObject preview = Prefabs.Art("Preview");
            List<BasePaintable> paintables = new List<BasePaintable> { Paintable(palette, "Eraser", BubbleType.undefined, BubbleColorMask.none, preview) };
            foreach (BubbleType bubbleType in new[] { BubbleType.normal, BubbleType.food, BubbleType.kittyLitter })
            {
                foreach (BubbleColorMask color in Prefabs.colors)
                {
                    paintables.Add(Paintable(palette, bubbleType + " " + color, bubbleType, color, preview));
                }
            }
            foreach (BubbleType bubbleType in new[] { BubbleType.morph, BubbleType.racoon, BubbleType.movingSteel })
            {
                paintables.Add(Paintable(palette, bubbleType.ToString(), bubbleType, BubbleColorMask.none, preview));
            }
            LevelEditorPalette paletteComponent = palette.AddComponent<LevelEditorPalette>();
            Prefabs.Set(paletteComponent, "levelEditor", editor);
            Prefabs.Set(paletteComponent, "paintables", paintables.ToArray());
            palette.SetActive(true);

            Button("Save", () => editor.Save());
            Button("Load", () => editor.Load(editor.fileNameWithoutExt));
            Button("Trim", editor.Trim);
            Button("Top", editor.Top);
            Button("Bottom", editor.Bottom);
            return editor;
        }

        static BasePaintable Paintable(GameObject palette, string name, BubbleType bubbleType, BubbleColorMask color, GameObject preview)
        {
            GameObject item = Prefabs.Child(palette, name);
            item.AddComponent<EventTrigger>();
            BubblePaintable paintable = item.AddComponent<BubblePaintable>();
            Prefabs.Set(paintable, "bubbleType", bubbleType);
            Prefabs.Set(paintable, "color", color);
            return Prefabs.Set(paintable, "previewPrefab", preview);
        }

        static void Button(string name, Action onClick)
        {
            new GameObject(name).AddComponent<Button>().onClick.AddListener(onClick);
        }
    }
}
