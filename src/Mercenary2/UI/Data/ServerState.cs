namespace Cymevel.Mercenary2.UI.Data
{
	/// <summary>
	/// Server load shown in the server list; values start at 1.
	/// </summary>
	public enum ServerState
	{
		Busy = 1,		//繁忙
		Introduce = 2,	//推荐
		Full = 3,		//爆满
		Repairing = 4	//维护
	}
}
