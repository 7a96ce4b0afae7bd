/*
 * Argument-free callback type declared for when all resources are downloaded.
 */
namespace Cymevel.Mercenary2.Main.Internal
{
	public delegate void OnAllResDownloaded();
}
