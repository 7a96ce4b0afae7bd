/*
 * Argument-free callback type declared for sound loading.
 */
namespace Cymevel.Mercenary2.Sound
{
	public delegate void SoundLoadedHandler();
}
