/*
 * Request wrappers for friend commands: asking, renaming, deleting, presents, rewards, handling
 * requests, queries and search. Each class takes its fields from one LJFriend... protocol class or
 * from LJEmptyProtocol, reports a fixed LJProtocolCode, and returns itself from ToMessage, so the
 * filled-in object is what the caller receives. GivePresentAll is the only class here built on
 * LJEmptyProtocol; every other class has a friend-specific body.
 */
namespace Cymevel.Mercenary2.Data.Net
{
	using Cymevel.MercenarySoldier2.Protocols;

	/// <summary>
	/// AskFriend uses LJFriendRequestCmd, while QueryRequests below reads request data with
	/// LJFriendGetRequestInfosCmd.
	/// </summary>
	public class LJNetReqFSAskFriend : LJFriendRequestProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJFriendRequestCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	public class LJNetReqFSChangeFriendName : LJFriendChangeNameProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJFriendChangeNameCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	public class LJNetReqFSDeleteFriend : LJFriendDeleteProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJFriendDeleteCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	/// <summary>
	/// GetAllReward pairs with LJFriendGetAwardMoreCmd and GetOneReward with LJFriendGetAwardCmd.
	/// Both differ from QueryRewards, which uses LJFriendGetAwardInfosCmd.
	/// </summary>
	public class LJNetReqFSGetAllReward : LJFriendGetAwardMoreProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJFriendGetAwardMoreCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	public class LJNetReqFSGetOneReward : LJFriendGetAwardProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJFriendGetAwardCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	/// <summary>
	/// GivePresent sends LJFriendPresentXdlCmd with an LJFriendPresentXdlProtocol body.
	/// GivePresentAll sends LJFriendAllPresentXdlCmd with an LJEmptyProtocol body.
	/// </summary>
	public class LJNetReqFSGivePresent : LJFriendPresentXdlProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJFriendPresentXdlCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	public class LJNetReqFSGivePresentAll : LJEmptyProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJFriendAllPresentXdlCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	/// <summary>
	/// OperateAllRequests sends LJFriendAllRequestOptCmd. OperateOneRequests, despite the plural,
	/// sends LJFriendRequestOperateCmd.
	/// </summary>
	public class LJNetReqFSOperateAllRequests : LJFriendAllRequestOptProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJFriendAllRequestOptCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	public class LJNetReqFSOperateOneRequests : LJFriendRequestOperateProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJFriendRequestOperateCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	/// <summary>
	/// QueryFriends fetches with LJFriendGetCharInfosCmd and its matching
	/// LJFriendGetCharInfosProtocol body.
	/// </summary>
	public class LJNetReqFSQueryFriends : LJFriendGetCharInfosProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJFriendGetCharInfosCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	/// <summary>
	/// QueryRecommends maps to LJFriendGetStrangersCmd, so recommendations are fetched with the
	/// get-strangers command.
	/// </summary>
	public class LJNetReqFSQueryRecommends : LJFriendGetStrangersProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJFriendGetStrangersCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	public class LJNetReqFSQueryRequests : LJFriendGetRequestInfosProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJFriendGetRequestInfosCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	public class LJNetReqFSQueryRewards : LJFriendGetAwardInfosProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJFriendGetAwardInfosCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	/// <summary>
	/// SearchFriend sends LJFriendSearchCmd with LJFriendSearchProtocol fields.
	/// </summary>
	public class LJNetReqFSSearchFriend : LJFriendSearchProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJFriendSearchCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
}
