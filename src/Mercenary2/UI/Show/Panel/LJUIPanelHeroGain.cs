/*
 * Shows where a hero fragment can be obtained. The panel has icon, frame, name, owned count and a
 * collect or upgrade hint. It also has text for non-mission sources and a scroll list with one row
 * per mission. SetData passes the shared hero-gain data to UpdateHeroGain, which rebuilds the
 * whole list each time. Each row button stores its index and pass state. A click on a passed row
 * writes the index back to the shared data, reads that row and jumps to its mission, while other
 * clicks and the back button become string messages for the logic class.
 */
using System;
using System.Text;
using UnityEngine;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.UI.Logic;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;

using Cymevel.MercenarySoldier2.Protocols;
namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelHeroGain : LJUIPanel
    {
        public LJUIPanelHeroGain(int id)
            : base(id)
        {
        }
        //--widget ==============================  
        public const string INSTANCENAME = "Item";
        public const string HeroGainCollect = "HeroGainCollect";
        public const string HeroStarUpGrade = "HeroStarUpGrade";
        public const string MissionNoPass = "MissionNoPass";
        public const string KeyWordStarMax = "EvolveMax";
        public const string EventBackBtnClick = "EventBackBtnClick";
        public const string EventItemBtnClick = "EventItemBtnClick";
        public const string OnTipsBtnClickEvent = "OnTipsBtnClickEvent";
        private LJUIScrollist scrollPanelMap;
        private LJUIButton btnBack;
        private LJUIImage imageSide;
        private LJUIImage imageIcon;
        private LJUILabel labelName;
        private LJUILabel labelHasNum;
        private LJUILabel labelCollect;
        private LJUILabel labelHeroOtherGain;
        private string collectText = string.Empty;
        private string upGradeText = string.Empty;
        private string missionNoPassText = string.Empty;

        public override void IntialValues()
        {
            // UpdateHeroGain uses the widgets found here without null checks, so they must exist
            // before SetData runs.
            scrollPanelMap = FindWidget<LJUIScrollist>("VerScrollPanel");
            btnBack = FindWidget<LJUIButton>("LJUIButtonBack");
            imageIcon = FindWidget<LJUIImage>("LJUIImageEquipIcon");
            imageSide = FindWidget<LJUIImage>("LJUIImageEquipSide");
            labelHasNum = FindWidget<LJUILabel>("LJUILabelEquipNumber");
            labelName = FindWidget<LJUILabel>("LJUILabelEquipName");
            labelCollect = FindWidget<LJUILabel>("LJUILabelEquipCollect");
            labelHeroOtherGain = FindWidget<LJUILabel>("LJUILabelHeroOtherGain");
            btnBack.AddMsgHandler(OnButtonBack);
            btnBack.Visible = false;
            collectText = LJUIUtils.Instance.GetString(HeroGainCollect);
            upGradeText = LJUIUtils.Instance.GetString(HeroStarUpGrade);
            missionNoPassText = LJUIUtils.Instance.GetString(MissionNoPass);
            labelHeroOtherGain.SetText(string.Empty);
        }

        public override bool SetData(LJUIData data)
        {
            // Any data that is not LJUIDataHeroGain returns false without touching the widgets.
            if (base.SetData(data) && data is LJUIDataHeroGain)
            {
                UpdateHeroGain(data as LJUIDataHeroGain);
                UpdatePanelSize(cachedTransform, new Vector2(376, 550));
                return true;
            }
            return false;
        }
        //跟新武将碎片获更多信息
        public void UpdateHeroGain(LJUIDataHeroGain data)
        {
            if (data == null)
            {
                return;
            }
            imageIcon.SetIcon(data.iconId);
            imageSide.SetSpriteByName(LJUIUtils.Instance.GetItemBIconByQuality(LJItemTypeEnum.HeroFrag, data.quality));
            labelName.SetTextByKeyWord(data.flagName);
            labelHasNum.SetText(data.flagCount.ToString());
            labelHeroOtherGain.SetTextByKeyWord(data.heroGainOtherText);

            // By default the collect text is shown with flagMaxCount. When bUnSummonHero is false,
            // the upgrade text is shown if flagMaxCount is not 0, and the EvolveMax string
            // otherwise.
            string tipText = string.Format(collectText, data.flagMaxCount);
            if (!data.bUnSummonHero)
            {
                if (data.flagMaxCount != 0)
                {
                    tipText = string.Format(upGradeText, data.flagMaxCount);
                }
                else
                {
                    tipText = LJUIUtils.Instance.GetString(KeyWordStarMax);
                }
            }
            labelCollect.SetText(tipText);
            // Old rows are cleared before CreateItems, so each call shows only the current list.
            scrollPanelMap.ClearItem();
            int listStart = 0, iSize = data._itemList.Count;
            scrollPanelMap.CreateItems(iSize, INSTANCENAME);
            string sName = string.Empty;

            foreach (var pItem in data._itemList)
            {
                // Rows are found by INSTANCENAME plus the running index, such as Item0 and Item1.
                sName = INSTANCENAME + listStart.ToString();
                var _chapterLabel = scrollPanelMap.FindWidget<LJUILabel>(sName, "LJUILabelChapter");
                var _missionNameLabel = scrollPanelMap.FindWidget<LJUILabel>(sName, "LJUILabelMapName");
                var _infoLabel = scrollPanelMap.FindWidget<LJUILabel>(sName, "LJUILabelInfo");

                var _itemBtn = scrollPanelMap.FindWidget<LJUIButton>(sName, "LJUIButtonMap");
                // Holds the index and pass state, such as "2|True", because bool.ToString gives
                // True or False, and OnItemClick parses it back.
                _itemBtn.userData = listStart.ToString() + "|" + pItem.isPass;

                _itemBtn.AddMsgHandler(OnItemClick);
                // A passed row shows fights left over the daily limit, such as "3/5". Other rows
                // show the not-passed text, and each case sets its own name color.
                if (pItem.isPass)
                {
                    var mapName = new Color(0.28627452f, 0.5058824f, 0.105882354f);
                    _missionNameLabel.SetColor(mapName);
                    string mapInfo = string.Format("{0}/{1}", pItem.dayFightCount, pItem.dayFightLimit);

                    _infoLabel.SetText(mapInfo);
                }
                else
                {
                    var mapName = new Color(0.67058825f, 0.09019608f, 0.3372549f);
                    _missionNameLabel.SetColor(mapName);
                    _infoLabel.SetText(missionNoPassText); //"未完成";
                }

                _chapterLabel.SetTextByKeyWord(pItem.chaptersName);
                _missionNameLabel.SetTextByKeyWord(pItem.missionName);

                listStart++;
            }
        }
        //==================================================================
        // 消息处理
        //==================================================================
        //返回按钮
        public void OnButtonBack(object obj)
        {
            SendMessage(EventBackBtnClick);
        }

        public void OnItemClick(object obj)
        {
            LJUIButton clickSender = (LJUIButton)obj;
            // A button with empty or missing userData is ignored.
            if (clickSender.userData == null || clickSender.userData.Length == 0)
            {
                return;
            }
            string[] itemStr = clickSender.userData.Split("|"[0]);
            if (itemStr.Length < 1)
            {
                return;
            }

            // This must be set before getClickItem, which reads the row at this index from the
            // shared list.
            LJUIDataHeroGain.Instance.clickIndex = int.Parse(itemStr[0]);

            //如果已通关的关卡
            if (itemStr[1].CompareTo("True") == 0)
            {
                // Only rows stored as True get here, and for them mapId came from the player's PVE
                // progress.
                var pItem = LJUIDataHeroGain.Instance.getClickItem();
                int mapID = pItem.mapId;
                int missionId = pItem.missionId;
                LJMapManager.Instance.ShortcutMission(mapID, missionId);
            }
            else
            {
                // The logic class answers this message with an error info popup.
                SendMessage(OnTipsBtnClickEvent);
            }
        }
    }
}
