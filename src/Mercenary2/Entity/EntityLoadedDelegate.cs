/*
 * Argument-free callback type declared for entity loading.
 */
namespace Cymevel.Mercenary2.Entity
{
	public delegate void EntityLoadedHandler();
}
