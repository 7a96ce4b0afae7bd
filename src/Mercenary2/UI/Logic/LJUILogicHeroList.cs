/*
 * Builds the hero list's data and handles its clicks. Initial asks for the whole hero table and
 * registers a change handler on the player's data. Each showing asks for the player's heroes and
 * bag; once both the table and the player data have arrived, UpdateList rebuilds the four lists in
 * LJUIDataHeroList and passes them to the panel. Clicks index those lists by clickIndex, and a tab
 * change rebuilds them for curCate. The change handler is removed when the panel is destroyed.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Manager;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Logic
{
    /// <summary>
    /// 英雄列表逻辑: fills LJUIDataHeroList from the player's heroes and bag and the hero table
    /// (owned heroes, heroes of the summon list whose fragments suffice, the others), by the
    /// chosen category, and answers the list's clicks: an owned hero opens the hero screen, a
    /// summonable one is summoned, another one opens where its fragments are gained.
    /// </summary>
    public class LJUILogicHeroList : LJUILogic
    {
        private LJUIPanelHeroList listPanel;
        private LJDtPlayerMe playerMe;
        private LJDtHeroCfg heroCfg;

        public LJUILogicHeroList(byte id, LJUIPanel panel)
            : base(id, panel)
        {
        }

        protected override bool Initial()
        {
            if (base.Initial())
            {
                // The cast assumes the panel is a LJUIPanelHeroList; UpdateList uses this field to
                // pass the data on.
                listPanel = (LJUIPanelHeroList)Panel;
                Panel.AddMsgHandler(OnPanelMsgHandler);
                // The hero table is requested only here. Its answer and the player's answer both
                // arrive in OnDataQuery.
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgHero, OnDataQuery, new LJData.QPAll()));
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtPlayerMe, OnDataChange));
                return true;
            }
            return false;
        }

        private void OnPanelMsgHandler(object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                LJUIDefine.PanelBaseMessage message = (LJUIDefine.PanelBaseMessage)obj;
                if (message == LJUIDefine.PanelBaseMessage.PanelShow)
                {
                    // Heroes and bag are queried on every showing, so the list is built from
                    // current player data.
                    LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnDataQuery,
                        new LJDtPlayer.QPHero(), new LJDtPlayerMe.QPBag()));
                }
                else if (message == LJUIDefine.PanelBaseMessage.PanelDestory)
                {
                    // Removing the handler here stops OnDataChange from running after the panel is
                    // gone.
                    LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtPlayerMe, OnDataChange));
                }
            }
            else if (obj is string)
            {
                string str = (string)obj;
                if (str == LJUIPanelHeroList.CloseBtnClickEvent)
                {
                    LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide(ID));
                }
                else if (str == LJUIPanelHeroList.SummonHeroClickEvent)
                {
                    OnSummonHeroClick();
                }
                else if (str == LJUIPanelHeroList.CanSummonHeroClickEvent)
                {
                    LJDtPlayerMe.OPCallHero call = new LJDtPlayerMe.OPCallHero();
                    // Here clickIndex is a position in cateCanSummonHeros. Only the hero id goes
                    // to the operation; a later OPCallHeroNotice change rebuilds the list.
                    call.HeroId = LJUIDataHeroList.Instance.cateCanSummonHeros[LJUIDataHeroList.Instance.clickIndex].Id;
                    LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtPlayerMe, call));
                }
                else if (str == LJUIPanelHeroList.UnSummonHeroClickEvent)
                {
                    OnUnSummonHeroClick();
                }
                else if (str == LJUIPanelHeroList.TabClickEvent)
                {
                    UpdateList();
                }
            }
        }

        /// <summary>
        /// The hero screen steps through summonheros by clickIndex, so the clicked hero of the
        /// category is looked up there.
        /// </summary>
        private void OnSummonHeroClick()
        {
            LJUIDataHeroList data = LJUIDataHeroList.Instance;
            LJDtHero hero = data.cateSummonHeros[data.clickIndex];
            // Example: with a category list [B, D] and summonheros [A, B, C, D], clickIndex 1
            // picks D and becomes 3.
            data.clickIndex = data.summonheros.IndexOf(hero);
            LJUIDataHero.Instance.heroInfo = hero;
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide(ID));
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((byte)LJUIDefine.PanelId.Hero,
                new LJMsgUIShow.MsgArg() { IsModel = true, IsCloseAuto = false }));
        }

        private void OnUnSummonHeroClick()
        {
            UnSummonHeroInfo hero = LJUIDataHeroList.Instance.cateUnSummonHeros[LJUIDataHeroList.Instance.clickIndex];
            LJUIDataHeroGain gain = LJUIDataHeroGain.Instance;
            // These fields of the shared gain data are set before HeroGain is shown: the fragment
            // item, the fragments owned and the fragments needed.
            gain.flagId = hero.Tab.FragId;
            gain.flagCount = hero.CurFragCount;
            gain.flagMaxCount = hero.FragCount;
            gain.bUnSummonHero = true;
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((byte)LJUIDefine.PanelId.HeroGain,
                new LJMsgUIShow.MsgArg() { IsModel = true, IsCloseAuto = true }));
        }

        private void OnDataQuery(LJData data)
        {
            if (data is LJDtHeroCfg)
            {
                heroCfg = (LJDtHeroCfg)data;
            }
            if (data is LJDtPlayerMe)
            {
                playerMe = (LJDtPlayerMe)data;
            }
            // The two queries can answer in either order. The list is built only once both have
            // arrived, and each later answer rebuilds it.
            if (heroCfg != null && playerMe != null)
            {
                UpdateList();
            }
        }

        /// <summary>
        /// A summon, a hero change or a bag change rebuilds the list while it shows.
        /// </summary>
        private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            // Changes that come before both answers, or while the panel is hidden, are ignored;
            // the next showing queries again.
            if (heroCfg == null || playerMe == null || !LJUIManager.IsPanelShow(ID))
            {
                return;
            }
            foreach (LJDtOperationParam param in changeParams)
            {
                // One rebuild covers every param of a change, so the loop stops at the first
                // matching notice.
                if (param is LJDtPlayerMe.OPCallHeroNotice || param is LJDtPlayerMe.OPBagChangeNotice)
                {
                    UpdateList();
                    return;
                }
            }
        }

        private void UpdateList()
        {
            LJUIDataHeroList data = LJUIDataHeroList.Instance;
            // All four lists are cleared and refilled from scratch, so heroes or fragments that
            // are gone do not linger.
            data.summonheros.Clear();
            data.cateSummonHeros.Clear();
            data.cateCanSummonHeros.Clear();
            data.cateUnSummonHeros.Clear();
            foreach (LJDtHero hero in playerMe.Heros)
            {
                data.summonheros.Add(hero);
                if (InCategory(hero.Tab))
                {
                    data.cateSummonHeros.Add(hero);
                }
            }
            foreach (int key in heroCfg.GetTabKeys())
            {
                LJDtHeroTab tab = heroCfg.GetTab(key) as LJDtHeroTab;
                // A row is skipped if it is hidden from summoning, outside the category, or
                // already owned. Each remaining row lands in exactly one of the two unsummoned
                // lists.
                if (!tab.ShowInSummon || !InCategory(tab) || playerMe.Heros.Exists(h => h.Id == tab.Id))
                {
                    continue;
                }
                UnSummonHeroInfo info = new UnSummonHeroInfo();
                info.Id = tab.Id;
                info.Name = tab.Name;
                info.Tab = tab;
                info.Pro = (ProfessionTypeEnum)tab.Profession;
                info.GreyIoncId = tab.IconGrayResId;
                LJDtPNumberSettingTab numTab = LJUIUtils.Instance.GetNumberSettingTab(tab.InitStar);
                // The fragments needed come from the number-setting row of the hero's starting
                // star. With no such row the need is 0, so the hero counts as summonable.
                info.FragCount = numTab != null ? numTab.HeroMerge : 0;
                foreach (LJDtBagItem item in playerMe.BagItems)
                {
                    if (item.ItemId == tab.FragId)
                    {
                        // Fragments in several bag stacks add up: stacks of 12 and 8 give 20.
                        info.CurFragCount += item.Number;
                    }
                }
                // Example: 20 of 30 fragments goes to cateUnSummonHeros, and 30 or more goes to
                // cateCanSummonHeros.
                if (info.CurFragCount >= info.FragCount)
                {
                    data.cateCanSummonHeros.Add(info);
                }
                else
                {
                    data.cateUnSummonHeros.Add(info);
                }
            }
            data.IsDataChange = true;
            listPanel.SetData(data);
        }

        private bool InCategory(LJDtHeroTab tab)
        {
            StandCategory cate = LJUIDataHeroList.Instance.curCate;
            // All matches every hero. Otherwise StandPosition must equal the category's number,
            // and a null tab matches only All.
            return cate == StandCategory.All || (tab != null && tab.StandPosition == (int)cate);
        }
    }
}
