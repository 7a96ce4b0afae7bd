/*
 * Two request types for activity fights, each pairing one fight protocol body with a fixed command
 * code: one sends the prepare command, the other the end command.
 */
namespace Cymevel.Mercenary2.Data.Net
{
	using Cymevel.MercenarySoldier2.Protocols;

	public class LJNetReqActivityFight : LJActivityFightPrepareProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJActivityFightPrepareCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	public class LJNetReqActivityFightEnd : LJActivityFightEndProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJActivityFightEndCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
}
