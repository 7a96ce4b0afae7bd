/*
 * Attribute categories with values 1, 2, 4, 5 and 6; none is 3.
 */
namespace Cymevel.MercenarySoldier2.Protocols
{
	public enum LJAttrCategoryEnum
	{
		Quality = 1,
		Equipment = 2,
		Skill = 4,
		Star = 5,
		Exclusive = 6,
	}
}
