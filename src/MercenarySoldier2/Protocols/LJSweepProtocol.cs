/*
 * Asks to sweep one mission, naming it by MissionId and choosing the kind of sweep with an
 * LJSweepType.
 */
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.MercenarySoldier2.Protocols
{
    //扫荡每个关卡的信息
    public class LJSweepProtocol : LJClientSendProtocolBase
    {
        public LJSweepProtocol()
        {
        }

        public int MissionId
        {
            get;
            set;
        }

        public LJSweepType SweepType
        {
            get;
            set;
        }
    }
}
