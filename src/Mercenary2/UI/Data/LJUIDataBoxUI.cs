/*
 * Shares three pick-related flags between UI code through one lazily created instance. When that
 * instance reports IsDispose it is replaced, and all three flags read false again.
 */
namespace Cymevel.Mercenary2.UI.Data
{
    public class LJUIDataBoxUI : LJUIData
    {
        public LJUIDataBoxUI()
        {
            
        }

        static private LJUIDataBoxUI handler = null;
        static public LJUIDataBoxUI Instance
        {
            get
            {
                if ((handler != null) && handler.IsDispose)
                {
                    handler = null;
                }
                if (handler == null)
                {
                    handler = new LJUIDataBoxUI();
                }

                return handler;
            }
        }

        /// <summary>
        /// Each of these flags starts false and only changes when other code sets it.
        /// </summary>
        public bool IsPickOne
        {
            get;
            set;
        }

        public bool IsPickUpSuccess
        {
            get;
            set;
        }

        public bool IsPickedAll
        {
            get;
            set;
        }
    }
}
