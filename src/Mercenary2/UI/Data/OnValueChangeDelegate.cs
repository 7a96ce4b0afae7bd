/*
 * Callback type taking an int index and a float value.
 */
namespace Cymevel.Mercenary2.UI.Data
{
	public delegate void OnValueChange(int index, float value);
}
