/*
 * Shows a single lottery reward. IntialValues binds the name label, the description label, the
 * icon and the quality frame. On show, FillData reads only the first entry of MallBoxRewardItems
 * and fills those widgets. Equipment is resolved from the equipment table with its description
 * built by GetEquipAttribute. Every other reward type is looked up by config id in the item table.
 * Any further rewards in the list are ignored.
 */
namespace Cymevel.Mercenary2.UI.Show.Panel
{
    using Cymevel.Mercenary2.Data;
    using Cymevel.Mercenary2.UI.Data;
    using Cymevel.Mercenary2.UI.Show.Widget;
    using Cymevel.Mercenary2.UI.Utils;
    using Cymevel.MercenarySoldier2.Protocols;
    using System;

    public class LJUIPanelLotteryGainSingle : LJUIPanel
    {
        private LJUILabel _labelInfo;
        private LJUILabel _labelName;
        private LJUIImage _imgIcon;
        private LJUIImage _imgQuality;

        public LJUIPanelLotteryGainSingle(int id) : base(id)
        {
        }

        /// <summary>
        /// If scaling has not finished, destruction is deferred through delayDestroy. Otherwise the
        /// images are destroyed and the labels are dropped.
        /// </summary>
        public override void Destroy()
        {
            if (!this.isScaleDone)
            {
                delayDestroy = true;
                return;
            }

            this._labelName = null;
            this._labelInfo = null;
            if (this._imgIcon != null)
            {
                this._imgIcon.Destroy();
                this._imgIcon = null;
            }
            if (this._imgQuality != null)
            {
                this._imgQuality.Destroy();
                this._imgQuality = null;
            }
            base.Destroy();
        }

        private void FillData()
        {
            // A null or empty reward list leaves the widgets untouched.
            if (LJUIDataLottery.Instance.MallBoxRewardItems == null)
            {
                return;
            }
            int count = LJUIDataLottery.Instance.MallBoxRewardItems.Count;
            if (count == 0)
            {
                return;
            }
            LJGoodsInfo info = LJUIDataLottery.Instance.MallBoxRewardItems[0];
            int num3 = info.Num;
            int iconId = 0;
            int quality = 0;
            string GoodsMsg = string.Empty;
            string desc = string.Empty;
            // These defaults remain when no table row is found: icon 0, quality 0, empty name and
            // description, and type None.
            LJItemTypeEnum type = LJItemTypeEnum.None;
            if (info.TypeEnum == LJDropDownEnum.Equipment)
            {
                LJDtEquipTab equipTab = LJUIUtils.Instance.GetEquipTab(info.ConfigId);
                if (equipTab != null)
                {
                    iconId = equipTab.IconResId;
                    quality = equipTab.Quality;
                    GoodsMsg = equipTab.Name;
                    type = LJItemTypeEnum.Equip;
                    desc = LJUIPanelBookEquipInfo.GetEquipAttribute(info.ConfigId);
                }
            }
            else
            {
                LJDtPItemTab itemTab = LJUIUtils.Instance.GetItemTab(info.ConfigId);
                if (itemTab != null)
                {
                    iconId = itemTab.IconResId;
                    quality = itemTab.Quality;
                    GoodsMsg = itemTab.Name;
                    type = (LJItemTypeEnum) itemTab.Type;
                    desc = itemTab.Desc;
                }
            }
            // Unlike the multi-reward panel, a zero quality is passed through as is, so a missing
            // row asks for the frame for type None at quality 0.
            string qualityBGSpt = LJUIUtils.Instance.GetItemBIconByQuality(type, (byte) quality);
            this._imgQuality.SetSpriteByName(qualityBGSpt);
            this._imgIcon.SetIcon(iconId);
            this._labelInfo.SetText(desc, 0);
            this._labelName.SetTextByKeyWord(GoodsMsg);
        }

        public override void IntialValues()
        {
            this._labelName = base.FindWidget<LJUILabel>("LJUILabelAwardName", (UnityEngine.Transform)null, true);
            this._labelInfo = base.FindWidget<LJUILabel>("LJUILabelAwardNum1", (UnityEngine.Transform)null, true);
            this._imgIcon = base.FindWidget<LJUIImage>("LJUIImageAwardSide2", (UnityEngine.Transform)null, true);
            this._imgQuality = base.FindWidget<LJUIImage>("LJUIImageAwardSide1", (UnityEngine.Transform)null, true);
        }

        public override void OnPanelShow()
        {
            this.FillData();
        }
    }
}
