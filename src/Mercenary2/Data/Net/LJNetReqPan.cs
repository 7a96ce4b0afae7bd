/*
 * Request messages for the exchange commands. Info and start use the empty base and add no fields;
 * the others inherit a payload that the caller fills, and each class returns itself from
 * ToMessage.
 */
namespace Cymevel.Mercenary2.Data.Net
{
	using Cymevel.MercenarySoldier2.Protocols;

	public class LJNetReqGetPanInfo : LJEmptyProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJExchangeGetInfoCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqOpenPan : LJEmptyProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJExchangeGoldStartCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	/// <summary>
	/// The play request carries the gold exchange payload.
	/// </summary>
	public class LJNetReqPanPlay : LJCharExchangeGoldProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJExchangeGoldCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	/// <summary>
	/// Shares LJExchangeAddEnergyProtocol with LJNetReqPanRecharge, so editing that base changes
	/// both requests; only their codes set them apart.
	/// </summary>
	public class LJNetReqPanGet : LJExchangeAddEnergyProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJExchangeGetAwardCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqPanRecharge : LJExchangeAddEnergyProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJExchangeAddEnergyCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
}
