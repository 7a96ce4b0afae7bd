/*
 * Shows the details of one bag item: its name, its count, a fixed origin text, its icon and a
 * frame chosen by quality. The widgets are looked up once in IntialValues. SetData then accepts
 * only bag data and fills the widgets from the item currently clicked in the shared bag data. The
 * close button only forwards a close event string to whoever listens to the panel. Destroy drops
 * the label references and destroys the two images before the base teardown runs.
 */
using UnityEngine;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.UI.Show.Widget;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelPropsGain : LJUIPanel
    {
        public const string CloseBtnClickEvent = "CloseBtnClickEvent";
        /// <summary>
        /// 关闭按钮
        /// </summary>
        private LJUIButton btnClose = null;
        /// <summary>
        /// 物品名字
        /// </summary>
        private LJUILabel labelItemName = null;
        /// <summary>
        /// 物品数量
        /// </summary>
        private LJUILabel labelItemNum = null;
        /// <summary>
        /// 来自于哪里
        /// </summary>
        private LJUILabel labelFrom = null;
        /// <summary>
        /// 物品背景的光
        /// </summary>
        private LJUIImage imgIconSide = null;
        /// <summary>
        /// 物品图标
        /// </summary>
        private LJUIImage imgIcon = null;

        private LJUIDataBag dataBag = null;

        public LJUIPanelPropsGain(int id) : base(id) { }


        /// <summary>
        /// 初始化UI 控件设置UI控件回调和UI固定文本等
        /// </summary>
        public override void IntialValues()
        {
            btnClose = FindWidget<LJUIButton>("LJUIButtonBack");
            btnClose.AddMsgHandler(OnCloseBtnClick);

            labelItemName = FindWidget<LJUILabel>("LJUILabelEquipName");
            labelItemNum = FindWidget<LJUILabel>("LJUILabelEquipNumber");
            labelFrom = FindWidget<LJUILabel>("LJUILabelHeroOtherGain");

            imgIcon = FindWidget<LJUIImage>("LJUIImageEquipIcon");
            imgIconSide = FindWidget<LJUIImage>("LJUIImageEquipSide");
        }


        /// <summary>
        /// 界面显示调用方法 执行界面显示后需要的初始化界面逻辑放在此方法中
        /// </summary>
        /// <param name="arg"></param>
        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (!base.Show(arg))
                return false;

            return true;
        }


        /// <summary>
        /// 销毁界面
        /// </summary>
        public override void Destroy()
        {
            btnClose = null;
            labelItemName = null;
            labelItemNum = null;
            labelFrom = null;
            
            // The images are destroyed, not just cleared, while the button and labels are only set
            // to null.
            if(imgIcon  != null)
            {
                imgIcon.Destroy();
                imgIcon = null;
            }

            if(imgIconSide != null)
            {
                imgIconSide.Destroy();
                imgIconSide = null;
            }
            
            base.Destroy();
        }


        public override bool SetData(LJUIData data)
        {
            // The passed data is used only for the type check. The values are read from the bag
            // singleton, so the panel shows whatever curClickItem holds at this moment.
            if (base.SetData(data) && data is LJUIDataBag)
            {
                this.dataBag = LJUIDataBag.Instance;
                ShowItem();
                return true;
            }

            return false;
        }

        private void ShowItem()
        {
            // The item table is found by the clicked item's tab key. The name goes through a
            // keyword lookup, while the count is written as raw text.
            LJDtPItemTab itemTab = LJUIUtils.Instance.GetItemTab(dataBag.curClickItem.tab.Key);
            labelItemName.SetTextByKeyWord(itemTab.Name);
            labelItemNum.SetText(dataBag.curClickItem.totalCount.ToString());
            labelFrom.SetTextByKeyWord("ItemPatchBelong");

            imgIcon.SetIcon(itemTab.IconResId);
            // The frame sprite name comes from the item's type and quality in the table.
            imgIconSide.SetSpriteByName(LJUIUtils.Instance.GetItemBIconByQuality((LJItemTypeEnum)itemTab.Type,itemTab.Quality));
        }

        private void OnCloseBtnClick(System.Object obj)
        { 
            // Only the event constant is sent; closing the panel is left to the message's
            // receiver.
            SendMessage(CloseBtnClickEvent);
        }

    }
}
