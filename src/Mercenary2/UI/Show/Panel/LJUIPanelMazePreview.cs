/*
 * Shows a preview of the maze stage picked in LJUIDataMaze.selectMazeIndex: its description, its
 * reward text and up to five enemy portraits. IntialValues binds five enemy slots and the buttons,
 * then sends three config queries that all reply to OnDataQuery. Once both the monster and the
 * monster team configs are cached, FillData reads the castle tab and FillMonsterData fills the
 * slots. Each filled slot stores a '|'-joined string in its button's userData, which
 * OnIconBtnClick parses to open the monster info panel. Destroy releases the slots and references,
 * unless scaling is still running, in which case it only sets delayDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    using Data = Cymevel.Mercenary2.Data;

    public class LJUIPanelMazePreview:LJUIPanel
    {
        public const string NextBtnEvent = "NextBtnEvent";
        public const string BackBtnEvent = "BackBtnEvent";
        public const string TipsBtnClickEvent = "TipsBtnClickEvent";

        private Widget.LJUIButton _btnNext;
        private Widget.LJUIButton _btnBack;
        private Widget.LJUIButton _btnMazeShop;

        private const string CLOSE_ANIM_NAME = "Chat_AnimationBack";

        private Widget.LJUILabel _labelFightInfo;
        private Widget.LJUILabel _labelRewardDesc;

        /// <summary>
        /// Number of enemy slots that FindMonsterWeight binds, named with suffixes 1 to 5.
        /// FillMonsterData also reads exactly five boss team ids, so it never fills more slots than
        /// this.
        /// </summary>
        private const int MaxShowMonsterCount = 5;

        /// <summary>
        /// One wrapper per enemy slot, in slot order: index i holds the widgets whose names end in
        /// i+1. Destroy sets this to null.
        /// </summary>
        private List<MonsterWrapper> _monsterList = new List<MonsterWrapper>();

        private bool _isHasChance = true;
        private bool _isHasStrength = true;

        /// <summary>
        /// These stay null until their query replies arrive. FillData is only reached when both are
        /// set, because FillMonsterData dereferences both without checks.
        /// </summary>
        private Data.LJDtMonsterCfg _monsterCfg;
        private Data.LJDtMonsterTeamCfg _monsterTeamCfg;

        public LJUIPanelMazePreview(int id):base(id)
        {

        }

        /// <summary>
        /// FindMonsterWeight runs before the queries are sent, so _monsterList already holds all
        /// five slots if a reply reaches OnDataQuery and fills them.
        /// </summary>
        public override void IntialValues()
        {
            _btnNext = FindWidget<Widget.LJUIButton>("LJUIButtonStart");
            _btnBack = FindWidget<Widget.LJUIButton>("LJUIButtonClose");

            _labelFightInfo = FindWidget<Widget.LJUILabel>("LJUILabelFightInfo");
            _labelRewardDesc = FindWidget<Widget.LJUILabel>("LJUILabelAward1");

            FindMonsterWeight();

            _btnNext.AddMsgHandler(OnNextBtnClick);
            _btnBack.AddMsgHandler(OnBackBtnClick);

            var btnLookUp = FindWidget<Widget.LJUIButton>("LJUIButtonLookUp");
            btnLookUp.AddMsgHandler(OnClickBtnShowList);

            // All three queries share OnDataQuery. The castle config reply is not stored there;
            // FillData fetches that config through LJUIUtils.GetMysticCastleCfg.
            LJGame.Instance.SendMessage(this, Message.MsgTarget.Data,
                new Message.LJMsgDtQuery(Cymevel.Mercenary2.Data.LJDataGlobal.IdDtCfgMonster, OnDataQuery,
                    new Data.LJData.QPAll()));
            LJGame.Instance.SendMessage(this, Message.MsgTarget.Data,
                new Message.LJMsgDtQuery(Cymevel.Mercenary2.Data.LJDataGlobal.IdDtCfgMonsterTeam, OnDataQuery,
                    new Data.LJData.QPAll()));
            LJGame.Instance.SendMessage(this, Message.MsgTarget.Data,
                new Message.LJMsgDtQuery(Cymevel.Mercenary2.Data.LJDataGlobal.IdDtCfgMysticCastle, OnDataQuery,
                    new Data.LJData.QPAll()));

        }

        public override void OnPanelShow()
        {

        }

        public override void Destroy()
        {
            // While scaling is unfinished, only delayDestroy is set and nothing below runs, so
            // every reference and slot stays intact.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }

            LJGame.Instance.SendMessage(this, Message.MsgTarget.Data,
                new Message.LJMsgDtDelChangeHandler(
                    Cymevel.Mercenary2.Data.LJDataGlobal.IdDtPlayerMe, OnDataChange));

            // Each wrapper is released before the list is cleared and set to null. The null check
            // keeps a second Destroy call from touching the list again.
            if (_monsterList != null)
            {
                for (int i = 0; i < _monsterList.Count; i++)
                {
                    _monsterList[i].Release();
                    _monsterList[i] = null;
                }
                _monsterList.Clear();
                _monsterList = null;
            }

            _btnNext = null;
            _btnBack = null;

            _labelFightInfo = null;
            _labelRewardDesc = null;

            _monsterCfg = null;
            _monsterTeamCfg = null;

            // The base class is destroyed last, after this panel has dropped its own widget and
            // config references.
            base.Destroy();
        }

        private void FillData()
        {
            // An index of 0 is treated as no stage selected. The labels and slots are then left as
            // they already were.
            if (UI.Data.LJUIDataMaze.Instance.selectMazeIndex == 0)
            {
                return;
            }
            Data.LJDtMysticCastleCfg mysticCastleCfg = Utils.LJUIUtils.Instance.GetMysticCastleCfg();
            // The tab is fetched by the selected index and cast with 'as'. The result is used
            // without a null check.
            Data.LJDtMysticCastleTab mysticCastleTab = mysticCastleCfg.GetTab(UI.Data.LJUIDataMaze.Instance.selectMazeIndex) as Data.LJDtMysticCastleTab;

            string des = mysticCastleTab.Describe;
            _labelFightInfo.SetTextByKeyWord(des, string.Empty, string.Empty);

            _labelRewardDesc.SetTextByKeyWord(mysticCastleTab.RewardDesc, string.Empty, string.Empty);

            FillMonsterData(mysticCastleTab);
        }

        /// <summary>
        /// Builds slot i (1 to 5) from suffixed names. For example, slot 3 uses "LJUIEnemy3",
        /// "LJUIImageIcon3", "LJUIButtonHeroIcon3" and "LJUIImageSide3", with table
        /// "LJUISmallStar3". Its stars put the star number first, so star 2 of slot 3 is
        /// "2LJUIImageEnemyStar3".
        /// </summary>
        private void FindMonsterWeight()
        {
            for (int i = 1; i <= MaxShowMonsterCount; i++)
            {
                MonsterWrapper wrapper = new MonsterWrapper();
                // The child's gameObject is read directly, so a missing "LJUIEnemy" child stops
                // the loop with an exception.
                wrapper.Go = FindChild("LJUIEnemy" + i, cachedTransform, false).gameObject;
                var iconPhotoName = "LJUIImageIcon" + i;
                wrapper.IconPhoto = FindWidget<Widget.LJUIImage>(iconPhotoName);
                wrapper.IconBtn = FindWidget<Widget.LJUIButton>("LJUIButtonHeroIcon" + i);
                // All five buttons share one handler. The clicked slot is identified only through
                // the button's userData.
                wrapper.IconBtn.AddMsgHandler(OnIconBtnClick);

                var iconQualityName = "LJUIImageSide" + i;
                wrapper.IconQuality = FindWidget<Widget.LJUIImage>(iconQualityName);

                for (int j = 1; j <= 5; j++)
                {
                    var iconStarName = j + "LJUIImageEnemyStar" + i;
                    wrapper.IconStar[j - 1] = FindWidget<Widget.LJUIImage>(iconStarName);
                }
                wrapper.TableName = "LJUISmallStar" + i;

                _monsterList.Add(wrapper);
            }
        }

        /// <summary>
        /// Reads a clicked portrait's userData, in the form written by MonsterWrapper.FillData:
        /// id|quality|level|type|index. For example, "1203|4|30|boss|0" sets CurBossId to 1203 and
        /// opens the monster info panel.
        /// </summary>
        private void OnIconBtnClick(object obj)
        {
            Widget.LJUIButton iconBtn = (Widget.LJUIButton)obj;
            // The raw string is stored in LJUIDataSign before any check, so even an empty or
            // malformed value is kept there.
            UI.Data.LJUIDataSign.Instance.itemKey = iconBtn.userData;
            // An empty userData means the slot was never given a monster, so the click does
            // nothing further.
            if (iconBtn.userData.Length == 0)
            {
                return;
            }
            string[] iconArryUserData = iconBtn.userData.Split('|');
            // Only a string with exactly five fields is accepted. Any other count is logged and
            // ignored, and int.Parse still throws if the first field is not a number.
            if (iconArryUserData.Length == 5)
            {
                UI.Data.LJUIDataMazePrepare.Instance.CurBossId = int.Parse(iconArryUserData[0]);
                Utils.LJUIUtils.Instance.ShowPanel((int)LJUIDefine.PanelId.UIPanelMysticCastleMonsterInfo, true, false, false);
            }
            else
            {
                Debug.LogError("error at panel mission info");
                return;
            }
        }

        private void OnNextBtnClick(object obj)
        {
            Utils.LJUIUtils.Instance.ShowPanel((int)LJUIDefine.PanelId.LJUIPanelMazePrepare, true, false, false);
        }

        private void OnBackBtnClick(object obj)
        {
            // Hides this panel by its own panel id instead of calling Destroy directly.
            Utils.LJUIUtils.Instance.HidePanel((int)LJUIDefine.PanelId.LJUIPanelMazePreview);
        }

        public void OnClickBtnShowList(object data)
        {
            Utils.LJUIUtils.Instance.ShowPanel((int)LJUIDefine.PanelId.UIPanelMysticCastlePassReward, true, true, false);
        }

        /// <summary>
        /// Reacts to changes in the local player data and ignores every other data type. A money
        /// change triggers a new base query. A wipe-out result records the sweep on the current map
        /// and mission, then re-queries the PVE map data.
        /// </summary>
        private void OnDataChange(Data.LJData data, List<Data.LJDtOperationParam> changeParams)
        {
            Data.LJDtPlayerMe playerMe = data as Data.LJDtPlayerMe;
            if (playerMe != null)
            {
                foreach (var param in changeParams)
                {
                    if (param is Data.LJDtPlayer.OpMoney)
                    {
                        LJGame.Instance.SendMessage(this, Message.MsgTarget.Data,
                            new Message.LJMsgDtQuery(Cymevel.Mercenary2.Data.LJDataGlobal.IdDtPlayerMe, OnDataQuery,
                            new Data.LJDtPlayer.QPBase()));
                    }
                    if (param is Data.LJDtPlayerMe.OPWipeOutRes)
                    {
                        // The current map and mission ids are narrowed to ushort, so values above
                        // 65535 wrap.
                        ushort curMapId = (ushort)LJMapManager.Instance.GetCurMapId();
                        ushort curMissionId = (ushort)LJMapManager.Instance.GetCurMissionId();

                        Data.LJDtPlayerMe.OPWipeOutRes opRes = param as Data.LJDtPlayerMe.OPWipeOutRes;
                        // The number of sweep results becomes the sweep count passed to
                        // OnMissionWipe, also narrowed to ushort.
                        ushort time = (ushort)opRes.Res.SweepResults.Count;
                        playerMe.OnMissionWipe(curMapId, curMissionId, time);

                        LJGame.Instance.SendMessage(this, Message.MsgTarget.Data,
                            new Message.LJMsgDtQuery(Cymevel.Mercenary2.Data.LJDataGlobal.IdDtPlayerMe, OnDataQuery,
                            new Data.LJDtPlayerMe.QPPVEMap()));
                    }

                }
            }
        }

        /// <summary>
        /// Each reply is type-tested, and only the monster and team configs are cached. Any reply
        /// arriving after both are cached, such as the castle config reply, runs FillData again.
        /// That redraw is harmless because FillMonsterData hides every slot first.
        /// </summary>
        private void OnDataQuery(Data.LJData data)
        {
            if (data is Data.LJDtMonsterCfg)
            {
                _monsterCfg = data as Data.LJDtMonsterCfg;
            }
            if (data is Data.LJDtMonsterTeamCfg)
            {
                _monsterTeamCfg = data as Data.LJDtMonsterTeamCfg;
            }

            if (_monsterCfg != null && _monsterTeamCfg != null)
            {
                FillData();
            }
        }

        /// <summary>
        /// Hides every slot first, so slots not refilled stay hidden. Then, for each of Boss1 to
        /// Boss5TeamID, it takes only Monster1 of that team. A team is skipped if the team is
        /// missing, its monster id is 0, or the monster tab is missing, so 0 to 5 entries result.
        /// </summary>
        private void FillMonsterData(Data.LJDtMysticCastleTab mysticCastleTab)
        {
            for (int i = 0; i < _monsterList.Count; i++)
            {
                _monsterList[i].Clear();
            }
            ushort monsterId = 0;

            List<MonsterPair> monsterPairlist = new List<MonsterPair>();

            int teamId = mysticCastleTab.Boss1TeamID;
            Data.LJDtMonsterTeamTab monsterTeamTab = _monsterTeamCfg.GetTab(teamId) as Data.LJDtMonsterTeamTab;
            if (monsterTeamTab != null)
            {
                monsterId = monsterTeamTab.Monster1;
                if (monsterId != 0)
                {
                    Data.LJDtMonsterTab monsterTab = _monsterCfg.GetTab(monsterId) as Data.LJDtMonsterTab;
                    if (monsterTab != null)
                    {
                        MonsterPair monsterPair = new MonsterPair(monsterTab.Boss, monsterTab.MonsterType,
                                                        monsterTab.Id, monsterTab.IconResId, monsterTab.Quality,
                                                        monsterTab.Level, monsterTab.Star);
                        monsterPairlist.Add(monsterPair);
                    }
                }
            }

            teamId = mysticCastleTab.Boss2TeamID;
            monsterTeamTab = _monsterTeamCfg.GetTab(teamId) as Data.LJDtMonsterTeamTab;
            if (monsterTeamTab != null)
            {
                monsterId = monsterTeamTab.Monster1;
                if (monsterId != 0)
                {
                    Data.LJDtMonsterTab monsterTab = _monsterCfg.GetTab(monsterId) as Data.LJDtMonsterTab;
                    if (monsterTab != null)
                    {
                        MonsterPair monsterPair = new MonsterPair(monsterTab.Boss, monsterTab.MonsterType,
                                                        monsterTab.Id, monsterTab.IconResId, monsterTab.Quality,
                                                        monsterTab.Level, monsterTab.Star);
                        monsterPairlist.Add(monsterPair);
                    }
                }
            }

            teamId = mysticCastleTab.Boss3TeamID;
            monsterTeamTab = _monsterTeamCfg.GetTab(teamId) as Data.LJDtMonsterTeamTab;
            if (monsterTeamTab != null)
            {
                monsterId = monsterTeamTab.Monster1;
                if (monsterId != 0)
                {
                    Data.LJDtMonsterTab monsterTab = _monsterCfg.GetTab(monsterId) as Data.LJDtMonsterTab;
                    if (monsterTab != null)
                    {
                        MonsterPair monsterPair = new MonsterPair(monsterTab.Boss, monsterTab.MonsterType,
                                                        monsterTab.Id, monsterTab.IconResId, monsterTab.Quality,
                                                        monsterTab.Level, monsterTab.Star);
                        monsterPairlist.Add(monsterPair);
                    }
                }
            }

            teamId = mysticCastleTab.Boss4TeamID;
            monsterTeamTab = _monsterTeamCfg.GetTab(teamId) as Data.LJDtMonsterTeamTab;
            if (monsterTeamTab != null)
            {
                monsterId = monsterTeamTab.Monster1;
                if (monsterId != 0)
                {
                    Data.LJDtMonsterTab monsterTab = _monsterCfg.GetTab(monsterId) as Data.LJDtMonsterTab;
                    if (monsterTab != null)
                    {
                        MonsterPair monsterPair = new MonsterPair(monsterTab.Boss, monsterTab.MonsterType,
                                                        monsterTab.Id, monsterTab.IconResId, monsterTab.Quality,
                                                        monsterTab.Level, monsterTab.Star);
                        monsterPairlist.Add(monsterPair);
                    }
                }
            }

            teamId = mysticCastleTab.Boss5TeamID;
            monsterTeamTab = _monsterTeamCfg.GetTab(teamId) as Data.LJDtMonsterTeamTab;
            if (monsterTeamTab != null)
            {
                monsterId = monsterTeamTab.Monster1;
                if (monsterId != 0)
                {
                    Data.LJDtMonsterTab monsterTab = _monsterCfg.GetTab(monsterId) as Data.LJDtMonsterTab;
                    if (monsterTab != null)
                    {
                        MonsterPair monsterPair = new MonsterPair(monsterTab.Boss, monsterTab.MonsterType,
                                                        monsterTab.Id, monsterTab.IconResId, monsterTab.Quality,
                                                        monsterTab.Level, monsterTab.Star);
                        monsterPairlist.Add(monsterPair);
                    }
                }
            }

            // Reversing the arguments of bool.CompareTo (false < true) sorts boss entries before
            // the others. List.Sort is not stable, so entries with the same IsBoss value may not
            // keep team order.
            monsterPairlist.Sort(delegate(MonsterPair hero1, MonsterPair hero2)
                                 {
                                     return hero2.IsBoss.CompareTo(hero1.IsBoss);
                                 });

            // Entry i goes into slot i. There are never more than five entries, so the index stays
            // inside _monsterList. The "boss" or "other" tag and the index i end up in the
            // button's userData.
            for (int i = 0; i < monsterPairlist.Count; i++)
            {
                var monsterPair = monsterPairlist[i];

                if (monsterPair.IsBoss)
                {
                    _monsterList[i].FillData(this, monsterPair.MonsterId,
                        monsterPair.MonsterIconId, monsterPair.MonsterQuality, monsterPair.MonsterLevel, monsterPair.StarCount, "boss",i);
                }
                else
                {
                    _monsterList[i].FillData(this, monsterPair.MonsterId,
                        monsterPair.MonsterIconId, monsterPair.MonsterQuality, monsterPair.MonsterLevel, monsterPair.StarCount, "other", i);
                }
            }
        }

        /// <summary>
        /// Holds the fields copied from one monster tab so the entries can be sorted before they
        /// are shown.
        /// </summary>
        private class MonsterPair
        {
            public bool IsBoss;
            public int MonsterType;
            public int MonsterId;
            public int MonsterIconId;
            public int MonsterQuality;
            public int MonsterLevel;
            public int StarCount;

            public MonsterPair(bool isBoss, int monsterType, int monsterId, int monsterIconId, int monsterQuality, int monsterLevel, int starCount)
            {
                IsBoss = isBoss;
                MonsterType = monsterType;
                MonsterId = monsterId;
                MonsterIconId = monsterIconId;
                MonsterQuality = monsterQuality;
                MonsterLevel = monsterLevel;
                StarCount = starCount;
            }
        };

        /// <summary>
        /// Holds one enemy slot's widgets and the id of the monster last shown in it.
        /// </summary>
        private class MonsterWrapper
        {
            public int MonsterId;

            public GameObject Go;
            public Widget.LJUIButton IconBtn;
            public Widget.LJUIImage IconPhoto;
            public Widget.LJUIImage IconQuality;

            public string TableName;
            /// <summary>
            /// Star widget j (1 to 5) from FindMonsterWeight is stored at index j-1. Entries may be
            /// null if a widget was not found, and FillData skips those.
            /// </summary>
            public Widget.LJUIImage[] IconStar = new Widget.LJUIImage[5];

            public MonsterWrapper()
            {
            }

            /// <summary>
            /// Shows the slot, sets the icon and userData only when an icon image exists, and picks
            /// the quality sprite by name: quality 3 gives "UINewIconHeroQuality3". The first
            /// starCount stars are made visible and the rest hidden. A starCount of 3 shows indices
            /// 0 to 2 and hides 3 and 4; a count of 5 or more shows all, and 0 or less hides all.
            /// </summary>
            public void FillData(LJUIPanel panel, int monsterId, int monsterIconId, int monsterQuality, int monsterLevel, int starCount,string monsterType,int index)
            {

                MonsterId = monsterId;

                UIUtils.SetActive(Go, true);
                if (IconPhoto != null)
                {
                    IconPhoto.SetIcon(monsterIconId);
                    IconBtn.userData = monsterId + "|" + monsterQuality + "|" + monsterLevel + "|" + monsterType + "|"+index;
                }
                if (IconQuality != null)
                {
                    IconQuality.SetSpriteByName("UINewIconHeroQuality" + monsterQuality);
                }

                for (int i = 0; i < 5; i++)
                {
                    if (IconStar[i] != null)
                    {
                        if (i < starCount)
                        {
                            IconStar[i].SetVisible(true);
                        }
                        else
                        {
                            IconStar[i].SetVisible(false);
                        }
                    }
                }

                // Called after star visibility changes, so the table named by TableName is reset
                // with the stars now visible.
                panel.ResetNGUITable(TableName);
            }

            /// <summary>
            /// Only hides the slot. MonsterId and the button's userData keep their last values
            /// until FillData overwrites them.
            /// </summary>
            public void Clear()
            {
                UIUtils.SetActive(Go, false);
            }

            public void Release()
            {

            }
        }
    }
}
