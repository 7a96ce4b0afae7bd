/*
 * Sends the guide data a guide operation whose id is -1 through the game's data message channel.
 * The step id passed in is ignored.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;

namespace Cymevel.Mercenary2.Logic.Guide
{
	/// <summary>
	/// 隐藏引导界面: 步骤id为-1时引导数据隐藏引导面板
	/// </summary>
	public class LJUIHideGuiAction : LJGuideAction
	{
		public void DoAction(int guideID)
		{
			LJDtGuide.OPGuide op = new LJDtGuide.OPGuide();
			op.guideId = -1;
			LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtGuide, op));
		}
	}
}
