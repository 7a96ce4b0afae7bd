/*
 * Game-wide limits, hero move speeds, map id starts, scene object names and collect time, all kept
 * as constants.
 */
using UnityEngine;

namespace Cymevel.Mercenary2
{
	public static class LJDefineGame
	{
		// 角色
		public const int PlayerMaxLevel = 80;
		// 星星
		public const int FightMaxStar = 3;
		// 地图
		public const float DefaultHeroMoveSpeed = 5.5f;
		public const float VirtualHeroMoveSpeed = 6.5f;
		/// <summary>
		/// Map ids start at 1 for general maps, 101 for elite maps and 209 for AllianceTuitu maps.
		/// </summary>
		public const int GenMapBeginId = 1;
		public const int EliteMapBeginId = 101;
		public const int AllianceTuituBeginId = 209;
		public const string DefaultPathManagerName = "PathManager";
		public const string BoxColliderWaterName = "BoxWater";
		public const string BoxColliderDesertName = "BoxDesert";
		//公会突袭
		public const float DefaultCollectTime = 5f;
	}
}
