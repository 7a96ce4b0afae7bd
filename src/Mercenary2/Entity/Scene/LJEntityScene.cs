using UnityEngine;
using Cymevel.Mercenary2.Entity;
using Cymevel.Mercenary2.Entity.Internal;

namespace Cymevel.Mercenary2.Entity.Scene
{
	/// <summary>
	/// 场景
	/// </summary>
	public class LJEntityScene : LJEntityLevel
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public LJEntityScene()
		{
		}
	}
}
