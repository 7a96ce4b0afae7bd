/*
 * Callback type taking one bool, show, and returning nothing.
 */
namespace Cymevel.Mercenary2.UI.Data
{
	public delegate void OnPveFightPassBoxState(bool show);
}
