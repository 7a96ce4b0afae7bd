/*
 * Prepares the maze boss fight. On initialisation it asks the data layer for three results, and
 * OnDataQuery waits until player data, monster config and maze logic have all arrived. It then
 * publishes them to LJUIDataMazePrepare and fills in the boss info. A show request that comes
 * before the data is complete is held in isDelayShow and replayed later. The start button reorders
 * LJUIDataMaze's fight hero list by stand position, tells a dungeon battle to select fighters, and
 * closes panel 151.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Logic.Battle;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicMazeFightPrepare : LJUILogic
    {
        /// <summary>
        /// Becomes true once all three data results are stored. OnShow will not bind panel data
        /// before then.
        /// </summary>
        private bool isDataOk = false;

        /// <summary>
        /// Set when a show is requested before the data is complete, so that OnDataQuery calls
        /// OnShow once it is.
        /// </summary>
        private bool isDelayShow = false;
        private LJDtMazeLogic mazeLogic;
        private LJDtPlayerMe pdt;
        private LJDtMonsterCfg monsterCfg;

        public LJUILogicMazeFightPrepare(byte id, LJUIPanel panel)
          : base(id, panel)
        {
        }

        protected override bool Initial()
        {
            if (base.Initial())
            {
                Panel.AddMsgHandler(new LJUIEventWidget.MessageListener(OnPanelMsgHandler));
                // All three queries share OnDataQuery as their callback. It tells the results
                // apart by runtime type, not by which query produced them.
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(184, new DataQueryHandler(OnDataQuery), new LJDtPlayer.QPBase()));
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(14, new DataQueryHandler(OnDataQuery), new LJData.QPAll()));
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(199, new DataQueryHandler(OnDataQuery), new LJDtMazeLogic.QPMazeLogicInfo()));
                // A stored prop selection whose item id GetBagItem does not find in the player's
                // bag is reset to 0. The second slot is checked the same way.
                LJDtBagItem propData1 = pdt.GetBagItem(LJUIDataProps.Instance.CurSelectProp1ItemId);
                if (propData1 == null)
                {
                    LJUIDataProps.Instance.CurSelectProp1ItemId = 0;
                }
                LJDtBagItem propData2 = pdt.GetBagItem(LJUIDataProps.Instance.CurSelectProp2ItemId);
                if (propData2 == null)
                {
                    LJUIDataProps.Instance.CurSelectProp2ItemId = 0;
                }
                return true;
            }
            return false;
        }

        private void OnPanelMsgHandler(Object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)obj);
            }
            else
            {
                if (obj is string)
                {
                    string message = (string)obj;
                    ProcessPanelMessage(message);
                }
            }
        }
        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            // On show, panel 76 is hidden first. Then the data is bound at once, or deferred until
            // OnDataQuery has everything.
            if (message == LJUIDefine.PanelBaseMessage.PanelShow)
            {
                LJUIUtils.Instance.HidePanel(76);

                if (isDataOk)
                {
                    OnShow();
                }
                else
                {
					isDelayShow=true;
                }
            }
            else if (message == LJUIDefine.PanelBaseMessage.PanelDestory)
            {
                // On destroy, the shared FightInfo and Pdt are cleared so the singleton no longer
                // holds player or boss data for this panel.
                LJUIDataMazePrepare.Instance.FightInfo = null;
                LJUIDataMazePrepare.Instance.Pdt = null;
            }
        }

        private void OnDataQuery(LJData data)
        {
            // Each callback stores one result and the method returns early until all three fields
            // are set, so the replies may arrive in any order. Every callback after that point
            // publishes again, rebuilds FightInfo and, if a show is pending, binds again.
            if (data is LJDtPlayerMe)
            {
                pdt = (LJDtPlayerMe)data;
            }
            else if (data is LJDtMonsterCfg)
            {
                monsterCfg = (LJDtMonsterCfg)data;
            }
            else if (data is LJDtMazeLogic)
            {
                mazeLogic = data as LJDtMazeLogic;
            }
            if (pdt == null || monsterCfg == null || mazeLogic == null)
            {
                return;
            }
            LJUIDataMazePrepare.Instance.Pdt = pdt;
            LJUIDataMazePrepare.Instance.Maze = mazeLogic;
            isDataOk = true;
            UpdateInfo();
            if (isDelayShow)
            {
                OnShow();
            }
        }


        private void ProcessPanelMessage(string message)
        {
            // Event names must match the panel's strings exactly. Unknown names are ignored.
            if (message.Equals("SlotAttachEvent"))
            {
                OnSlotAttach();
            }
            else if (message.Equals("CloseBtnEvent"))
            {
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide(151));
            }
            else if (message.Equals("StartBtnEvent"))
            {
                // SortHero runs before ClickSelectFighter, so FightHeroId is already reordered
                // when the battle is told to select fighters. If LJBattle.Instance is not an
                // LJDungeonsBattle, that call is skipped but panel 151 is still hidden.
                SortHero();
                LJDungeonsBattle battle = LJBattle.Instance as LJDungeonsBattle;
                if (battle != null)
                {
                    battle.ClickSelectFighter();
                }
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide(151));
            }
        }

        /// <summary>
        /// Pairs a hero id with the stand position read once from its hero tab, so the sort
        /// compares stored positions.
        /// </summary>
        private class HeroWrapper
        {
            public int HeroId;
            public int StandPosition;
        }

        private void UpdateInfo()
        {
            // FightInfo is rebuilt only for a positive boss id. For 0 or less it keeps whatever it
            // held before. If the monster tab is missing or is not an LJDtMonsterTab, the new
            // FightInfo keeps a null name and description.
            if (LJUIDataMazePrepare.Instance.CurBossId > 0)
            {
                LJUIDataMazePrepare.Instance.FightInfo = new MazePrepareFightInfo();
                LJDtMonsterTab monsterData = monsterCfg.GetTab(LJUIDataMazePrepare.Instance.CurBossId) as LJDtMonsterTab;
                if (monsterData != null)
                {
                    LJUIDataMazePrepare.Instance.FightInfo.BossName = monsterData.Name;
                    LJUIDataMazePrepare.Instance.FightInfo.Desc = monsterData.Desc;
                }
            }
        }

        private void OnShow()
        {
            // A call made before the data is complete only marks the show as pending.
            if (!isDataOk)
            {
                isDelayShow = true;
                return;
            }
            Panel.SetData(LJUIDataMazePrepare.Instance);
        }

        private void OnSlotAttach()
        {
        }

        /// <summary>
        /// Reorders LJUIDataMaze.Instance.FightHeroId in place. Entries at indices 0 to 4 form the
        /// first group and all later entries the second. Each group is sorted by ascending
        /// StandPosition, and the list is rebuilt with the first group ahead of the second.
        /// </summary>
        private void SortHero()
        {
            List<HeroWrapper> hero1List = new List<HeroWrapper>();
            List<HeroWrapper> hero2List = new List<HeroWrapper>();
            for (int i = 0; i < LJUIDataMaze.Instance.FightHeroId.Count; i++)
            {
                HeroWrapper hero = new HeroWrapper();
                hero.HeroId = LJUIDataMaze.Instance.FightHeroId[i];
                hero.StandPosition = LJUIUtils.Instance.GetHeroTab(hero.HeroId).StandPosition;
                // Example: ids a to g with positions 3,1,2,5,4,2,1 form the groups a,b,c,d,e and
                // f,g. These sort to b,c,a,e,d and g,f, so the list becomes b,c,a,e,d,g,f. Heroes
                // never move between groups.
                if (i <= 4)
                {
                    hero1List.Add(hero);
                }
                else
                {
                    hero2List.Add(hero);
                }
            }
            if (hero1List.Count != 0)
            {
                // List.Sort is not stable, so heroes with equal StandPosition may change their
                // relative order.
                hero1List.Sort((HeroWrapper hero1, HeroWrapper hero2) => hero1.StandPosition.CompareTo(hero2.StandPosition));
            }
            if (hero2List.Count != 0)
            {
                hero2List.Sort((HeroWrapper hero1, HeroWrapper hero2) => hero1.StandPosition.CompareTo(hero2.StandPosition));
            }
            // The same list object is cleared and refilled, so anything else holding FightHeroId
            // sees the new order.
            LJUIDataMaze.Instance.FightHeroId.Clear();
            for (int j = 0; j < hero1List.Count; j++)
            {
                LJUIDataMaze.Instance.FightHeroId.Add(hero1List[j].HeroId);
            }
            for (int k = 0; k < hero2List.Count; k++)
            {
                LJUIDataMaze.Instance.FightHeroId.Add(hero2List[k].HeroId);
            }
        }
    }
}
