/*
 * Shows one equipment's name, owned count, descriptions, icon and quality frame, with a single
 * button that only raises ComposeBtnClickEvent. SetData fills these from LJUIDataEquip, or on
 * LJUIDataComAnimAction plays the left-slide animation and widens the panel from the 410x570 set
 * by Show to 820x546. That animation runs at most once, since isPlayAnim is cleared only in
 * IntialValues.
 */
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelCompose:LJUIPanel
    {
        public const string ComposeBtnClickEvent = "ComposeBtnClickEvent";

        private LJUILabel nameLabel;
        private LJUILabel numLabel;
        private LJUILabel descLabel;
        private LJUILabel dbLabel;
        private LJUIImage iconImage;

        private LJUIButton composeBtn;
        private LJUIImage sideImage;

        /// <summary>
        /// Guards the expand branch so repeated LJUIDataComAnimAction data neither replays the
        /// animation nor resizes again.
        /// </summary>
        private bool isPlayAnim;

        public LJUIPanelCompose(int id)
            : base(id)
        {
        }

        public override void IntialValues()
        {
            nameLabel = FindWidget<LJUILabel>("LJUILabelEquipName");
            numLabel = FindWidget<LJUILabel>("LJUILabelEquipNumber");
            descLabel = FindWidget<LJUILabel>("LJUILabelEquipInfo");
            dbLabel = FindWidget<LJUILabel>("LJUILabelInfo");
            iconImage = FindWidget<LJUIImage>("LJUIImageEquipIcon");

            composeBtn = FindWidget<LJUIButton>("LJUIButtonCompose");
            sideImage = FindWidget<LJUIImage>("LJUIImageSide");

            composeBtn.AddMsgHandler(OnComposeBtnClick);

            isPlayAnim = false;
        }

        private void OnComposeBtnClick(object obj)
        {
            SendMessage(ComposeBtnClickEvent);
        }

        public override bool SetData(LJUIData data)
        {
            if (base.SetData(data))
            {
                if (data is LJUIDataEquip)
                {
                    UpdateEquip((LJUIDataEquip)data);
                    UpdateButton((LJUIDataEquip)data);
                    // Layout of LJUIItem1 runs after the updates above so it works on the new
                    // content.
                    UIUtils.LayoutChild(FindChild("LJUIItem1", cachedTransform), true);
                }
                else if (data is LJUIDataComAnimAction)
                {
                    if (!isPlayAnim)
                    {
                        PlayAnimation("LJUIItem", "LJUIPanelCompose_Left");
                        UpdatePanelSize(cachedTransform, new Vector2(820, 546));
                        isPlayAnim = true;
                    }
                }
                // Every accepted data type sets fullBack fully opaque.
                if (fullBack != null)
                {
                    fullBack.alpha = 1;
                }
                
                return true;

            }
            return false;
            
        }

        /// <summary>
        /// Picks the button caption from BtnText: Formula gets the GainWay string and Equip the
        /// Equip string; any other value keeps the current caption.
        /// </summary>
        private void UpdateButton(LJUIDataEquip data)
        {
            if (data.BtnText == ButtonText.Formula)
            {
                composeBtn.SetText(LJUIUtils.Instance.GetString("GainWay"), string.Empty, string.Empty);
            }
            else if (data.BtnText == ButtonText.Formula)
            {
                composeBtn.SetText(LJUIUtils.Instance.GetString("ComposeFormula"), string.Empty, string.Empty);
            }
            else if (data.BtnText == ButtonText.Equip)
            {
                composeBtn.SetText(LJUIUtils.Instance.GetString("Equip"), string.Empty, string.Empty);
            }
        }

        private void UpdateEquip(LJUIDataEquip data)
        {
            // A null argument leaves every widget unchanged; the frame is always looked up as
            // Equip type.
            if (data != null)
            {
                nameLabel.SetTextByKeyWord(data.equipUIData.Name, string.Empty, string.Empty);
                numLabel.SetText(data.equipUIData.Number.ToString(), 0);
                sideImage.SetSpriteByName(LJUIUtils.Instance.GetItemBIconByQuality(LJItemTypeEnum.Equip, data.equipUIData.Quality));
                iconImage.SetIcon(data.equipUIData.IconId);
                descLabel.SetText(data.equipUIData.Desc, 0);
                dbLabel.SetText(data.equipUIData.DBDesc, 0);
            }
        }

        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (base.Show(arg))
            {
                Transform item = FindChild("LJUIItem", cachedTransform);
                // Each show resets the item's x to 0, keeping y and z, and sets the panel to
                // 410x570, even after the animation branch widened it to 820x546.
                item.localPosition = new Vector3(0, item.localPosition.y, item.localPosition.z);
                UpdatePanelSize(cachedTransform, new Vector2(410, 570));
                return true;
            }
            return false;
        }

        public override void Destroy()
        {
            // While the scale animation is unfinished, destruction is deferred through
            // delayDestroy and nothing is released.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }
            nameLabel = null;
            numLabel = null;
            descLabel = null;
            dbLabel = null;
            iconImage = null;
            composeBtn = null;
            sideImage = null;
            base.Destroy();
        }
    }
}
