/*
 * Resource update steps, declared in order from CheckVersion 0 to Done 3.
 */
namespace Cymevel.Mercenary2.Main.Internal
{
	public enum UpdateResState
	{
		enum_UpdateRes_CheckVersion,
		enum_UpdateRes_UpdateCompare,
		enum_UpdateRes_Updating,
		enum_UpdateRes_Done,
	}
}
