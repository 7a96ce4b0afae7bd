/*
 * A request that marks a mission as passed, naming it by the same MapId and MissionId pair that
 * the PVE fight messages use.
 */
namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 设置关卡通过
    /// </summary>
    public class LJTestSetMissionPassProtocol : LJClientSendProtocolBase
    {
        public LJTestSetMissionPassProtocol()
        {
        }

        public int MapId
        {
            get;
            set;
        }

        public int MissionId
        {
            get;
            set;
        }
    }
}
