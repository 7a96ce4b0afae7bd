namespace Cymevel.Mercenary2.Data
{
	/// <summary>
	/// Attribute ids, stored as ushort. Ids 1 to 304 are totals from configuration; ids from 1001
	/// up are battle values.
	/// </summary>
	public enum AttrEnum : ushort
	{
		/// <summary>
		/// None (0) marks an absent attribute.
		/// </summary>
		None				= 0,

//配置属性
		StrengthTotal		= 1,//总力量
		/// <summary>
		/// The total ids in the 1 to 20 range match the battle ids 2001 to 2020 after adding 2000,
		/// for example 2 to 2002.
		/// </summary>
		AgilityTotal		= 2,//总敏捷
		IntelligenceTotal	= 3,//总智力
		
		/// <summary>
		/// Ids 4 to 10 are not used.
		/// </summary>
		HealthTotal			= 11,//总活力
		PhyAttactTotal		= 12,//总物攻
		PhyArmorTotal		= 13,//总物防
		PhyCriticalTotal	= 14,//总物暴
		ManaAttactTotal		= 15,//总法功
		ManaResistancesTotal= 16,//总法防
		ManaCriticalTotal	= 17,//总法暴
		EnergyRecoveryTotal = 18,//总怒气恢复
		HealthRecoveryTotal	= 19,//总活力恢复
		AttachSpeedTotal	= 20,//总攻速

		/// <summary>
		/// The secondary totals 101 to 114 match 2101 to 2114 after adding 2000, for example
		/// MoveSpeedTotal 113 to MoveSpeed 2113.
		/// </summary>
		PhyHitTotal			= 101,//总物理命中
		PhyDodgeTotal		= 102,//总物理闪避
		ManaHitTotal		= 103,//总魔法命中
		ManaDodgeTotal		= 104,//总魔法闪避
		DecPhyArmorTotal	= 105,//总破物防
		DecManaResistancesTotal		= 106,//总破法防
		SuckBloodRatioTotal	= 107,//总吸血比例
		SuckBloodNumberTotal= 108,//总吸血数值
		CriticalDamageTotal	= 109,//总暴击伤害
		HealEffectTotal		= 110,//总治疗效果
		SpurtRatioTotal		= 111,//总爆发比例
		SpurtRangeTotal		= 112,//总爆发移动范围
		MoveSpeedTotal		= 113,//总移动速度
		EnergyExtraTotal	= 114,//总额外怒气

		/// <summary>
		/// Totals in the 200s and 300s have no 2000-offset battle counterpart in this enum.
		/// </summary>
		LinkDamageRatioTotal	= 201,//总连击伤害系数
		ReflectRateTotal		= 202,//总反射几率
		ReflectRatioTotal		= 203,//总反射比例
		BlockNumberTotal		= 204,//总格挡数值
		BlockPhyRateTotal		= 205,//总物理格挡几率
		BlockManaRateTotal		= 206,//总魔法格挡几率
		BlockPhyRatioTotal		= 207,//总物理格挡比例
		BlockManaRatioTotal		= 208,//总魔法格挡比例
		BlockPhyTotal			= 209,//总物理格挡完全
		BlockManaTotal			= 210,//总魔法格挡完全
		ReboundRateTotal		= 211,//总回弹概率
		ReboundRatioTotal		= 212,//总回弹比例

		/// <summary>
		/// Chance attributes in the 300s.
		/// </summary>
		ControlledTotal		= 301,//总控制/净化概率
		SilenceTotal		= 302,//总沉默几率
		ForceMoveTotal		= 303,//总强制移动几率
		DisableAttackTotal	= 304,//总禁止普攻几率

//战斗属性

		StrengthGrow		= 1001,//力量成长
		/// <summary>
		/// Growth ids follow the base attributes 1 to 3 with 1000 added.
		/// </summary>
		AgilityGrow			= 1002,//敏捷成长
		IntelligenceGrow	= 1003,//智力成长
		
		/// <summary>
		/// Battle values start at 2001.
		/// </summary>
		Strength			= 2001,//力量
		Agility				= 2002,//敏捷
		Intelligence		= 2003,//智力
		
		Health				= 2011,//活力
		PhyAttact			= 2012,//物攻
		PhyArmor			= 2013,//物防
		PhyCritical			= 2014,//物暴
		ManaAttact			= 2015,//法功
		ManaResistances		= 2016,//法防
		ManaCritical		= 2017,//法暴
		EnergyRecovery		= 2018,//怒气恢复
		HealthRecovery		= 2019,//活力恢复
		AttachSpeed			= 2020,//攻速
		
		PhyHit				= 2101,//物理命中
		PhyDodge			= 2102,//物理闪避
		ManaHit				= 2103,//魔法命中
		ManaDodge			= 2104,//魔法闪避
		DecPhyArmor			= 2105,//破物防
		DecManaResistances	= 2106,//破法防
		SuckBloodRatio		= 2107,//吸血比例
		SuckBloodNumber		= 2108,//吸血数值
		CriticalDamage		= 2109,//暴击伤害
		/// <summary>
		/// This value is a percentage.
		/// </summary>
		HealEffect			= 2110,//治疗效果(百分比)
		SpurtRatio			= 2111,//爆发比例(额外伤害)
		SpurtRange			= 2112,//爆发范围(移动距离)
		MoveSpeed			= 2113,//移动速度
		EnergyExtra			= 2114,//额外怒气
	}
}
