/*
 * Three box requests; each sends its own fields under a fixed code, because ToMessage returns the
 * object itself.
 */
namespace Cymevel.Mercenary2.Data.Net
{
	using Cymevel.MercenarySoldier2.Protocols;

	public class LJNetReqBox : LJCharBoxInfosProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJCharBoxInfosCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqBoxDraw : LJCharBoxDrawProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJCharBoxDrawCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	/// <summary>
	/// Sends LJCharBoxAcquireGoodsCmd with the fields of LJCharBoxAcquireGoodsProtocol.
	/// </summary>
	public class LJNetReqDrawBoxPickup : LJCharBoxAcquireGoodsProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJCharBoxAcquireGoodsCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
}
