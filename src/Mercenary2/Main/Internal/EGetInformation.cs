/*
 * Result of fetching information: Connecting 0, Error 1, Success 2.
 */
namespace Cymevel.Mercenary2.Main.Internal
{
	public enum EGetInformation
	{
		Connecting = 0, 
		Error,
		Success,
	}
}
