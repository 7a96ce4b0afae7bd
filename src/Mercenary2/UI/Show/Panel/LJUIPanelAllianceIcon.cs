/*
 * Shows a scrolling grid of alliance icons and records the one the player picks. IntialValues
 * creates IconNum scroll items and binds each to a Wrapper holding its button and image, all
 * hidden at first. SetData then fills the first IconListShow.Count wrappers, hides the rest and
 * re-lays out the grid. A click maps the button back to an IconListShow index, stores that icon id
 * in LJUIDataAlliance.ChangedIconId, and, if ChangeIconCb is set, calls it and sends an
 * LJMsgUIHide message. IntialValues must run before SetData, since ShowIcons reads the wrappers it
 * builds.
 */
using System.Collections.Generic;
using UnityEngine;

using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Data;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelAllianceIcon : LJUIPanel
    {        
        private LJUIScrollist scrollist;
        private LJUILabel labelTitle;
        private Transform iconsTran;

        /// <summary>
        /// Pairs one scroll item's button with its icon image.
        /// </summary>
        class Wrapper
        {
            public LJUIButton btnIcon;
            public LJUIImage imgIcon;

            public Wrapper()
            {

            }

            public void FillData(int iconId)
            {
                btnIcon.Visible = true;
                imgIcon.SetIcon(iconId);
            }

            /// <summary>
            /// Destroys the image and drops both references; once imgIcon is null, a later call
            /// does nothing.
            /// </summary>
            public void Release()
            {
                if (imgIcon != null)
                {
                    imgIcon.Destroy();
                    imgIcon = null;
                    btnIcon = null;
                }
            }
        }

        private List<Wrapper> wrappers = new List<Wrapper>();
        public LJUIPanelAllianceIcon(int id)
            : base(id)
        {

        }

        private void FindWrapper()
        {
            for (int i = 0; i < LJUIDataAlliance.Instance.IconNum; i++)
            {
                string itemName = "LJUIHerosIcon" + i;
                Wrapper wrapper = new Wrapper();
                // Item i is looked up by the prefix plus its index.
                wrapper.btnIcon = scrollist.FindWidget<LJUIButton>(itemName, "LJUIButtonHeros");
                wrapper.imgIcon = scrollist.FindWidget<LJUIImage>(itemName, "LJUIImageHeroIcon");

                wrapper.btnIcon.Visible = false;
                // The index is kept as a string so OnIconBtnClick can map the click back to an
                // IconListShow entry.
                wrapper.btnIcon.userData = i.ToString();
                wrapper.btnIcon.AddMsgHandler(OnIconBtnClick);
                wrappers.Add(wrapper);
            }
        }

        public override void IntialValues()
        {
            this.scrollist = this.FindWidget<LJUIScrollist>("ScrollPanel");
            // All IconNum items are created up front; ShowIcons later shows only as many as
            // IconListShow holds.
            scrollist.CreateItems(LJUIDataAlliance.Instance.IconNum, "LJUIHerosIcon");

            this.labelTitle = this.FindWidget<LJUILabel>("LJUILabelStartHeadIcon");
            labelTitle.SetTextByKeyWord("AllianceBanner", "", "");

            this.iconsTran = FindChild("2Item", cachedTransform, false);

            // Runs last because it needs scrollist and the items created above.
            FindWrapper();
        }

        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if(!base.Show(arg))
            {
                return false;
            }
            return true;
        }

        public override void Destroy()
        {
            // Until the scale animation is done, destruction is deferred by setting delayDestroy
            // and returning.
            if (!isScaleDone)
            {
                this.delayDestroy = true;
                return;
            }

            this.scrollist = null;
            if(wrappers != null)
            {
                for(int i=0; i<wrappers.Count; i++)
                {
                    wrappers[i].Release();
                    wrappers[i] = null;
                }
                wrappers.Clear();
                wrappers = null;
            }
            this.labelTitle = null;
            base.Destroy();
        }

        public override bool SetData(LJUIData data)
        {
            ShowIcons();
            return base.SetData(data);
        }

        private void ShowIcons()
        {
            // For example, with 3 shown icons and 5 wrappers, wrappers 0 to 2 get icons and 3 to 4
            // are hidden by the second loop.
            for (int i=0; i<LJUIDataAlliance.Instance.IconListShow.Count; i++)
            {
                this.wrappers[i].FillData(LJUIDataAlliance.Instance.IconListShow[i]);
            }
            for (int i = LJUIDataAlliance.Instance.IconListShow.Count; i < this.wrappers.Count; i++)
            {
                this.wrappers[i].btnIcon.Visible = false;
            }
            // Re-lays out the icon children, then refreshes the scroll list for the new visible
            // set.
            UIUtils.LayoutChild(iconsTran, false);
            scrollist.RefreshLayout();
        }

        private void OnIconBtnClick(object obj)
        {
            LJUIButton btn = (LJUIButton)obj;
            int index = int.Parse(btn.userData);
            // Rejects indices outside the shown list; buttons past it are hidden by ShowIcons.
            if(index < 0 || index >= LJUIDataAlliance.Instance.IconListShow.Count)
            {
                return;
            }
            LJUIDataAlliance.Instance.ChangedIconId = LJUIDataAlliance.Instance.IconListShow[index];
            // The chosen id is stored even without a callback; the message is sent only when the
            // callback exists.
            if (LJUIDataAlliance.Instance.ChangeIconCb != null)
            {
                LJUIDataAlliance.Instance.ChangeIconCb(this);
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide(107));
            }
        }
    }
}
