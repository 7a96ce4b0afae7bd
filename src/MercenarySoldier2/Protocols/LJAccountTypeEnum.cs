/*
 * Account kinds numbered 1 to 5, with GameCenter first and Guid last.
 */
using System;

namespace Cymevel.MercenarySoldier2.Protocols
{
	public enum LJAccountTypeEnum
	{
		GameCenter = 1,
		Google,
		FacebookId,
		DeviceId,
		Guid,
	}
}
