/*
 * Source kinds with two values: LineUp 0 and BackUp 1.
 */
namespace Cymevel.Mercenary2.UI.Data
{
	public enum SourceType
	{
		LineUp = 0,
		BackUp = 1,
	}
}
