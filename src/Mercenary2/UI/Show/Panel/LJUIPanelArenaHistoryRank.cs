/*
 * Shows the arena rank-up reward. Show queries the arena data, and once the reply arrives,
 * FillData writes the diamonds won, the current rank and the number of ranks gained into three
 * labels. These values are read from LJUIDataArena, not from the returned arena data, which only
 * gates the fill. Destroy waits for isScaleDone, as in the result panel.
 */
using UnityEngine;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.UI.Data;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
	public class LJUIPanelArenaHistoryRank : LJUIPanel
	{
		public LJUIPanelArenaHistoryRank(int id)
			: base(id)
		{
		}
		
		#region 初始化
		
		private LJUILabel labelGainValue;
		
		private LJUILabel labelNowRank;
		
		private LJUILabel labelUpRank;
		
		public override void IntialValues()
		{
			labelGainValue = FindWidget<LJUILabel>("LJUILabelGainValue");
			
			labelNowRank = FindWidget<LJUILabel>("LJUILabelRankValue");
			
			labelUpRank = FindWidget<LJUILabel>("LJUILabelUpRank");
		}
		#endregion
		
		#region show
		
		public override bool Show(LJMsgUIShow.MsgArg arg)
		{
			if (!base.Show(arg))
				return false;
			
			LJGame.Instance.SendMessage(this, MsgTarget.Data,
			                            new LJMsgDtQuery(LJDataGlobal.IdDtArena, OnDataQuery, new LJDtArena.QPArenaBase()));
			
			return true;
		}
		#endregion
		
		#region destroy
		
		public override void Destroy()
		{
			if (!isScaleDone)
			{
				delayDestroy = true;
				return;
			}
			
			labelGainValue = null;
			
			labelNowRank = null;
			
			labelUpRank = null;
			
			dtArena = null;
			
			base.Destroy();
		}
		#endregion
		
		#region 数据
		
		private LJDtArena dtArena;
		
		/// <summary>
		/// Data of any other type leaves the cache unchanged, and a cache set by an earlier reply
		/// still triggers FillData.
		/// </summary>
		private void OnDataQuery(LJData data)
		{
			if (data is LJDtArena)
			{
				dtArena = data as LJDtArena;
			}
			
			if (dtArena != null)
				FillData();
		}
		
		private void FillData()
		{
			// Each label receives the plain ToString form of its number.
			labelGainValue.SetText(LJUIDataArena.Instance.RankUpWinDiamond.ToString());
			
			labelNowRank.SetText(LJUIDataArena.Instance.RankUpRank.ToString());
			
			labelUpRank.SetText(LJUIDataArena.Instance.RankUpNum.ToString());
		}
		#endregion
	}
}
