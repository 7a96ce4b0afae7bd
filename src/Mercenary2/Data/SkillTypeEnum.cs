/*
 * Byte skill kinds: None 0, Normal 1, Active 2, and Skill1 to Skill3 as 3 to 5.
 */
namespace Cymevel.Mercenary2.Data
{
	public enum SkillTypeEnum : byte
	{
		None = 0,
		Normal = 1,
		Active = 2,
		Skill1 = 3,
		Skill2 = 4,
		Skill3 = 5
	}
}
