/*
 * Connects the back and fight buttons of this maze-fight loss panel to
 * LJUIDataFight.RaiseMazeFightResult. Destroy is deferred while the panel's scale step is
 * unfinished.
 */
using UnityEngine;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Data;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
	public class LJUIPanelMazeFightLose : LJUIPanel
	{
		public LJUIPanelMazeFightLose(int id)
			: base(id)
		{

		}

		public override void IntialValues()
		{
			LJUIButton btnBack = FindWidget<LJUIButton>("LJUIButtonBack");
			LJUIButton btnFight = FindWidget<LJUIButton>("LJUIButtonFight");

			btnBack.AddMsgHandler(OnClickBtnBack);
			btnFight.AddMsgHandler(OnClickBtnGoOn);
		}

		public override void Destroy()
		{
			// Until isScaleDone is set, only the delayDestroy flag is recorded and teardown is
			// skipped.
			if (!isScaleDone)
			{
				delayDestroy = true;
				return;
			}
			base.Destroy();
		}

		private void OnDataQuery(LJData data)
		{

		}

		private void FillData()
		{

		}

		private void OnClickBtnBack(object obj)
		{
			// Both buttons report the same result code, 2.
			LJUIDataFight.Instance.RaiseMazeFightResult(2);
		}

		private void OnClickBtnGoOn(object obj)
		{
			LJUIDataFight.Instance.RaiseMazeFightResult(2);
		}
	}
}
