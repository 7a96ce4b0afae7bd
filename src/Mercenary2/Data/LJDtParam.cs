/*
 * The runtime type of these parameters selects the part in LJData. Query parameters add Refresh,
 * which makes a part that is already loaded fetch again.
 */
using System.Xml.Serialization;

namespace Cymevel.Mercenary2.Data
{
    public abstract class LJDtParam
    {
        protected LJDtParam()
        {

        }
    }
    public abstract class LJDtQueryParam : LJDtParam
    {
        protected LJDtQueryParam()
        {

        }

        public bool Refresh
        {
            get;
            set;
        }
    }

    public abstract class LJDtOperationParam : LJDtParam
    {
        protected LJDtOperationParam()
        {
        }
    }
}
