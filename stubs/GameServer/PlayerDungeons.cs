// Stand-in for the game's server: the player's part for the everyday dungeons and the expedition:
// each dungeon's wins today, the dungeon fight prepared and not yet ended, and the expedition's
// stage, resets, heroes' health and energy carried between stages and the enemies met.
using System;
using System.Collections.Generic;
using Cymevel.MercenarySoldier2.Protocols;

namespace GameServer
{
    public partial class Player
    {
        // the everyday dungeons by activity type: today's wins and the last fight's end
        public Dictionary<int, LJActivityInfo> Activities = new Dictionary<int, LJActivityInfo>();
        // the dungeon fight in progress (type 0: none), its difficulty and what a win gives
        public int ActivityFightType;
        public int ActivityFightLevel;
        public int ActivityFightMission;
        public List<LJGoodsInfo> ActivityFightDrops = new List<LJGoodsInfo>();

        // the expedition coins (money type 13)
        public int DragonCoin;
        // the expedition: the stages passed today (0 to 15), the resets of the day, each hero's
        // health and energy after its last stage, and the enemy record of each stage met
        public DateTime ExpeditionDay = DateTime.MinValue;
        public int ExpeditionMission;
        public int ExpeditionResetTimes;
        public List<LJFighterInfo> ExpeditionHeroes = new List<LJFighterInfo>();
        public List<ExpeditionEnemy> ExpeditionEnemies = new List<ExpeditionEnemy>();
        // a stage fight prepared and not yet ended
        public bool ExpeditionFighting;
    }
}
