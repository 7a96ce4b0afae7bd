/*
 * Wraps a story trigger argument object in a message through a read-only reference.
 */
namespace Cymevel.Mercenary2.Message
{
	/// <summary>
	/// 触发剧情
	/// </summary>
	public class LJMsgStoryTtigger : LJMsgArgs
	{
		public LJMsgStoryTtigger(StoryTriggerMsgArg msg)
		{
			Msg = msg;
		}

		public StoryTriggerMsgArg Msg { get; private set; }
	}
}
