/*
 * Argument-free callback type declared for level loading.
 */
namespace Cymevel.Mercenary2.Logic
{
	public delegate void LevelLoadedHandler();
}
