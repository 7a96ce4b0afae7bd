/*
 * Bit flags, one bit per member, so values combine with bitwise OR; No is bit 15.
 */
using System;

namespace Cymevel.MercenarySoldier2.Protocols
{
	[Flags]
	public enum LJWarVaildLevel
	{
		Full = 1,
		Health = 2,
		Rank = 4,
		OnlyWin = 8,
		ContinueFailTime = 16,
		FailTime = 32,
		ThreeRank = 64,
		VaildedContinueIgnore = 128,
		VaildedPercentIgnore = 256,
		No = 32768
	}
}
