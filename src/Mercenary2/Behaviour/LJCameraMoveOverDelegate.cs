/*
 * Argument-free callback type with no return value, named LJCameraMoveOver.
 */
namespace Cymevel.Mercenary2.Behaviour
{
	public delegate void LJCameraMoveOver();
}
