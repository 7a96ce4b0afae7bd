// Stand-in for the game's server: the player's part for exclusive equipment and plunder: the
// exclusive materials (apart from the bag), the plunder stamina, the defence (protection from
// plunder), the targets of the last refresh, the plunder fight in progress and the records.
using System;
using System.Collections.Generic;
using Cymevel.MercenarySoldier2.Protocols;

namespace GameServer
{
    public partial class Player
    {
        // exclusive materials and their chips by item id; flow: a new character starts with some
        // (see PlunderStart) to compose, engrave and be plundered
        public Dictionary<int, int> Materials = new Dictionary<int, int>();
        // plunder stamina and the time its recovery counts from (MinValue: a new character's,
        // full)
        public int StaminaPoint;
        public DateTime StaminaTime = DateTime.MinValue;
        public DateTime DefendEndTime = DateTime.MinValue;
        // the chip of the last refresh and its targets' character ids, by index
        public int RobChip;
        public List<string> RobTargets = new List<string>();
        // the plunder fight prepared and not yet ended (null: none)
        public RobFight Robbing;
        public List<LJRobRecodeInfo> RobRecodes = new List<LJRobRecodeInfo>();

        public class RobFight
        {
            public int Index;
            public Player Target;
            public LJRobRecodeInfo Record;
        }

        /// <summary>
        /// flow: a new character's plunder things: two of the game master's rob and defence items
        /// and exclusive materials, six chips and two materials of the first chip the item table
        /// composes into a material.
        /// </summary>
        public void PlunderStart()
        {
            ConfigRow master = ConfigTable.Get("GameMaster").Rows[0];
            AddItem(master.Int("RobConsumeItemId"), 2);
            AddItem(master.Int("DefendItemId"), 2);
            foreach (ConfigRow row in ConfigTable.Get("Item").Rows)
            {
                List<int[]> formula = RequestHandler.Entries(row.Text("MergeFormula"));
                if (row.Int("MaterialType") == 1 && formula.Count == 1)
                {
                    Materials[formula[0][0]] = 6;
                    Materials[row.Int("Id")] = 2;
                    break;
                }
            }
        }

        public int MaterialCount(int id)
        {
            int count;
            Materials.TryGetValue(id, out count);
            return count;
        }

        /// <summary>
        /// The stamina now: StaminaRecovery points each StaminaRecoveryTime minutes up to the
        /// level's VigourCount; a new character's is full.
        /// </summary>
        public int Stamina()
        {
            ConfigRow master = ConfigTable.Get("GameMaster").Rows[0];
            int max = 0;
            foreach (ConfigRow row in ConfigTable.Get("CharLevelSetting").Rows)
            {
                if (row.Int("Level") == Level)
                {
                    max = row.Int("VigourCount");
                }
            }
            DateTime now = DateTime.Now;
            if (StaminaTime == DateTime.MinValue)
            {
                StaminaPoint = max;
                StaminaTime = now;
            }
            int minutes = Math.Max(1, master.Int("StaminaRecoveryTime"));
            int times = (int)((now - StaminaTime).TotalMinutes / minutes);
            if (StaminaPoint >= max)
            {
                StaminaTime = now;
            }
            else if (times > 0)
            {
                StaminaPoint = Math.Min(max, StaminaPoint + times * master.Int("StaminaRecovery"));
                StaminaTime = StaminaTime.AddMinutes(times * minutes);
            }
            return StaminaPoint;
        }
    }
}
