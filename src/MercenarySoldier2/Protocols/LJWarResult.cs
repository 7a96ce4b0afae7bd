/*
 * Success is 1 and Fail 2; zero names no member.
 */
namespace Cymevel.MercenarySoldier2.Protocols
{
	public enum LJWarResult
	{
		Success = 1,
		Fail
	}
}
