/*
 * Panel logic with no behaviour of its own: the constructor passes id and panel to LJUILogic, and
 * Initial returns the base result unchanged.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Logic;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Show;
using Cymevel.Mercenary2.UI.Show.Panel;

namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicActivityMain : LJUILogic
    {
        public LJUILogicActivityMain(byte id, LJUIPanel panel)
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
