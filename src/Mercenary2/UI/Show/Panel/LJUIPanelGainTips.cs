/*
 * Tip panel that shows a gained item's name, icon and quality circle, then hides itself when its
 * tween finishes. IntialValues looks up the three widgets and hooks the TweenPosition finish
 * callback. Show reads an item id from the show argument and fills the widgets from that item's
 * table entry. When the tween ends, the panel hides itself by its own id.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    class LJUIPanelGainTips : LJUIPanel
    {
        private LJUIImage mQuiltyImage;
        private LJUILabel mItemName;
        private LJUIImage mPropImage;
        
        public LJUIPanelGainTips(int id)
            : base(id)
        {
        }
        //Destroy()方法可能会被多次调用，此方法的实现要保证多次调用不出现问题  
        public override void Destroy()
        {
            base.Destroy();
            // The fields are cleared after base.Destroy, so a repeated call only assigns null
            // again.
            mQuiltyImage = null;
            mItemName = null;
            mPropImage = null;
        }

        //初始化各个窗体内各个UI的ID值，全部放在这个方法内
        public override void IntialValues()
        {
            mQuiltyImage = FindWidget<LJUIImage>("LJUIImageQuality");
            mItemName = FindWidget<LJUILabel>("LJUILabelItemName");
            mPropImage = FindWidget<LJUIImage>("LJUIImageProperty");
            // The background at "LJUITips/LJUIImageTipsBg" must exist and carry a TweenPosition,
            // since both lookups are dereferenced without checks.
            TweenPosition tween = cachedTransform.Find("LJUITips/LJUIImageTipsBg").gameObject.GetComponent<TweenPosition>();
            tween.SetOnFinished(OnAniEnd);
        }

        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (!base.Show(arg))
                return false;
            // arg.obj must be a boxed int; unboxing any other type throws.
            int itemId = (int)arg.obj;
            var tab = LJUIUtils.Instance.GetItemTab(itemId);
            // Without a table entry, the widgets keep their previous contents and Show still
            // returns true.
            if (tab != null)
            {
                mItemName.SetTextByKeyWord(tab.Name);
                mPropImage.SetIcon(tab.IconResId);
                mQuiltyImage.SetSpriteByName(LJUIUtils.Instance.GetFightDropsCircleName(tab.Quality));
            }
            return true;
        }

        private void OnAniEnd()
        {
            LJUIUtils.Instance.HidePanel((int)LJUIDefine.PanelId.PanelGainTips);
        }
    }
}
