/*
 * Two more lazily created UI data singletons: one holds the sound flags for the equipment panel,
 * and the other has no fields of its own and serves a shared animation action.
 */
namespace Cymevel.Mercenary2.UI.Data
{
    public class LJUIDataEquipUI : LJUIData
    {
        public bool PlayComSound 
        {
            get;
            set;
         }
        public bool IsPlayStrengthSound
        {
            get;
            set;
        }
        private static LJUIDataEquipUI handler = null;
        /// <summary>
        /// A disposed instance is dropped and replaced on the next read, so callers never get a
        /// disposed object back; LJUIDataComAnimAction.Instance below follows the same rule.
        /// </summary>
        public static LJUIDataEquipUI Instance
        {
            get
            {
                if (handler != null && handler.IsDispose)
                {
                    handler = null;
                }
                if (handler == null)
                {
                    handler = new LJUIDataEquipUI();
                    return handler;
                }
                return handler;
            }
        }
    }
    public class LJUIDataComAnimAction : LJUIData
    {
        private static LJUIDataComAnimAction handler = null;
        public static LJUIDataComAnimAction Instance
        {
            get
            {
                if (handler != null && handler.IsDispose)
                {
                    handler = null;
                }
                if (handler == null)
                {
                    handler = new LJUIDataComAnimAction();
                    return handler;
                }
                return handler;
            }
        }
    }
}
