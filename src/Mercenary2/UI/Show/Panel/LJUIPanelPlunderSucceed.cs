/*
 * Shows the result screen after a won plunder fight, listing dropped equipment and items, one
 * material drop and the gold earned, and turns its button clicks into panel events. IntialValues
 * binds the widgets into two lists of slot wrappers, asks the data layer for two config tables and
 * registers for change notices; Show then asks for player and plunder data and plays the victory
 * sound. Every answer lands in OnDataQuery, which caches it by type and calls FillData once all
 * four pieces are cached, in whatever order they arrive. FillData clears and refills the slots and
 * sets _isInit, which gates OnUpdate. Click handlers write the clicked slot's id and position into
 * LJUIDataSign before sending EquipBtnEvent.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    /// <summary>
    ///     胜利界面
    /// </summary>
    public class LJUIPanelPlunderSucceed : LJUIPanel
    {
        /// <summary>
        /// Event names passed to SendMessage by the click handlers; EquipBtnEvent is shared by the
        /// equipment and material buttons.
        /// </summary>
        public const string DataBtnEvent = "DataBtnEvent";
        public const string RepeatBtnEvent = "RepeatBtnEvent";
        public const string NextBtnEvent = "NextBtnEvent";
        public const string EquipBtnEvent = "EquipBtnEvent";

        //掉落材料最大个数
        private const int MaxMaterialCount = 5;

        //掉落装备最大个数
        private const int MaxDropEquipCount = 6;
        /// <summary>
        /// Hidden in SwitchBack and shown again in SwitchTop.
        /// </summary>
        public Transform _goWinEffect;
        private LJUILabel _labelMoney;
        private LJUILabel _labelEngraveStore;
        private LJUIButton _btnData;
        private LJUIButton _btnRestart;
        private LJUIButton _btnQuit;
        private LJUISound _winSound;


        //掉落的装备列表包裹
        private List<DropEquipWrapper> _dropEquipWrapperList = new List<DropEquipWrapper>();

        //掉落的材料列表包裹
        private List<DropEquipWrapper> _dropMaterialWrapperList = new List<DropEquipWrapper>();

        //物品表
        private LJDtPItemCfg _itemCfg;

        //装备表
        private LJDtEquipCfg _equipCfg;
        private LJDtPlayerMe _playerMe;
        private LJDtPlunder _plunderFight;
        private LJShake _shake;
        private float _shakeTimer;
        private float _shakeCount;
        private int _heroLimitLevel;
        /// <summary>
        /// Set by FillData and cleared by Destroy; while false, OnUpdate skips the base update.
        /// </summary>
        private bool _isInit;
        private List<LJGoodsInfo> _GoodsInfos;

        public LJUIPanelPlunderSucceed(int id) : base(id)
        {
        }

        public override void IntialValues()
        {
            // Widgets are looked up by their child names, so these strings must match the panel's
            // hierarchy.
            _goWinEffect = FindChild("TX_WIN", cachedTransform);
            _labelMoney = FindWidget<LJUILabel>("LJUILabelMoney");
            _btnData = FindWidget<LJUIButton>("LJUIButtonData");
            _btnRestart = FindWidget<LJUIButton>("LJUIButtonVideo");
            _btnQuit = FindWidget<LJUIButton>("LJUIButtonContinue");
            _winSound = FindWidget<LJUISound>("LJUIVictorySound");
            _labelEngraveStore = FindWidget<LJUILabel>("LJUILabelEngraveStore");
            // Hidden until FillMaterialWrapper runs.
            _labelEngraveStore.Visible = false;
            // Both finders create wrappers, hook up the slot buttons and hide every slot, so
            // nothing shows before data arrives.
            FindMaterialWidget();
            FindDropEquipWidget();

            _btnData.AddMsgHandler(OnClickBtnData);
            _btnRestart.AddMsgHandler(OnClickBtnRepeat);
            _btnQuit.AddMsgHandler(OnClickBtnNext);

            //查询物品表
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                new LJMsgDtQuery(12,
                    OnDataQuery,
                    new LJData.QPAll()));

            //查询装备表
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                new LJMsgDtQuery(16,
                    OnDataQuery,
                    new LJData.QPAll()));


            //监听抢夺数据变化
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                new LJMsgDtAddChangeHandler(203,
                    OnDataChange));
        }

        private void FindMaterialWidget()
        {
            // Slots are numbered from 1 to match the widget names, and each button keeps its
            // number as userData; list index 0 holds slot 1.
            for (int i = 1; i <= MaxMaterialCount; i++)
            {
                DropEquipWrapper dropWrapper = new DropEquipWrapper();
                // Material slots set no TrsIcon or IconFrag, which is why
                // DropEquipWrapper.FillData checks its widgets for null.
                dropWrapper.Go = FindChild("LJUIButtonEquip" + i, cachedTransform).gameObject;

                LJUIButton btnEquip = FindWidget<LJUIButton>("LJUIButtonEquip" + i);
                btnEquip.userData = i.ToString();
                btnEquip.AddMsgHandler(OnClickMaterial);

                dropWrapper.IconPhoto = FindWidget<LJUIImage>("LJUIImageIconEquip" + i);
                dropWrapper.IconQuality = FindWidget<LJUIImage>("LJUIImageEngraveEquip" + i);
                dropWrapper.LabelDropCount = FindWidget<LJUILabel>("LJUILabelEngraveEquip" + i);

                dropWrapper.Clear();

                _dropMaterialWrapperList.Add(dropWrapper);
            }
        }

        private void FindDropEquipWidget()
        {
            // Builds slots 1 to 6 the same way; here TrsIcon is set, and OnClickEquip uses it to
            // place the tip.
            for (int i = 1; i <= MaxDropEquipCount; i++)
            {
                DropEquipWrapper dropWrapper = new DropEquipWrapper();
                dropWrapper.Go = FindChild("Item" + i, cachedTransform).gameObject;

                dropWrapper.TrsIcon = FindChild("LJUIEquip" + i, cachedTransform);

                LJUIButton btnEquip = FindWidget<LJUIButton>("LJUIButtonEquipIcon" + i);
                btnEquip.userData = i.ToString();
                btnEquip.AddMsgHandler(OnClickEquip);

                dropWrapper.IconPhoto = FindWidget<LJUIImage>("LJUIImageEquip" + i);
                dropWrapper.IconQuality = FindWidget<LJUIImage>("LJUIImageEquipSide" + i);
                dropWrapper.LabelDropCount = FindWidget<LJUILabel>("LJUILabelEquipSum" + i);
                dropWrapper.IconFrag = FindWidget<LJUIImage>("LJUIImageChipIcon" + i);

                dropWrapper.Clear();

                _dropEquipWrapperList.Add(dropWrapper);
            }
        }

        /// <summary>
        /// Returns false without sending any query when the base panel refuses to show.
        /// </summary>
        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (base.Show(arg) == false)
                return false;

            //查询玩家数据
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                new LJMsgDtQuery(184,
                    OnDataQuery,
                    new LJDtPlayer.QPBase(),
                    new LJDtPlayer.QPHero()));

            // Its result goes through OnDataQuery too; until both this and the player data have
            // arrived, FillData does not run.
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                new LJMsgDtQuery(203,
                    OnDataQuery,
                    new LJDtPlunder.QPExclusiveRob()));

            if (_winSound != null)
            {
                _winSound.Play();
            }

            return true;
        }

        public override void OnUpdate()
        {
            // Skips the base update until FillData has filled the screen at least once.
            if (!_isInit)
                return;
            base.OnUpdate();
        }

        public override void Destroy()
        {
            // Cleared first, so updates stop even when the rest of the teardown is put off.
            _isInit = false;
            // While the scale animation is still running, only delayDestroy is set and the
            // references are kept.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }
            _labelMoney = null;
            _labelEngraveStore = null;
            _btnData = null;
            _btnRestart = null;
            _btnQuit = null;
            _winSound = null;
            if (_dropEquipWrapperList != null)
            {
                for (int i = 0; i < _dropEquipWrapperList.Count; i++)
                {
                    // Release destroys the image widgets of the slot before its list entry is
                    // dropped.
                    _dropEquipWrapperList[i].Release();
                    _dropEquipWrapperList[i] = null;
                }

                _dropEquipWrapperList.Clear();
                _dropEquipWrapperList = null;
            }

            if (_dropMaterialWrapperList != null)
            {
                for (int i = 0; i < _dropMaterialWrapperList.Count; i++)
                {
                    _dropMaterialWrapperList[i].Release();
                    _dropMaterialWrapperList[i] = null;
                }

                _dropMaterialWrapperList.Clear();
                _dropMaterialWrapperList = null;
            }

            _itemCfg = null;
            _equipCfg = null;
            _playerMe = null;
            _plunderFight = null;
            base.Destroy();
        }

        public override void SwitchBack()
        {
            // The effect is hidden before the base call and shown only after it in SwitchTop.
            NGUITools.SetActiveSelf(_goWinEffect.gameObject, false);
            base.SwitchBack();
        }

        public override void SwitchTop()
        {
            base.SwitchTop();
            NGUITools.SetActiveSelf(_goWinEffect.gameObject, true);
        }

        /// <summary>
        /// Each answer is cached by its runtime type, so several checks can match one object.
        /// FillData runs only after all four are cached, and runs again each time a later answer
        /// comes in, for example the plunder query sent by OnDataChange.
        /// </summary>
        private void OnDataQuery(LJData data)
        {
            if (data is LJDtPlayerMe)
            {
                _playerMe = data as LJDtPlayerMe;
            }


            if (data is LJDtPlunder)
            {
                _plunderFight = data as LJDtPlunder;
            }

            if (data is LJDtPItemCfg)
            {
                _itemCfg = data as LJDtPItemCfg;
            }

            if (data is LJDtEquipCfg)
            {
                _equipCfg = data as LJDtEquipCfg;
            }

            if (_playerMe != null
                && _plunderFight != null
                && _itemCfg != null
                && _equipCfg != null)
                FillData();
        }

        /// <summary>
        /// Each slot is hidden and the gold label reset to "0" before refilling, so a second call
        /// does not leave entries from the earlier result.
        /// </summary>
        private void FillData()
        {
            //清空战利品列表
            for (int i = 0; i < _dropEquipWrapperList.Count; i++)
            {
                _dropEquipWrapperList[i].Clear();
            }

            //清空材料列表
            for (int i = 0; i < _dropMaterialWrapperList.Count; i++)
            {
                _dropMaterialWrapperList[i].Clear();
            }

            _labelMoney.SetText("0");

            //设置材料列表
            FillMaterialWrapper();

            //设置战利品列表
            FillDropEquipWrapper();

            //扫荡胜利按钮隐藏
            if (LJUIDataExclusiveEquip.Instance.IsAutoWar &&
                LJUIHelperFight.Instance.FightType == LJFightType.PlunderFight)
            {
                _btnData.Visible = false;
            }

            _isInit = true;
        }

       

        private void FillMaterialWrapper()
        {
            // The store label stays visible only when the early return below is taken; when a
            // material is shown it ends up hidden again.
            _labelEngraveStore.Visible = true;
            // No material is shown when the rob failed or there is no goods list.
            if (_plunderFight.GoodsInfos == null || !_plunderFight.IsRobSuccess) return;

            //战利品列表
            int equipId = 0;
            int equipIconId = 0;
            int equipQuality = 0;
            LJItemTypeEnum itemTypeEnum = LJItemTypeEnum.None;
            // The material comes from MaterialChipId and not from GoodsInfos; MaterialType 1 gives
            // ExclusiveMaterial, 2 gives ExclusiveMaterialChip, and any other value keeps None.
            var itemTab = _itemCfg.GetTab(_plunderFight.MaterialChipId) as LJDtPItemTab;
            if (itemTab != null)
            {
                equipId = itemTab.Id;
                equipIconId = itemTab.IconResId;
                equipQuality = itemTab.Quality;
                if (itemTab.MaterialType == 1)
                {
                    itemTypeEnum = LJItemTypeEnum.ExclusiveMaterial;
                }
                else if (itemTab.MaterialType == 2)
                {
                    itemTypeEnum = LJItemTypeEnum.ExclusiveMaterialChip;
                }
            }

            // Only the first material slot is ever filled, with a count of 1.
            if (itemTab != null)
                _dropMaterialWrapperList[0].FillData(equipId, equipIconId, equipQuality, 1, itemTypeEnum);

            _labelEngraveStore.Visible = false;
        }

        /// <summary>
        /// j counts filled slots separately from i, so skipped entries leave no gaps. For example,
        /// goods of Equipment, Gold and Item fill slots 0 and 1 and set the gold label.
        /// </summary>
        private void FillDropEquipWrapper()
        {
            if (_plunderFight.GoodsInfos == null) return;
            //战利品列表
            for (int i = 0, j = 0; i < _plunderFight.GoodsInfos.Count; i++)
            {
                //装备战利品
                LJGoodsInfo info = _plunderFight.GoodsInfos[i];
                LJDropDownEnum dropTypeEnum = info.TypeEnum;
                // Only Item, Equipment and Gold entries are used; any other drop type is ignored.
                if (dropTypeEnum == LJDropDownEnum.Item || dropTypeEnum == LJDropDownEnum.Equipment)
                {
                    int configId = info.ConfigId;
                    int equipId = 0;
                    int equipIconId = 0;
                    int equipQuality = 0;
                    // info.Num is what the slot shows as its count.
                    int dropRate = info.Num;
                    LJItemTypeEnum itemTypeEnum = LJItemTypeEnum.None;
                    //物品是否在装备表中
                    var equipTab = _equipCfg.GetTab(configId) as LJDtEquipTab;
                    if (equipTab != null)
                    {
                        equipId = equipTab.Id;
                        equipIconId = equipTab.IconResId;
                        equipQuality = equipTab.Quality;
                        itemTypeEnum = LJItemTypeEnum.Equip;
                    }

                    //物品是否在物品表中
                    var itemTab = _itemCfg.GetTab(configId) as LJDtPItemTab;
                    if (itemTab != null)
                    {
                        equipId = itemTab.Id;
                        equipIconId = itemTab.IconResId;
                        equipQuality = itemTab.Quality;
                        itemTypeEnum = (LJItemTypeEnum)itemTab.Type;

                        if (itemTab.MaterialType != 0)
                        {
                            break;
                        }
                    }

                    // An id found in neither table takes no slot and does not advance j.
                    if (equipTab == null && itemTab == null)
                    {
                        continue;
                    }

                    _dropEquipWrapperList[j].FillData(equipId, equipIconId, equipQuality, dropRate, itemTypeEnum);
                    j++;
                }
                else if (dropTypeEnum == LJDropDownEnum.Gold)
                {
                    // Each Gold entry overwrites the label, so the last one is what shows.
                    _labelMoney.SetText(info.Num.ToString());
                }
            }
        }

        private void OnDataChange(
            LJData data,
            List<LJDtOperationParam> changeParams)
        {
            // Notices for data other than LJDtPlunder are ignored.
            LJDtPlunder plunder = data as LJDtPlunder;
            if (plunder == null)
                return;

            foreach (LJDtOperationParam changeParam in changeParams)
            {
                // A fight-end notice asks for the plunder data again; its answer goes through
                // OnDataQuery and refills the screen.
                if (changeParam is LJDtPlunder.OPExclusiveRobFightEndNotice)
                {
                    //查询抢夺数据
                    LJGame.Instance.SendMessage(this, MsgTarget.Data,
                        new LJMsgDtQuery(203,
                            OnDataQuery,
                            new LJDtPlunder.QPExclusiveBase()));
                }
            }
        }

        /// <summary>
        ///    数据按钮 - 战斗数据
        /// </summary>
        private void OnClickBtnData(object obj)
        {
            SendMessage(DataBtnEvent);
        }

        /// <summary>
        ///     再来一次 - 战斗继续
        /// </summary>
        private void OnClickBtnRepeat(object obj)
        {
            SendMessage(RepeatBtnEvent);
        }

        /// <summary>
        ///     继续 - 退出战斗
        /// </summary>
        private void OnClickBtnNext(object obj)
        {
            SendMessage(NextBtnEvent);
        }

        /// <summary>
        ///     点击查看装备tips - 1~6
        /// </summary>
        /// <param name="obj"></param>
        private void OnClickEquip(object obj)
        {
            // userData holds the 1-based slot number set in FindDropEquipWidget, so "3" reads list
            // entry 2.
            LJUIButton itemEquip = obj as LJUIButton;
            int index = int.Parse(itemEquip.userData);
            LJUIDataSign.Instance.itemKey = _dropEquipWrapperList[index - 1].EquipId.ToString();
            LJUIDataSign.Instance.TipsPosition = _dropEquipWrapperList[index - 1].TrsIcon.position;
            // The tip gets the slot's item id, world position, widget bounds size and screen
            // position before the event is sent.
            LJUIDataSign.Instance.IconSize =
                NGUIMath.CalculateRelativeWidgetBounds(_dropEquipWrapperList[index - 1].Go.transform).size;
            LJUIDataSign.Instance.IconScreenPosition =
                UIUtils.ConvertLocationToScreen(cachedTransform, LJUIDataSign.Instance.TipsPosition, false);
            SendMessage(EquipBtnEvent);
        }

        /// <summary>
        /// Always reads the first material slot, whichever material button was clicked, since
        /// FillMaterialWrapper fills only that one.
        /// </summary>
        private void OnClickMaterial(object obj)
        {
            LJUIDataSign.Instance.itemKey = _dropMaterialWrapperList[0].EquipId.ToString();
            LJUIDataSign.Instance.TipsPosition = _dropMaterialWrapperList[0].Go.transform.position;
            LJUIDataSign.Instance.IconSize =
                NGUIMath.CalculateRelativeWidgetBounds(_dropMaterialWrapperList[0].Go.transform).size;
            LJUIDataSign.Instance.IconScreenPosition =
                UIUtils.ConvertLocationToScreen(cachedTransform, LJUIDataSign.Instance.TipsPosition, false);
            SendMessage(EquipBtnEvent);
        }

        /// <summary>
        ///     掉落装备列表的包裹
        /// </summary>
        private class DropEquipWrapper
        {
            /// <summary>
            /// Holds the id last given to FillData; the click handlers pass it on as the tip's item
            /// key.
            /// </summary>
            public int EquipId;
            public GameObject Go;
            public Transform TrsIcon;
            public LJUILabel LabelDropCount;
            public LJUIImage IconPhoto;
            public LJUIImage IconQuality;
            public LJUIImage IconFrag;

            /// <summary>
            /// Shows the slot and fills only the widgets it has, so material slots without TrsIcon
            /// or IconFrag work too.
            /// </summary>
            public void FillData(int equipId, int equipIconId, int equipQuality, int dropCount, LJItemTypeEnum itemType)
            {
                EquipId = equipId;

                if (Go != null)
                {
                    UIUtils.SetActive(Go, true);
                }
                if (LabelDropCount != null)
                {
                    LabelDropCount.SetText(dropCount.ToString());
                }

                if (IconPhoto != null)
                {
                    IconPhoto.SetIcon(equipIconId);
                }

                // The quality frame sprite depends on both the item type and the quality, which is
                // cast to byte.
                string spriteName = LJUIUtils.Instance.GetItemBIconByQuality(itemType, (byte)equipQuality);
                if (IconQuality != null)
                {
                    IconQuality.SetSpriteByName(spriteName);
                }
                if (IconFrag != null)
                {
                    // The fragment mark shows only for HeroFrag, Frag and ExclusiveMaterialChip
                    // items.
                    IconFrag.Visible = (itemType == LJItemTypeEnum.HeroFrag || itemType == LJItemTypeEnum.Frag || itemType == LJItemTypeEnum.ExclusiveMaterialChip);
                }
            }

            public void Clear()
            {
                // Hides the slot; FillData shows it again.
                UIUtils.SetActive(Go, false);
            }

            /// <summary>
            /// Only the two quality and photo images are destroyed; the other references are just
            /// dropped.
            /// </summary>
            public void Release()
            {
                Go = null;
                TrsIcon = null;
                LabelDropCount = null;
                if (IconPhoto != null)
                {
                    IconPhoto.Destroy();
                    IconPhoto = null;
                }

                if (IconQuality != null)
                {
                    IconQuality.Destroy();
                    IconQuality = null;
                }
            }
        }
    }
}
