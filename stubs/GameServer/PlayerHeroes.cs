// Stand-in for the game's server: the player's part for the heroes area. The heroes themselves
// (star, star pieces, quality, skill levels) are the LJHeroInfo entries of Player.Heroes.
using System;

namespace GameServer
{
    public partial class Player
    {
        // skill point purchases made on BuySkillPointDay
        public int BuySkillPointTimes;
        public DateTime BuySkillPointDay = DateTime.MinValue;

        /// <summary>
        /// What a new character starts with for its heroes (the stand-in has no drops yet): the
        /// fragments of its starter hero and of the first hero it can summon.
        /// </summary>
        public void StartHeroes()
        {
            AddItem(1101, 30);
            AddItem(20001, 10);
        }
    }
}
