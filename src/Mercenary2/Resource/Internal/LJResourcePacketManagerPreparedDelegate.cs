/*
 * Argument-free callback type declared for the resource packet manager being ready.
 */
namespace Cymevel.Mercenary2.Resource.Internal
{
	public delegate void ResPacketManagerPreparedHandler();
}
