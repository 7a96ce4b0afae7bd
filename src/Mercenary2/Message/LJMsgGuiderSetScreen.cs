/*
 * Carries a target transform and a battle-screen flag, both as mutable public fields.
 */
using UnityEngine;

namespace Cymevel.Mercenary2.Message
{
	/// <summary>
	/// 引导目标所在画面
	/// </summary>
	public class LJMsgGuiderSetScreen : LJMsgArgs
	{
		public LJMsgGuiderSetScreen(Transform target, bool isBattle)
		{
			this.target = target;
			this.isBattle = isBattle;
		}

		public Transform target;
		public bool isBattle;
	}
}
