/*
 * Passes every panel-name check. For skill-index checks it passes only when the index equals the
 * one given at construction.
 */
namespace Cymevel.Mercenary2.Logic.Guide
{
	/// <summary>
	/// 怒气满的英雄技能序号为value
	/// </summary>
	public class LJFullEnergyCondition : LJGuideCondition
	{
		private int index;

		public LJFullEnergyCondition(int index)
		{
			this.index = index;
		}

		public bool IsPassed(string subCondition)
		{
			return true;
		}

		public bool IsPassed(int index)
		{
			return this.index == index;
		}
	}
}
