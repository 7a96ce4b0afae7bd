/*
 * Path node kinds: Move 0 and Fight 1.
 */
namespace Cymevel.Mercenary2.PathManager
{
	public enum LJPathNodeType
	{
		Move = 0,
		Fight = 1
	}
}
