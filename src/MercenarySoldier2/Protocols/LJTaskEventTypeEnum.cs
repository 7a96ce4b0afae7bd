/*
 * Event codes fall in separate runs: 1 to 6, 11, 12, 16, 17, 21 to 31 and 100 to 102; values
 * between runs name no member.
 */
namespace Cymevel.MercenarySoldier2.Protocols
{
	public enum LJTaskEventTypeEnum
	{
		FightPVE = 1,
		PassMission,
		MissionNumber,
		PassMap,
		RandomMission,
		ActivityNumber = 6,
		GetHero = 11,
		HeroQulityUp = 12,
		FightPVP = 16,
		Expedition = 17,
		CharLevelUp = 21,
		GoldChange,
		BoxDraw,
		SkillUp,
		EquStrengthen,
		Labyrinth,
		FriendPresentXdl,
		Share,
		GameGrade,
		ExclusiveRob,
		AllianceMap,
		AwardXdl = 100,
		VipMonthCard,
		SweepTicket
	}
}
