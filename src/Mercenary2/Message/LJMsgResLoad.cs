/*
 * Requests loading a resource by id, with a callback for completion. Caching is off unless the
 * optional third argument is true.
 */
using Cymevel.Mercenary2.Resource;

namespace Cymevel.Mercenary2.Message
{
	/// <summary>
	/// 载入资源: 资源Id, 载入完成处理器, 是否缓存
	/// </summary>
	public class LJMsgResLoad : LJMsgArgs
	{
		public LJMsgResLoad(int id, ResLoadedHandler handler, bool needCache = false)
		{
			Id = id;
			Handler = handler;
			bNeedCache = needCache;
		}

		public int Id { get; private set; }

		public ResLoadedHandler Handler { get; private set; }

		public bool bNeedCache { get; private set; }
	}
}
