// Stand-in for the game's server: the equipment and bag area's part of the player. What a hero
// wears stays on its LJHeroInfo (EquipInfos, by slot); the items stay in the bag.
using System.Collections.Generic;
using Cymevel.MercenarySoldier2.Protocols;

namespace GameServer
{
    public partial class Player
    {
        // equipment: the items a new character starts with (item id, count), so that the bag's
        // jobs (sell, use, put on, strengthen, compose, combine) can be run from the city
        private static readonly int[,] StarterItems =
        {
            { 19001, 5 }, { 19002, 3 }, { 19101, 1 }, { 19102, 1 }, { 19105, 1 }, { 19201, 2 }, { 19301, 3 },
        };

        public void AddStarterItems()
        {
            for (int i = 0; i < StarterItems.GetLength(0); i++)
            {
                AddItem(StarterItems[i, 0], StarterItems[i, 1]);
            }
        }

        public LJHeroInfo Hero(int heroId)
        {
            return Heroes.Find(h => h.HeroId == heroId);
        }
    }
}
