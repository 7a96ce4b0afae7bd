/*
 * Callback type receiving one LJResWWW, passed as downloading.
 */
namespace Cymevel.Mercenary2.Resource.Internal
{
	public delegate void ResWWWHandler(LJResWWW downloading);
}
