/*
 * Declares a level-editor brush that reports hover state, click-only mode and an icon. It receives
 * click and hover callbacks with the editor and a grid position; OnHoverExit gets no position.
 */
using UnityEngine;

namespace QuameVio.KittyPawp.LevelEditor
{
    public interface IPaintable
    {
        bool isHovering { get; }
        bool clickOnly { get; }
        GameObject iconPrefab { get; }

        void OnClick(LevelEditor levelEditor, GridPosition gridPosition);
        void OnHoverEnter(LevelEditor levelEditor, GridPosition gridPosition);
        void OnHoverStay(LevelEditor levelEditor, GridPosition gridPosition);
        void OnHoverExit(LevelEditor levelEditor);
    }
}
