/*
 * Skill UI state with two values: Enable 0 and Disable 1.
 */
namespace Cymevel.Mercenary2.UI.Data
{
	public enum LJUISkillState
	{
		Enable = 0,
		Disable = 1,
	};
}
