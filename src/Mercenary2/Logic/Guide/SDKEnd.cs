/*
 * Reports a completion event to the analytics SDK, labeled by the fixed prefix followed by the
 * trigger table entry's id and function info. The step id argument is unused.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.TalkingDataShareSdk;

namespace Cymevel.Mercenary2.Logic.Guide
{
	/// <summary>
	/// 统计: 引导步骤完成
	/// </summary>
	public class SDKEnd : LJGuideAction
	{
		private LJDtGuideTriggerTab tab;

		public SDKEnd(LJDtGuideTriggerTab tab)
		{
			this.tab = tab;
		}

		public void DoAction(int guideID)
		{
			LJTalkingDataShareSdkScript.Instance.OnCompleted("引导" + tab.Id + tab.FunctionInfo);
		}
	}
}
