/*
 * Drives the screen for one selected alliance chapter: it shows the remaining challenge count, a
 * countdown to the chapter's seven-day deadline and the chapter title, and floats progress bars
 * over mission markers on the map. Button clicks become panel messages through SendMessage, and
 * the Reset click is first limited to the alliance chairman. SetData is the entry point. It
 * destroys earlier bar clones and then redraws from the selected chapter's AllianceTuituInfo. That
 * chapter is looked up by SelChapterId in the same dictionary from which UpdateMissionProgress
 * re-reads it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.Logic.Map;
using Cymevel.Mercenary2.UI.Show;
using UnityEngine;
using Cymevel.Mercenary2.Entity.Map;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
	public class LJUIPanelAllianceTuitu:LJUIPanel
	{
		public const string RuleBtnClickEvent = "RuleBtnClickEvent";
		public const string ResetBtnClickEvent = "ResetBtnClickEvent";
		public const string DamageBtnClickEvent = "DamageBtnClickEvent";
		public const string RewardBtnClickEvent = "RewardBtnClickEvent";
		LJUIButton ruleBtn;
		LJUIButton resetBtn;
		LJUILabel titleLabel;
		LJUILabel leftTimesLabel;
		LJUILabel leftRewardLabel;
		LJUIButton damageBtn;		
		LJUIButton rewardBtn;
		LJUIProgressBar progressBar;
		LJUILabel rewardDescLabel;
		/// <summary>
		/// Holds every progress bar cloned from the template bar, so that ClearProgressBar can
		/// destroy them before a redraw or when a mission is complete.
		/// </summary>
		List<GameObject> progressBarObj = new List<GameObject>();
		public LJUIPanelAllianceTuitu(int id)
			: base(id)
		{
		}
		
		/// <summary>
		/// Finds each widget by its child name under cachedTransform. The template bar is hidden at
		/// once because only its clones are ever shown.
		/// </summary>
		public override void IntialValues()
        {
			ruleBtn = FindWidget<LJUIButton>("LJUIButtonSdate", cachedTransform);
			resetBtn = FindWidget<LJUIButton>("LJUIButtonReset", cachedTransform);
			ruleBtn.AddMsgHandler(OnRuleBtnClick);
			resetBtn.AddMsgHandler(OnResetBtnClick);
			titleLabel = FindWidget<LJUILabel>("LJUILableTitle4", cachedTransform);
			leftTimesLabel =FindWidget<LJUILabel>("LJUILabelTime2", cachedTransform);
			leftRewardLabel = FindWidget<LJUILabel>("LJUILabelTime4", cachedTransform);	
			damageBtn = FindWidget<LJUIButton>("LJUIButtonRanking", cachedTransform);
			rewardBtn = FindWidget<LJUIButton>("LJUIButtonArticle", cachedTransform);
			progressBar=FindWidget<LJUIProgressBar>("LJUIProgressHeroHp", cachedTransform);
			rewardDescLabel = FindWidget<LJUILabel>("LJUILabelTime3", cachedTransform);
			progressBar.Visible=false;
			damageBtn.AddMsgHandler(OnDamageBtnClick);
			rewardBtn.AddMsgHandler(OnRewardBtnClick);
		}	
		
		void OnRuleBtnClick(object obj)
		{
			SendMessage(RuleBtnClickEvent);
		}

		void OnResetBtnClick(object obj)
		{
			// Only the chairman may reset. Anyone else gets error info 167 and no
			// ResetBtnClickEvent is sent.
			if (LJUIDataAllianceTuituData.Instance.AlliancePdt.GetMyVocation() != LJAllianceJobType.Chairman)
			{
				LJUIUtils.Instance.ShowUIErrorInfo(167, string.Empty);
				return;
			}
			SendMessage(ResetBtnClickEvent);
		}

		void OnRewardBtnClick(object obj)
		{			
			SendMessage(RewardBtnClickEvent);
		}
		void OnDamageBtnClick(object obj)
		{
			SendMessage(DamageBtnClickEvent);
		}

		/// <summary>
		/// Returns false only when base.SetData rejects the data. Data of another type still
		/// returns true but leaves the screen as it was. When the data does match, the top menu
		/// callback, if set, is called with false.
		/// </summary>
		public override bool SetData(LJUIData data)
		{
		    if (base.SetData(data))
		    {
		        if (data is LJUIDataAllianceTuituData)
		        {
					// Old bar clones must go first, or each refresh would stack new clones on top
					// of the previous ones.
					ClearProgressBar();
					UpdateUI((LJUIDataAllianceTuituData)data);					
					if (LJUIDataMain.Instance.topMenuStateCallBack != null)
					{
						LJUIDataMain.Instance.topMenuStateCallBack(false);
					}
		        }
		        return true;
		    }
		    return false;
		}

		void ClearProgressBar()
		{
			for (int i = 0; i < progressBarObj.Count; i++)
			{
				UnityEngine.Object.DestroyImmediate(progressBarObj[i]);
			}
			progressBarObj.Clear();
		}
		private void UpdateUI(LJUIDataAllianceTuituData data)
		{

			AllianceTuituInfo tuituInfo=null;
			// If the selected chapter is not in the dictionary, nothing is updated and the labels
			// keep their previous values.
			if (data.AllianceTuituInfos.TryGetValue(data.SelChapterId, out tuituInfo))
			{
				// Shows remaining over maximum: a maximum of 5 with 2 challenges used gives "3/5".
				leftTimesLabel.SetText(tuituInfo.MaxChallTimes - tuituInfo.ChallengeTimes + "/" + tuituInfo.MaxChallTimes);
				// Time left until seven days after OpenTime; e.g. opened 2 days 5 hours ago gives
				// Days 4, Hours 19. Once past the deadline the countdown is hidden.
				TimeSpan offsetTime = tuituInfo.OpenTime.AddDays(7) - LJTime.ServerTime;
				// The countdown and its description label are shown only while the deadline lies
				// ahead and at most seven whole days away.
				if (offsetTime > TimeSpan.Zero && offsetTime.Days <= 7)
				{
					string str = string.Format(LJUIUtils.Instance.GetString("LimitTime"), offsetTime.Days, offsetTime.Hours);
					leftRewardLabel.SetVisible(true);
					rewardDescLabel.SetVisible(true);
					leftRewardLabel.SetText(str);
				}
				else
				{
					leftRewardLabel.SetVisible(false);
					rewardDescLabel.SetVisible(false);
				}
				if (titleLabel != null)
				{
                    titleLabel.SetTextByKeyWord(tuituInfo.TuituUI.Name, string.Empty, string.Empty); 
				}
				UpdateMissionProgress(tuituInfo);		
			}
		}

		/// <summary>
		/// Places one bar clone over the map marker whose MissionId equals the chapter's
		/// CurMissionId. It converts the marker's position from map-camera world space to screen
		/// space, then to UI-camera world space, and finally into the local space of the template's
		/// parent.
		/// </summary>
		private void UpdateMissionProgress(AllianceTuituInfo tuituInfo)
		{
			LJMap curMap = LJMapManager.Instance.GetCurMap();
			if (curMap != null)
			{
				AllianceTuituInfo	info=null;
				// The info is read again from the singleton by SelChapterId. If that chapter is
				// missing, no bars are drawn.
				if (LJUIDataAllianceTuituData.Instance.AllianceTuituInfos.TryGetValue(LJUIDataAllianceTuituData.Instance.SelChapterId,out info)==false)
				{
					return;
				}
				List<LJEntityMission> curMissionEntity = curMap.GetCurMissionEntity();
				if (curMissionEntity != null && curMissionEntity.Count > 0)
				{
					foreach (LJEntityMission item in curMissionEntity)
					{
						if (info.CurMissionId == item.MissionId)
						{
							Vector3 missionPos = item._entityPic.GetPosition();
							GameObject goMapCamera = GameObject.Find("MapCamera");
							if (goMapCamera != null)
							{
								Camera mapCamera = goMapCamera.camera;
								if (mapCamera != null)
								{
									missionPos = mapCamera.WorldToScreenPoint(missionPos);
									missionPos = UICamera.currentCamera.ScreenToWorldPoint(missionPos);
									
									// The clone is added to progressBarObj before its value is
									// set, so the clear below also removes it.
									GameObject gameobject = UnityEngine.Object.Instantiate(progressBar.cachedTransform.gameObject) as GameObject;
									gameobject.transform.parent = progressBar.cachedTransform.parent;
						  			gameobject.transform.localScale=Vector3.one;
									gameobject.transform.localPosition = gameobject.transform.parent.transform.InverseTransformPoint(missionPos);
									gameobject.SetActive(true);
									UIProgressBar bar = gameobject.GetComponentInChildren<UIProgressBar>();
									progressBarObj.Add(gameobject);
									if (bar != null)
                                    {
                                        UILabel label = bar.transform.gameObject.GetComponentInChildren<UILabel>();
                                        float v = 0;
                                        // Current mission shows its own progress, an earlier
                                        // mission counts as full, and a later one as empty.
                                        // Example: CurMissionProgress 0.37 gives bar value 0.37
                                        // and label "37%".
                                        if (item.MissionId == tuituInfo.CurMissionId)
                                        {
                                            v = tuituInfo.CurMissionProgress;
                                        }
                                        else if (item.MissionId < tuituInfo.CurMissionId)
                                        {
                                            v = 1f;
                                        }
                                        else
                                        {
                                            v = 0;
                                        }
                                        // A full mission gets no bar. Every clone made so far is
                                        // destroyed and the method stops.
                                        if (v == 1)
                                        {
                                            ClearProgressBar();
                                            return;
                                        }
                                        bar.value = v;
                                        bar.alpha = 1f;
                                        label.text = (int)(v * 100) + "%";   
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Raising this panel to the top marks the fight data so that it returns to the alliance
		/// afterwards.
		/// </summary>
		public override void SwitchTop()
		{
			base.SwitchTop();
			LJUIDataFight.Instance.IsBackToAlliance = true;
		}

		public override void SwitchBack()
		{
			base.SwitchBack();
		}
	}
}
