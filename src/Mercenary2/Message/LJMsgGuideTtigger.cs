/*
 * Wraps a guide trigger argument object in a message through a read-only reference.
 */
namespace Cymevel.Mercenary2.Message
{
	/// <summary>
	/// 触发引导
	/// </summary>
	public class LJMsgGuideTtigger : LJMsgArgs
	{
		public LJMsgGuideTtigger(GuideTriggerMsgArg msg)
		{
			Msg = msg;
		}

		public GuideTriggerMsgArg Msg { get; private set; }
	}
}
