/*
 * Shows the arena rules and the reward that matches the player's current rank. IntialValues finds
 * the widgets, keeps the scroll area hidden, sets the two rule texts and queries the reward config
 * once. OnPanelShow queries arena base data on every show. OnDataQuery stores whichever reply
 * arrives, and once both exist, FillData shows the rank texts, picks a reward tab with
 * GetRewardIndex and parses four reward entries into icon and amount through FillReward.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
using UnityEngine;
using System;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelArenaRule : LJUIPanel
    {
        private GameObject _goScrollList;
	    private LJUILabel _labelReward1;
	    private LJUILabel _labelReward2;
	    private LJUILabel _labelReward3;
	    private LJUILabel _labelReward4;

	    private LJUILabel _labelHistoryRank;
	    private LJUILabel _labelHistoryRankNum;
	    private LJUILabel _labelRank;
	    private LJUILabel _labelArenaRuleInfo;
	    private LJUILabel _labelHistoryRuleInfo;

	    private LJUIImage _imgReward1;
	    private LJUIImage _imgReward2;
	    private LJUIImage _imgReward3;
	    private LJUIImage _imgReward4;

	    /// <summary>
	    /// Largest tab key in the reward config, found when the config arrives; it starts at 0, and
	    /// GetRewardIndex falls back to it when the rank is above every key.
	    /// </summary>
	    private int MaxRewardKey;

	    private LJDtArenaRewardCfg _cfgArenaReward;
	    private LJDtArena          _dtArena;

		public LJUIPanelArenaRule(int id) : base(id)
        {
        }

        public override void IntialValues()
        {
			_goScrollList = FindChild("ScrollPanel", cachedTransform).gameObject;
	        _labelReward1 = FindWidget<LJUILabel>("LJUILabelAward1");
	        _labelReward2 = FindWidget<LJUILabel>("LJUILabelAward2");
	        _labelReward3 = FindWidget<LJUILabel>("LJUILabelAward3");
	        _labelReward4 = FindWidget<LJUILabel>("LJUILabelAward4");
	        _labelHistoryRank = FindWidget<LJUILabel>("LJUILabelHistoryRank");
			_labelHistoryRankNum = FindWidget<LJUILabel>("LJUILabelPeopleRank");
			_labelRank = FindWidget<LJUILabel>("LJUILabelRankRange");
			_labelArenaRuleInfo = FindWidget<LJUILabel>("LJUILabelArenaRule");
			_labelHistoryRuleInfo = FindWidget<LJUILabel>("LJUILabelHistoryRule");


			_imgReward1 = FindWidget<LJUIImage>("LJUIImageAward1");
			_imgReward2 = FindWidget<LJUIImage>("LJUIImageAward2");
			_imgReward3 = FindWidget<LJUIImage>("LJUIImageAward3");
			_imgReward4 = FindWidget<LJUIImage>("LJUIImageAward4");
		    
			// Hidden until FillData has both kinds of data.
			NGUITools.SetActive(_goScrollList,false);

			_labelArenaRuleInfo.SetText(LJUIUtils.Instance.GetString("ArenaRule"));
			_labelHistoryRuleInfo.SetText(LJUIUtils.Instance.GetString("HistoryRule"));

			LJGame.Instance.SendMessage(this, MsgTarget.Data,
				new LJMsgDtQuery(32, OnDataQuery,
					new LJData.QPAll()));
		}

        public override void OnPanelShow()
        {
			LJGame.Instance.SendMessage(this, MsgTarget.Data,
				new LJMsgDtQuery(188,
					OnDataQuery, new LJDtArena.QPArenaBase()));
		}

	    public override void Destroy()
	    {
			// While scaling is not done, it only flags delayDestroy and returns, leaving all
			// fields set.
			if (isScaleDone == false)
			{
				delayDestroy = true;
				return;
			}

			_goScrollList = null;
		    _labelReward1 = null;
		    _labelReward2 = null;
		    _labelReward3 = null;
		    _labelReward4 = null;
		    _labelHistoryRank = null;
		    _labelHistoryRankNum = null;
		    _labelRank = null;
		    _labelArenaRuleInfo = null;
		    _labelHistoryRuleInfo = null;

		    if (_imgReward1 != null)
		    {
			    _imgReward1.Destroy();
				_imgReward1 = null;
		    }
		    if (_imgReward2!=null)
		    {
			    _imgReward2.Destroy();
				_imgReward2 = null;
		    }
		    if (_imgReward3 != null)
		    {
			    _imgReward3.Destroy();
				_imgReward3 = null;
		    }
		    if (_imgReward4!=null)
		    {
			    _imgReward4.Destroy();
				_imgReward4 = null;
		    }
			_cfgArenaReward = null;
		    _dtArena = null;
			base.Destroy();
        }

		private void OnDataQuery(LJData data)
		{
		    if (data is LJDtArenaRewardCfg)
		    {
			    _cfgArenaReward = data as LJDtArenaRewardCfg;
				List<int> keys = _cfgArenaReward.GetTabKeys();
				for (int i = 0; i < keys.Count; i++)
				{
					if (keys[i] > MaxRewardKey)
					{
						MaxRewardKey = keys[i];
					}
				}
		    }
			if (data is LJDtArena)
			{
				_dtArena = data as LJDtArena;
			}
			// Arena data that arrives again on a later show refills the panel using the config
			// already held.
			if (_cfgArenaReward != null && _dtArena != null)
			{
				FillData();
			}
		}

		private void FillData()
		{
		    NGUITools.SetActive(_goScrollList,true);
			// ArenaMyPlayerInfo.Rank gives the current rank for the hint, while ArenaMyInfo.TopMax
			// gives the best rank shown beside it.
			string tip = LJUIUtils.Instance.GetString("ArenaRewardHint", _dtArena.ArenaMyPlayerInfo.Rank.ToString());
			_labelRank.SetText(tip);
			int maxRank = _dtArena.ArenaMyInfo.TopMax;
		    _labelHistoryRankNum.SetText(maxRank.ToString());

			int index = GetRewardIndex();
			LJDtArenaRewardTab cfg = _cfgArenaReward.GetTab(index) as LJDtArenaRewardTab;

			// RewardMoney holds comma-separated entries in the form type|key|amount, and only the
			// first four are read. An empty key becomes 0, so an entry "2||500" gives type 2, key
			// 0 and amount 500.
			string[] arrReward = cfg.RewardMoney.Split(',');

			string[] arrReward1 = arrReward[0].Split('|');
			int rewardType1 = Convert.ToInt32(arrReward1[0]);
			int rewardKey1 = string.IsNullOrEmpty(arrReward1[1]) ? 0 : Convert.ToInt32(arrReward1[1]);
			int rewardNum1 = Convert.ToInt32(arrReward1[2]);
			FillReward(_imgReward1,_labelReward1,rewardType1,rewardKey1,rewardNum1);
			
			string[] arrReward2 = arrReward[1].Split('|');
			int rewardType2 = Convert.ToInt32(arrReward2[0]);
			int rewardKey2 = string.IsNullOrEmpty(arrReward2[1]) ? 0 : Convert.ToInt32(arrReward2[1]);
			int rewardNum2 = Convert.ToInt32(arrReward2[2]);
			FillReward(_imgReward2, _labelReward2, rewardType2, rewardKey2, rewardNum2);

			string[] arrReward3 = arrReward[2].Split('|');
			int rewardType3 = Convert.ToInt32(arrReward3[0]);
			int rewardKey3 = string.IsNullOrEmpty(arrReward3[1]) ? 0 : Convert.ToInt32(arrReward3[1]);
			int rewardNum3 = Convert.ToInt32(arrReward3[2]);
			FillReward(_imgReward3, _labelReward3, rewardType3, rewardKey3, rewardNum3);

			string[] arrReward4 = arrReward[3].Split('|');
			int rewardType4 = Convert.ToInt32(arrReward4[0]);
			int rewardKey4 = string.IsNullOrEmpty(arrReward4[1]) ? 0 : Convert.ToInt32(arrReward4[1]);
			int rewardNum4 = Convert.ToInt32(arrReward4[2]);
			FillReward(_imgReward4, _labelReward4, rewardType4, rewardKey4, rewardNum4);

			//强制rescrollview刷新位移
		    ResetNGUITable("ScrollPanel");
	    }

		/// <summary>
		/// Treats the keys as the starting ranks of reward tiers, which gives the right tier when
		/// GetTabKeys returns them in ascending order. With keys 1, 2, 3, 11 and 51, rank 3 returns
		/// 3, rank 7 returns 3 (the key before 11), and rank 100 returns MaxRewardKey, 51.
		/// </summary>
		private int GetRewardIndex()
		{
			int rank = _dtArena.ArenaMyPlayerInfo.Rank;
			List<int> keys = _cfgArenaReward.GetTabKeys();
			for (int i = 0; i < keys.Count; i++)
			{
				int tabId = keys[i];
				if (rank == tabId)
				{
					return tabId;
				}
				if (rank < tabId)
				{
					return keys[i-1];
				}
			}
			return MaxRewardKey;
		}

		/// <summary>
		/// Item rewards change only the icon and amount, and only for the three item keys listed;
		/// any other item key leaves both widgets as they were.
		/// </summary>
		private void FillReward(LJUIImage imgReward, LJUILabel labelReward,int rewardType, int rewardKey, int rewardNum)
		{
			if (rewardType == (int)LJDropDownEnum.Item)
		    {
			    //label不变,ICON和value改变
				if (rewardKey == 14001)
				{
					imgReward.SetSpriteByName("UIIconNewExp1");
					labelReward.SetText(rewardNum.ToString());
				}
				if (rewardKey == 14002)
				{
					imgReward.SetSpriteByName("UIIconNewExp2");
					labelReward.SetText(rewardNum.ToString());
				}
				if (rewardKey == 14003)
				{
					imgReward.SetSpriteByName("UIIconNewExp3");
					labelReward.SetText(rewardNum.ToString());
				}
		    }
			else
			{
				// For non-item types, the enum value is passed to LJUIUtils to get the currency
				// sprite, and the amount is shown unchanged.
				string spriteName = LJUIUtils.Instance.GetMoneySpriteName((LJDropDownEnum)rewardType);
				imgReward.SetSpriteByName(spriteName);
				labelReward.SetText(rewardNum.ToString());
			}
		}
    }
}
