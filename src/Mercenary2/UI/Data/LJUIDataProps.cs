/*
 * Holds shared UI state for the props feature in a single lazily created instance. Other code
 * reads and writes its public fields directly.
 */
namespace Cymevel.Mercenary2.UI.Data
{
    public class LJUIDataProps : LJUIData
    {
        private static LJUIDataProps _handler = null;

        public static LJUIDataProps Instance
        {
            get
            {
                // A disposed instance is dropped here, so the next line builds a fresh one.
                // Callers that kept the old reference still hold the disposed object.
                if (_handler != null && _handler.IsDispose) _handler = null;
                if (_handler == null)
                    _handler = new LJUIDataProps();
                return _handler;
            }
        }

        public int PrepChoosePropIndex;

        public int CurSelectProp1ItemId;

        public int CurSelectProp2ItemId;

        public bool OpenFromPanelPropsSelect = false;
        
        public LJUIDataProps() { }
    }
}
