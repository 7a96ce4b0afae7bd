/*
 * Extends the fight-end input with the MapId and MissionId of a PVE fight, the same pair
 * LJPVEFightePrepareProtocol sends.
 */
namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// pve战斗结算
    /// </summary>
    public class LJPVEFighteEndProtocol : LJFighteEndBase
    {
        //地图Id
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
