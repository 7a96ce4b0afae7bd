/*
 * Lists every alliance chapter in a scroll list, one item per entry of AllianceTuituInfos. Each
 * item shows its name, boss icon, progress, time and cost according to whether the chapter is open
 * and whether the player is chairman. Each item's buttons carry the chapter key as userData. The
 * click handlers parse that key back, store it in LJUIDataAllianceTuituData.Instance.SelChapterId
 * and send a message. The other screens then read that selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Data;
using UnityEngine;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.UI.Show;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
	public class LJUIPanelAllianceTuituList:LJUIPanel
	{
		public const string RuleBtnClickEvent = "RuleBtnClickEvent";
		public const string CheckAssignBtnClickEvent = "CheckAssignBtnClickEvent";
		public const string CloseBtnClickEvent = "CloseBtnClickEvent";
		public const string AllianceTuituClickEvent = "AllianceTuituClickEvent";
		public const string AllianceDropClickEvent = "AllianceDropClickEvent";
		LJUIButton ruleBtn;
		LJUIButton checkAssigneBtn;
		LJUIButton closeBtn;
		LJUIScrollist tuituList;
		public LJUIPanelAllianceTuituList(int id) : base(id)
		{
		}
		
		public override void IntialValues()
		{
			ruleBtn = FindWidget<LJUIButton>("LJUIButtonControl3",cachedTransform);		
			checkAssigneBtn = FindWidget<LJUIButton>("LJUIButtonControl2", cachedTransform);
			closeBtn = FindWidget<LJUIButton>("LJUIButtonClose", cachedTransform);
			tuituList = FindWidget<LJUIScrollist>("LJUIScrollPanelActiveList", cachedTransform);
			ruleBtn.AddMsgHandler(OnRuleBtnClick);
			checkAssigneBtn.AddMsgHandler(OnCheckAssignBtnClick);
			closeBtn.AddMsgHandler(OnCloseBtnClick);
		}
		
		void OnRuleBtnClick(object obj)
		{
			SendMessage(RuleBtnClickEvent);
		}

		void OnCheckAssignBtnClick(object obj)
		{
			SendMessage(CheckAssignBtnClickEvent);
		}
		void OnCloseBtnClick(object obj)
		{
			SendMessage(CloseBtnClickEvent);
		}
		/// <summary>
		/// Casts the data straight to LJUIDataAllianceTuituData and rebuilds the whole list
		/// whenever base.SetData accepts it.
		/// </summary>
		public override bool SetData(LJUIData data)
		{
		    if (base.SetData(data))
		    {
				FillUIData((LJUIDataAllianceTuituData)data);
		        return true;
		    }
		    return false;
		}
        private void FillUIData(LJUIDataAllianceTuituData data)
        {
			Dictionary<int, AllianceTuituInfo> tuituInfos = data.AllianceTuituInfos;

			// The list is scrolled back and emptied before new items are created, so a refill
			// never mixes old and new items.
			tuituList.ResetPosition();
			tuituList.ClearItem();
			bool isCreateSucc = tuituList.CreateItems(tuituInfos.Count, "Item1");
			if (isCreateSucc)
			{
				// Created items are named "Item1" plus a running index. Here i walks the
				// dictionary in enumeration order, so item i shows the i-th entry.
				int i = 0;
				foreach (KeyValuePair<int, AllianceTuituInfo> val in tuituInfos)
				{
					string name = val.Value.TuituUI.Name;
					int icon = val.Value.TuituUI.BossIcon;
                    Transform tranItem = FindChild("Item1" + i, cachedTransform, false);

					LJUILabel tuituName = tuituList.FindWidget<LJUILabel>("Item1" + i, "LJUILabelArmyName");
					LJUIImage bossIcon = tuituList.FindWidget<LJUIImage>("Item1" + i, "LJUIImageEquipIcon");

					LJUIButton tuituEnterBtn = tuituList.FindWidget<LJUIButton>("Item1" + i, "LJUIButtonTranscript2");
					LJUIButton tuituDemageBtn = tuituList.FindWidget<LJUIButton>("Item1" + i, "LJUIButtonTranscript1");

                    LJUIProgressBar progressBar = tuituList.FindWidget<LJUIProgressBar>("Item1" + i, "LJUIProgressGain");
					LJUIProgressBar progressForClose = tuituList.FindWidget<LJUIProgressBar>("Item1" + i, "LJUIProgressGainGray");
                    LJUIImage smallProgressImage = tuituList.FindWidget<LJUIImage>("Item1" + i, "LJUIImageRoundBg");

					LJUILabel labeTime=tuituList.FindWidget<LJUILabel>("Item1" + i, "LJUILabelLimit1");
					LJUILabel  labeRewardPass=tuituList.FindWidget<LJUILabel>("Item1" + i, "LJUILabelLimit3");

					LJUIButton  tuituBtn=tuituList.FindWidget<LJUIButton>("Item1" + i, "LJUIButtonAlliance");
					// The chapter key is stored as a string on every clickable button, and
					// OnTuituBtnClick and OnTuituClick parse it back to an int.
					tuituBtn.userData = val.Key.ToString();

					Transform tranCostzhenqi=FindChild("LJUIImageMoney", tranItem, false);
					Transform tranOpencost=FindChild("LJUILimitPart", tranItem, false);
					LJUILabel labelOpenCost=tuituList.FindWidget<LJUILabel>("Item1" + i, "LJUILabelCount");

					tuituEnterBtn.userData = val.Key.ToString();
					tuituDemageBtn.userData = val.Key.ToString();
					tuituEnterBtn.AddMsgHandler(OnTuituBtnClick);
					tuituDemageBtn.AddMsgHandler(OnTuituBtnClick);

					tuituBtn.AddMsgHandler(OnTuituClick);
	
					// Both action buttons and the cost icon start hidden, so a closed chapter seen
					// by a non-chairman shows no buttons at all.
					tuituEnterBtn.Visible = false;
					tuituDemageBtn.Visible = false;

                    UIUtils.SetActive(tranCostzhenqi.gameObject, false);

                    smallProgressImage.SetVisible(true);
					labeRewardPass.SetText(val.Value.RewardPass7.ToString());
					// Open chapter: shows the reset cost, the enter button, the real progress and,
					// while the deadline is ahead, the remaining days and hours.
					if (val.Value.IsOpen)
					{
                        UIUtils.SetActive(tranCostzhenqi.gameObject, true);
						labelOpenCost.SetText(val.Value.ResetCost.ToString());
						tuituEnterBtn.Visible = true;
						tuituDemageBtn.Visible = false;
                        // The bar value is rounded to two decimals while the text is truncated.
                        // For example, TotalProcess 0.456 gives bar value 0.46 and text "45%".
                        float progress = (float)Math.Round(val.Value.TotalProcess, 2); ;
                        progressBar.SetValue(progress);
                        string pro = (int)(val.Value.TotalProcess * 100) + "%";
                        progressBar.SetText(pro);

						progressForClose.Visible = false;
                        smallProgressImage.SetVisible(false);

						// Same seven-day window from OpenTime as the stage screen; past the
						// deadline the remaining-time label is not set.
						TimeSpan offsetTime = val.Value.OpenTime.AddDays(7) - LJTime.ServerTime;
						if(offsetTime > TimeSpan.Zero)
						{
							string days = string.Format(LJUIUtils.Instance.GetString("AllianceTimeOpen"), offsetTime.Days, offsetTime.Hours);
							labeTime.SetText(days);
							labeRewardPass.SetText( val.Value.RewardPass7.ToString());
						}

						
					}
					else
					{						
						// Closed chapter: a chairman sees the open cost and the second button only
						// when CanOpen is set. Otherwise no button is shown.
						if( data.AlliancePdt.GetMyVocation() == LJAllianceJobType.Chairman )
						{
							if (val.Value.CanOpen)
							{
                                UIUtils.SetActive(tranCostzhenqi.gameObject, true);
								labelOpenCost.SetText(val.Value.OpenCost.ToString());
								tuituEnterBtn.Visible = false;
								tuituDemageBtn.Visible = true;
                                smallProgressImage.SetVisible(false);
							}
							else
							{
								tuituEnterBtn.Visible = false;
								tuituDemageBtn.Visible = false;
                                smallProgressImage.SetVisible(true);
							}
						}					
						
                        // Every closed chapter shows an empty main bar labelled "OpenChairman", a
                        // full gray bar and the time text with "7" passed in.
                        progressBar.SetValue(0);
						progressBar.SetTextByKeyWord("OpenChairman", string.Empty, string.Empty);
						progressForClose.Visible = true;
						progressForClose.SetValue(1);
						progressForClose.SetText("");
						labeTime.SetTextByKeyWord("AllianceTimeShow", "7", string.Empty);
					}

					tuituName.SetTextByKeyWord(name, string.Empty, string.Empty);
					bossIcon.SetIcon(icon);
                    i++;
				}
			}
			// Called even when CreateItems fails, so the layout is refreshed either way.
			tuituList.RefreshLayout();
        }

		/// <summary>
		/// Shared by the enter and second buttons. A userData that does not parse as an int sends
		/// nothing.
		/// </summary>
		void OnTuituBtnClick(object obj)
		{
			LJUIButton ljuiButton = (LJUIButton)obj;
			int chapterId;
			if (ljuiButton != null && int.TryParse(ljuiButton.userData, out chapterId))
			{
				LJUIDataAllianceTuituData.Instance.SelChapterId = chapterId;
				SendMessage(AllianceTuituClickEvent);
			}
		}

		/// <summary>
		/// Same selection step as OnTuituBtnClick, but it sends AllianceDropClickEvent instead.
		/// </summary>
		void OnTuituClick(object obj)
		{
			LJUIButton ljuiButton = (LJUIButton)obj;
			int chapterId;
			if (ljuiButton != null && int.TryParse(ljuiButton.userData, out chapterId))
			{
				LJUIDataAllianceTuituData.Instance.SelChapterId = chapterId;
				SendMessage(AllianceDropClickEvent);
			}
		}
		public override void Destroy()
		{
			base.Destroy();
			ruleBtn = null;
			checkAssigneBtn = null;
			closeBtn = null;
			tuituList = null;
		}
	}
}
