// Stand-in for the game's server: the player's PVE campaign state besides the maps (Player.Maps):
// the fight prepared and not yet ended, with what a win of it gives.
using System.Collections.Generic;
using Cymevel.MercenarySoldier2.Protocols;

namespace GameServer
{
    public partial class Player
    {
        // the mission of the fight in progress (0: none) and its drops, given at a win
        public int PveFightMission;
        public int PveFightGold;
        public List<LJGoodsInfo> PveFightDrops = new List<LJGoodsInfo>();
    }
}
