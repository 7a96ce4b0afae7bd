/*
 * Request messages for signing in, the server time and moving an account between platforms. Each
 * is its own protocol payload, returned as-is by ToMessage, with a fixed code. Only the account
 * login class declares data members of its own.
 */
namespace Cymevel.Mercenary2.Data.Net
{
	using Cymevel.MercenarySoldier2.Protocols;

	/// <summary>
	/// Account login: the account and password travel beside the login key fields of the
	/// protocol.
	/// </summary>
	public class LJNetReqLogin : LJClientLoginProtocol, LJINetRequest
	{
		/// <summary>
		/// These two properties belong to this class, not to LJClientLoginProtocol, so code holding
		/// the request as LJClientLoginProtocol or LJClientSendProtocolBase must cast back to
		/// LJNetReqLogin to read them.
		/// </summary>
		public string Account { get; set; }
		public string Password { get; set; }

		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJClientLoginCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqCaldalioLogin : LJCaldalioClientLoginProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJCaldalioClientLoginCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	/// <summary>
	/// The server time query inherits its own payload type rather than the empty base.
	/// </summary>
	public class LJNetReqServerTime : LJServerTimeQueryProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJServerTimeQueryCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqCharBind : LJCharBindProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJCharBindCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqSwitchPlatform : LJPlatformSwitchProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJPlatformSwitchCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	/// <summary>
	/// Getting a switch code sends no fields of its own; the switch itself and its query each have
	/// a payload type.
	/// </summary>
	public class LJNetReqSwitchPlatformGetCode : LJEmptyProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJGeneratePlatformSwitchCodeCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqSwitchPlatformQuery : LJPlatformSwitchQueryProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJPlatformSwitchQueryCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
}
