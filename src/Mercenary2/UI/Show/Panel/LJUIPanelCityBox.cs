/*
 * Shows up to three city box rewards and an optional maze money count. IntialValues binds three
 * RewardWrapper slots to named child widgets and hides them. It shows the money icon only when the
 * game's run state is LJMSDungeonsBattle. Each show rebuilds the slots from
 * LJUIDataCityBox.Instance.cityBoxRewards, taking icon, quality and name from the equipment or
 * item tables or from the currency helpers. Destroy is deferred until scaling finishes, and then
 * it releases the slots and widgets.
 */
using Cymevel.Mercenary2.Main;
using Cymevel.Mercenary2.Main.Internal;
using Cymevel.Mercenary2.Main.Manager;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.Message;
using UnityEngine;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelCityBox : LJUIPanel
    {
        /// <summary>
        /// Groups one reward slot's root object and widgets, so that fill, hide and release act on
        /// the slot as a unit.
        /// </summary>
        private class RewardWrapper
        {
            public GameObject Go;
            public LJUILabel LabelNum;
            public LJUIImage ImgReward;
            public LJUIImage ImgSide;
            public LJUIImage ImgFrag;

            /// <summary>
            /// Activates the slot and writes the text GetString returns for name, followed by the
            /// count: name Gold with num 50 gives "&lt;GetString(Gold)&gt; x50". The frame sprite
            /// comes from item type and quality, and the fragment badge is visible only for Frag or
            /// HeroFrag items.
            /// </summary>
            public void FillCityBoxData(int iconId, int quality, int num, string name, LJItemTypeEnum itemType)
            {
                UIUtils.SetActive(Go, true);
                string content = string.Format("{0} x{1}", LJUIUtils.Instance.GetString(name), num);
                LabelNum.SetText(content);

                string quaImageName = LJUIUtils.Instance.GetItemBIconByQuality(itemType, (byte)quality);
                ImgSide.SetSpriteByName(quaImageName);
                ImgSide.SetVisible(true);

                ImgReward.SetIcon(iconId);
                ImgFrag.Visible = (itemType == LJItemTypeEnum.Frag||itemType==LJItemTypeEnum.HeroFrag);
            }
            

            public void Clear()
            {
                UIUtils.SetActive(Go, false);
            }
            /// <summary>
            /// ImgReward and ImgSide are destroyed; the root, label and fragment image are only
            /// dereferenced.
            /// </summary>
            public void Release()
            {
                Go = null;
                LabelNum = null;
                if (ImgReward != null)
                {
                    ImgReward.Destroy();
                    ImgReward = null;
                }
                if (ImgSide != null)
                {
                    ImgSide.Destroy();
                    ImgSide = null;
                }
                ImgFrag = null;
            }
        }

        /// <summary>
        /// Three fixed slots, so rewards past the third are not drawn in any slot.
        /// </summary>
        private RewardWrapper _reward1 = new RewardWrapper();
        private RewardWrapper _reward2 = new RewardWrapper();
        private RewardWrapper _reward3 = new RewardWrapper();

        private LJUIButton _btnClose;
        private LJUILabel _labelMazeMoney;
        private LJUIImage _imgMazeMoney;
        public LJUIPanelCityBox(int id)
            : base(id)
        {
        }

        public override void IntialValues()
        {
            // Slot widgets are looked up by name, with the slot number 1 to 3 as the suffix.
            _reward1.Go = FindChild("LJUIButtonAward1", cachedTransform).gameObject;
            _reward1.ImgReward = FindWidget<LJUIImage>("LJUIImageAwardIcon1");
            _reward1.ImgSide = FindWidget<LJUIImage>("LJUIImageAwardSide1");
            _reward1.LabelNum = FindWidget<LJUILabel>("LJUILabelAwardNum1");
            _reward1.ImgFrag = FindWidget<LJUIImage>("LJUIImageChipIcon1");
            _btnClose = FindWidget<LJUIButton>("LJUIImageButtonCurrent");
            _reward2.Go = FindChild("LJUIButtonAward2", cachedTransform).gameObject;
            _reward2.ImgReward = FindWidget<LJUIImage>("LJUIImageAwardIcon2");
            _reward2.ImgSide = FindWidget<LJUIImage>("LJUIImageAwardSide2");
            _reward2.LabelNum = FindWidget<LJUILabel>("LJUILabelAwardNum2");
            _reward2.ImgFrag = FindWidget<LJUIImage>("LJUIImageChipIcon2");
            _reward3.Go = FindChild("LJUIButtonAward3", cachedTransform).gameObject;
            _reward3.ImgReward = FindWidget<LJUIImage>("LJUIImageAwardIcon3");
            _reward3.ImgSide = FindWidget<LJUIImage>("LJUIImageAwardSide3");
            _reward3.LabelNum = FindWidget<LJUILabel>("LJUILabelAwardNum3");
            _reward3.ImgFrag = FindWidget<LJUIImage>("LJUIImageChipIcon3");
            _btnClose.AddMsgHandler(OnClickCloseBtn);

           
            // Slots start hidden, so an empty reward list shows no slots.
            _reward1.Go.SetActive(false);
            _reward2.Go.SetActive(false);
            _reward3.Go.SetActive(false);

            _imgMazeMoney = FindWidget<LJUIImage>("LJUIImageMazeMoney");
            _labelMazeMoney = FindWidget<LJUILabel>("LJUILabelMoney");
            LJMain main = LJGame.Instance.GetMain();
            // The money icon is shown only while the main run state is exactly LJMSDungeonsBattle;
            // comparing with GetType excludes subclasses. The label starts at 0 until a reward
            // sets it.
            if (main != null && main.GetRunState().GetType() == typeof(LJMSDungeonsBattle))
            {
                _imgMazeMoney.Visible = true;
                 _labelMazeMoney.SetText("0");

            }
            else
            {
                _imgMazeMoney.Visible = false;
            }
        }
       

        public override void OnPanelShow()
        {
            // Refreshes on every show, so the panel reflects the list's current contents.
            FillCityRewardData();
        }

        public override void Destroy()
        {
            // While scaling is not done, Destroy only sets delayDestroy and returns, leaving all
            // widgets in place.
            if(!isScaleDone)
            {
                delayDestroy = true;
                return;
            }
            if (_reward1 != null)
            {
                _reward1.Release();
                _reward1 = null;
            }
            if (_reward2 != null)
            {
                _reward2.Release();
                _reward2 = null;
            }
            if (_reward3 != null)
            {
                _reward3.Release();
                _reward3 = null;
            }
            _btnClose = null;
            _labelMazeMoney = null;
            if(_imgMazeMoney!=null)
            {
                _imgMazeMoney.Destroy();
                _imgMazeMoney = null;
            }
            // Base cleanup runs last, after this panel's own widgets are released.
            base.Destroy();
        }

        private void FillCityRewardData()
        {
            // Clearing first hides slots left over from a previous, longer list.
            _reward1.Clear();
            _reward2.Clear();
            _reward3.Clear();
            if (LJUIDataCityBox.Instance.cityBoxRewards == null) return;
            for (int index = 0; index < LJUIDataCityBox.Instance.cityBoxRewards.Count; index++)
            {
                LJGoodsInfo goods = LJUIDataCityBox.Instance.cityBoxRewards[index];
                // iconId holds goods.Num and is passed as the count argument, while type carries
                // the icon id.
                int iconId = goods.Num;
                // Defaults are icon 0, quality 1, an empty name and the None type. They are used
                // as-is for goods types not matched below.
                int type = 0;
                int quality = 1;
                string name = string.Empty;
                LJItemTypeEnum itemType = LJItemTypeEnum.None;
                if (goods.TypeEnum == LJDropDownEnum.Equipment)
                {
                    LJDtEquipTab equipTab = LJUIUtils.Instance.GetEquipTab(goods.ConfigId);
                    if (equipTab != null)
                    {
                        type = equipTab.IconResId;
                        quality = equipTab.Quality;
                        name = equipTab.Name;
                        itemType = LJItemTypeEnum.Equip;
                    }
                }
                else if (goods.TypeEnum == LJDropDownEnum.Item)
                {
                    LJDtPItemTab itemTab = LJUIUtils.Instance.GetItemTab(goods.ConfigId);
                    if (itemTab != null)
                    {
                        type = itemTab.IconResId;
                        quality = itemTab.Quality;
                        name = itemTab.Name;
                        // The item table stores its type as a number, which is cast to
                        // LJItemTypeEnum; a Frag or HeroFrag item therefore shows the fragment
                        // badge.
                        itemType = (LJItemTypeEnum)itemTab.Type;
                    }
                }
                else if (goods.TypeEnum == LJDropDownEnum.Diamond
                  || goods.TypeEnum == LJDropDownEnum.DragonCoin
                  || goods.TypeEnum == LJDropDownEnum.Gold
                  || goods.TypeEnum == LJDropDownEnum.RacePoint
                  || goods.TypeEnum == LJDropDownEnum.XDL
                  || goods.TypeEnum == LJDropDownEnum.CharExp
                  || goods.TypeEnum == LJDropDownEnum.Diamond2
                  || goods.TypeEnum == LJDropDownEnum.VipExp
                    )
                {
                    // Currency rewards keep quality 1 and type None, so the frame lookup receives
                    // those defaults and no badge is shown.
                    type = LJUIUtils.Instance.GetMoneyIconIDByType(goods.TypeEnum);
                    name = LJUIUtils.Instance.GetMoneyNameByType(goods.TypeEnum);
                }

                // Indices 0 to 2 fill the three slots by position.
                if (index == 0)
                {
                    _reward1.FillCityBoxData(type, quality, iconId, name, itemType);
                }
                if (index == 1)
                {
                    _reward2.FillCityBoxData(type, quality, iconId, name, itemType);
                }
                if (index == 2)
                {
                    _reward3.FillCityBoxData(type, quality, iconId, name, itemType);
                }
                // The maze money label is updated only when the fourth entry, index 3, is
                // MysticCastleCoin. Coins of that type at other positions are drawn in a slot or
                // not at all. The label shows goods.Num, so 30 gives "30".
                if(index == 3&&goods.TypeEnum== LJDropDownEnum.MysticCastleCoin)
                {
                    _labelMazeMoney.SetText(iconId.ToString());
                }
            }
            // Called after all slots are set, so the table sees their final visibility.
            ResetNGUITable("LJUIAwardInfo");
        }

        private void OnClickCloseBtn(object obj)
        {
            // Hides panel 131, the same id the logic hides on auto-hide.
            LJUIUtils.Instance.HidePanel(131);
        }
        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            // Depth is set before base.Show runs, whether or not that call succeeds.
            SetPanelDepth(207);
            return base.Show(arg);
        }
    }
}
