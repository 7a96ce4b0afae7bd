// Stand-in for the game's server: a player's place in an alliance (its job, when it joined, its
// contribution, whom it worshipped today and the worship rewards waiting for it, its raid fights
// today), and the alliances themselves with their war (the raid's chapters, the goods these
// dropped and who asked for them), kept in memory beside the players and shared by every account
// on the server. An alliance's members are the players whose Alliance it is.
using System;
using System.Collections.Generic;
using Cymevel.MercenarySoldier2.Protocols;

namespace GameServer
{
    public partial class Player
    {
        // null when the player is in no alliance
        public Alliance Alliance;
        public LJAllianceJobType AllianceJob;
        public DateTime AllianceJoinTime;
        // all the player gave its alliance, and what it gave on ContributionDay
        public int AllianceContribution;
        public int DayContribution;
        public DateTime ContributionDay;
        // the members this player worshipped on WorshipDay
        public List<string> WorshippedToday = new List<string>();
        public DateTime WorshipDay;
        // what others' worship left for this player to take: money type and count
        public Dictionary<int, int> WorshipAward = new Dictionary<int, int>();
        // raid fights by chapter on RaidDay, and the fight prepared: its chapter and its drops
        public Dictionary<string, int> RaidChallenges = new Dictionary<string, int>();
        public DateTime RaidDay;
        public int RaidChapter;
        public List<LJFightDropItem> RaidPlayerDrops;
        public List<LJFightDropItem> RaidGuildDrops;
    }

    /// <summary>
    /// An opened chapter of an alliance's raid: where the fight is (its info, the health left of
    /// the current group's monsters), who fights it now, and each fight's record.
    /// </summary>
    public class AllianceWar
    {
        public LJAllianceWarInfo Info;
        public List<int> MonsterHealth = new List<int>();
        public Player Fighter;
        public DateTime EnterTime;
        public List<AllianceFight> Fights = new List<AllianceFight>();
    }

    public class AllianceFight
    {
        public Player Fighter;
        public int MissionId;
        public int Damage;
        public DateTime Time;
        public int Seed;
        public string Challenger;
        public string Accepter;
        public string FightEnd;
        public string LineupHeros;
    }

    public class Alliance
    {
        // every alliance on the server (under the store's lock)
        public static readonly List<Alliance> All = new List<Alliance>();
        private static int nextId = 1001;

        public int Id;
        public string Name;
        public string Notice;
        public int LogoId;
        public int Level;
        public int JoinLevel;
        public LJAllianceSettingType JoinType = LJAllianceSettingType.Request;
        // the alliance's contribution, which opens and resets its war's chapters
        public int Contribution;
        // the char ids of the players that asked to join, oldest first
        public List<string> Requests = new List<string>();
        // the raid's opened chapters by id; the goods they dropped (item id -> count left); who
        // asked for which goods, in the order they asked; the goods handed out
        public Dictionary<int, AllianceWar> Wars = new Dictionary<int, AllianceWar>();
        public Dictionary<int, int> Goods = new Dictionary<int, int>();
        public List<KeyValuePair<string, int>> GoodsAsks = new List<KeyValuePair<string, int>>();
        public List<LJGoodsAssignRecord> AssignRecords = new List<LJGoodsAssignRecord>();
        public DateTime NextAssignTime;

        public Alliance()
        {
            Id = nextId++;
        }
    }
}
