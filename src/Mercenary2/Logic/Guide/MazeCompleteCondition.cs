/*
 * Queries the maze logic data at construction and keeps whatever the callback delivers. It passes
 * when that object's passed-point list contains the configured point.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;

namespace Cymevel.Mercenary2.Logic.Guide
{
	/// <summary>
	/// 大迷宫中已通过点value
	/// </summary>
	public class MazeCompleteCondition : LJGuidePlayerCondition
	{
		private LJDtMazeLogic mazeLogic;

		public MazeCompleteCondition(LJDtPlayerMe playerMe, int value) : base(playerMe, value)
		{
			LJGame.Instance.SendMessage(this, MsgTarget.Data,
				new LJMsgDtQuery(LJDataGlobal.IdDtMazeLogic, OnDataQueried, new LJDtMazeLogic.QPMazeLogicInfo()));
		}

		private void OnDataQueried(LJData data)
		{
			mazeLogic = data as LJDtMazeLogic;
		}

		protected override bool IsPassed()
		{
			// Fails until the callback has supplied maze logic data, and also while that data's
			// point list is null.
			return mazeLogic != null && mazeLogic.AlreadyPassPoint != null && mazeLogic.AlreadyPassPoint.Contains(value);
		}
	}
}
