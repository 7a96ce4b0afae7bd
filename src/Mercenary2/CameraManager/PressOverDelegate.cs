/*
 * Argument-free callback type in the camera manager namespace.
 */
namespace Cymevel.Mercenary2.CameraManager
{
	public delegate void PressOverHandler();
}
