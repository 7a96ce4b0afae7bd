namespace Cymevel.Mercenary2.Message
{
	/// <summary>
	/// 剧情触发参数: 触发类型和值
	/// </summary>
	public class StoryTriggerMsgArg
	{
		public StoryTriggerType trigerType;
		public int trigerValue;
	}
}
