using UnityEngine;

namespace QuameVio.KittyPawp.LevelEditor
{
    /// <summary>
    /// A left-clicked palette item becomes the editor's left-button paint, a right-clicked one its
    /// right-button paint.
    /// </summary>
    public class LevelEditorPalette : MonoBehaviour
    {
        [SerializeField]
        LevelEditor levelEditor;
        [SerializeField]
        BasePaintable[] paintables;

        void Awake()
        {
            foreach (BasePaintable paintable in paintables)
            {
                paintable.LeftClickEvent += p => levelEditor.activePaint1 = p;
                paintable.RightClickEvent += p => levelEditor.activePaint2 = p;
            }
        }
    }
}
