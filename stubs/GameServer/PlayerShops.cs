// Stand-in for the game's server: the player's shops, mall, money exchanges and wheel of the day.
using System;
using System.Collections.Generic;
using Cymevel.MercenarySoldier2.Protocols;

namespace GameServer
{
    public partial class Player
    {
        // the day the counts below belong to; a new day starts them again
        public DateTime ShopsDay = DateTime.Today;
        // money exchanges by type: how many today, and the last one
        public Dictionary<LJExchangeMoneyTypeEnum, int> ExchangeTimes = new Dictionary<LJExchangeMoneyTypeEnum, int>();
        public Dictionary<LJExchangeMoneyTypeEnum, DateTime> LastExchangeTime = new Dictionary<LJExchangeMoneyTypeEnum, DateTime>();
        // the shelves by shop type, and the paid refreshes of each today
        public Dictionary<LJShopTypeEnum, LJShopInfo> Shelves = new Dictionary<LJShopTypeEnum, LJShopInfo>();
        // the mall's goods bought today, by goods id
        public Dictionary<int, int> MallBought = new Dictionary<int, int>();
        // the wheel: rounds opened today, the open round's spins (null: none open), the energy
        // put in and the puts of today
        public int PanOpens;
        public List<int> PanRandoms;
        public int PanEnergy;
        public int PanEnergyPuts;

        /// <summary>
        /// Starts the day's counts again once the day has changed.
        /// </summary>
        public void NewShopsDay()
        {
            if (ShopsDay == DateTime.Today)
            {
                return;
            }
            ShopsDay = DateTime.Today;
            ExchangeTimes.Clear();
            MallBought.Clear();
            PanOpens = 0;
            PanEnergyPuts = 0;
            foreach (LJShopInfo shelf in Shelves.Values)
            {
                shelf.RefreshTimes = 0;
            }
        }

        /// <summary>
        /// The exchanges as the character info carries them: "type|times|last time" by type.
        /// </summary>
        public string ExchangeMoneyText()
        {
            NewShopsDay();
            List<string> items = new List<string>();
            foreach (LJExchangeMoneyTypeEnum type in Enum.GetValues(typeof(LJExchangeMoneyTypeEnum)))
            {
                int times;
                DateTime last;
                ExchangeTimes.TryGetValue(type, out times);
                LastExchangeTime.TryGetValue(type, out last);
                items.Add((int)type + "|" + times + "|" + last.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            return string.Join(",", items);
        }
    }
}
