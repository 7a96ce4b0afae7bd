/*
 * Carries only the id of the resource to unload.
 */
namespace Cymevel.Mercenary2.Message
{
	/// <summary>
	/// 卸载资源
	/// </summary>
	public class LJMsgResUnload : LJMsgArgs
	{
		public LJMsgResUnload(int id)
		{
			Id = id;
		}

		public int Id { get; private set; }
	}
}
