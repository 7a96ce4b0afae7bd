/*
 * Callback taking one float value, declared for HP changes.
 */
namespace Cymevel.Mercenary2.UI.Data
{
	public delegate void OnHpChange(float value);
}
