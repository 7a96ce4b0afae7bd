/*
 * Shows what changed when the team levels up. IntialValues binds the labels and groups and
 * registers OnDataChange for data id 184. Each team-level-up notice in a change batch is stored
 * and either displayed at once or, while the map UI data reports it cannot hide, held back by
 * ShowPanel retrying every frame. FillData writes the before and after values and lists newly
 * opened or upcoming functions. Destroy removes the change handler, but only once the scale
 * animation has finished.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Cymevel.Mercenary2;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.Scene;
using Cymevel.Mercenary2.Behaviour;
using Cymevel.Mercenary2.UI.Data;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelTeamLevelUp : LJUIPanel
    {
        public LJUILabel _labelTeamLevelBefor;
        public LJUILabel _labelTeamLevelAfter;
        public LJUILabel _labelChickenBefor;
        public LJUILabel _labelChickenAfter;
        public LJUILabel _labelChickenLimitBefor;
        public LJUILabel _labelChickenLimitAfter;
        public LJUILabel _labelHeroLevelLimitBefor;
        public LJUILabel _labelHeroLevelLimitAfter;
        public LJUILabel _labelNewOpenFunction1;
        public LJUILabel _labelNewOpenFunction2;
        public LJUILabel _labelNewOpenType1;
        public LJUILabel _labelNewOpenType2;
        public LJUILabel _labelNewOpenType3;
        
        public GameObject _goQiangHua;
        public GameObject _goNewOpenFunctionDic1;
        public GameObject _goNewOpenFunctionDic2;
        public GameObject _goNewOpenFunctionDic3;

        public Transform _trsPanel;

        /// <summary>
        /// The latest notice. ShowPanel reads it when its retry finally succeeds, so a newer notice
        /// replaces the one waiting.
        /// </summary>
        private LJDtPlayer.OPTeamLevelUpNotice _notice;

        /// <summary>
        /// The UIPanel component is turned off while a notice waits and back on when it is shown.
        /// </summary>
        private UIPanel panel;
        public LJUIPanelTeamLevelUp(int id)
            : base(id)
        {
        }

        public override void IntialValues()
        {
            _labelTeamLevelBefor = FindWidget<LJUILabel>("LJUILabelBefore1");
            _labelTeamLevelAfter = FindWidget<LJUILabel>("LJUILabelAfter1");

            _labelChickenBefor = FindWidget<LJUILabel>("LJUILabelBefore2");
            _labelChickenAfter = FindWidget<LJUILabel>("LJUILabelAfter2");

            _labelChickenLimitBefor = FindWidget<LJUILabel>("LJUILabelBefore3");
            _labelChickenLimitAfter = FindWidget<LJUILabel>("LJUILabelAfter3");

            _labelHeroLevelLimitBefor = FindWidget<LJUILabel>("LJUILabelBefore5");
            _labelHeroLevelLimitAfter = FindWidget<LJUILabel>("LJUILabelAfter5");

            _labelNewOpenFunction1 = FindWidget<LJUILabel>("LJUILabelInfo6");
            _labelNewOpenFunction2 = FindWidget<LJUILabel>("LJUILabelInfo7");

            _labelNewOpenType1 = FindWidget<LJUILabel>("LJUILabelLevelUp6");
            _labelNewOpenType2 = FindWidget<LJUILabel>("LJUILabelLevelUp7");
            _labelNewOpenType3 = FindWidget<LJUILabel>("LJUILabelLevelUp8");

            _goNewOpenFunctionDic1 = FindChild("LJUILevelUp6", cachedTransform).gameObject;
            _goNewOpenFunctionDic2 = FindChild("LJUILevelUp7", cachedTransform).gameObject;
            _goNewOpenFunctionDic3 = FindChild("LJUILevelUp8", cachedTransform).gameObject;

            _goQiangHua = FindChild("LJUILevelUp4", cachedTransform).gameObject;
            // This group is hidden at set-up, and nothing in this class shows it again.
            _goQiangHua.SetActive(false);
            _trsPanel = FindChild("LJUILevelUp",cachedTransform);

            panel = cachedTransform.GetComponent<UIPanel>();

            // Registered here and removed in Destroy with the same id and method.
            LJGame.Instance.SendMessage(this, MsgTarget.Data
                , new LJMsgDtAddChangeHandler(184, OnDataChange));

        }

        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (!base.Show(arg))
            {
                return false;
            }

            return true;
        }

        public override void Destroy()
        {
            // While the scale animation is still running, destruction is deferred through
            // delayDestroy, and nothing is unregistered or cleared.
            if (!isScaleDone)
            {
                ///<! 当前不在动画播放过程中，允许销毁，反之则不允许
                delayDestroy = true;
                return;
            }
            LJGame.Instance.SendMessage(this, MsgTarget.Data
                , new LJMsgDtDelChangeHandler(184, OnDataChange));

            _labelTeamLevelBefor = null;
            _labelTeamLevelAfter = null;
            _labelChickenBefor = null;
            _labelChickenAfter = null;
            _labelChickenLimitBefor = null;
            _labelChickenLimitAfter = null;
            _labelHeroLevelLimitBefor = null;
            _labelHeroLevelLimitAfter = null;
            _labelNewOpenFunction1 = null;
            _labelNewOpenFunction2 = null;
            _labelNewOpenType1 = null;
            _labelNewOpenType2 = null;
            _labelNewOpenType3 = null;

            _goNewOpenFunctionDic1 = null;
            _goNewOpenFunctionDic2 = null;
            _goNewOpenFunctionDic3 = null;

            _trsPanel = null;
            _notice = null;

            panel = null;

            base.Destroy();
        }

        
        private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            if (data is LJDtPlayerMe)
            {
                for (int i = 0; i < changeParams.Count; ++i)
                {
                    LJDtOperationParam param = changeParams[i];
                    if (param is LJDtPlayer.OPTeamLevelUpNotice)
                    {
                        _notice = param as LJDtPlayer.OPTeamLevelUpNotice;

                        
                        // Disabled first so the panel stays invisible until the notice is filled
                        // in, either right away or by ShowPanel.
                        panel.enabled = false;
                        if (LJUIDataMap.Instance.canHide)
                        {
                            FillData(_notice);
                            panel.enabled = true;
                            _trsPanel.gameObject.SetActive(true);
                            UIUtils.LayoutChild(_trsPanel, true);
                        }
                        else
                        {
                            ShowPanel();
                        }
                        
                    }
                }
                
            }
        }

        /// <summary>
        /// Polls once per frame until canHide becomes true; at that point, a missing
        /// cachedTransform makes it return without filling the panel.
        /// </summary>
        private void ShowPanel()
        {
            if (LJUIDataMap.Instance.canHide)
            {
                if (cachedTransform == null) return;
                FillData(_notice);
                panel.enabled = true;
                _trsPanel.gameObject.SetActive(true);
                UIUtils.LayoutChild(_trsPanel, true);
            }
            else
            {
                LJBhvDelaySystem.Instance.DelayFrame(ShowPanel,1);
            }
        }

        private void FillData(LJDtPlayer.OPTeamLevelUpNotice notice)
        {
            _labelTeamLevelBefor.SetText(notice.LevelBefor.ToString());
            _labelTeamLevelAfter.SetText(notice.LevelAfter.ToString());

            // ChickenBefor is rebuilt by subtracting the PhysicalReward of each level gained.
            // Going from 10 to 12 with rewards 5 (level 11) and 6 (level 12) lowers it by 11. The
            // notice is changed in place, so running FillData twice on one notice would subtract
            // again.
            for (int i = notice.LevelBefor + 1; i <= notice.LevelAfter; i++)
            {
                notice.ChickenBefor -= LJUIUtils.Instance.GetCharLevelSettingTab(i).PhysicalReward;
            }
            
            _labelChickenBefor.SetText(notice.ChickenBefor.ToString());
            _labelChickenAfter.SetText(notice.ChickenAfter.ToString());

            _labelChickenLimitBefor.SetText(notice.ChickenLimitBefor.ToString());
            _labelChickenLimitAfter.SetText(notice.ChickenLimitAfter.ToString());

            _labelHeroLevelLimitBefor.SetText(notice.HeroLevelLimitBefor.ToString());
            _labelHeroLevelLimitAfter.SetText(notice.HeroLevelLimitAfter.ToString());

            // Clears the function texts and hides the three function groups, so that only the
            // groups set below are shown.
            _labelNewOpenFunction1.SetText(string.Empty);
            _labelNewOpenFunction2.SetText(string.Empty);
            _labelNewOpenType1.SetText(string.Empty);
            _labelNewOpenType2.SetText(string.Empty);

            _goNewOpenFunctionDic1.SetActive(false);
            _goNewOpenFunctionDic2.SetActive(false);
            _goNewOpenFunctionDic3.SetActive(false);

            // Each entry has the form key|level; the second part is parsed with int.Parse, which
            // throws if it is missing or not a number.
            List<string> list = LJHelperCheckOpen.Instance.GetNewOpenFunctions(notice.LevelBefor, 1000);
            for (int i = 0; i < list.Count; i++)
            {
                string[] keyValue = list[i].Split('|');
                int level = int.Parse(keyValue[1]);
                // If the first entry's level falls in (LevelBefor, LevelAfter], it fills group 1
                // as a new function. Otherwise, if the level is below 100, it fills group 3 as an
                // upcoming function with its level, and the loop stops. If neither holds, nothing
                // is shown for it and the second entry is checked.
                if (i == 0)
                {
                    if (level > notice.LevelBefor && level <= notice.LevelAfter)
                    {
                        _goNewOpenFunctionDic1.SetActive(true);
                        _labelNewOpenFunction1.SetTextByKeyWord(keyValue[0]);
                        _labelNewOpenType1.SetText(LJUIUtils.Instance.GetString("NewFunction"));
                    }
                    else if (level < 100)
                    {
                        _goNewOpenFunctionDic3.SetActive(true);
                        _labelNewOpenType3.SetText(LJUIUtils.Instance.GetString("NewFunctionLevel", new string[]{
                        level +" ",LJUIUtils.Instance.GetString(keyValue[0])}));
                        break;
                    }
                }
                // The second entry fills group 2 when it is unlocked in range, or group 3 as an
                // upcoming function otherwise; the loop always stops here, so at most two entries
                // are read. For example, with LevelBefor 10, LevelAfter 12 and entries A|11 and
                // B|15, A shows as new in group 1 and B shows in group 3 with level 15.
                if (i == 1)
                {
                    if (level > notice.LevelBefor && level <= notice.LevelAfter)
                    {
                        _goNewOpenFunctionDic2.SetActive(true);
                        _labelNewOpenFunction2.SetTextByKeyWord(keyValue[0]);
                        _labelNewOpenType2.SetText(LJUIUtils.Instance.GetString("NewFunction"));
                    }
                    else
                    {
                        _goNewOpenFunctionDic3.SetActive(true);
                        _labelNewOpenType3.SetText(LJUIUtils.Instance.GetString("NewFunctionLevel", new string[]{
                        level +" ",LJUIUtils.Instance.GetString(keyValue[0])}));
                    }
                    break;
                }
            }
        }
    }
}
