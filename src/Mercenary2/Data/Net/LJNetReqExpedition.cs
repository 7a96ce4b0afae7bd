/*
 * Request messages for the expedition mode. Info and reset add no fields beyond LJEmptyProtocol,
 * while fight prepare, fight end and revival each inherit their own payload. Every class returns
 * itself from ToMessage and a constant code from ProtocolCode.
 */
namespace Cymevel.Mercenary2.Data.Net
{
	using Cymevel.MercenarySoldier2.Protocols;

	public class LJNetReqExpeditionInfo : LJEmptyProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJExpeditionInfoCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqExpeditionPrepare : LJExpeditionFightPrepareProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJExpeditionFightPrepareCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	/// <summary>
	/// Sent apart from the prepare request, and the two share no payload type.
	/// </summary>
	public class LJNetReqExpeditionEnd : LJExpeditionFightEndProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJExpeditionFightEndCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	/// <summary>
	/// Uses the same empty base as the info request; only the protocol code tells the two apart.
	/// </summary>
	public class LJNetReqExpeditionReset : LJEmptyProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJExpeditionResetCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqExpeditionRelive : LJExpeditionReliveProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJExpeditionReliveCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
}
