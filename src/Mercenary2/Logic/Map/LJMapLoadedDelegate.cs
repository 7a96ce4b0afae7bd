/*
 * Argument-free callback type declared for map loading.
 */
namespace Cymevel.Mercenary2.Logic.Map
{
	public delegate void LJMapLoadedHandler();
}
