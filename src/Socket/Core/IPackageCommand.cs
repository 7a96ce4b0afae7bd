using System.Collections.Generic;
using Socket.Core.Configuration;
using Socket.Core.Model;

namespace Socket.Core
{
	/// <summary>
	/// 数据拆分接口
	/// </summary>
	public interface IPackageCommand
	{
		/// <summary>
		/// 数据头长度（加上数据体就是一条完整消息）
		/// </summary>
		int MessageHeadLength { get; }
		/// <summary>
		/// 配置对象
		/// </summary>
		ConfigAbstract Config { get; set; }
		/// <summary>
		/// 把获取的消息拆分
		/// </summary>
		/// <param name="session">会话</param>
		/// <param name="bytes">数据流</param>
		/// <param name="Offset">数据偏移量</param>
		/// <param name="Length">长度</param>
		/// <returns></returns>
		List<IReceiveInfo> PartPackageCommand(ISession session, byte[] bytes, int Offset, int Length);
	}
}
