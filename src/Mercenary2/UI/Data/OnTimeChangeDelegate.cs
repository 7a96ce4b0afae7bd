/*
 * Callback type taking one int time value and returning nothing.
 */
namespace Cymevel.Mercenary2.UI.Data
{
	public delegate void OnTimeChange(int time);
}
