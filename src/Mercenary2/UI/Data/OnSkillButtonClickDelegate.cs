/*
 * Callback type taking one int index, declared for skill button clicks.
 */
namespace Cymevel.Mercenary2.UI.Data
{
	public delegate void OnSkillButtonClick(int index);
}
