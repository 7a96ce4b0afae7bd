// Stand-in for the game's server: a player's place in an alliance (its job, when it joined, its
// contribution, whom it worshipped today and the worship rewards waiting for it), and the
// alliances themselves, kept in memory beside the players and shared by every account on the
// server. An alliance's members are the players whose Alliance it is.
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

        public Alliance()
        {
            Id = nextId++;
        }
    }
}
