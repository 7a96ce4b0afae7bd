/*
 * Byte resource load modes: None 0, then ResLocal 1 through Platform 5.
 */
namespace Cymevel.Mercenary2.Resource.Internal
{
	public enum LoadModeEnum : byte
	{
		None = 0,
		ResLocal,
		ResServer,
		FromScene,
		RecordServer,
		Platform
	}
	
}
