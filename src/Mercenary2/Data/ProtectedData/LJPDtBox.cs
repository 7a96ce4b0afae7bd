/*
 * Fills every box field except Goods from server data, with no config lookup. Prepared is set, and
 * the handler, if given, is called before Prepare returns.
 */
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.Data.ProtectedData
{
    public class LJPDtBox : LJDtBox
    {
        protected DataPreparedHandler handler;

        public LJPDtBox()
        {
        }

        public bool Prepared
        {
            get;
            protected set;
        }

        public void Prepare( LJCharBoxInfo info, DataPreparedHandler handler )
        {
            BoxType = (LJBoxTypeEnum)info.BoxType;
            FreeTimes = info.FreeTimes;
            NextFreeTime = info.NextFreeTime;
            NextResetTime = info.NextResetTime;
            Prepared = true;
            if ( handler != null )
            {
                handler.Invoke( );
            }
        }
    }
}
