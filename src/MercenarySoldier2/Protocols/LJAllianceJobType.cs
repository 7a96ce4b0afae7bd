/*
 * Alliance jobs: None 0, Chairman 1, Presbyter 2, Leaguer 3.
 */
namespace Cymevel.MercenarySoldier2.Protocols
{
	public enum LJAllianceJobType
	{
		None = 0,
		Chairman = 1,
		Presbyter = 2,
		Leaguer = 3,
	}
}
