/*
 * Panel logic with no behaviour of its own: the constructor passes id and panel to LJUILogic, and
 * Initial returns false only when the base initialisation fails, otherwise true.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Logic;
using Cymevel.Mercenary2.Logic.Guide;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Show;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.Data.ProtectedData;

namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicActivityPurchase : LJUILogic
    {
        public LJUILogicActivityPurchase(byte id, LJUIPanel panel)
            : base(id, panel)
        {
        }

        protected override bool Initial()
        {
            if (!base.Initial())
	        {
		        return false;
	        }

            return true;
        }
    }
}
