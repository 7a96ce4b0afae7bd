/*
 * Declares the activity purchase panel, a bare LJUIPanel subclass whose constructor only passes
 * the panel id to the base class and adds no behaviour of its own.
 */
using UnityEngine;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Data.ProtectedData;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message;


namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelActivityPurchase : LJUIPanel
    {
        public LJUIPanelActivityPurchase(int id)
            : base(id)
        {
 
        }
    }
}
