/*
 * Shows one piece of equipment with its name, count, icon, quality frame, description and a
 * binding hint. Presses on its button go to the owning logic as the string EquipBtnClickEvent.
 * IntialValues looks up the widgets by name, and SetData fills them from an LJUIDataEquip and lays
 * out the item child again. Destroy waits until scaling is done.
 */
using UnityEngine;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.UI.Show.Panel;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelComEquip:LJUIPanel
    {
        /// <summary>
        /// Listeners match this string to recognise the button press.
        /// </summary>
        public const string EquipBtnClickEvent = "EquipBtnClickEvent";

        private LJUILabel nameLabel = null;
        private LJUILabel numLabel = null;
        private LJUILabel descLabel = null;
        private LJUIImage iconImage = null;
        private LJUIButton equipBtn = null;
        private LJUILabel equipDescLabel = null;
        private LJUISound equipSound = null;
        private LJUIImage sideImage = null;

        public LJUIPanelComEquip(int id)
            : base(id)
        {

        }

        public override void IntialValues()
        {
            nameLabel = FindWidget<LJUILabel>("LJUILabelEquipName");
            numLabel = FindWidget<LJUILabel>("LJUILabelEquipNumber");
            descLabel = FindWidget<LJUILabel>("LJUILabelEquipInfo");
            iconImage = FindWidget<LJUIImage>("LJUIImageEquipIcon");
            equipBtn = FindWidget<LJUIButton>("LJUIButtonCompose");
            equipDescLabel = FindWidget<LJUILabel>("LJUILabelBoundInfo");
            equipSound = FindWidget<LJUISound>("LJUISound");
            sideImage = FindWidget<LJUIImage>("LJUIImageSide");
            // The button is the only widget whose messages this panel handles.
            equipBtn.AddMsgHandler(OnEquipBtnClick);

        }

        private void OnEquipBtnClick(object obj)
        {
            SendMessage(EquipBtnClickEvent);
            // The sound is optional, and the event is sent before it plays whether or not a sound
            // exists.
            if (equipSound != null)
            {
                equipSound.Play();
            }
        }

        /// <summary>
        /// Returns false without touching widgets if the base rejects the data; data of any other
        /// type returns true but updates nothing.
        /// </summary>
        public override bool SetData(LJUIData data)
        {
            if (base.SetData(data))
            {
                if(data is LJUIDataEquip)
                {
                    UpdateEquip((LJUIDataEquip)data);
                    // The item child is laid out again after its contents change.
                    Transform itemTransform = FindChild("LJUIItem1", cachedTransform, false);
                    UIUtils.LayoutChild(itemTransform, true);
                }

                return true;
            }
            
            return false;
        }

        void UpdateEquip(LJUIDataEquip data)
        {
            if(data != null)
            {
                nameLabel.SetTextByKeyWord(data.equipUIData.Name);
                numLabel.SetText(data.equipUIData.Number.ToString());
                iconImage.SetIcon(data.equipUIData.IconId);
                sideImage.SetSpriteByName(LJUIUtils.Instance.GetItemBIconByQuality(Cymevel.MercenarySoldier2.Protocols.LJItemTypeEnum.Equip, data.equipUIData.Quality));
                descLabel.SetText(data.equipUIData.Desc);
                // Equippable items show the plain binding text; otherwise the text takes
                // EquipLevel as its argument.
                if(data.CanToEquip == true)
                {
                    equipDescLabel.SetTextByKeyWord("BindingHero");
                }
                else
                {
                    equipDescLabel.SetTextByKeyWord("BindingHeroLevel", data.EquipLevel.ToString());
                }
            }
        }

        public override void Destroy()
        {
            // While scaling is unfinished, this only sets delayDestroy and returns, so the widget
            // references and the base teardown are left for a later call.
            if (isScaleDone == false)
            {
                delayDestroy = true;
                return;
            }

            nameLabel = null;
            numLabel = null;
            descLabel = null;
            iconImage = null;
            equipBtn = null;
            equipDescLabel = null;
            equipSound = null;
            sideImage = null;
            base.Destroy();
        }
    }
}
