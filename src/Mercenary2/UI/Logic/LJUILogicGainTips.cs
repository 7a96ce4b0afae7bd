/*
 * Panel logic with no behavior beyond what the base constructor sets up.
 */
using Cymevel.Mercenary2.UI.Show.Panel;

namespace Cymevel.Mercenary2.UI.Logic
{
    class LJUILogicGainTips : LJUILogic
    {
        public LJUILogicGainTips(byte id, LJUIPanel panel) : base(id, panel){}
    }
}
