/*
 * Flags enum of message targets, with None as 0 and values running from 1 to 8.
 */
using System;

namespace Cymevel.Mercenary2.Message
{
	[Flags]
	public enum MsgTarget
	{
		None		= 0x0000,

		Data		= 0x0001,
		Main		= 0x0002,
		UI			= 0x0004,
		Guide		= 0x0005,
		Story		= 0x0006,
		Regcharge	= 0x0007,
        Resource    = 0x0008,
	}
}
