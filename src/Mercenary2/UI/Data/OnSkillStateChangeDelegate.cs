/*
 * Callback type taking an index and its LJUISkillState.
 */
namespace Cymevel.Mercenary2.UI.Data
{
	public delegate void OnSkillStateChange(int index, LJUISkillState skillState);
}
