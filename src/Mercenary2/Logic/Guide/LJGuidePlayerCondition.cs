/*
 * Base for conditions judged from player data and one configured int. Both public IsPassed
 * overloads ignore their argument and call the subclass's parameterless check. HasHero returns
 * false for null player data; otherwise it reports whether any hero matches.
 */
using Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2.Logic.Guide
{
	/// <summary>
	/// 按玩家数据和配置值判断的引导条件; 面板名与技能序号不影响结果
	/// </summary>
	public abstract class LJGuidePlayerCondition : LJGuideCondition
	{
		protected LJDtPlayerMe playerMe;
		protected int value;

		protected LJGuidePlayerCondition(LJDtPlayerMe playerMe, int value)
		{
			this.playerMe = playerMe;
			this.value = value;
		}

		protected abstract bool IsPassed();

		public bool IsPassed(string subCondition)
		{
			return IsPassed();
		}

		public bool IsPassed(int index)
		{
			return IsPassed();
		}

		/// <summary>
		/// 是否有英雄满足条件
		/// </summary>
		protected bool HasHero(System.Predicate<LJDtHero> match)
		{
			return playerMe != null && playerMe.Heros.Exists(match);
		}
	}
}
