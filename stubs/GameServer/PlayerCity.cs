// Stand-in for the game's server: the player's state for the city and its common screens: the
// city boxes left to pick, the shares, the failed recharge orders reported and the linked platform accounts.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class Player
    {
        // a new character finds a box on each place of the game master's CityBoxPositions
        public int CityBoxCount = CityBoxPlaces();
        public int ShareTimes = 0;
        public DateTime LastShareTime = DateTime.MinValue;
        // "orderId,goodsId" of each recharge order the client gave up on
        public List<string> FailedOrders = new List<string>();
        // the platform accounts linked to the character
        public List<string> BoundAccounts = new List<string>();

        private static int CityBoxPlaces()
        {
            string places = ConfigTable.Get("GameMaster").Rows[0].Text("CityBoxPositions");
            return Array.FindAll(places.Split(','), p => p.Split('|').Length == 3).Length;
        }
    }
}
