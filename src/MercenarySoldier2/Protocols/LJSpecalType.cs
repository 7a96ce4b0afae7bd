/*
 * Two members: None is 0 and so the default, Hero is 1.
 */
namespace Cymevel.MercenarySoldier2.Protocols
{
	public enum LJSpecalType
	{
		None,
		Hero
	}
}
