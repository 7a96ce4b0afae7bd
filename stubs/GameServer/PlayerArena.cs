// Stand-in for the game's server: the player's arena state. A player enters the arena the first
// time it asks for its arena info and takes the next rank; a won challenge swaps two ranks.
using System;
using System.Collections.Generic;
using Cymevel.MercenarySoldier2.Protocols;

namespace GameServer
{
    public partial class Player
    {
        // 0 until the player first opens the arena
        public int ArenaRank;
        public int ArenaTopMax;
        public int ArenaWinTimes;
        // the defenders (hero ids) that others fight
        public List<int> ArenaLineup = new List<int>();
        // the day the challenges are counted for, the challenges left and the tickets bought on it
        public DateTime ArenaDay;
        public int ArenaRemainTimes;
        public int ArenaBuyTicketTimes;
        public DateTime ArenaCoolDownTime;
        // the char ids of the opponents last offered
        public List<string> ArenaOpponents = new List<string>();
        // the last ten battles, either side, oldest first
        public List<LJArenaRecordInfo> ArenaRecords = new List<LJArenaRecordInfo>();
    }
}
