/*
 * Argument-free callback type declared for a fight being over.
 */
namespace Cymevel.Mercenary2.UI.Data
{
	public delegate void OnFightOver();
}
