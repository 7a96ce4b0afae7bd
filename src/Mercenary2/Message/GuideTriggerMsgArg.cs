namespace Cymevel.Mercenary2.Message
{
	/// <summary>
	/// 引导触发参数: 触发类型和值
	/// </summary>
	public class GuideTriggerMsgArg
	{
		public GuideTriggerType trigerType;
		public string trigerValue;
	}
}
