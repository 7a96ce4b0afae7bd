/*
 * Four bag and warehouse requests, each built on a protocol class and answering with a fixed code.
 * ToMessage returns the object itself, so the fields set on it before SendRequest are what gets
 * serialized and sent.
 */
namespace Cymevel.Mercenary2.Data.Net
{
	using Cymevel.MercenarySoldier2.Protocols;

	public class LJNetReqBagInfo : LJEmptyProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJCharBagInfosCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqUseBagItem : LJWarehouseUseItemProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJWarehouseUseItemCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	/// <summary>
	/// The class name differs from the code it sends, LJWarehouseSellGoodsCmd.
	/// </summary>
	public class LJNetReqWareHouseChange : LJWarehouseSellGoodsProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJWarehouseSellGoodsCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqComposeEquip : LJWarehouseMergeEquipProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJWarehouseMergeEquipCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
}
