/*
 * Resource, effect, item, goods and font ids used across the game, kept as int constants and one
 * nested enum.
 */
namespace Cymevel.Mercenary2
{
	public static class LJDefineRes
	{
		public const int TuituiMissionClickSound = 170026;			// 地图标记点声音
		public const int CircleMaskIconId = 159503;
		public const int ExpIconId = 159714;
        public const int HeroIdYingMo = 14;
        public const int YingMoModelId = 110431;
		/// <summary>
		/// EffectIdStart and EffectIdEnd alias the first and last members, 148201 and 148210, so a
		/// check of Start &lt;= id &lt;= End covers all ten effect ids; a member added past 148210
		/// falls outside that range unless EffectIdEnd moves with it.
		/// </summary>
		public enum EffectDaoJu
		{
			EffectIdStart = 148201,
			EffectIdMiss = EffectIdStart,
			EffectIdPhysicalDefence = 148202,
			EffectIdMagicDefence = 148203,
			EffectIdInvincibility = 148204,
			EffectIdPhysicalAndMagicDefence = 148205,
			EffectIdRemoveHurt = 148206,
			EffectIdMagicAttack = 148207,
			EffectIdPhysicalAttack = 148208,
			EffectIdAttackSpeed = 148209,
			EffectIdPhysicalAndMagicAttack = 148210,
			EffectIdEnd = EffectIdPhysicalAndMagicAttack,
		}

		// 道具id
		public const int ItemIdMallKey = 21001;
		public const int ItemIdMallBox = 21002;
		// 土豆
		public const int GoodsIdMallKey = 2;
		public const int GoodsIdMallBox = 1;

		public const int EffectIdRunRoad = 140026;
		public const int EffectIdRunDust = 140025;
		public const int EffectIdRunRipple = 140024;

		public const int DemageFontId = 22;
		public const int CureFontId = 23;
		public const int PowerFontId = 24;
	}
}
