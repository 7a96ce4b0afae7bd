/*
 * Casts the configured int to the function type enum and asks the open-check helper whether that
 * function is open. Both IsPassed overloads return that same answer.
 */
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.Logic.Guide
{
	/// <summary>
	/// 功能(LJFunTypeEnum)已开启
	/// </summary>
	public class LJFunctionOpen : LJGuideCondition
	{
		private LJFunTypeEnum type;

		public LJFunctionOpen(int type)
		{
			this.type = (LJFunTypeEnum)type;
		}

		public bool IsPassed(string subCondition)
		{
			return LJHelperCheckOpen.Instance.CheckIsOpenJustRet(type);
		}

		public bool IsPassed(int index)
		{
			return IsPassed(string.Empty);
		}
	}
}
