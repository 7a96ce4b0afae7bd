/*
 * Reports a begin event to the analytics SDK with the same label scheme as the completion action,
 * so begin and end events pair by name.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.TalkingDataShareSdk;

namespace Cymevel.Mercenary2.Logic.Guide
{
	/// <summary>
	/// 统计: 引导步骤开始
	/// </summary>
	public class SDKStart : LJGuideAction
	{
		private LJDtGuideTriggerTab tab;

		public SDKStart(LJDtGuideTriggerTab tab)
		{
			this.tab = tab;
		}

		public void DoAction(int guideID)
		{
			LJTalkingDataShareSdkScript.Instance.OnBegin("引导" + tab.Id + tab.FunctionInfo);
		}
	}
}
