/*
 * Runs a panel that spends a clicked bag item on heroes for experience, working out the results
 * locally until the panel closes. Initial sends three data queries. Their replies, and a later
 * hero query sent when the panel shows, all go through OnDataQuery, which caches them. Once four
 * of them are cached it rebuilds the hero lists, sorted by level, in the shared LJUIDataHeroList
 * and LJUIDataUseBagItem singletons. Each hero click adds the item's experience to the selected
 * hero and levels it up. Closing sends one use operation holding every hero's count, then hides
 * the panel.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Logic
{
    /// <summary>
    /// 使用背包中的道具
    /// </summary>
    public class LJUILogicUseBagItem : LJUILogic
    {
        private LJUIPanelUseBagItem useBagItemPanel;
        private LJDtHeroLevelCfg heroLevelCfg;
        private LJDtPItemCfg itemCfg;
        private LJDtPCharLevelSettingCfg charLevelCfg;
        /// <summary>
        /// Bag item being spent, read from LJUIDataBag when the panel shows; UseItem and
        /// OnHeroBtnClick rely on it being set by then.
        /// </summary>
        private LJDtBagItem item;
        private LJDtPlayerMe playerMe;

        public LJUILogicUseBagItem(byte id, LJUIPanel panel)
            : base(id, panel)
        {
        }

        /// <summary>
        /// 初始化
        /// </summary>
        protected override bool Initial()
        {
            if (base.Initial())
            {
                useBagItemPanel = (LJUIPanelUseBagItem)Panel;
                Panel.AddMsgHandler(OnPanelMsgHandler);
                // Each query replies through OnDataQuery, which sorts the result by its runtime
                // type, so the order of replies does not matter.
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(11, OnDataQuery, new LJData.QPAll()));

                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(16, OnDataQuery, new LJData.QPAll()));

                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(19, OnDataQuery, new LJData.QPAll()));

                return true;
            }
            return false;
        }

        /// <summary>
        /// 请求数据
        /// </summary>
        private void OnDataQuery(LJData data)
        {
            if (data is LJDtHeroLevelCfg)
            {
                heroLevelCfg = data as LJDtHeroLevelCfg;
            }
            if (data is LJDtPItemCfg)
            {
                itemCfg = data as LJDtPItemCfg;
            }
            if (data is LJDtPlayerMe)
            {
                playerMe = data as LJDtPlayerMe;
            }
            if (data is LJDtPCharLevelSettingCfg)
            {
                charLevelCfg = data as LJDtPCharLevelSettingCfg;
            }
            // The check runs on every reply, so once all four are cached, any later reply, such as
            // the hero query sent on panel show, rebuilds the lists again.
            if (heroLevelCfg != null && itemCfg != null && playerMe != null && charLevelCfg != null)
            {
                OnGetSummonHeroInfo();
            }
        }

        /// <summary>
        /// 获得上阵武将信息
        /// </summary>
        private void OnGetSummonHeroInfo()
        {
            if (playerMe == null) return;
            // The level cap for heroes comes from the character level setting row for the player's
            // current level.
            LJUIDataUseBagItem.Instance.heroMaxLevel = (charLevelCfg.GetTab(playerMe.Level) as LJDtPCharLevelSettingTab).HeroLevel;
            List<LJDtHero> heros = playerMe.Heros;
            LJUIDataUseBagItem.Instance.playerLevel = playerMe.Level;

            LJUIDataHeroList heroListData = LJUIDataHeroList.Instance;
            // Both lists are cleared and rebuilt together. A rebuild therefore resets every hero's
            // UseTimes to 0 and drops any clicks not yet sent.
            heroListData.summonheros.Clear();
            LJUIDataUseBagItem.Instance.heroInfos.Clear();
            foreach (LJDtHero hero in heros)
            {
                if (heroListData.summonheros.Count == 0)
                {
                    heroListData.summonheros.Add(hero);
                    LJUIDataUseBagItem.HeroInfo info = new LJUIDataUseBagItem.HeroInfo();
                    info.HeroId = hero.Id;
                    info.MaxExp = hero.LevelMaxExp;
                    info.NowExp = hero.Exp;
                    info.Level = hero.Level;
                    info.UseTimes = 0;
                    LJUIDataUseBagItem.Instance.heroInfos.Add(info);
                }
                else
                {
                    // Binary search for the insert position that keeps summonheros sorted from
                    // highest to lowest level. A hero goes left only when its level is strictly
                    // greater, so equal levels land after the ones already there. With levels
                    // [10,5,3], a new level-5 hero ends at index 2, giving [10,5,5,3].
                    int start = 0;
                    int last = heroListData.summonheros.Count - 1;
                    int center = 0;
                    //折半查找
                    while (start <= last)
                    {
                        center = (start + last) / 2;
                        if (hero.Level > heroListData.summonheros[center].Level)
                        {
                            last = center - 1;
                        }
                        else
                        {
                            start = center + 1;
                        }
                    }
                    heroListData.summonheros.Insert(start, hero);
              
                    LJUIDataUseBagItem.HeroInfo info = new LJUIDataUseBagItem.HeroInfo();
                    info.HeroId = hero.Id;
                    info.MaxExp = hero.LevelMaxExp;
                    info.NowExp = hero.Exp;
                    info.Level = hero.Level;
                    info.UseTimes = 0;
                    // Inserting at the same index keeps heroInfos parallel to summonheros, so the
                    // panel's clickIndex addresses the same hero in both lists.
                    LJUIDataUseBagItem.Instance.heroInfos.Insert(start, info);
                }
            }
            useBagItemPanel.SetData(LJUIDataHeroList.Instance);
        }

        /// <summary>
        /// 面板消息处理
        /// </summary>
        private void OnPanelMsgHandler(Object obj)
        {
            // Objects that are neither a base panel message nor a known tag string are ignored.
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                /* 界面响应消息 */
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)obj);
            }
            else if (obj is String)
            { /* 界面事件消息 */
                String tag = (String)obj;
                if (tag.CompareTo("HeroClickEvent") == 0)
                {/* 武将按钮点击 */
                    OnHeroBtnClick();
                }
                else if (tag.CompareTo("CloseBtnClickEvent") == 0)
                {/* 关闭按钮点击 */
                    OnCloseBtnClick();
                }
            }
        }

        /// <summary>
        /// 关闭按钮
        /// </summary>
        private void OnCloseBtnClick()
        {
            // Pending uses are sent before the panel is hidden, so closing is the only point where
            // clicks reach the data layer.
            UseItem();
            HidePanel();
        }

        /// <summary>
        /// 界面响应消息
        /// </summary>
        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            if (message == LJUIDefine.PanelBaseMessage.PanelShow)
            {
                // Both timestamps start equal. OnHeroBtnClick measures the click gap from these
                // values.
                LJUIDataUseBagItem.Instance.oldTime = LJUIDataUseBagItem.Instance.nowTime = LJTime.ServerTime;
                LJUIDataUseBagItem.Instance.usedItems = 0;
                item = LJUIDataBag.Instance.curClickItem.curClickItem;
                // The item's experience value is stored as text in the config row's Params. An
                // empty value means 0 experience; otherwise it must parse as an unsigned integer.
                LJDtPItemTab itemTab = itemCfg.GetTab(item.ItemId) as LJDtPItemTab;

                if (string.IsNullOrEmpty(itemTab.Params))
                {
                    LJUIDataUseBagItem.Instance.itemExp = 0;
                }
                else
                {
                    LJUIDataUseBagItem.Instance.itemExp = uint.Parse(itemTab.Params);
                }
                // The hero query's reply goes through OnDataQuery, which rebuilds the hero lists
                // from fresh player data each time the panel shows.
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(184, OnDataQuery, new LJDtPlayer.QPHero()));

            }
        }



        /// <summary>
        /// 隐藏面板
        /// </summary>
        private void HidePanel()
        {
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((byte)LJUIDefine.PanelId.UseBagItem));
        }

        /// <summary>
        /// 使用物品
        /// </summary>
        private void UseItem()
        {
            // When nothing was clicked, no operation is sent.
            if (LJUIDataUseBagItem.Instance.usedItems > 0)
            {
                LJDtPlayerMe.OPUseBagItem opUseBagItem = new LJDtPlayerMe.OPUseBagItem();

                LJUseItemParam param = new LJUseItemParam();
                opUseBagItem.Param = param;
                param.Target = new List<LJUseItemTarget>();
                ushort num = 0;

                // Every hero with at least one use adds one target. For example, heroes clicked 2
                // and 3 times give targets of 2 and 3 and a total Count of 5.
                foreach (LJUIDataUseBagItem.HeroInfo info in LJUIDataUseBagItem.Instance.heroInfos)
                {
                    if (info.UseTimes > 0)
                    {
                        opUseBagItem.ItemId = (ushort)item.ItemId;
                        opUseBagItem.Count = (ushort)info.UseTimes;
                        LJUseItemTarget target = new LJUseItemTarget();
                        target.Id = (ushort)info.HeroId;
                        target.Num = (ushort)info.UseTimes;
                        num += (ushort)info.UseTimes;
                        opUseBagItem.Param.Target.Add(target);
                    }
                }

                // Overwrites the per-hero Count set inside the loop with the total over all
                // targets.
                opUseBagItem.Count = num;

                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(184, opUseBagItem));
            }
        }

        /// <summary>
        /// 武将按下
        /// </summary>
        private void OnHeroBtnClick()
        {
            // Ignores clicks that come too soon. The required gap is 700,000 ticks minus
            // pressTime; with a pressTime of 200,000, the gap between nowTime and oldTime must
            // reach 500,000 ticks. Only an accepted click moves oldTime forward.
            if ((LJUIDataUseBagItem.Instance.nowTime.Ticks - LJUIDataUseBagItem.Instance.oldTime.Ticks) < (700 * 1000 - LJUIDataUseBagItem.Instance.pressTime))
                return;
            else
                LJUIDataUseBagItem.Instance.oldTime = LJTime.ServerTime;
            // Stops once the number of simulated uses reaches the item count in the bag, and shows
            // error info 11.
            if (LJUIDataUseBagItem.Instance.usedItems >= item.Number)
            {

                LJUIUtils.Instance.ShowUIErrorInfo(11, string.Empty);

                return;
            }
            // Below the cap, a use is accepted while experience is at most the maximum. At the
            // cap, it is accepted only while experience is strictly below the maximum, so a hero
            // at the cap with full experience takes no more items.
            if (LJUIDataUseBagItem.Instance.heroInfos[LJUIDataUseBagItem.Instance.clickIndex].NowExp <= LJUIDataUseBagItem.Instance.heroInfos[LJUIDataUseBagItem.Instance.clickIndex].MaxExp
                && ((int)LJUIDataUseBagItem.Instance.heroMaxLevel) > LJUIDataUseBagItem.Instance.heroInfos[LJUIDataUseBagItem.Instance.clickIndex].Level)
            {

                LJUIDataUseBagItem.Instance.heroInfos[LJUIDataUseBagItem.Instance.clickIndex].UseTimes += 1;
                LJUIDataUseBagItem.Instance.usedItems += 1;
                LJUIDataUseBagItem.Instance.heroInfos[LJUIDataUseBagItem.Instance.clickIndex].NowExp += LJUIDataUseBagItem.Instance.itemExp;
            }
            else if (LJUIDataUseBagItem.Instance.heroInfos[LJUIDataUseBagItem.Instance.clickIndex].NowExp < LJUIDataUseBagItem.Instance.heroInfos[LJUIDataUseBagItem.Instance.clickIndex].MaxExp
                && ((int)LJUIDataUseBagItem.Instance.heroMaxLevel) == LJUIDataUseBagItem.Instance.heroInfos[LJUIDataUseBagItem.Instance.clickIndex].Level)
            {

                LJUIDataUseBagItem.Instance.heroInfos[LJUIDataUseBagItem.Instance.clickIndex].UseTimes += 1;
                LJUIDataUseBagItem.Instance.usedItems += 1;
                LJUIDataUseBagItem.Instance.heroInfos[LJUIDataUseBagItem.Instance.clickIndex].NowExp += LJUIDataUseBagItem.Instance.itemExp;
            }
                
            // Carries surplus experience across level boundaries. At level 4 with 80 of 100 and
            // itemExp 50, experience reaches 130, the hero becomes level 5 with 30, and MaxExp
            // becomes the level-5 row's Exp. The loop repeats if the surplus still fills the new
            // bar.
            while (LJUIDataUseBagItem.Instance.heroInfos[LJUIDataUseBagItem.Instance.clickIndex].NowExp >= LJUIDataUseBagItem.Instance.heroInfos[LJUIDataUseBagItem.Instance.clickIndex].MaxExp)
            {
                if (LJUIDataUseBagItem.Instance.heroMaxLevel > LJUIDataUseBagItem.Instance.heroInfos[LJUIDataUseBagItem.Instance.clickIndex].Level)
                {

                    LJUIDataUseBagItem.Instance.heroInfos[LJUIDataUseBagItem.Instance.clickIndex].Level++;
                    LJUIDataUseBagItem.Instance.levelUp = true;
                    LJUIDataUseBagItem.Instance.heroInfos[LJUIDataUseBagItem.Instance.clickIndex].NowExp -= LJUIDataUseBagItem.Instance.heroInfos[LJUIDataUseBagItem.Instance.clickIndex].MaxExp;
                    LJDtHeroLevelTab heroLevelTab = heroLevelCfg.GetTab(LJUIDataUseBagItem.Instance.heroInfos[LJUIDataUseBagItem.Instance.clickIndex].Level) as LJDtHeroLevelTab;
                    LJUIDataUseBagItem.Instance.heroInfos[LJUIDataUseBagItem.Instance.clickIndex].MaxExp = heroLevelTab.Exp;
                    
                }
                else
                {
                  
                    // At the level cap, experience is held at a full bar and the panel is
                    // refreshed here, because the loop is left early.
                    LJUIDataUseBagItem.Instance.heroInfos[LJUIDataUseBagItem.Instance.clickIndex].NowExp = LJUIDataUseBagItem.Instance.heroInfos[LJUIDataUseBagItem.Instance.clickIndex].MaxExp;
                    
                    this.useBagItemPanel.OnExpUpdate();
                    break;
                }
            }
            // When the hero has reached the cap for the player's level with a full bar, error info
            // 12 is shown and the method returns without the refresh below.
            if ((charLevelCfg.GetTab(playerMe.Level) as LJDtPCharLevelSettingTab).HeroLevel <= LJUIDataUseBagItem.Instance.heroInfos[LJUIDataUseBagItem.Instance.clickIndex].Level
                && LJUIDataUseBagItem.Instance.heroInfos[LJUIDataUseBagItem.Instance.clickIndex].NowExp == LJUIDataUseBagItem.Instance.heroInfos[LJUIDataUseBagItem.Instance.clickIndex].MaxExp)
            {
                LJUIUtils.Instance.ShowUIErrorInfo(12, string.Empty);
                return;
            }
            // Refreshes the panel after a normal click or level-up.
            this.useBagItemPanel.OnExpUpdate();
        }
    }
}
