/*
 * Takes the player data from the guide event manager singleton instead of a constructor argument.
 * It fails when no player data is loaded.
 */
using Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2.Logic.Guide
{
	/// <summary>
	/// 关卡获得的星数总和不少于value
	/// </summary>
	public class LJGainStarNum : LJGuideCondition
	{
		private int starNum;

		public LJGainStarNum(int starNum)
		{
			this.starNum = starNum;
		}

		public bool IsPassed(string subCondition)
		{
			LJDtPlayerMe playerMe = Singleton<LJGuideEventManager>.GetSingleton.mDtPlaymeData;
			if (playerMe == null)
			{
				return false;
			}
			int stars = 0;
			foreach (LJDtPVEMap map in playerMe.PVEMaps)
			{
				foreach (LJDtMission mission in map.Missions)
				{
					stars += mission.StarCount;
				}
			}
			// The total covers every mission of every PVE map. For example, missions with 3, 2 and
			// 1 stars total 6, which passes a threshold of 6 but not 7.
			return stars >= starNum;
		}

		public bool IsPassed(int index)
		{
			return IsPassed(string.Empty);
		}
	}
}
