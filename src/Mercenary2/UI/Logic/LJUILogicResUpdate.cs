/*
 * Logic for the resource update panel that only runs the base initialisation and registers no
 * handlers. The panel's own timer and OK button do the work.
 */
using UnityEngine;

using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Main;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicResUpdate : LJUILogic
    {

        public LJUILogicResUpdate(byte id, LJUIPanel panel)
            : base(id, panel)
        {
        }

        protected override bool Initial()
        {
            if (!base.Initial())
                return false;

            return true;
        }
    }
}
