/*
 * Button label kinds: GainWays 0, Formula 1, Equip 2.
 */
namespace Cymevel.Mercenary2.UI.Data
{
	public enum ButtonText
	{
		GainWays = 0,
		Formula = 1,
		Equip = 2
	}
}
