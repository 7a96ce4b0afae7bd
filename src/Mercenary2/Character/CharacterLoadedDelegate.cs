/*
 * Argument-free callback type declared for character loading.
 */
namespace Cymevel.Mercenary2.Character
{
	public delegate void CharacterLoadedHandler();
}
