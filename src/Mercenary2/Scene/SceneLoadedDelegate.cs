/*
 * Argument-free callback type declared for scene loading.
 */
namespace Cymevel.Mercenary2.Scene
{
	public delegate void SceneLoadedHandler();
}
