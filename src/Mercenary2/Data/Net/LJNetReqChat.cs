/*
 * Request messages for the chat feature, each a subclass of its protocol payload that also
 * implements LJINetRequest, so code holding an LJINetRequest can ask it for its protocol code and
 * its message. Nothing is converted or copied: ToMessage hands back the object itself, so the
 * fields set on the request are the message.
 */
namespace Cymevel.Mercenary2.Data.Net
{
	using Cymevel.MercenarySoldier2.Protocols;

	/// <summary>
	/// Inherits LJEmptyProtocol and adds no fields, so only its protocol code sets it apart from
	/// the other empty requests.
	/// </summary>
	public class LJNetReqChatInfo : LJEmptyProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJCharChatInfoCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqChatAddBlacklist : LJChatAddBlacklistProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJChatAddBlacklistCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqChatRemoveBlacklist : LJChatRemoveBlacklistProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJChatRemoveBlacklistCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqChatSendMessage : LJChatSendMessageProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJChatSendMessageCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqChatSubscribeChannel : LJChatSubscribeChannelProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJChatSubscribeChannelCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
}
