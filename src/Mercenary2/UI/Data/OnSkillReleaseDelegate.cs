/*
 * Callback type taking one int index, declared for skill release.
 */
namespace Cymevel.Mercenary2.UI.Data
{
	public delegate void OnSkillRelease(int index);
}
