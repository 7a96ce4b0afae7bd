/*
 * Runs the hero detail panel. It loads configuration tables and the player's data through
 * asynchronous data queries. Once every table has arrived, it rebuilds the shared hero UI data:
 * properties, skills, skill points, upgrade flags and quick-equip availability. It then pushes
 * that data to the panel. Button events from the panel arrive as strings and either open other
 * panels, show confirmation dialogs, or send operations to the player data (star or quality
 * upgrade, skill level-up, skill point purchase, quick equip). Results come back through the
 * player-data change handler, which swaps in the new hero, updates the cached hero list and
 * redraws. Most state lives in singletons shared with other panels, such as LJUIDataHero,
 * LJUIDataUpgrade and LJUIDataHeroList.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.TalkingDataShareSdk;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2;


namespace Cymevel.Mercenary2.UI.Logic
{
    /// <summary>
    /// Logic half of the hero panel. It holds no hero state of its own beyond cached config tables
    /// and scratch data for the quick-equip search. Everything it computes is written into the UI
    /// data singletons, and the panel then reads it through SetData.
    /// </summary>
    public class LJUILogicHero : LJUILogic
    {
        /// <summary>
        /// Typed view of Panel, assigned in Initial. Handlers that call hint or star-piece methods
        /// on it rely on Initial having succeeded first.
        /// </summary>
        LJUIPanelHero heroPanel;

        /// <summary>
        /// These ten references are filled one by one in OnDataQuery as each query answer arrives.
        /// Nothing is rebuilt from a query answer until all of them are non-null, so any field
        /// added here must also be added to that check.
        /// </summary>
        LJDtPNumberSettingCfg numberCfg;
        LJDtHeroCfg heroCfg;
        LJDtSkillCfg skillCfg;
        LJDtCLanguageCnCfg languageCfg;
        LJDtEquipCfg equipCfg;
        /// <summary>
        /// Unlike the config tables, the player's data is not queried in Initial. It is queried
        /// each time the panel is shown, so this field is first set on the first PanelShow.
        /// </summary>
        LJDtPlayerMe playerMe;
        LJDtGameMasterCfg gameMasterCfg;
        LJDtHeroLevelCfg heroLevelCfg;
        LJDtVipCfg vipCfg;
        LJDtFunctionOpenCfg funCfg;

        /// <summary>
        /// The same object as LJUIDataHero.Instance. Most methods here use the singleton directly;
        /// this field is only a shortcut used by the skill-tips toggle.
        /// </summary>
        LJUIDataHero dataHero;

        /// <summary>
        /// Return items built by CheckAttachMagicReturn. A fresh list is created whenever there is
        /// enchant experience to return, and it is handed on to LJUIDataUpgrade.returnItems.
        /// </summary>
        List<AttachMagicReturnItemInfo> items;
        /// <summary>
        /// Reset to 0 at the start of each quick-equip availability check and increased during the
        /// crafting-tree search in CheckItemComposeInfo.
        /// </summary>
        UInt32 mergetTotalMoney = 0;                                 //合成总金币

        //缓存所有需要的物品
        Dictionary<int, EquipMergeInfo> searchItem = new Dictionary<int, EquipMergeInfo>();  

        #region 生命周期 ---- 构造、初始化、清理、析构

        /// <summary>
        /// Only forwards to the base class. Panel wiring and data queries happen later in Initial.
        /// </summary>
        public LJUILogicHero(byte id, LJUIPanel panel)
            : base(id, panel)
        {
        }

        /// <summary>
        /// Does setup only when the base initialisation succeeds; otherwise it returns false
        /// without registering anything. Every query here is answered through OnDataQuery, which
        /// waits until all tables are present. The order in which the answers arrive therefore does
        /// not matter.
        /// </summary>
        protected override bool Initial()
        {
            if (base.Initial())
            {
                heroPanel = (LJUIPanelHero)Panel;
                // Routes all panel events, both lifecycle messages and button event strings, into
                // OnPanelMsgHandler.
                Panel.AddMsgHandler(OnPanelMsgHandler);

                // QPAll asks for the whole table. Each answer is stored by its runtime type in
                // OnDataQuery.
                LJGame.Instance.SendMessage(this, MsgTarget.Data,new LJMsgDtQuery(LJDataGlobal.IdDtCfgNumber,
                    OnDataQuery,new LJData.QPAll()));
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgHero,
                    OnDataQuery, new LJData.QPAll()));
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgSkill,
                    OnDataQuery, new LJData.QPAll()));
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtQuery(LJDataGlobal.IdDtCfgEquipment, OnDataQuery,new LJData.QPAll()));
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgLanguage,
                     OnDataQuery, new LJData.QPAll()));
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgGameMaster,
                     OnDataQuery, new LJData.QPAll()));
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgHeroLevel,
                     OnDataQuery, new LJData.QPAll()));
                // Subscribes to player-data changes so that upgrade, equip and skill results reach
                // OnDataChange. The matching unsubscribe is sent when the panel is destroyed.
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtPlayerMe,OnDataChange));
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgFunctionOpen,OnDataQuery, new LJData.QPAll()));
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgVip,OnDataQuery, new LJData.QPAll()));
				
				 // Read later by OnSkillIconBtnClick to toggle the skill tips panel.
				 dataHero = LJUIDataHero.Instance;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Handles two kinds of message: PanelBaseMessage values for show and destroy, and strings
        /// naming the button that was clicked. Each string is compared against every event name
        /// with separate if blocks, and an unknown string matches none of them. Objects of any
        /// other type are ignored.
        /// </summary>
        void OnPanelMsgHandler(object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)obj);
            }
            else if (obj is string)
            {
                // CompareTo returns 0 when the two strings are equal. That is the test used for
                // every event name below.
                String str = (String)obj;
                //升星
                if (str.CompareTo("UpgradeStarClickEvent") == 0)
                {
                    OnUpgradeStarBtnClick();
                }
                //镶嵌
                if (str.CompareTo("AddStoneClickEvent") == 0)
                {
                    OnAddStoneBtnClick();
                }
                //关闭
                if (str.CompareTo("CloseBtnClickEvent") == 0)
                {
                    OnCloseBtnClick();
                }
                //进阶
                if (str.CompareTo("UpgradeQualityClickEvent") == 0)
                {
                    OnUpgradeQualityBtnClick();
                }
                //左右切换英雄
                if (str.CompareTo("LeftBtnClickEvent") == 0)
                {
                    OnLeftBtnClick();
                }
                if (str.CompareTo("RightBtnClickEvent") == 0)
                {
                    OnRightBtnClick();
                }
                //模型查看
                if (str.CompareTo("ModelBtnClickEvent") == 0)
                {
                    OnModelClick();
                }
                //装备图标点击
                if (str.CompareTo("EquipBtnClickEvent") == 0)
                {
                    OnEquipBtnClick();
                }
                //技能升级
                if (str.CompareTo("SkillLevelUpEvent") == 0)
                {
                    OnSkillLevelUp();
                }
                //技能Icon
                if (str.CompareTo("SkillIconBtnClickEvent") == 0)
                {
                    OnSkillIconBtnClick();
                }
                //技能点购买
                if (str.CompareTo("SkillBuyBtnClickEvent") == 0)
                {
                    OnSkillBuyBtnClick();
                }
                //装备快换
                if(str.CompareTo("EquipShortCutBtnClickEvent") == 0)
                {
                    OnShortCutClick();
                }
                //激活新之心
                if (str.CompareTo("ImproveStarPieceBtnClickEvent") == 0)
                {
                    OnImproveStarPieceClick();
                }
            }
        }

        /// <summary>
        /// On show it re-queries the player's data with QPBase. The answer goes through
        /// OnDataQuery, which stores playerMe and, once every config table is loaded, rebuilds and
        /// redraws the hero. Other lifecycle messages are ignored.
        /// </summary>
        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            if (message == LJUIDefine.PanelBaseMessage.PanelShow)
            {
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                            new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnDataQuery, new LJDtPlayer.QPBase()));
            }
            else if (message == LJUIDefine.PanelBaseMessage.PanelDestory)
            {
                // Removes the change handler that Initial registered, so a destroyed panel stops
                // receiving player-data changes.
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                            new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtPlayerMe, OnDataChange));
            }
        }

        #endregion

        #region 按钮点击事件处理
        /// <summary>
        /// Fills the fragment data for the current hero before opening the HeroGain panel, because
        /// that panel reads it from LJUIDataHeroGain.
        /// </summary>
        private void OnAddStoneBtnClick()
        {
            SetFlagTipsInfo(LJUIDataHero.Instance);

            LJGame.Instance.SendMessage(this, MsgTarget.UI,
                            new LJMsgUIShow((byte)LJUIDefine.PanelId.HeroGain, new LJMsgUIShow.MsgArg() { IsModel = true, IsCloseAuto = true }));
        }

        /// <summary>
        /// Hides this panel and returns to where it was opened from. A FromActivityID of 0 goes
        /// back to the hero list; any other value reopens the battle activity panel with that id.
        /// </summary>
        void OnCloseBtnClick()
        {
            LJUIPanelHero heroPanel = Panel as LJUIPanelHero;

            LJGame.Instance.SendMessage(this, MsgTarget.UI,
                            new LJMsgUIHide((byte)LJUIDefine.PanelId.Hero));

            if (heroPanel.FromActivityID == 0)
            {
                LJGame.Instance.SendMessage(this, MsgTarget.UI,
                new LJMsgUIShow((byte)LJUIDefine.PanelId.HeroList, new LJMsgUIShow.MsgArg() { IsModel = true, IsCloseAuto = false }));
            }
            else
            {
                // The activity id is passed as obj so that the activity panel knows which activity
                // to show again.
                LJGame.Instance.SendMessage(this, MsgTarget.UI,
                    new LJMsgUIShow((byte)LJUIDefine.PanelId.BtlActivity, new LJMsgUIShow.MsgArg() {IsModel = true,IsCloseAuto = false,
                    IsShowBlurBg=true, obj= heroPanel.FromActivityID }));
            }
        }

        /// <summary>
        /// Relies on IsCanUpgradeStar as last computed by CheckUpgrade. When the upgrade is
        /// blocked, an error appears only if fragments are short. A hero at the maximum star who
        /// has enough fragments gets no message.
        /// </summary>
        void OnUpgradeStarBtnClick()
        {
            if (LJUIDataUpgrade.Instance.UpgradeStarProperty.IsCanUpgradeStar)
            {
                ShowUpgradeStarPanel();
            }
            else
            {
                if (!CheckUpgradeStarStoneCondition())
                    LJUIUtils.Instance.ShowUIErrorInfo((int)Cymevel.Mercenary2.UI.Data.LJUIErrorID.NotEnoughStone, string.Empty);
            }
        }

        /// <summary>
        /// Relies on IsCanUpgradeQuality from CheckUpgrade. If allowed, it asks for confirmation
        /// with the hero's name in the text. If blocked, the equipment shortfall is reported before
        /// the level shortfall. When both checks pass (the hero is already at maximum quality),
        /// nothing is shown.
        /// </summary>
        void OnUpgradeQualityBtnClick()
        {
            if (LJUIDataUpgrade.Instance.UpgradeQualityProperty.IsCanUpgradeQuality)
            {
                LJUIUtils.Instance.ShowUIDialog(
                 LJUIUtils.Instance.GetString("UpgradeBack",
                             LJUIUtils.Instance.GetString(LJUIDataHero.Instance.heroInfo.Tab.Name)),
                 LJUIUtils.Instance.GetString("Yes"), LJUIUtils.Instance.GetString("No"),
                 DialogStyle.OK_CLOSE, UpgradeQualityCallBack, false);
            }
            else
            {
                if (!CheckUpgradeQualityEquipCondition())
                {
                    LJUIUtils.Instance.ShowUIErrorInfo((int)Cymevel.Mercenary2.UI.Data.LJUIErrorID.NotEnoughEquip, string.Empty);
                }
                else if (!CheckUpgradeQualityLevelCondition())
                {
                    // The required hero level for the next quality is inserted into the error
                    // text.
                    var limitLevel = GetUpgradeQualityLimitLevel();

                    LJUIUtils.Instance.ShowUIErrorInfo((int)Cymevel.Mercenary2.UI.Data.LJUIErrorID.NotReachQualityLimit, limitLevel.ToString());
                }
            }
        }

        /// <summary>
        /// The dialog result is read from LJUIDataDialog.Instance.operate, not from obj. Only OK
        /// continues to the quality upgrade request.
        /// </summary>
        void UpgradeQualityCallBack(object obj)
        {
            if (LJUIDataDialog.Instance.operate == OperateType.Ok)
            {
                ShowUpgradeQualityPanel();
            }
        }

        /// <summary>
        /// Opens the hero's entry in the book using the current hero id.
        /// </summary>
        void OnModelClick()
        {
            LJUIDataBook.Instance.GoToBookHero(LJUIDataHero.Instance.heroInfo.Id);
        }

        /// <summary>
        /// Moves to the previous summoned hero and wraps from the first to the last. For example,
        /// with clickIndex 0 and 5 heroes, the index becomes -1 and then 4. With a single hero, the
        /// index wraps back to 0, equals clickIndex, and nothing is refreshed.
        /// </summary>
        void OnLeftBtnClick()
        {
            var dataHeroList = LJUIDataHeroList.Instance;
            var index = dataHeroList.clickIndex;
            // The pre-decrement changes index before the comparison, so the result is either the
            // previous position or the last position.
            index = (--index) < 0 ? dataHeroList.summonheros.Count - 1 : index;
            if (index != dataHeroList.clickIndex)
            {
                dataHeroList.clickIndex = index;
                LJUIDataHero.Instance.heroInfo = dataHeroList.summonheros[dataHeroList.clickIndex];
                SetFlagTipsInfo(LJUIDataHero.Instance);
                UpdateHeroInfo();
            }

        }

        /// <summary>
        /// Mirror of OnLeftBtnClick. With clickIndex 4 and 5 heroes, the increment gives 5, which
        /// is not below the count, so it wraps to 0.
        /// </summary>
        void OnRightBtnClick()
        {
            var dataHeroList = LJUIDataHeroList.Instance;
            var index = dataHeroList.clickIndex;
            index = (++index) >= dataHeroList.summonheros.Count ? 0 : index;
            if (index != dataHeroList.clickIndex)
            {
                dataHeroList.clickIndex = index;
                LJUIDataHero.Instance.heroInfo = dataHeroList.summonheros[dataHeroList.clickIndex];
                SetFlagTipsInfo(LJUIDataHero.Instance);
                UpdateHeroInfo();
            }
        }

        /// <summary>
        /// Compares the purchases made so far with the SkillBuyLimit of the player's VIP row. At
        /// the limit, it offers a VIP upgrade, or shows the VipLevelMax error at level 15 or above.
        /// Otherwise it asks to confirm a purchase, showing SkillBuyNum, the cost calculated by
        /// UpdateSkillPoint, and the purchase count.
        /// </summary>
        void OnSkillBuyBtnClick()
        {
            var _vip = vipCfg.GetTab((int)playerMe.VipLevel) as LJDtVipTab;
            if (LJUIDataHero.Instance.buySkillTime >= _vip.SkillBuyLimit)
            {
				// At VipLevel 15 or higher, the VipLevelMax error is shown instead of the dialog
				// that leads to the VIP panel.
				if ((int)playerMe.VipLevel >= 15)
				{
					LJUIUtils.Instance.ShowUIErrorInfo((int)Cymevel.Mercenary2.UI.Data.LJUIErrorID.VipLevelMax, string.Empty);
					return;
				}
                LJUIUtils.Instance.ShowUIDialog(
                   LJUIUtils.Instance.GetString("NeedVipUpToBuySkill"),
                   LJUIUtils.Instance.GetString("Yes"), LJUIUtils.Instance.GetString("No"),
                   DialogStyle.OK_CLOSE, OnCallBackDialogNeedVipUp, false);

            }
            else
            {
                LJUIUtils.Instance.ShowUIDialog(
                    LJUIUtils.Instance.GetString("BuySkillPoint",
                                LJUIUtils.Instance.GetGameMasterTab().SkillBuyNum.ToString(), 
                                LJUIDataHero.Instance.PlayerSP.buySkillCost.ToString(),
                                LJUIDataHero.Instance.buySkillTime.ToString()),
                    LJUIUtils.Instance.GetString("Yes"),
                    LJUIUtils.Instance.GetString("No"),
                    DialogStyle.OK_CLOSE, OnCallBackDialogBuySkill, false);
            }

        }

        /// <summary>
        /// On OK, opens the VIP panel as a modal window that does not close automatically.
        /// </summary>
        void OnCallBackDialogNeedVipUp(object obj)
        {
            if (LJUIDataDialog.Instance.operate == OperateType.Ok)
            {
                LJGame.Instance.SendMessage(this, MsgTarget.UI,
                          new LJMsgUIShow((byte)LJUIDefine.PanelId.Vip,
                                  new LJMsgUIShow.MsgArg()
                                  {
                                      IsModel = true,
                                      IsCloseAuto = false
                                  }));
            }
        }

        /// <summary>
        /// On OK, records the diamond spend with SkillBuyNum and the current cost, then requests
        /// the purchase. The result comes back as OPBuySkillPointRes in OnDataChange, which
        /// refreshes the skill-point display.
        /// </summary>
        void OnCallBackDialogBuySkill(object obj)
        {
            if (LJUIDataDialog.Instance.operate == OperateType.Ok)
            {
                //统计技能点购买花钻石数量
                LJTalkingDataShareSdkScript.Instance.OnPurchase("Diamond-购买技能点",
                                                                LJUIUtils.Instance.GetGameMasterTab().SkillBuyNum,
                                                                LJUIDataHero.Instance.PlayerSP.buySkillCost);

                //刷新客户端数据
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtOperation(LJDataGlobal.IdDtPlayerMe,
                                         new LJDtPlayerMe.OPBuySkillPoint()));
            }
        }

        /// <summary>
        /// Copies the current and required fragment counts, and the fragment item id from the
        /// hero's config row, into LJUIDataHeroGain, and sets bUnSummonHero to false. Needs heroCfg
        /// to be loaded, because the fragment id comes from the hero table.
        /// </summary>
        void SetFlagTipsInfo(LJUIDataHero heroData)
        {
            var dataheroGain = LJUIDataHeroGain.Instance;
            dataheroGain.flagCount = heroData.heroInfo.CurFragmentCount;
            dataheroGain.flagMaxCount = heroData.heroInfo.TotalFragmentCount;
            dataheroGain.flagId = (heroCfg.GetTab(heroData.heroInfo.Id) as LJDtHeroTab).FragId;
            dataheroGain.bUnSummonHero = false;
        }

        /// <summary>
        /// Opens a panel for the equipment slot stored in ClickEquipPos, chosen by that slot's
        /// state. CanEquip and ShouldEquip open the Equip panel: with CanToEquip true for CanEquip,
        /// or with the unlock level for ShouldEquip. CanCreate and NoEquip open EquipTreasure, and
        /// Equiped opens Treasure. A position of 0 or below, or one missing from the hero, does
        /// nothing.
        /// </summary>
        void OnEquipBtnClick()
        {
            var hero = LJUIDataHero.Instance.heroInfo;
            if (hero != null)
            {
                var equips = hero.Eqipments;
                var curPos = (EquipPosEnum)LJUIDataHero.Instance.ClickEquipPos;
                if (curPos > 0 && equips.ContainsKey(curPos))
                {
                    // Stored before any panel opens, because the equip-related panels read the
                    // selected item from LJUIDataEquip.
                    LJUIDataEquip.Instance.equip = equips[curPos];
                    var arg = new LJMsgUIShow.MsgArg()
                    {
                        IsModel = true,
                        IsCloseAuto = true
                    };

                    //是否可装备
                    LJUIDataEquip.Instance.CanToEquip = false;

                    if (equips[curPos].EquipState == EquipStateEnum.CanEquip)    //有装备可以装备
                    {
                        LJUIDataEquip.Instance.CanToEquip = true;
                        LJGame.Instance.SendMessage(this, MsgTarget.UI,
                            new LJMsgUIShow((byte)LJUIDefine.PanelId.Equip, arg));
                    }
                    else if (equips[curPos].EquipState == EquipStateEnum.CanCreate)  //有材料可以合成
                    {
                        LJGame.Instance.SendMessage(this, MsgTarget.UI,
                            new LJMsgUIShow((byte)LJUIDefine.PanelId.EquipTreasure, arg));
                    }
                    else if (equips[curPos].EquipState == EquipStateEnum.Equiped) //已装备显示宝物
                    {
                        arg.IsCloseAuto = true;
                        LJGame.Instance.SendMessage(this, MsgTarget.UI,
                            new LJMsgUIShow((byte)LJUIDefine.PanelId.Treasure, arg));

                    }
                    else if (equips[curPos].EquipState == EquipStateEnum.NoEquip) //没装备可以合成
                    {
                        LJGame.Instance.SendMessage(this, MsgTarget.UI,
                            new LJMsgUIShow((byte)LJUIDefine.PanelId.EquipTreasure, arg));
                    }
                    else if (equips[curPos].EquipState == EquipStateEnum.ShouldEquip) //未解锁显示提示
                    {
                        LJUIDataEquip.Instance.CanToEquip = false;
                        // Gives the Equip panel the level requirement to show for a slot that is
                        // not yet unlocked.
                        LJUIDataEquip.Instance.EquipLevel = equips[curPos].Tab.EquipLevel;
                        LJGame.Instance.SendMessage(this, MsgTarget.UI,
                            new LJMsgUIShow((byte)LJUIDefine.PanelId.Equip, arg));     
                    }
                }
            }
        }

        /// <summary>
        /// Toggles the skill tips panel using dataHero.skillTipsPanelShow as the open state. When
        /// opening, skillInfo is set only if skillTipType is one of the four built skills;
        /// otherwise the previous skillInfo stays. The panel is opened non-modal and receives the
        /// dialog data object as its argument.
        /// </summary>
        void OnSkillIconBtnClick()
        {
            if (!dataHero.skillTipsPanelShow)
            {
                var type = LJUIDataHero.Instance.skillTipType;
                var skills = LJUIDataHero.Instance.skills;
                HeroSkill skillData = null;
                if (skills.TryGetValue(type, out skillData))
                {
                    dataHero.skillInfo = skillData;
                }

                dataHero.skillTipsPanelShow = true;

                LJGame.Instance.SendMessage(this, MsgTarget.UI,
                    new LJMsgUIShow((byte)LJUIDefine.PanelId.HeroSkillTips,
                    new LJMsgUIShow.MsgArg()
                    { IsModel = false, IsCloseAuto = false, obj = LJUIDataDialog.Instance }));
            }
            else
            {
                dataHero.skillTipsPanelShow = false;
                LJGame.Instance.SendMessage(this, MsgTarget.UI,
                    new LJMsgUIHide((byte)LJUIDefine.PanelId.HeroSkillTips));
            }
        }

        #endregion

        #region 优先于UI显示  修正数据

        /// <summary>
        /// Full rebuild for the current hero, which must not be null. ShowUI runs last so the panel
        /// receives the hero data only after properties, skills, upgrade flags and the quick-equip
        /// flag have all been recalculated. CheckUpgrade has already pushed the upgrade data on its
        /// own.
        /// </summary>
        void UpdateHeroInfo()
        {
            UpdateSkillPoint();

            UpdateHeroProperty();

            UpdateHeroSkill();

            CheckUpgrade();

            CheckShortCutAvaliable();

            ShowUI();
        }

        /// <summary>
        /// Rebuilds the displayed attribute list from the current hero. Nothing happens until the
        /// language table is loaded or while there is no hero. Growth values are listed first with
        /// no bonus. Each base stat is then paired with the bonus total minus base. The
        /// compile-time types of the hero fields decide which AddProperty overload is used.
        /// </summary>
        void UpdateHeroProperty()
        {
            if (languageCfg != null)
            {
                var hero = LJUIDataHero.Instance.heroInfo;
                if (hero == null) return;
                var property = LJUIDataHero.Instance.property;

                // Cleared first so repeated refreshes replace the list rather than appending to
                // it.
                property.Clear();

                // The description is updated only when the hero row is found; otherwise the
                // previous hero's text remains.
                var heroTab = heroCfg.GetTab(hero.Id) as LJDtHeroTab;
                if(heroTab != null)
                    LJUIDataHero.Instance.curHeroDesc = heroTab.Desc;

                AddProperty(hero.StrengthGrow, "StrengthAdd", 0);
                AddProperty(hero.IntelligenceGrow, "IntelligenceAdd", 0);
                AddProperty(hero.AgilityGrow, "AgilityAdd", 0);

                // Bonus is the difference between total and base. For example, Strength 100 with
                // StrengthTotal 130 shows "100" with "+30". A stat with both parts zero is left
                // out entirely.
                AddProperty(hero.Strength, "Strength", hero.StrengthTotal - hero.Strength);
                AddProperty(hero.Intelligence, "Intelligence", hero.IntelligenceTotal - hero.Intelligence);
                AddProperty(hero.Agility, "Agility", hero.AgilityTotal - hero.Agility);
                AddProperty(hero.Health, "Health", hero.HealthTotal - hero.Health);
                AddProperty(hero.PhyAttact, "PhyAttact", hero.PhyAttactTotal - hero.PhyAttact);
                AddProperty(hero.PhyArmor, "PhyArmor", hero.PhyArmorTotal - hero.PhyArmor);
                AddProperty(hero.PhyCritical, "PhyCritical", hero.PhyCriticalTotal - hero.PhyCritical);
                AddProperty(hero.ManaAttact, "ManaAttact", hero.ManaAttactTotal - hero.ManaAttact);
                AddProperty(hero.ManaResistances, "ManaResistances", hero.ManaResistancesTotal - hero.ManaResistances);
                AddProperty(hero.ManaCritical, "ManaCritical", hero.ManaCriticalTotal - hero.ManaCritical);
                AddProperty(hero.EnergyRecovery, "EnergyRecovery", hero.EnergyRecoveryTotal - hero.EnergyRecovery);
                AddProperty(hero.HealthRecovery, "HealthRecovery", hero.HealthRecoveryTotal - hero.HealthRecovery);
                AddProperty(hero.AttachSpeed, "AttachSpeed", hero.AttachSpeedTotal - hero.AttachSpeed);
                AddProperty(hero.DecPhyArmor, "DecPhyArmor", hero.DecPhyArmorTotal - hero.DecPhyArmor);
                AddProperty(hero.DecManaResistances, "DecManaResistances", hero.DecManaResistancesTotal - hero.DecManaResistances);
                AddProperty(hero.SuckBloodRatio, "SuckBloodRatio", hero.SuckBloodRatioTotal - hero.SuckBloodRatio);
                AddProperty(hero.SuckBloodNumber, "SuckBloodNumber", hero.SuckBloodNumberTotal - hero.SuckBloodNumber);
                AddProperty(hero.CriticalDamage, "CriticalDamage", hero.CriticalDamageTotal - hero.CriticalDamage);
                AddProperty(hero.PhyHit, "PhyHit", hero.PhyHitTotal - hero.PhyHit);
                AddProperty(hero.ManaHit, "ManaHit", hero.ManaHitTotal - hero.ManaHit);
                AddProperty(hero.ManaDodge, "ManaDodge", hero.ManaDodgeTotal - hero.ManaDodge);
                AddProperty(hero.MoveSpeed, "MoveSpeed", hero.MoveSpeedTotal - hero.MoveSpeed);

                AddProperty(hero.PhyDodge, "PhyDodge", hero.PhyDodgeTotal - hero.PhyDodge);
                AddProperty(hero.HealEffect, "HealEffect", hero.HealEffectTotal - hero.HealEffect);
            }
        }

        /// <summary>
        /// Rebuilds the four skill entries (Active and Skill1 to Skill3) for the current hero. Each
        /// entry takes the hero's learned skill id if present, otherwise the level-1 skill from the
        /// hero's config row. A second pass fills the display fields. Learned skills get their real
        /// level, next-level cost and level-up checks; unlearned ones are shown at level 1 with
        /// that level's cost.
        /// </summary>
        void UpdateHeroSkill()
        {
            // Cleared first so the Add calls below never meet a key left over from the previous
            // refresh.
            LJUIDataHero.Instance.skills.Clear();
            var heroID = LJUIDataHero.Instance.heroInfo.Id;
            if (heroCfg != null)
            {
                var heroTab = heroCfg.GetTab(heroID) as LJDtHeroTab;
                if (heroTab != null)
                {
                    var type = SkillTypeEnum.Active;
                    var skill = new HeroSkill();
                    if (LJUIDataHero.Instance.heroInfo.Skills.ContainsKey((SkillTypeEnum)LJSkillTypeEnum.Active))
                    {
                        skill.id = LJUIDataHero.Instance.heroInfo.Skills[(SkillTypeEnum)LJSkillTypeEnum.Active].Id;
                    }
                    else
                    {
                        skill.id = heroTab.GetSkillByType((byte)LJSkillTypeEnum.Active,1);
                    }
                    LJUIDataHero.Instance.skills.Add(type, skill);

                    type = SkillTypeEnum.Skill1;
                    skill = new HeroSkill();
                    if (LJUIDataHero.Instance.heroInfo.Skills.ContainsKey((SkillTypeEnum)LJSkillTypeEnum.Skill1))
                    {
                        skill.id = LJUIDataHero.Instance.heroInfo.Skills[(SkillTypeEnum)LJSkillTypeEnum.Skill1].Id;
                    }
                    else
                    {
                        skill.id = heroTab.GetSkillByType((byte)LJSkillTypeEnum.Skill1, 1);
                    }
                    
                    LJUIDataHero.Instance.skills.Add(type, skill);
                    type = SkillTypeEnum.Skill2;
                    skill = new HeroSkill();
                    if (LJUIDataHero.Instance.heroInfo.Skills.ContainsKey((SkillTypeEnum)LJSkillTypeEnum.Skill2))
                    {
                        skill.id = LJUIDataHero.Instance.heroInfo.Skills[(SkillTypeEnum)LJSkillTypeEnum.Skill2].Id;
                    }
                    else
                    {
                        skill.id = heroTab.GetSkillByType((byte)LJSkillTypeEnum.Skill2, 1);
                    }
                    LJUIDataHero.Instance.skills.Add(type, skill);
                    type = SkillTypeEnum.Skill3;
                    skill = new HeroSkill();
                    if (LJUIDataHero.Instance.heroInfo.Skills.ContainsKey((SkillTypeEnum)LJSkillTypeEnum.Skill3))
                    {
                        skill.id = LJUIDataHero.Instance.heroInfo.Skills[(SkillTypeEnum)LJSkillTypeEnum.Skill3].Id;
                    }
                    else
                    {
                        skill.id = heroTab.GetSkillByType((byte)LJSkillTypeEnum.Skill3, 1);
                    }
                    LJUIDataHero.Instance.skills.Add(type, skill);
                }
            }

            // Second pass over the entries just built. It looks up each skill row by id and fills
            // name, icon, description, level and cost.
            var skills = LJUIDataHero.Instance.skills;
            var skinLibraryBookSkills = LJUIDataHero.Instance.heroInfo.Skills;
            foreach (KeyValuePair<SkillTypeEnum, HeroSkill> eachSkill in skills)
            {
                HeroSkill skinLibraryBookHeroSkill = eachSkill.Value;
                int skillID = skinLibraryBookHeroSkill.id;
                LJDtSkillTab skillTab = skillCfg.GetTab(skillID) as LJDtSkillTab;


                // Learned skill. Level comes from the hero's skill data, and the cost shown is the
                // gold needed at that level, from GetSkillCost.
                if (skinLibraryBookSkills.ContainsKey(eachSkill.Key))
                {
                    LJDtSkill freshData = skinLibraryBookSkills[eachSkill.Key];

                    skinLibraryBookHeroSkill.SkillIconId = skillTab.IconResId;
                    skinLibraryBookHeroSkill.id = skillTab.Id;
                    skinLibraryBookHeroSkill.Level = freshData.Level;
                    skinLibraryBookHeroSkill.Name = skillTab.Name;
                    skinLibraryBookHeroSkill.NextLevelCost = GetSkillCost(eachSkill.Key, freshData.Level); ;
                    bool qualityEnough;
                    bool teamLevelEnough;
                    bool skillIsMax;
                    // Computes the three level-up gates for this skill: hero quality, team level,
                    // and whether the skill is at its cap. The panel reads them from the entry.
                    SkillCanLevelUp(eachSkill.Key, freshData, out qualityEnough, out teamLevelEnough, out skillIsMax);
                    skinLibraryBookHeroSkill.QualityEnough = qualityEnough;
                    skinLibraryBookHeroSkill.TeamLevelEnough = teamLevelEnough;
                    skinLibraryBookHeroSkill.SkillIsMax = skillIsMax;
                    skinLibraryBookHeroSkill.skillDesc = skillTab.Desc;
                    skinLibraryBookHeroSkill.minuteDesc = skillTab.MinuteDesc;
                    
                }
                else
                {
                    if (null != skillTab)
                    {
                        skinLibraryBookHeroSkill.SkillIconId = skillTab.IconResId;
                        skinLibraryBookHeroSkill.id = skillTab.Id;
                        // An unlearned skill is displayed as level 1. Its three level-up flags are
                        // not set here and keep whatever value a new HeroSkill starts with.
                        skinLibraryBookHeroSkill.Level = 1;
                        skinLibraryBookHeroSkill.Name = skillTab.Name;
                        skinLibraryBookHeroSkill.NextLevelCost = GetSkillCost(eachSkill.Key, skinLibraryBookHeroSkill.Level);
                        skinLibraryBookHeroSkill.skillDesc = skillTab.Desc;
                        skinLibraryBookHeroSkill.minuteDesc = skillTab.MinuteDesc;
                    }
                }
            }
        }

        /// <summary>
        /// Starts from "allowed and not maxed" and narrows each flag. If playerMe is not loaded
        /// yet, those defaults are returned unchanged. Team level below 5 fails the team check.
        /// Hero quality below the game-master threshold for this skill type fails the quality
        /// check. The skill is maxed when its level has reached the cap from the hero-level table.
        /// </summary>
        void SkillCanLevelUp(SkillTypeEnum type, LJDtSkill skill, out bool qualityEnough,
            out bool teamLevelEnough, out bool skillIsMax)
        {
            qualityEnough = true;  
            teamLevelEnough = true; 
            skillIsMax = false;   

            if (playerMe != null)
            {
               

                //团队等级判断
                if (playerMe.Level < 5)
                {
                    teamLevelEnough = false;
                }

                //品质判断
                var gameMaster = gameMasterCfg.GetTab(0) as LJDtGameMasterTab;
                if (gameMaster != null)
                {
                    // The QualityOpenSkill entry is taken at the skill type's byte value minus 2,
                    // so the table's order must follow the enum's numbering.
                    var limitQuality = gameMaster.QualityOpenSkill[(byte)type - 2];
                    if ((byte)LJUIDataHero.Instance.heroInfo.Quality < limitQuality)
                    {
                        qualityEnough = false;
                    }
                }

                //技能等级判断
                ushort skillMaxLevel = 0;

                // The cap depends on the hero's level. If there is no row for that level,
                // skillIsMax stays false.
                var heroLvl = heroLevelCfg.GetTab(LJUIDataHero.Instance.heroInfo.Level) as LJDtHeroLevelTab;
                if (heroLvl != null)
                {
                    // The column is shifted by one relative to the enum: Active reads Skill1,
                    // Skill1 reads Skill2, and so on. A type outside these four leaves the cap at
                    // 0, which marks any level of zero or more as maxed.
                    switch (type)
                    {
                        case SkillTypeEnum.Active:
                            skillMaxLevel = heroLvl.Skill1;
                            break;
                        case SkillTypeEnum.Skill1:
                            skillMaxLevel = heroLvl.Skill2;
                            break;
                        case SkillTypeEnum.Skill2:
                            skillMaxLevel = heroLvl.Skill3;
                            break;
                        case SkillTypeEnum.Skill3:
                            skillMaxLevel = heroLvl.Skill4;
                            break;
                    }

                    // For example, a cap of 10 with the skill at level 10 gives skillIsMax true;
                    // at level 9 it stays false.
                    if (skillMaxLevel <= skill.Level)
                    {
                        skillIsMax = true;
                    }
                }
            }
        }

        /// <summary>
        /// Integer version. A stat with zero base and zero bonus is omitted. A non-zero bonus is
        /// shown as "+" followed by the number, and a zero bonus as empty text.
        /// </summary>
        void AddProperty(Int32 baseVal, string keyWord, Int32 addVal)
        {
            if (baseVal == 0 && addVal == 0)
                return;

            HeroProperty pText = new HeroProperty();
            pText.Value = baseVal.ToString();
            pText.AddVal = (addVal == 0) ? string.Empty : ("+" + addVal.ToString());
            pText.Name = keyWord;
            LJUIDataHero.Instance.property.Add(pText);
        }

        /// <summary>
        /// Integer base with a fractional bonus. The entry is skipped when the base is 0 and the
        /// bonus is below 0.001, negative bonuses included. GetFloatPotOne with 0 formats the bonus
        /// text.
        /// </summary>
        void AddProperty(Int32 baseVal, string keyWord, float addVal)
        {
            if (baseVal == 0 && addVal < 0.001f)
                return;

            HeroProperty pText = new HeroProperty();
            pText.Value = baseVal.ToString();

            var strVal = LJUIUtils.Instance.GetFloatPotOne(addVal, 0);

            // Reaching this point with a zero base means the bonus is at least 0.001, so the plus
            // text is always shown here.
            if (baseVal == 0)
            {
                pText.AddVal = "+" + strVal;
            }
            else
            {
                pText.AddVal = addVal < 0.001f ? string.Empty : "+" + strVal;
            }
            pText.Name = keyWord;
            LJUIDataHero.Instance.property.Add(pText);
        }

        /// <summary>
        /// Fractional version. The base is rounded to one decimal with Math.Round, for example
        /// 12.34 becomes "12.3", written in the current culture's format. Thresholds of 0.001 stand
        /// in for zero on both values.
        /// </summary>
        void AddProperty(float baseVal, string keyWord, float addVal)
        {
            if (baseVal < 0.001f && addVal < 0.001f)
                return;

            HeroProperty pText = new HeroProperty();
            pText.Value = Math.Round(baseVal, 1).ToString();

            var strVal = LJUIUtils.Instance.GetFloatPotOne(addVal, 0);
            
            if (baseVal < 0.001f)
            {
                pText.AddVal = "+" + strVal;
            }
            else
            {
                pText.AddVal = addVal < 0.001f ? string.Empty : "+" + strVal;
            }
            pText.Name = keyWord;
            LJUIDataHero.Instance.property.Add(pText);
        }

        /// <summary>
        /// Returns empty text for a null or empty key without looking it up; otherwise it returns
        /// the localised string.
        /// </summary>
        string GetString(string key)
        {
            if (key == string.Empty || key == null) return string.Empty;
            string langugae = LJUIUtils.Instance.GetString(key);
            return langugae;
        }

        /// <summary>
        /// Reads the gold cost from the number-setting row whose id is the skill level. The column
        /// is shifted as in SkillCanLevelUp: Active uses Skill1Gold, up to Skill3 using Skill4Gold.
        /// For example, Skill2 at level 3 reads row 3's Skill3Gold. A missing row or any other type
        /// gives 0.
        /// </summary>
        int GetSkillCost(SkillTypeEnum type, int level)
        {
            var num = 0;
            var setting = numberCfg.GetTab(level) as LJDtPNumberSettingTab;
            if (setting != null)
            {
                if (type == SkillTypeEnum.Active)
                {
                    num = setting.Skill1Gold;
                }
                else if (type == SkillTypeEnum.Skill1)
                {
                    num = setting.Skill2Gold;
                }
                else if (type == SkillTypeEnum.Skill2)
                {
                    num = setting.Skill3Gold;
                }
                else if (type == SkillTypeEnum.Skill3)
                {
                    num = setting.Skill4Gold;
                }
            }
            return num;
        }

        /// <summary>
        /// Stores each query answer by its runtime type. Answers can arrive in any order. After
        /// every answer, all ten references are checked, and once they are all present the hero is
        /// rebuilt. That also happens for later answers, such as the player-data query sent on each
        /// PanelShow. The rebuild dereferences the current hero, so heroInfo must already be set.
        /// </summary>
        void OnDataQuery(LJData data)
        {
            if (data is LJDtPNumberSettingCfg)
            {
                numberCfg = data as LJDtPNumberSettingCfg;
            }
            if (data is LJDtHeroCfg)
            {
                heroCfg = data as LJDtHeroCfg;
            }
            if (data is LJDtSkillCfg)
            {
                skillCfg = data as LJDtSkillCfg;
            }
            if (data is LJDtEquipCfg)
            {
                equipCfg = data as LJDtEquipCfg;
            }
            if (data is LJDtCLanguageCnCfg)
            {
                languageCfg = data as LJDtCLanguageCnCfg;
            }
            if (data is LJDtPlayerMe)
            {
                playerMe = data as LJDtPlayerMe;
            }
            if (data is LJDtGameMasterCfg)
            {
                gameMasterCfg = data as LJDtGameMasterCfg;
            }
            if (data is LJDtHeroLevelCfg)
            {
                heroLevelCfg = data as LJDtHeroLevelCfg;
            }
            if (data is LJDtVipCfg)
            {
                vipCfg = data as LJDtVipCfg;
            }
            if (data is LJDtFunctionOpenCfg)
            {
                funCfg = data as LJDtFunctionOpenCfg;
            }

            // Until every table and the player's data are present, answers are only stored,
            // because the rebuild reads all of them.
            if (numberCfg != null && heroCfg != null && skillCfg != null && equipCfg != null &&
                languageCfg != null && playerMe != null && gameMasterCfg != null &&
                heroLevelCfg != null && vipCfg != null && funCfg != null)
            {
                UpdateHeroInfo();
            }

        }

        /// <summary>
        /// Reacts to changes in the player's data by walking every operation parameter in the
        /// change list in order. Most result notices replace the current hero with the notice's new
        /// hero, rebuild and redraw, and update the hero-list caches. Changes to any other data are
        /// ignored.
        /// </summary>
        void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            if (data is LJDtPlayerMe)
            {
                // Both animation flags start false for each change batch. The branches below raise
                // them only around the redraws that need them.
                LJUIDataHero.Instance.isHeroUpGrade = false;
                LJUIDataHero.Instance.isHeroStarUp = false;

                for (int i = 0; i < changeParams.Count; i++)
                {
                    LJDtOperationParam param = changeParams[i];
                    if (param is LJDtPlayerMe.OPHeroImproveStarNotice)
                    {
                        LJDtPlayerMe.OPHeroImproveStarNotice star = param as LJDtPlayerMe.OPHeroImproveStarNotice;

                        // Before and after growth values and the change in totals feed the star-up
                        // result view. For example, an old StrengthTotal of 120 and a new one of
                        // 135 give ChangeStr 15.
                        LJUIDataUpgrade.Instance.UpgradeStarProperty.BeforeGrowStr = star.OldHero.StrengthGrow;
                        LJUIDataUpgrade.Instance.UpgradeStarProperty.BeforeGrowInt = star.OldHero.IntelligenceGrow;
                        LJUIDataUpgrade.Instance.UpgradeStarProperty.BeforeGrowAgi = star.OldHero.AgilityGrow;

                        LJUIDataUpgrade.Instance.UpgradeStarProperty.AfterGrowStr = star.NewHero.StrengthGrow;
                        LJUIDataUpgrade.Instance.UpgradeStarProperty.AfterGrowInt = star.NewHero.IntelligenceGrow;
                        LJUIDataUpgrade.Instance.UpgradeStarProperty.AfterGrowAgi = star.NewHero.AgilityGrow;

                        LJUIDataUpgrade.Instance.UpgradeStarProperty.ChangeStr = star.NewHero.StrengthTotal - star.OldHero.StrengthTotal;
                        LJUIDataUpgrade.Instance.UpgradeStarProperty.ChangeInt = star.NewHero.IntelligenceTotal - star.OldHero.IntelligenceTotal;
                        LJUIDataUpgrade.Instance.UpgradeStarProperty.ChangeAgi = star.NewHero.AgilityTotal - star.OldHero.AgilityTotal;

                        // The flag is true only during the two redraws below, so the panel sees
                        // the star-up state while drawing this result and not afterwards.
                        LJUIDataHero.Instance.isHeroStarUp = true;
                        LJUIDataHero.Instance.heroInfo = star.NewHero;
                        // The panel is given the data here right after the new hero is assigned,
                        // and again at the end of UpdateHeroInfo after the lists are rebuilt.
                        ShowUI();
                        UpdateHeroInfo();  
                        // Replaces the cached copy in the hero lists so that left/right navigation
                        // and the list panel show the upgraded hero.
                        RefreshDataHeroList(star.NewHero);

                        LJUIDataHero.Instance.isHeroStarUp = false;
                    }
                    else if (param is LJDtPlayerMe.OPHeroImproveQualityNotice)
                    {
                        LJDtPlayerMe.OPHeroImproveQualityNotice quality = param as LJDtPlayerMe.OPHeroImproveQualityNotice;

                        // Health and fight power before and after are cast to Int32 for the
                        // quality-up result view.
                        LJUIDataUpgrade.Instance.UpgradeQualityProperty.BeforeHp = (Int32)quality.OldHero.HealthTotal;
                        LJUIDataUpgrade.Instance.UpgradeQualityProperty.BeforeFightPower = (Int32)quality.OldHero.FightPower;

                        LJUIDataUpgrade.Instance.UpgradeQualityProperty.AfterHp = (Int32)quality.NewHero.HealthTotal;
                        LJUIDataUpgrade.Instance.UpgradeQualityProperty.AfterFightPower = (Int32)quality.NewHero.FightPower;

                        // Runs before heroInfo is replaced, comparing the old and new skill sets
                        // to pick the new skill and the next one to unlock.
                        CheckHasNewSkill(quality.OldHero, quality.NewHero);

                        LJUIDataHero.Instance.isHeroUpGrade = true;
                        LJUIDataHero.Instance.heroInfo = quality.NewHero;
                        // StarPiece, EquipmentQuality, ExclusiveEquipID and EngraveLevel are
                        // copied from the old hero onto the new hero object, so the displayed hero
                        // keeps the old values for these fields.
                        LJUIDataHero.Instance.heroInfo.StarPiece = quality.OldHero.StarPiece;
                        // When the old hero has no exclusive equipment quality, the plunder
                        // function is open for its quality, and its config row lists exclusive
                        // equipment, the first entry in enumeration order with more than one id is
                        // used. Its key becomes the quality and its second id the equipment. Both
                        // are then copied onto the new hero below.
                        if (quality.OldHero.EquipmentQuality == 0)
                        {
                            if (OpenPlunderFunction((int)quality.OldHero.Quality) && quality.OldHero.Tab != null && quality.OldHero.Tab.ExclusiveEquipment != null)
                            {
                                foreach (KeyValuePair<int, List<int>> kv in quality.OldHero.Tab.ExclusiveEquipment)
                                {
                                    if (kv.Value != null && kv.Value.Count > 1)
                                    {
                                        quality.OldHero.EquipmentQuality = (LJEquipmentEnum)kv.Key;
                                        quality.OldHero.ExclusiveEquipID = kv.Value[1];
                                        break;
                                    }
                                }
                            }
                        }
                        LJUIDataHero.Instance.heroInfo.EquipmentQuality = quality.OldHero.EquipmentQuality;
                        LJUIDataHero.Instance.heroInfo.ExclusiveEquipID = quality.OldHero.ExclusiveEquipID;
                        LJUIDataHero.Instance.heroInfo.EngraveLevel = quality.OldHero.EngraveLevel;

                        UpdateHeroInfo();
                        RefreshDataHeroList(quality.NewHero);
                        LJUIDataHero.Instance.isHeroUpGrade = false;
                    }
                    else if (param is LJDtPlayerMe.OPPutOnEquipNotice)
                    {
                        // Equip result. The hero is replaced keeping the old values of the four
                        // fields above, and the equip hint is shown with a display time of 0.4 set
                        // first.
                        LJDtPlayerMe.OPPutOnEquipNotice upEquip = (LJDtPlayerMe.OPPutOnEquipNotice)param;
                        
                        LJUIDataHero.Instance.heroInfo = upEquip.NewHero;
                        LJUIDataHero.Instance.heroInfo.StarPiece = upEquip.OldHero.StarPiece;
                        LJUIDataHero.Instance.heroInfo.EquipmentQuality = upEquip.OldHero.EquipmentQuality;
                        LJUIDataHero.Instance.heroInfo.ExclusiveEquipID = upEquip.OldHero.ExclusiveEquipID;
                        LJUIDataHero.Instance.heroInfo.EngraveLevel = upEquip.OldHero.EngraveLevel;
                        
                        // The hint time is set before ShowEquipHint, and isEquipChange stays true
                        // across the rebuild and redraw that follow.
                        heroPanel.hintShowTime = 0.4f;
                        LJUIDataHero.Instance.isEquipChange = true;
                        heroPanel.ShowEquipHint();
                        UpdateHeroInfo();

                        RefreshDataHeroList(upEquip.NewHero);
                        LJUIDataHero.Instance.isEquipChange = false;
                    }
                    else if (param is LJDtPlayerMe.OPBagChangeNotice)
                    {
                        // A bag change only triggers a rebuild. Equipment states and quick-equip
                        // availability depend on bag contents.
                        UpdateHeroInfo();
                    }
                    else if (param is LJDtPlayerMe.OPEquipStrengthNotice)
                    {
                        // After strengthening, the selected equipment in LJUIDataEquip is swapped
                        // for the same slot in the new hero, so an open equip view shows the new
                        // values. The old selection's position must exist in the new hero.
                        LJDtPlayerMe.OPEquipStrengthNotice equip = param as LJDtPlayerMe.OPEquipStrengthNotice;
                        LJUIDataHero.Instance.heroInfo = equip.NewHero;
                        LJUIDataEquip.Instance.equip = equip.NewHero.Eqipments[LJUIDataEquip.Instance.equip.Position];
                        UpdateHeroInfo();
                        RefreshDataHeroList(equip.NewHero);
                    }
                    else if (param is LJDtPlayerMe.OPSkillLevelUpNotice)
                    {
                        // Skill result. The hero is replaced keeping the old values of the four
                        // fields, the skill hint is shown, and a final redraw runs with
                        // isPlayAddSkillSound true. The flag is cleared straight afterwards, so
                        // only that redraw sees it.
                        LJDtPlayerMe.OPSkillLevelUpNotice skill = param as LJDtPlayerMe.OPSkillLevelUpNotice;
                        LJUIDataHero.Instance.heroInfo = skill.NewHero;
                        LJUIDataHero.Instance.heroInfo.StarPiece = skill.OldHero.StarPiece;
                        LJUIDataHero.Instance.heroInfo.EquipmentQuality = skill.OldHero.EquipmentQuality;
                        LJUIDataHero.Instance.heroInfo.ExclusiveEquipID = skill.OldHero.ExclusiveEquipID;
                        LJUIDataHero.Instance.heroInfo.EngraveLevel = skill.OldHero.EngraveLevel;
                        UpdateSkillPoint();
                        UpdateHeroSkill();
                        UpdateHeroInfo();
                        heroPanel.ShowSkillHint();
                        RefreshDataHeroList(skill.NewHero);
                        
                        LJUIDataHero.Instance.isPlayAddSkillSound = true;
                        ShowUI();
                        LJUIDataHero.Instance.isPlayAddSkillSound = false;
                    }
                    else if (param is LJDtPlayerMe.OPBuySkillPointRes)
                    {
                        // Purchase result. Only the skill-point data and the display change; the
                        // hero itself is not replaced.
                        UpdateSkillPoint();
                        ShowUI();
                    }
                    else if (param is LJDtPlayerMe.OPEquipShortCutNotice)
                    {
                        // Quick-equip result. Before the hero is replaced, each new equipment slot
                        // is compared by position with the old slots. A hint is shown for every
                        // slot that has become Equiped, so the old equipment list must still be in
                        // heroInfo when this loop runs.
                        var shortCut = (LJDtPlayerMe.OPEquipShortCutNotice)param;
                        heroPanel.hintShowTime = 0.2f;
                        LJUIDataHero.Instance.isEquipChange = true;

                        foreach (var newEquip in shortCut.NewHero.Eqipments)
                        {
                            var needShow = false;
                            foreach (var oldEquip in LJUIDataHero.Instance.heroInfo.Eqipments)
                            {
                                if (newEquip.Value.Position == oldEquip.Value.Position &&
                                    newEquip.Value.EquipState == EquipStateEnum.Equiped &&
                                    oldEquip.Value.EquipState != EquipStateEnum.Equiped)
                                {
                                    needShow = true;
                                }
                            }

                            if (needShow)
                            {
                                LJUIDataEquip.Instance.equip = newEquip.Value;
                                heroPanel.ShowEquipHint();
                            }
                        }

                        LJUIDataHero.Instance.heroInfo = shortCut.NewHero;
                        LJUIDataHero.Instance.heroInfo.StarPiece = shortCut.OldHero.StarPiece;
                        LJUIDataHero.Instance.heroInfo.EquipmentQuality = shortCut.OldHero.EquipmentQuality;
                        LJUIDataHero.Instance.heroInfo.ExclusiveEquipID = shortCut.OldHero.ExclusiveEquipID;
                        LJUIDataHero.Instance.heroInfo.EngraveLevel = shortCut.OldHero.EngraveLevel;
                        UpdateHeroInfo();

                        RefreshDataHeroList(shortCut.NewHero);
                        LJUIDataHero.Instance.isEquipChange = false;
                    }
                    else if (param is LJDtPlayerMe.OPHeroExpChangeRes)
                    {
                    }
                    else if (param is LJDtPlayerMe.OpMoney)
                    {
                        // A money change updates the skill points and recalculates the skill
                        // entries, whose costs and level-up data depend on the player's state.
                        UpdateSkillPoint();
                         UpdateHeroSkill();
                        ShowUI();
                    }

                    else if (param is LJDtPlayerMe.OPSkillPointUpNotice)
                    {
                        UpdateSkillPoint();
                        ShowUI();
                    }
                    else if (param is LJDtPlayerMe.OPHeroImproveStarPieceNotice)
                    {
                        // Star-piece result. It fills the same growth and total changes as a
                        // star-up. If the star rose, the star-up flag is raised for the redraws.
                        // Otherwise the panel is told the new star and piece count.
                        LJDtPlayerMe.OPHeroImproveStarPieceNotice star = param as LJDtPlayerMe.OPHeroImproveStarPieceNotice;

                        LJUIDataUpgrade.Instance.UpgradeStarProperty.BeforeGrowStr = star.OldHero.StrengthGrow;
                        LJUIDataUpgrade.Instance.UpgradeStarProperty.BeforeGrowInt = star.OldHero.IntelligenceGrow;
                        LJUIDataUpgrade.Instance.UpgradeStarProperty.BeforeGrowAgi = star.OldHero.AgilityGrow;

                        LJUIDataUpgrade.Instance.UpgradeStarProperty.AfterGrowStr = star.NewHero.StrengthGrow;
                        LJUIDataUpgrade.Instance.UpgradeStarProperty.AfterGrowInt = star.NewHero.IntelligenceGrow;
                        LJUIDataUpgrade.Instance.UpgradeStarProperty.AfterGrowAgi = star.NewHero.AgilityGrow;

                        LJUIDataUpgrade.Instance.UpgradeStarProperty.ChangeStr = star.NewHero.StrengthTotal - star.OldHero.StrengthTotal;
                        LJUIDataUpgrade.Instance.UpgradeStarProperty.ChangeInt = star.NewHero.IntelligenceTotal - star.OldHero.IntelligenceTotal;
                        LJUIDataUpgrade.Instance.UpgradeStarProperty.ChangeAgi = star.NewHero.AgilityTotal - star.OldHero.AgilityTotal;

                        if (star.OldHero.Star < star.NewHero.Star)
                        {
                            LJUIDataHero.Instance.isHeroStarUp = true;
                        }
                        else
                        {
                            heroPanel.ShowStarPiece(star.NewHero.Star, star.NewHero.StarPiece);
                        }
                        LJUIDataHero.Instance.heroInfo = star.NewHero;
                        ShowUI();
                        UpdateHeroInfo();
                        RefreshDataHeroList(star.NewHero);
                        if (star.OldHero.Star < star.NewHero.Star)
                        {
                            LJUIDataHero.Instance.isHeroStarUp = false;
                        }
                    }
                    else if (param is LJDtPlayerMe.OPExclusiveUpStarNotice)
                    {
                        LJDtPlayerMe.OPExclusiveUpStarNotice exclusiveUpStar = param as LJDtPlayerMe.OPExclusiveUpStarNotice;
                        // The player's stored hero is updated with the new engrave level, then the
                        // notice's new hero becomes the displayed one.
                        LJDtHero curHeroData = playerMe.GetHero(exclusiveUpStar.HeroID);
                        curHeroData.EngraveLevel = exclusiveUpStar.StrengthRank;
                        LJUIDataHero.Instance.heroInfo = exclusiveUpStar.NewHero;
                        ShowUI();
                        UpdateHeroInfo();
                        RefreshDataHeroList(exclusiveUpStar.NewHero);
                    }
                    else if (param is LJDtPlayerMe.OPExclusiveImproveNotice)
                    {
                        LJDtPlayerMe.OPExclusiveImproveNotice exclusiveUp = param as LJDtPlayerMe.OPExclusiveImproveNotice;
                        // As above, but for the exclusive equipment quality: the stored hero is
                        // updated before the notice's new hero is shown.
                        LJDtHero curHeroData = playerMe.GetHero(exclusiveUp.HeroID);
                        curHeroData.EquipmentQuality = exclusiveUp.EquipEnum;
                        LJUIDataHero.Instance.heroInfo = exclusiveUp.NewHero;
                        ShowUI();
                        UpdateHeroInfo();
                        RefreshDataHeroList(exclusiveUp.NewHero);
                    }
                }
            }
        }

        /// <summary>
        ///是否开启了新的掠夺模块
        /// </summary>
        /// <returns></returns>
        private bool OpenPlunderFunction(int Quality)
        {
            // The plunder feature counts as open only when function-open row 18 exists, the
            // player's level is at least its OpenLevel, and the given quality is at least the
            // game-master EffectQuality. For example, with OpenLevel 30, a player at level 25 gets
            // false whatever the quality.
            var tabFunctionOpen = funCfg.GetTab(18) as LJDtFunctionOpenTab;
            if(tabFunctionOpen == null) return false;
            if(playerMe.Level < tabFunctionOpen.OpenLevel || Quality < LJUIUtils.Instance.GetGameMasterTab().EffectQuality)
                return false;
            return true;
        }

        /// <summary>
        /// 模拟进阶逻辑  更新进阶等级还有进阶开关界面数据
        /// </summary>
        void CheckUpgrade()
        {
            // Recomputes the upgrade state for the current hero and pushes LJUIDataUpgrade to the
            // panel. A hero at maximum quality or maximum star is never marked upgradable,
            // whatever the other checks say.
            LJUIDataUpgrade.Instance.UpgradeQualityProperty.IsMaxQuality = CheckUpgradeQualityIsMax();

            LJUIDataUpgrade.Instance.UpgradeQualityProperty.Quality = (Byte)LJUIDataHero.Instance.heroInfo.Quality;

            if (LJUIDataUpgrade.Instance.UpgradeQualityProperty.IsMaxQuality)
            {
                LJUIDataUpgrade.Instance.UpgradeQualityProperty.IsCanUpgradeQuality = false;
            }
            else
            {
                LJUIDataUpgrade.Instance.UpgradeQualityProperty.IsCanUpgradeQuality =
                    CheckUpgradeQualityIsOpen();
            }

            LJUIDataUpgrade.Instance.UpgradeStarProperty.IsMaxStar = CheckUpgradeStarIsMax();
            if (LJUIDataUpgrade.Instance.UpgradeStarProperty.IsMaxStar)
            {
                LJUIDataUpgrade.Instance.UpgradeStarProperty.IsCanUpgradeStar = false;
            }
            else
            {
                LJUIDataUpgrade.Instance.UpgradeStarProperty.IsCanUpgradeStar = CheckUpgradeStarIsOpen();
            }

            heroPanel.SetData(LJUIDataUpgrade.Instance);
        }

        //升星逻辑部分
        bool CheckUpgradeStarIsMax()
        {
            // Only a star of exactly 5 counts as the maximum here.
            var maxStar = 5;
            var star = (Byte)LJUIDataHero.Instance.heroInfo.Star;
            return star == maxStar;
        }

        bool CheckUpgradeStarIsOpen()
        {
            // The star upgrade is open whenever the fragment condition holds; gold is checked
            // later when the button is pressed.
            if (!CheckUpgradeStarStoneCondition()) return false;
            return true;
        }

        bool CheckUpgradeStarStoneCondition()
        {
            // For example, 80 fragments held with 80 required gives true; 79 gives false.
            var cur = LJUIDataHero.Instance.heroInfo.CurFragmentCount;
            var total = LJUIDataHero.Instance.heroInfo.TotalFragmentCount;

            return cur >= total;
        }

        /// <summary>
        /// Compares held fragments with the StarCost of the number-setting row for the current
        /// star.
        /// </summary>
        bool CheckStarPieceIsEnough()
        {
            var hero = LJUIDataHero.Instance.heroInfo;
            var star = LJUIUtils.Instance.GetNumberSettingTab((Byte)hero.Star);
            return hero.CurFragmentCount >= star.StarCost;
        }

        /// <summary>
        /// Reads the gold cost from the number-setting row for the next star; for example, star 3
        /// reads row 4's HeroGold. If the row is missing, nothing happens. If gold is short, a
        /// dialog offers gold exchange when that function is open, otherwise an error appears.
        /// Otherwise a confirmation dialog leads to OnCallBackDialogMoney.
        /// </summary>
        void ShowUpgradeStarPanel()
        {
            var nowStar = (Byte)LJUIDataHero.Instance.heroInfo.Star;
            var nextStar = nowStar + 1;
            var starUpNeed = numberCfg.GetTab(nextStar) as LJDtPNumberSettingTab;
            if (starUpNeed == null) return;

            var playerMoney = playerMe.Gold;
            var cost = starUpNeed.HeroGold;


            if (playerMoney < cost)
            {
                if (LJHelperCheckOpen.Instance.CheckIsOpenJustRet(LJFunTypeEnum.ExchangeGold))
                {
                    var context = LJUIUtils.Instance.GetString("needMoneyToUpgreadStar", cost.ToString());

                    var yes = LJUIUtils.Instance.GetString("Yes");
                    var no = LJUIUtils.Instance.GetString("No");

                    LJUIUtils.Instance.ShowUIDialog(context,
                    yes, no, DialogStyle.OK_CLOSE, OnCallBackDialogNeedMoney, false);
                }
                else
                {
                    LJUIUtils.Instance.ShowUIErrorInfo((int)Cymevel.Mercenary2.UI.Data.LJUIErrorID.MoneyNotEnough, string.Empty);
                }
                return;
            }

            var str = LJUIUtils.Instance.GetString("spendMoneyToUpgreadStar", cost.ToString());
            var yescopy = LJUIUtils.Instance.GetString("Yes");
            var noCopy = LJUIUtils.Instance.GetString("No");
            LJUIUtils.Instance.ShowUIDialog(str,
           yescopy, noCopy, DialogStyle.OK_CLOSE, OnCallBackDialogMoney, false);

        }

        /// <summary>
        /// On OK, sends the star upgrade request for the current hero id. The result returns as
        /// OPHeroImproveStarNotice in OnDataChange.
        /// </summary>
        void OnCallBackDialogMoney(object obj)
        {
            if (LJUIDataDialog.Instance.operate == OperateType.Ok)
            {
                var id = LJUIDataHero.Instance.heroInfo.Id;
                LJDtPlayer.OPHeroImproveStar upStar = new LJDtPlayer.OPHeroImproveStar();
                upStar.HeroId = id;
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtPlayerMe, upStar));
            }
        }

        /// <summary>
        /// On OK, opens the gold exchange panel, passing the dialog data as its argument.
        /// </summary>
        void OnCallBackDialogNeedMoney(object obj)
        {
            if (LJUIDataDialog.Instance.operate == OperateType.Ok)
            {
                LJGame.Instance.SendMessage(this, MsgTarget.UI,
                          new LJMsgUIShow((byte)LJUIDefine.PanelId.ExchangeGold,
                                  new LJMsgUIShow.MsgArg()
                                  {
                                      IsModel = true,
                                      IsCloseAuto = true,
                                      obj = LJUIDataDialog.Instance
                                  }));
            }
        }

        //进阶逻辑部分
        bool CheckUpgradeQualityIsMax()
        {

            // The hero is at maximum quality only when its quality equals the game-master
            // HeroMaxQuality exactly.
            var quality = (Byte)LJUIDataHero.Instance.heroInfo.Quality;
            var maxQuality = LJUIUtils.Instance.GetGameMasterTab().HeroMaxQuality;
            return quality == maxQuality;
        }

        /// <summary>
        /// The level requirement is checked first, then the requirement that every equipment slot
        /// is filled.
        /// </summary>
        bool CheckUpgradeQualityIsOpen()
        {
            if (!CheckUpgradeQualityLevelCondition()) return false;

            if (!CheckUpgradeQualityEquipCondition()) return false;

            return true;
        }


        bool CheckUpgradeQualityLevelCondition()
        {
            // For example, a hero at level 40 with a limit of 45 for the next quality fails. At
            // level 45 it passes.
            var level = LJUIDataHero.Instance.heroInfo.Level;
            var reqLevel = GetUpgradeQualityLimitLevel();
            if (level < reqLevel)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Every equipment entry must be Equiped. A hero with no equipment entries passes.
        /// </summary>
        bool CheckUpgradeQualityEquipCondition()
        {
            foreach (var equip in LJUIDataHero.Instance.heroInfo.Eqipments)
            {
                if (equip.Value.EquipState != EquipStateEnum.Equiped)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Calculates the enchant return items from the current equipment before sending the
        /// quality request, while heroInfo still holds the pre-upgrade equipment.
        /// </summary>
        void ShowUpgradeQualityPanel()
        {
            CheckAttachMagicReturn();
            var id = LJUIDataHero.Instance.heroInfo.Id;
            LJDtPlayer.OPHeroImproveQuality upQuality = new LJDtPlayer.OPHeroImproveQuality();
            upQuality.HeroId = id;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtPlayerMe, upQuality));

        }
        /// <summary>
        /// 附魔经验回馈计算
        /// </summary>
        void CheckAttachMagicReturn()
        {
            // Adds up CurMagicExp over equipped items whose config quality is above 1, then
            // converts the total into return items greedily, from the largest experience value
            // down. For example, 250 experience with items worth 100, 30 and 10 gives two of the
            // first (50 left), one of the second (20 left) and two of the third. Any remainder
            // smaller than the smallest value is dropped.
            var hero = LJUIDataHero.Instance.heroInfo;
            var total = 0;
            // Cleared first, so the upgrade view shows no return items when there is no experience
            // to return.
            LJUIDataUpgrade.Instance.returnItems = null;
            foreach (var equip in hero.Eqipments)
            {
                if (equip.Value.EquipState == EquipStateEnum.Equiped && equip.Value.Tab.Quality > 1)
                {
                    total += equip.Value.CurMagicExp;
                }
            }
            if (total > 0)
            {
                // EnhanceItem maps item id to experience value. It is copied into a list so it can
                // be sorted by value.
                var exchange = LJUIUtils.Instance.GetGameMasterTab().EnhanceItem;
                items = new List<AttachMagicReturnItemInfo>();
                //将附魔材料转换成列表进行排序
                var infos = new List<AttachMagicExpInfo>();
                foreach (var i in exchange)
                {
                    var item = new AttachMagicExpInfo();
                    item.ItemId = i.Key;
                    item.Exp = i.Value;
                    infos.Add(item);
                }
                infos.Sort(CompareAttachMagicExpInfo);
                var left = total;

                foreach (var info in infos)
                {
                    // Integer division gives how many of this item fit, and the remainder carries
                    // on to the next, smaller item.
                    var cnt = left / info.Exp;
                    var s = left % info.Exp;
                    if (cnt >= 1)
                    {
                        var item = new AttachMagicReturnItemInfo();
                        item.ItemID = info.ItemId;
                        item.Num = cnt;
                        item.ItemType = LJItemTypeEnum.MagicAdd;
                        items.Add(item);
                    }
                    left = s;
                }
                LJUIDataUpgrade.Instance.returnItems = items;
            }

        }

        /// <summary>
        /// Sorts by experience in descending order. Items with equal values compare as 0, and their
        /// relative order after sorting is not fixed.
        /// </summary>
        int CompareAttachMagicExpInfo(AttachMagicExpInfo info1, AttachMagicExpInfo info2)
        {
            if (info1.Exp > info2.Exp)
            {
                return -1;
            }
            else if (info1.Exp < info2.Exp)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Looks up the hero level required for the next quality in the hero row's QualityLevel
        /// table. For example, quality 3 reads key 4.
        /// </summary>
        Int32 GetUpgradeQualityLimitLevel()
        {
            var quality = (Byte)LJUIDataHero.Instance.heroInfo.Quality;
            var nextQuality = (Byte)(quality+1);
            ushort level = ushort.MaxValue;
            LJUIDataHero.Instance.heroInfo.Tab.QualityLevel.TryGetValue(nextQuality, out level);
            return level;
        }

        /// <summary>
        /// Records as NewSkill the first skill of the new hero whose id does not appear among the
        /// old hero's skills; if none is found, the previous NewSkill stays. NextSkill becomes the
        /// level-1 skill of the first missing slot, Skill1 then Skill2. When both are present,
        /// Skill3's level-1 skill is used. A missing skill row leaves NextSkill unchanged.
        /// </summary>
        void CheckHasNewSkill(LJDtHero oldHero, LJDtHero newHero)
        {
            foreach (KeyValuePair<SkillTypeEnum, LJDtSkill> kv in newHero.Skills)
            {
                bool newOne = true;
                int val = kv.Value.Id;

                //判断出那个技能是新出现的
                foreach (KeyValuePair<SkillTypeEnum, LJDtSkill> ov in oldHero.Skills)
                {
                    int compVal = ov.Value.Id;
                    if (compVal == val)
                    {
                        newOne = false;
                        break;
                    }
                }

                if (newOne)
                {
                    LJUIDataUpgrade.Instance.UpgradeQualityProperty.NewSkill = kv.Value.Tab;
                    break;
                }
            }

            //判断出还没解锁的技能
            if (!newHero.Skills.ContainsKey((SkillTypeEnum)LJSkillTypeEnum.Skill1))
            {
                LJDtSkillTab tab = (skillCfg.GetTab(newHero.Tab.GetSkillByType((byte)LJSkillTypeEnum.Skill1, 1)) as LJDtSkillTab);
                if (null != tab)
                    LJUIDataUpgrade.Instance.UpgradeQualityProperty.NextSkill = tab;
            }
            else if (!newHero.Skills.ContainsKey((SkillTypeEnum)LJSkillTypeEnum.Skill2))
            {
                LJDtSkillTab tab = (skillCfg.GetTab(newHero.Tab.GetSkillByType((byte)LJSkillTypeEnum.Skill2, 1)) as LJDtSkillTab);
                if (null != tab)
                    LJUIDataUpgrade.Instance.UpgradeQualityProperty.NextSkill = tab;
            }
            else
            {
                LJDtSkillTab tab = (skillCfg.GetTab(newHero.Tab.GetSkillByType((byte)LJSkillTypeEnum.Skill3, 1)) as LJDtSkillTab);
                if (null != tab)
                    LJUIDataUpgrade.Instance.UpgradeQualityProperty.NextSkill = tab;
            }
        }

        /// <summary>
        /// With no skill points left, the purchase flow runs instead. The selected skill must
        /// already be learned, otherwise nothing happens. If gold is below the cost at the current
        /// level, a dialog offers gold exchange; otherwise the level-up request is sent.
        /// </summary>
        void OnSkillLevelUp()
        {
            if (playerMe.SkillPoint <= 0)
            {
                OnSkillBuyBtnClick();
                return;
            }

            var type = LJUIDataHero.Instance.LevelUpSkillType;
            var skills = LJUIDataHero.Instance.heroInfo.Skills;
            LJDtSkill skillData = null;
            if (skills.TryGetValue(type, out skillData))
            {
                // This is the same cost that UpdateHeroSkill shows as NextLevelCost for a learned
                // skill.
                if (GetSkillCost(type, skillData.Level) > playerMe.Gold)
                {
                    var context = LJUIUtils.Instance.GetString("GoldLack");

                    var yes = LJUIUtils.Instance.GetString("Yes");
                    var no = LJUIUtils.Instance.GetString("No");
                    LJUIUtils.Instance.ShowUIDialog(context, yes, no, DialogStyle.OK_CLOSE, OnCallBackDialogLackGold, false);
                    return;
                }

                var levelUp = new LJDtPlayerMe.OPSkillLevelUp()
                {
                    HeroId = LJUIDataHero.Instance.heroInfo.Id,
                    SkillType = (LJSkillTypeEnum)type
                };

                LJGame.Instance.SendMessage(this, MsgTarget.Data, 
                    new LJMsgDtOperation(LJDataGlobal.IdDtPlayerMe, levelUp));
            }
        }

        /// <summary>
        /// On OK, the exchange panel opens only if CheckIsOpen reports the exchange function as
        /// open.
        /// </summary>
        void OnCallBackDialogLackGold(object obj)
        {
            if (LJUIDataDialog.Instance.operate == OperateType.Ok)
            {
                if (LJHelperCheckOpen.Instance.CheckIsOpen(LJFunTypeEnum.ExchangeGold, true))
                {
                    LJGame.Instance.SendMessage(this, MsgTarget.UI,
                          new LJMsgUIShow((byte)LJUIDefine.PanelId.ExchangeGold,
                                  new LJMsgUIShow.MsgArg()
                                  {
                                      IsModel = true,
                                      IsCloseAuto = true
                                  }));
                }
            }
        }
        #endregion

        /// <summary>
        /// Replaces the first entry with the same hero id in both the summoned list and the
        /// category list. Ids are compared as Int32. Other lists and unmatched heroes are left as
        /// they are.
        /// </summary>
        private void RefreshDataHeroList(LJDtHero newHero)
        {
            var GDID = newHero.Id;
            for (int i = 0; i < LJUIDataHeroList.Instance.summonheros.Count; i++)
            {
                if ((Int32)GDID == (Int32)LJUIDataHeroList.Instance.summonheros[i].Id)
                {
                    LJUIDataHeroList.Instance.summonheros[i] = newHero;
                    break;
                }
            }
            
            for (int i = 0; i < LJUIDataHeroList.Instance.cateSummonHeros.Count; i++)
            {
                if ((Int32)GDID == (Int32)LJUIDataHeroList.Instance.cateSummonHeros[i].Id)
                {
                    LJUIDataHeroList.Instance.cateSummonHeros[i] = newHero;
                    break;
                }
            }
        }

        //装备快速装备
        void OnShortCutClick()
        {
            // Sends the quick-equip request. The outcome returns as OPEquipShortCutNotice in
            // OnDataChange.
            var shortCut = new LJDtPlayerMe.OPEquipShortCut() { HeroId = LJUIDataHero.Instance.heroInfo.Id };
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                        new LJMsgDtOperation(LJDataGlobal.IdDtPlayerMe, shortCut));
        }

        //新之心激活
        void OnImproveStarPieceClick()
        {
            // Sends the star-piece activation request. The outcome returns as
            // OPHeroImproveStarPieceNotice in OnDataChange.
            UInt16 id = LJUIDataHero.Instance.heroInfo.Id;
            LJDtPlayer.OPHeroImproveStarPiece improveStarPiece = new LJDtPlayer.OPHeroImproveStarPiece();
            improveStarPiece.HeroId = id;
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                        new LJMsgDtOperation(LJDataGlobal.IdDtPlayerMe, improveStarPiece));
        }

        /// <summary>
        /// The quick-equip button is shown only when the hero is below maximum quality, not every
        /// slot is filled, and the bag holds enough for the remaining slots, either directly or
        /// through crafting. The flag and the merge gold total are reset first so that a failing
        /// check leaves them cleared.
        /// </summary>
        void CheckShortCutAvaliable()
        {
            bool result = true;
            mergetTotalMoney = 0;
            LJUIDataHero.Instance.isShowShortCut = false;
            //进阶限制
            result = CheckUpgradeQualityIsMax();
            if (!result)
            {
                //装备限制
                result = CheckUpgradeQualityEquipCondition();
                if (!result)
                {
                    //需求装备件数
                    result = CheckEquipAvalibleForShortCut();
                    if (result)
                    {
                        LJUIDataHero.Instance.isShowShortCut = true;
                    }
                }
            }
        }

        /// <summary>
        /// 判断装备能否快换
        /// </summary>
        /// <returns></returns>
        bool CheckEquipAvalibleForShortCut()
        {
            // Walks the equipment slots. ShouldEquip slots are skipped and not counted, while
            // Equiped slots are counted. Any other slot takes an owned copy if one is not yet
            // reserved in searchItem; otherwise it must be craftable through CheckItemComposeInfo.
            // A failed craft search leaves the loop early. Finally, the counted slots must number
            // 6 and every gathered requirement must be satisfiable from the bag.
            var result = true;
            Byte need = 0;
            searchItem.Clear();
            foreach (KeyValuePair<EquipPosEnum, LJDtEquipment> kv in LJUIDataHero.Instance.heroInfo.Eqipments)
            {
                var val = kv.Value;

                if (val.EquipState == EquipStateEnum.ShouldEquip)
                {
                    continue;
                }

                if (val.EquipState != EquipStateEnum.Equiped)
                {
                    bool isNeed = false;
                    // For example, if two empty slots need the same item and the bag holds one,
                    // the first slot reserves it (NeedCount 1). The second then finds NeedCount 1
                    // at or above the count of 1 and falls back to crafting.
                    int count = GetItemCount((int)kv.Value.Id);
                    if (count > 0)
                    {
                        if (searchItem.ContainsKey((int)kv.Value.Id))
                        {
                            if (searchItem[(int)kv.Value.Id].NeedCount >= count)
                            {
                                isNeed = true;
                            }
                            else
                            {
                                // A copy is still free, so another one is reserved for this slot.
                                searchItem[(int)kv.Value.Id].NeedCount += 1;
                            }
                        }
                        else
                        {
                            EquipMergeInfo itemInfo = new EquipMergeInfo();
                            itemInfo.Id = (int)kv.Value.Id;
                            itemInfo.ItemType = LJItemTypeEnum.Equip;
                            itemInfo.NeedCount = 1;
                            searchItem.Add((int)kv.Value.Id, itemInfo);
                        }
                    }
                    else
                    {
                        // No copy is owned at all, so this slot can only be filled by crafting.
                        isNeed = true;
                    }

                    if (isNeed)
                    {
                        bool succeed = CheckItemComposeInfo(kv.Value.Id);
                        if (!succeed)
                        {
                            // Leaving the loop here stops the count before this slot, so the count
                            // check below fails.
                            break;
                        }
                    }
                }

                // Reached for Equiped slots and for slots covered by a copy or a successful craft
                // search.
                need++;
            }

            if (need != 6)
            {
                return false;
            }

            foreach (KeyValuePair<int, EquipMergeInfo> kv in searchItem)
            {
                // Gold or fragment entries in the requirement list make quick equip unavailable.
                // Every other entry must have bag stacks totalling at least its NeedCount.
                int itemId = kv.Key;

                //钱币和碎片
                if (kv.Value.ItemType == LJItemTypeEnum.Gold || kv.Value.ItemType == LJItemTypeEnum.Frag)
                {
                    return false;
                }

                // Sums all bag stacks with this id, as GetItemCount does.
                var items = playerMe.BagItems.FindAll(bagItem => bagItem.ItemId == itemId);

                int itemTotalNum = 0;

                foreach (LJDtBagItem b in items)
                {
                    itemTotalNum += (int)(b.Number);
                }

                //这里批判一下，如果查询结果itemTotalNum == kv.Value.NeedCount，则会继续下去
                if (items == null || itemTotalNum < kv.Value.NeedCount)
                {
                    return false;
                }

            }

            // Still true here, since every failing case above has already returned.
            return result;
        }

        /// <summary>
        /// 查找装备合成信息
        /// </summary>
        /// <param name="itemId"></param>
        /// <returns></returns>
        bool CheckItemComposeInfo(int itemId)
        {
            //搜索树
            EquipMergeInfo root = new EquipMergeInfo();
            // Searches the crafting tree of an item depth-first, using a list as a stack. An owned
            // item that still has a free copy is reserved and not expanded. Otherwise its formula
            // is expanded: a missing formula, a zero quantity or a scroll-type ingredient not held
            // fails the search. Ingredients without their own formula are added to searchItem with
            // their quantities, and ingredients with a formula are pushed for later expansion.
            root.Id = itemId;

            List<EquipMergeInfo> equipMerge = new List<EquipMergeInfo>();
            equipMerge.Add(root);
            while (equipMerge.Count != 0)
            {
                LJDtEquipTab equipTab = LJUIUtils.Instance.GetEquipTab(itemId);
                mergetTotalMoney += equipTab.MergeCostGold;

                int popIndex = equipMerge.Count - 1;
                //取出一个元素
                EquipMergeInfo merge = equipMerge[popIndex];

                // Popping from the end makes this a depth-first search.
                equipMerge.RemoveAt(popIndex);

                int count = GetItemCount((int)merge.Id);

                if (count != 0)
                {
                    if (searchItem.ContainsKey(merge.Id))
                    {
                        // Reserves one more copy when some are still free and stops expanding this
                        // branch. When all copies are already reserved, the item's formula is
                        // expanded instead.
                        if (searchItem[merge.Id].NeedCount < count)
                        {
                            searchItem[merge.Id].NeedCount += 1;
                            continue;   //需求数量小于拥有数量，不用往下查找
                        }
                    }
                    else
                    {
                        // The first time an owned item is seen, it is added with its item type and
                        // the NeedCount it was created with, and not expanded.
                        merge.ItemType = LJUIUtils.Instance.GetItemTypeById(merge.Id);
                        searchItem.Add(merge.Id, merge);
                        continue;
                    }
                }

                Dictionary<int, UInt16> Formula = LJUIUtils.Instance.GetItemMergeFormula(merge.Id);
                if (Formula == null || Formula.Count == 0)
                {
                    return false;
                }

                foreach (KeyValuePair<int, UInt16> f in Formula)
                {
                    if (f.Value == 0)
                    {
                        return false;
                    }
                    // A scroll-type ingredient cannot be crafted here and must already be in the
                    // bag.
                    if (LJUIUtils.Instance.GetItemTypeById(f.Key) == LJItemTypeEnum.Reel)
                    {
                        int count2 = GetItemCount(f.Key);
                        if (count2 == 0)
                        {
                            return false;
                        }
                    }

                    // Reassigning Formula does not disturb the loop, which keeps enumerating the
                    // dictionary it started with. The new value only decides whether this
                    // ingredient is a leaf or needs expanding.
                    Formula = LJUIUtils.Instance.GetItemMergeFormula(f.Key);
                    if (Formula == null || Formula.Count == 0)
                    {
                        if (searchItem.ContainsKey(f.Key))
                        {
                            // Leaf ingredient. Its quantity is added to the total requirement that
                            // the bag check in CheckEquipAvalibleForShortCut compares against.
                            searchItem[f.Key].NeedCount += f.Value;
                        }
                        else
                        {
                            EquipMergeInfo info = new EquipMergeInfo();
                            info.Id = f.Key;
                            info.ItemType = LJUIUtils.Instance.GetItemTypeById(info.Id);
                            info.NeedCount = f.Value;
                            searchItem.Add(info.Id, info);
                        }
                    }
                    else if (Formula.Count != 0)
                    {
                        // An ingredient that has its own formula is pushed for expansion on a
                        // later pass.
                        equipMerge.Add(new EquipMergeInfo() { Id = (int)f.Key });
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        

        #region 界面刷新调用API

        /// <summary>
        /// Fills PlayerSP from the player's data. The maximum comes from the VIP row, the recovery
        /// interval and amount from SkillRenew entries 0 and 1, and the remaining points and
        /// recovery time from playerMe. When the purchase count has changed, it also finds the
        /// price tier for the next purchase. Nothing happens while playerMe is not loaded.
        /// </summary>
        void UpdateSkillPoint()
        {
            if (playerMe != null)
            {
                byte maxPoint = 0;
                byte recoveryDelta = 0;
                byte recoveryPoint = 0;

                var vip = vipCfg.GetTab((int)playerMe.VipLevel) as LJDtVipTab;
                if (vip != null)
                {
                    maxPoint = (byte)vip.SkillPointLimit;
                }

                var pointNum = gameMasterCfg.GetTab(0) as LJDtGameMasterTab;
                if (pointNum != null)
                {
                    recoveryDelta = pointNum.SkillRenew[0];
                    recoveryPoint = pointNum.SkillRenew[1];
                }

                // PlayerSP is created on first use so the assignments below have an object to
                // fill.
                if (LJUIDataHero.Instance.PlayerSP == null)
                    LJUIDataHero.Instance.PlayerSP = new SkillPoint();

                var recoveryTime = playerMe.SkillPointRecoveryTime;

                LJUIDataHero.Instance.PlayerSP.SkillRecoveryDelta = recoveryDelta;
                LJUIDataHero.Instance.PlayerSP.SkillRecoveryPoint = recoveryPoint;
                LJUIDataHero.Instance.PlayerSP.LeftPoint = playerMe.SkillPoint;
                LJUIDataHero.Instance.PlayerSP.RecoveryTime = recoveryTime;
                LJUIDataHero.Instance.PlayerSP.TotalPoint = maxPoint;

                // The tier is recalculated only when the purchase count differs from the cached
                // one; otherwise the previous cost is kept.
                if (LJUIDataHero.Instance.buySkillTime != playerMe.BuySkillPointTimes)
                {
                    LJUIDataHero.Instance.buySkillTime = playerMe.BuySkillPointTimes;
                    var index = 1;
                    // Rows from 1 upward hold "times|cost" pairs in SkillBuy. The next purchase,
                    // buys plus 1, uses the row whose threshold it has reached but whose next
                    // row's threshold it has not. For example, with rows "1|10" and "5|20"
                    // followed by an empty row, 2 previous buys give purchase 3 and cost 10 at tab
                    // 1; 6 buys give purchase 7 and fall through to the last non-empty row, cost
                    // 20 at tab 2.
                    while (true)
                    {
                        var buySkillCfgLimit = numberCfg.GetTab(index) as LJDtPNumberSettingTab;
                        var buyLimit = buySkillCfgLimit.SkillBuy;
                        // An empty first entry leaves the method without setting a cost.
                        if (buyLimit.Length == 0) return;
                        var buyLimitArr = buyLimit.Split('|');
                        var times = buyLimitArr[0].StringToValue<int>();
                        var skillnextCfgLimit = numberCfg.GetTab(index + 1) as LJDtPNumberSettingTab;
                        // An empty next row marks the current row as the last tier, which then
                        // applies to every further purchase.
                        if (skillnextCfgLimit.SkillBuy.Length == 0)
                        {
                            LJUIDataHero.Instance.PlayerSP.buySkillTimeTab = (byte)index;
                            LJUIDataHero.Instance.PlayerSP.buySkillCost = buyLimitArr[1].StringToValue<Byte>();
                            break;
                        }

                        var nextBuyLimit = skillnextCfgLimit.SkillBuy;
                        var nextBuyLimitArr = nextBuyLimit.Split('|');
                        var nextTimes = nextBuyLimitArr[0].StringToValue<int>();
                        if (LJUIDataHero.Instance.buySkillTime + 1 >= times && LJUIDataHero.Instance.buySkillTime + 1 < nextTimes)
                        {
                            LJUIDataHero.Instance.PlayerSP.buySkillTimeTab = (byte)index;
                            LJUIDataHero.Instance.PlayerSP.buySkillCost = buyLimitArr[1].StringToValue<Byte>();
                            break;
                        }
                        index++;
                    }
                }
            }
        }

        /// <summary>
        /// Pushes the hero UI data to the panel. Any flags set on LJUIDataHero at the moment of the
        /// call, such as isHeroStarUp, are what the panel sees.
        /// </summary>
        void ShowUI()
        {
            heroPanel.SetData(LJUIDataHero.Instance);
        }

        #endregion
        #region 快速装备经验回馈信息接收类
        /// <summary>
        /// Pairs an enchant item id with its experience value so that the exchange table can be
        /// sorted by value in CheckAttachMagicReturn.
        /// </summary>
        class AttachMagicExpInfo
        {
            public int ItemId
            {
                get;
                set;
            }
            public int Exp
            {
                get;
                set;
            }
        }
        #endregion
        /// <summary>
        /// One requirement in the quick-equip search, keyed in searchItem by item id. NeedCount is
        /// how many copies the search has reserved or requires, and ItemType is used to reject gold
        /// and fragment requirements.
        /// </summary>
        class EquipMergeInfo
        {
            public int Id { get; set; }
            public int NeedCount { get; set; }  //需求数量
            public LJItemTypeEnum ItemType { get; set; }
        }

        /// <summary>
        /// Sums the Number of every bag stack with the given item id, and returns 0 when there is
        /// none. Needs playerMe to be loaded.
        /// </summary>
        public int GetItemCount(int itemId)
        {
            int ret = 0;
            var items = playerMe.BagItems.FindAll(bagItem => bagItem.ItemId == itemId);

            if (items != null)
            {
                foreach (LJDtBagItem dt in items)
                {
                    ret += (int)dt.Number;
                }
            }
            return ret;
        }
    }
}
