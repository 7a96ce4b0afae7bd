/*
 * Forwards the running step's id to the guide data as a guide operation over the game's data
 * message channel. Unlike the hide action, it keeps the id.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;

namespace Cymevel.Mercenary2.Logic.Guide
{
	/// <summary>
	/// 显示引导界面: 引导数据收到步骤id后显示引导面板
	/// </summary>
	public class LJUIShowGuiAction : LJGuideAction
	{
		public void DoAction(int guideID)
		{
			LJDtGuide.OPGuide op = new LJDtGuide.OPGuide();
			op.guideId = guideID;
			LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtGuide, op));
		}
	}
}
