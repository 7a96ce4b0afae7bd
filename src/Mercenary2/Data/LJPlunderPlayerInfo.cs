/*
 * Plain holder for a plunder opponent's rank, wins, icon, alliance, VIP rank and parsed player
 * data.
 */
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.Data
{
    public class LJPlunderPlayerInfo
    {
		public int Rank;
		public int WinTimes;
		public int Icon;
		public string Alliance;
		public LJVipRankEnum VipRank;

		public LJParsePlayer HeroInfo;
    }
}
