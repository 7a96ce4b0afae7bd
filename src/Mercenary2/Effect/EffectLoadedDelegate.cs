/*
 * Argument-free callback type declared for effect loading.
 */
namespace Cymevel.Mercenary2.Effect
{
	public delegate void EffectLoadedHandler();
}
