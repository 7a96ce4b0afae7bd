/*
 * Callback type reporting resource update progress as a float.
 */
namespace Cymevel.Mercenary2.Resource
{
	public delegate void ResUpdateHandler(float progress);
}
