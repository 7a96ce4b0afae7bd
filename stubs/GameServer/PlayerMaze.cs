// Stand-in for the game's server: the player's maze (the mystic castle): the castle row entered
// (0: none), the cell the team stands on, the cells cleared, the lineup it entered with, the day's
// steps, buys and resets, the fight under way with what a win of it gives, and the maze coins won.
using System;
using System.Collections.Generic;
using Cymevel.MercenarySoldier2.Protocols;

namespace GameServer
{
    public partial class Player
    {
        // no table gives a day's free steps: the stand-in gives as many as the client's own local
        // maze has (LJPDtMazeLogic's virtual info)
        public const int MazeFreeStepsADay = 10;

        public int MazeConfigId;
        public int MazePoint;
        public List<int> MazePassPoints = new List<int>();
        public int MazeBoxes;
        public int MazeMonsters;
        public bool MazeAwardTaken;
        public List<int> MazeHeroes = new List<int>();
        public List<LJPveFriend> MazeFriends = new List<LJPveFriend>();

        public DateTime MazeDay = DateTime.MinValue;
        public int MazeFreeSteps;
        public int MazeBoughtSteps;
        public int MazeBuys;
        public int MazeResets;

        // the maze coins (money type 15) the mazes gave
        public int MazeCoins;

        // the cell of the fight met (-1: none), the cell the team came from, and the fight's drops
        public int MazeFightPoint = -1;
        public int MazeFightFrom;
        public List<LJGoodsInfo> MazeFightDrops = new List<LJGoodsInfo>();

        /// <summary>
        /// A new day gives the day's free steps again and starts its buys and resets from none.
        /// </summary>
        public void MazeNewDay()
        {
            if (MazeDay != DateTime.Today)
            {
                MazeDay = DateTime.Today;
                MazeFreeSteps = MazeFreeStepsADay;
                MazeBuys = 0;
                MazeResets = 0;
            }
        }
    }
}
