/*
 * Argument-free callback type in the protected data namespace.
 */
namespace Cymevel.Mercenary2.Data.ProtectedData
{
	public delegate void DataPreparedHandler();
}
