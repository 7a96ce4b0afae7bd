/*
 * NoExist is -2, so Pass, LastNotPass and NormalNotPass follow as -1, 0 and 1.
 */
namespace Cymevel.Mercenary2
{
	public enum LJMapPassError
	{
		NoExist = -2,
		Pass,
		LastNotPass,
		NormalNotPass,
	}
}
