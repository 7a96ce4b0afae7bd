/*
 * Argument-free callback type declared for the start of a fight.
 */
namespace Cymevel.Mercenary2.UI.Data
{
	public delegate void OnFightStart();
}
