namespace Cymevel.Mercenary2.UI.Data
{
	/// <summary>
	/// Summon state; the default value 0 is CanSummon.
	/// </summary>
	public enum ESummonHero
	{
		CanSummon	= 0,//可召唤
		Summon		= 1,//已召唤
		UnSummon	= 2, //不可召唤
	};
}
