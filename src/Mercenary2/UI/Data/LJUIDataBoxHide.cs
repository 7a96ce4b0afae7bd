/*
 * Shares a single IsHide flag through a lazily created instance. That instance is replaced by a
 * new one, with IsHide back to false, once the old one reports IsDispose.
 */
namespace Cymevel.Mercenary2.UI.Data
{
    public class LJUIDataBoxHide : LJUIData
    {
        public LJUIDataBoxHide()
        {
            
        }

        static private LJUIDataBoxHide handler = null;
        static public LJUIDataBoxHide Instance
        {
            get
            {
                if ((handler != null) && handler.IsDispose)
                {
                    handler = null;
                }
                if (handler == null)
                {
                    handler = new LJUIDataBoxHide();
                }

                return handler;
            }
        }
                
        public bool IsHide
        {
            get;
            set;
        }
    }
}
