/*
 * Byte resource kinds: None 0, then Character 1 through BMPFonts 12.
 */
namespace Cymevel.Mercenary2.Resource.Internal
{
	public enum ResTypeEnum : byte
	{
		None = 0,
		Character,
		CharacterTexture,
		Config,
		Effect,
		Icon,
		Scene,
		Sound,
		UI,
		UITexture,
		Model,
        Fonts,
        BMPFonts
    }
}
