/*
 * Drives the new-hero reveal panel. Initial sends two data queries, and showing is held back until
 * both the player data and the number-setting config have arrived. UpdateUI turns fog off, swaps
 * the city camera for the hero-house camera, hides every panel, fills LJUIDataGainNewHero from the
 * hero table and pushes it to the panel. PanelHide reverses the scene changes and makes all panels
 * visible again. The OK button sends a hide request for id 109 and then runs OnCloseCB.
 */
using UnityEngine;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Manager;
using Cymevel.Mercenary2.UI.Utils;

using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Logic
{
    /// <summary>
    /// 获得一个新武将数据
    /// </summary>
    public class LJUILogicGainNewHero : LJUILogic
    {
        private LJUIPanelGainNewHero gainPanel;
        //
        private bool IsDataOk = false;
        private bool IsDelayShow = false;

        public LJUILogicGainNewHero(byte id, LJUIPanel panel) : base(id, panel)
        { }

        /// <summary>
        /// 保存旧雾数据
        /// </summary>
        private Color OldFogColor
        {
            get;
            set;
        }
        private FogMode OldFogMode
        {
            get;
            set;
        }
        private float OldFogDensity
        {
            get;
            set;
        }
        private float OldFogStart
        {
            get;
            set;
        }
        private float OldFogEnd
        {
            get;
            set;
        }


        /// <summary>
        /// Filled by OnDataQuery. UpdateUI uses numCfg and pdt without checking them, relying on
        /// IsDataOk being true before it runs.
        /// </summary>
        private LJDtPlayerMe pdt = null;
        private LJDtPNumberSettingCfg numCfg = null;

        protected override bool Initial()
        {
            if (base.Initial())
            {
                gainPanel = (LJUIPanelGainNewHero)Panel;
                Panel.AddMsgHandler(OnPanelMsgHandler);
                //数据查询
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtQuery(184, OnDataQuery,
                        new LJDtPlayer.QPHero()));
                // Both queries share OnDataQuery, which sorts each answer by its type, so the
                // order they arrive in does not matter.
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtQuery(18, OnDataQuery,
                        new LJData.QPAll()));
                return true;
            }
            else
                return false;
        }
        //面板的消息处理
        private void OnPanelMsgHandler(object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)(int)obj);
            }
            else if (obj is System.String)
            {
                string str = obj as System.String;
                // Only the exact string "OkBtnEvent" triggers the button action; any other string
                // is ignored.
                if (str.Equals("OkBtnEvent"))
                {
                    OnOkBtnClick();
                }
            }

        }
        //数据查询处理
        private void OnDataQuery(LJData data)
        {
            if (data is LJDtPlayerMe)
            {
                pdt = data as LJDtPlayerMe;
            }
            if (data is LJDtPNumberSettingCfg)
            {
                numCfg = data as LJDtPNumberSettingCfg;
            }

            // Waits for both answers. If the config arrives first, pdt is still null here, so
            // nothing happens until the player data comes in.
            if (pdt == null || numCfg == null)
            {
                return;
            }

            IsDataOk = true;
            // A show that came early is completed here, on whichever answer arrives second.
            if (IsDelayShow)
            {
                UpdateUI();
            }
        }
        //处理基础消息
        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            switch (message)
            {
                case LJUIDefine.PanelBaseMessage.PanelShow:
                    {
                        // A show before the data is ready is remembered rather than drawn with
                        // missing values.
                        if (!IsDataOk)
                        {
                            IsDelayShow = true;
                            return;
                        }
                        UpdateUI();
                    }
                    break;
                case LJUIDefine.PanelBaseMessage.PanelHide:
                    {
                        // Clearing the flag stops a late data answer from drawing after the panel
                        // is hidden. RestoreSceneSetting then turns fog on even if UpdateUI never
                        // ran.
                        IsDelayShow = false;
                        RestoreSceneSetting();
                        LJUIManager.SetAllPanelsVisible(true);
                    }
                    break;
            }
        }
        //ok定钮按下
        private void OnOkBtnClick()
        {
            // The hide request is sent before the close callback, and the callback receives null
            // as its argument.
            LJMsgUIHide newHireMsg = new LJMsgUIHide(109);
            LJGame.Instance.SendMessage(this, MsgTarget.UI, newHireMsg);

            if (LJUIDataGainNewHero.Instance.OnCloseCB != null)
            {
                LJUIDataGainNewHero.Instance.OnCloseCB(null);
            }
        }

        private void UpdateUI()
        {
            SceneSetting();
            // Every panel is hidden here; only the PanelHide branch makes them visible again.
            LJUIManager.SetAllPanelsVisible(false);

            LJDtHeroTab heroTab = LJUIUtils.Instance.GetHeroTab(LJUIDataGainNewHero.Instance.HeroId);

            LJUIDataGainNewHero.Instance.HeroTab = heroTab;

            // The number-setting row is looked up by the hero's InitStar. If either row is
            // missing, no fields are set and SetData is not called, but the fog and camera changes
            // above stay in effect.
            LJDtPNumberSettingTab numTab = heroTab != null ? numCfg.GetTab(heroTab.InitStar) as LJDtPNumberSettingTab : null;
            if (heroTab != null && numTab != null)
            {
                LJUIDataGainNewHero.Instance.ModelId = heroTab.ModelResId;
                LJUIDataGainNewHero.Instance.Name = heroTab.Name;
                LJUIDataGainNewHero.Instance.HeroType = (ProfessionTypeEnum)heroTab.Profession;
                LJUIDataGainNewHero.Instance.Camp = heroTab.Camp;
                // From a box, an already owned hero is marked for fragment conversion. The
                // HeroResolve count is stored whether or not the hero is owned.
                if (LJUIDataGainNewHero.Instance.IsFromBox)
                {
                    //判断是否是武魂
                    LJDtHero ownedHero = pdt.Heros.Find(delegate(LJDtHero hero)
                    {
                        return hero.Id == LJUIDataGainNewHero.Instance.HeroId;
                    });
                    if (ownedHero != null)
                    {//已拥有武将
                        LJUIDataGainNewHero.Instance.IsChangeToHeroFrag = true;
                    }
                    LJUIDataGainNewHero.Instance.ChangeToHeroFragNum = numTab.HeroResolve;
                }
                // A second path sets the count when the flag is already true and the hero id is in
                // ChangeFragHeroIds, covering several heroes from one box.
                if (LJUIDataGainNewHero.Instance.IsChangeToHeroFrag &&

								 LJUIDataGainNewHero.Instance.ChangeFragHeroIds != null && LJUIDataGainNewHero.Instance.ChangeFragHeroIds.Contains(LJUIDataGainNewHero.Instance.HeroId))
                {//服务器开宝箱同时获得多个武将的情况
                    LJUIDataGainNewHero.Instance.ChangeToHeroFragNum = numTab.HeroResolve;
                }

                gainPanel.SetData(LJUIDataGainNewHero.Instance);
            }
        }

        private void SceneSetting()
        {
            // Fog is switched off outright; RestoreSceneSetting switches it back on instead of
            // restoring an earlier state.
            RenderSettings.fog = false;//显示武将时禁掉关闭雾效果

            // Either camera may be left null by the caller; null cameras are skipped here and in
            // RestoreSceneSetting.
            if (LJUIDataGainNewHero.Instance.CityCamera != null)
            {
                UIUtils.SetActive(LJUIDataGainNewHero.Instance.CityCamera, false);
            }
            if (LJUIDataGainNewHero.Instance.HeroHouseCamera != null)
            {
                UIUtils.SetActive(LJUIDataGainNewHero.Instance.HeroHouseCamera, true);
            }
        }

        private void RestoreSceneSetting()
        {
            RenderSettings.fog = true;

            if (LJUIDataGainNewHero.Instance.CityCamera != null)
            {
                UIUtils.SetActive(LJUIDataGainNewHero.Instance.CityCamera, true);   
            }
            if (LJUIDataGainNewHero.Instance.HeroHouseCamera != null)
            {
                UIUtils.SetActive(LJUIDataGainNewHero.Instance.HeroHouseCamera, false);
            }
        }
    }
}
