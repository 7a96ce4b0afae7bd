/*
 * Callback taking a maze fight result as an int state.
 */
namespace Cymevel.Mercenary2.UI.Data
{
	public delegate void OnMazeFightResult(int state);
}
