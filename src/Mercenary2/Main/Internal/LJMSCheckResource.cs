/*
 * Does no checking itself: entering this main-flow state immediately asks the main flow to switch
 * to the download state.
 */
namespace Cymevel.Mercenary2.Main.Internal
{
	/// <summary>
	/// 检查并加载资源
	/// </summary>
	public class LJMSCheckResource : LJMainState
	{
		public LJMSCheckResource()
		{
		}

		public override void Enter()
		{
			LJGame.Instance.SendMessage(this, Message.MsgTarget.Main
				, new Message.LJMsgMainChangeState(){NextState = (MainStateEnum.DownLoadRes)});
		}

		public override void Update()
		{

		}

		public override void Leave()
		{

		}
	}
}
