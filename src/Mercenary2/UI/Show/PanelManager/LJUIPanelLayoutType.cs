/*
 * Describes how a panel can be placed through an empty base type with two kinds derived from it.
 * The tiled kind holds one of four LayoutType values, Left by default. The anchor kind holds a
 * target panel and one of nine Side values, also Left by default.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Cymevel.Mercenary2.UI;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;

namespace Cymevel.Mercenary2.UI.Show.PanelManager
{
    public class LJUIPanelLayoutType
    {
    }
    public class LJUIPanelLayoutTiled : LJUIPanelLayoutType
    {
        public LayoutType type = LayoutType.Left;
        public enum LayoutType
        {
            Stack,
            Left,
            Middle,
            Right,
        }
    }
    public class LJUIPanelLayoutAnchor : LJUIPanelLayoutType
    {
        public LJUIPanel target;
        public Side side = Side.Left;
        public enum Side
        {
            BottomLeft,
            Left,
            TopLeft,
            Top,
            TopRight,
            Right,
            BottomRight,
            Bottom,
            Center,
        }
    }
}
