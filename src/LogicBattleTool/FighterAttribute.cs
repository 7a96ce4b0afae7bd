/*
 * Attributes sit in four bands bracketed by MIN and MAX markers at 0, 10, 100 and 200; each real
 * attribute lies strictly between its band's markers.
 */
namespace LogicBattleTool
{
	public enum FighterAttribute
	{
		FIRST_MIN = 0,
		/// <summary>
		/// Members count up from their band's MIN marker, e.g. Strength 1, Intelligence 3,
		/// FIRST_MAX 4.
		/// </summary>
		Strength,
		Agility,
		Intelligence,
		FIRST_MAX,
		SECOND_MIN = 10,
		MaxHp,
		Attack,
		Armor,
		Critical,
		MagicPower,
		MagicResistance,
		MagicCritical,
		EpHealth,
		HpHealth,
		ActionSpeed,
		SECOND_MAX,
		THIRD_MIN = 100,
		HitRatePhysical,
		DodgePhysical,
		HitRateMagic,
		DodgeMagic,
		ArmorIgnored,
		MagicResistanceIgnored,
		SuckBloodRatio,
		SuckBloodCount,
		CriticalDemage,
		CureEffect,
		SputteringRatio,
		SputteringRange,
		MoveSpeed,
		EnergyExtra,
		THIRD_MAX,
		FOURTH_MIN = 200,
		DemageConnectRatio,
		RefractionDemageProbability,
		RefractionDemageRatio,
		ParryCount,
		ParryProbabilityPhysical,
		ParryProbabilityMagic,
		ParryRatioPhysical,
		ParryRatioMagic,
		ParryPhysical,
		ParryMagic,
		ReboundDemageProbability,
		ReboundDemageRatio,
		SoulConnect,
		FOURTH_MAX
	}
}
