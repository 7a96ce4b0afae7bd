/*
 * Asks for one mission's count to be reset, naming the mission by MissionId alone with no map id,
 * unlike the PVE fight messages.
 */
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.MercenarySoldier2.Protocols
{
    //重置次数
    //因为可能更改成可重置很多关卡
    public class LJPVEResetMissionProtocol : LJClientSendProtocolBase
    {
        public LJPVEResetMissionProtocol()
        {
        }

        public int MissionId
        {
            get;
            set;
        }
    }
}
