/*
 * OK is 1 and Refuse 2; zero names no member.
 */
namespace Cymevel.MercenarySoldier2.Protocols
{
	public enum LJRequestType
	{
		OK = 1,
		Refuse
	}
}
