/*
 * Callback type taking one LJData argument and returning nothing.
 */
namespace Cymevel.Mercenary2.Data
{
	public delegate void DataQueryHandler(LJData data);
}
