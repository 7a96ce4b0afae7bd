/*
 * Mall box panel with no behavior beyond its base LJUIPanel.
 */
using UnityEngine;
using Cymevel.Mercenary2.UI.Show.Widget;
namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelMallBox : LJUIPanel
    {
          public LJUIPanelMallBox(int id)
            : base(id)
        {

        }
    }
}
