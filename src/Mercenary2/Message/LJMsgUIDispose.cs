/*
 * Carries panel ids; a null array becomes empty, so Id is never null.
 */
namespace Cymevel.Mercenary2.Message
{
	/// <summary>
	/// 释放面板
	/// </summary>
	public class LJMsgUIDispose : LJMsgArgs
	{
		public LJMsgUIDispose(params byte[] id)
		{
			Id = id ?? new byte[0];
		}

		public byte[] Id { get; private set; }
	}
}
