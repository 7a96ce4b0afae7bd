/*
 * Bundles a panel id, cast to byte, with display options whose full-screen background starts on
 * and other flags off.
 */
namespace Cymevel.Mercenary2.Message
{
	/// <summary>
	/// 显示面板: 面板Id和显示参数
	/// </summary>
	public class LJMsgUIShow : LJMsgArgs
	{
		public class MsgArg
		{
			public MsgArg()
			{
				IsShowFullBack = true;
			}

			// 模态面板
			public bool IsModel { get; set; }
			// 点击面板外自动关闭
			public bool IsCloseAuto { get; set; }
			// 显示模糊背景
			public bool IsShowBlurBg { get; set; }
			// 显示全屏背景
			public bool IsShowFullBack { get; set; }
			// 面板自定义参数
			public object obj;
		}

		public LJMsgUIShow(int id, MsgArg arg)
		{
			Id = (byte)id;
			// Arg is stored as given, and nothing here rejects null.
			Arg = arg;
		}

		public byte Id { get; private set; }

		public MsgArg Arg { get; private set; }
	}
}
