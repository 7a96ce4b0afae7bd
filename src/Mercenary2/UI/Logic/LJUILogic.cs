/*
 * Pairs a byte id with a UI panel: the constructor stores both, writes the id into the panel's
 * LogicId, then calls the virtual Initial hook, which reports false when no panel is held. Destroy
 * passes destruction on to the panel.
 */
using Cymevel.Mercenary2.UI.Show.Panel;

namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogic
    { 
        public LJUILogic(byte id, LJUIPanel panel)
        {
            ID = id;           
            Panel = panel;
            Panel.LogicId = id;
            // Initial is virtual and called from this constructor, so a derived override runs
            // before the derived constructor's own body.
            Initial();
        }
        public byte ID
        {
            get;
            set;
        }
        public LJUIPanel Panel
        {
            get;
            private set;
        }
        protected virtual bool Initial()
        {            
            if (null == Panel)
                return false;
            return true;
        }
        public void Destroy()
        {
            if (null != Panel)
                Panel.Destroy();
        }
        public virtual void Clear()
        {
        }
    }
}
