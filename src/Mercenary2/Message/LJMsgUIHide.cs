/*
 * Carries one panel id to hide.
 */
namespace Cymevel.Mercenary2.Message
{
	/// <summary>
	/// 隐藏面板
	/// </summary>
	public class LJMsgUIHide : LJMsgArgs
	{
		public LJMsgUIHide(int id)
		{
			// The cast truncates, so 300 becomes 44.
			Id = (byte)id;
		}

		public byte Id { get; private set; }
	}
}
