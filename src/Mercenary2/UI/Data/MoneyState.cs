namespace Cymevel.Mercenary2.UI.Data
{
	/// <summary>
	/// Which set of currencies the top bar shows.
	/// </summary>
	public enum MoneyState
	{
		None = 0,
		Show3Normal = 1, //白值--金卡--钻石
		ShowArena = 2,//白值--声望--钻石
		ShowExpedition = 3, //白值--打工点--钻石 
		ShowShop = 4 //金卡--紫耀石--钻石
	}
}
