/*
 * Passes panel checks only on an exact match with the constructor's panel name. Every skill-index
 * check fails.
 */
namespace Cymevel.Mercenary2.Logic.Guide
{
	/// <summary>
	/// 打开的面板是指定的面板
	/// </summary>
	public class LJOpenPanelCondition : LJGuideCondition
	{
		private string panelName;

		public LJOpenPanelCondition(string panelName)
		{
			this.panelName = panelName;
		}

		public bool IsPassed(string subCondition)
		{
			return subCondition == panelName;
		}

		public bool IsPassed(int index)
		{
			return false;
		}
	}
}
