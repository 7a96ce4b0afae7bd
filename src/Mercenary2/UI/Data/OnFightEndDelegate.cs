/*
 * Argument-free callback type declared for the end of a fight.
 */
namespace Cymevel.Mercenary2.UI.Data
{
	public delegate void OnFightEnd();
}
