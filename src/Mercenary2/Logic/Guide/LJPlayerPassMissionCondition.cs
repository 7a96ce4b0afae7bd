/*
 * Searches each PVE map's missions for one with the configured id that is marked passed. A mission
 * with that id that is not passed does not count.
 */
using Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2.Logic.Guide
{
	/// <summary>
	/// 关卡value已通过
	/// </summary>
	public class LJPlayerPassMissionCondition : LJGuidePlayerCondition
	{
		public LJPlayerPassMissionCondition(LJDtPlayerMe playerMe, int value) : base(playerMe, value)
		{
		}

		protected override bool IsPassed()
		{
			return playerMe != null && playerMe.PVEMaps.Exists(map => map.Missions.Exists(mission => mission.Id == value && mission.IsPass));
		}
	}
}
