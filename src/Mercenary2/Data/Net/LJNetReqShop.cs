/*
 * Request messages for the shop, the special shop and recharge reporting. Shop info needs its own
 * payload, while special shop info uses the empty base. Buying in each shop has its own payload
 * type, and each class returns itself from ToMessage.
 */
namespace Cymevel.Mercenary2.Data.Net
{
	using Cymevel.MercenarySoldier2.Protocols;

	public class LJNetReqShopStore : LJShopInfoProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJShopInfoCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqShopBuy : LJShopBuyGoodsProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJShopBuyGoodsCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	/// <summary>
	/// The class name says Mall and the code says special shop; both mall requests pair with the
	/// special shop codes.
	/// </summary>
	public class LJNetReqMallInfo : LJEmptyProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJShopSpecialInfoCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqMallBuy : LJShopSpecialBuyGoodsProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJShopSpecialBuyGoodsCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	/// <summary>
	/// Recharge validation and the failure log are separate commands, each with a payload of its
	/// own.
	/// </summary>
	public class LJNetReqRechargeVaild : LJRechargeVaildProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJRechargeVaildCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqRechargeFaildLog : LJRechargeFaildLogProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJRechargeFaildLogCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
}
