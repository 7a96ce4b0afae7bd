/*
 * Request messages for the maze, each returning itself from ToMessage and a fixed labyrinth
 * protocol code. Info, buying steps, reset and the assist query use the empty base and add no
 * fields; enter, move, battle end, pass award and flash each carry an inherited payload. Class
 * names and codes do not line up word for word, so match requests by the code they return.
 */
namespace Cymevel.Mercenary2.Data.Net
{
	using Cymevel.MercenarySoldier2.Protocols;

	public class LJNetReqMazeLogicInfo : LJEmptyProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJCharLabyrinthGetInfoCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqMazeLogicEnter : LJCharLabyrinthEnterProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJCharLabyrinthEnterCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqMazeLogicMove : LJCharLabyrinthRemoveProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJCharLabyrinthRemoveCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	/// <summary>
	/// Battle end reports with its own payload, separate from the enter and move payloads.
	/// </summary>
	public class LJNetReqMazeLogicBattleEnd : LJCharLabyrinthWarEndProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJCharLabyrinthWarEndCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqMazeLogicBuyStep : LJEmptyProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJCharLabyrinthBuyStepCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqMazeLogicReset : LJEmptyProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJCharLabyrinthResetCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	/// <summary>
	/// Uses the same payload type as LJNetReqMazeFlash below, so a change to
	/// LJCharLabyrinthFlashProtocol changes both requests; the two differ only in the code they
	/// report.
	/// </summary>
	public class LJNetReqMazeLogicGetPassAward : LJCharLabyrinthFlashProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJCharLabyrinthGetPassAwardCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	/// <summary>
	/// Assist asks for the friend fight info code and sends no fields of its own.
	/// </summary>
	public class LJNetReqMazeLogicAssist : LJEmptyProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJCharLabyrinthGetFriendFightInfoCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqMazeFlash : LJCharLabyrinthFlashProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJCharLabyrinthFlashCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
}
