/*
 * Fills a magic item scroll list with one row per bag item, one load task at a time. The
 * constructor takes the bag list plus two lists owned by the caller. AddBagItemAsync appends a row
 * for bag index i, wires its add and reduce buttons to the shared handlers and records the reduce
 * button and count label in those lists. It then waits one frame and marks the task done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.Load
{
    public class LJLoadMagicTaskTeam : LJLoadTaskTeam
    {
        List<LJDtBagItem> BagItems;
        private LJUIMagicItemList equipScroll;
        private LJUIEventWidget.MessageListener OnAddBtnClick;
        private LJUIEventWidget.MessageListener OnReduceBtnClick;
        /// <summary>
        /// These starting lists are replaced by the constructor's arguments, so each row adds to
        /// the caller's own lists.
        /// </summary>
        List<LJUIButton> reduceBtns = new List<LJUIButton>(); 
        List<LJUILabel> numberLabels = new List<LJUILabel>();
        public LJLoadMagicTaskTeam(List<LJDtBagItem> bag,LJUIMagicItemList scroll, List<LJUIButton> reduceBtns, List<LJUILabel> numberLabels, LJUIEventWidget.MessageListener OnAddBtnClick, LJUIEventWidget.MessageListener OnReduceBtnClick)
        {
            BagItems = bag;
            equipScroll = scroll;
            this.OnAddBtnClick = OnAddBtnClick;
            this.OnReduceBtnClick = OnReduceBtnClick;
            this.reduceBtns = reduceBtns;
            this.numberLabels = numberLabels;
            finishCount = 0;
        }
        public IEnumerator AddBagItemAsync(int taskid,int i,Vector3 pos)
        {
            if (listTasks.Count > 0)
            {
                LJDtBagItem item = BagItems[i];
                equipScroll.AppendItem("LJUIEquip", pos, -1);
                // The row's widgets are looked up by prefab name plus bag index, so i = 4 gives
                // "LJUIEquip4".
                string itemName = string.Format("{0}{1}", "LJUIEquip", i);
                LJUIImage iconImage = equipScroll.FindWidget<LJUIImage>(itemName, "LJUIImageEquipIcon");
                LJUIImage sideImage = equipScroll.FindWidget<LJUIImage>(itemName, "LJUIImageEquipSide");
                LJUILabel numberLabel = equipScroll.FindWidget<LJUILabel>(itemName, "LJUILabelEquipSum");
                LJUIButton equipBtn = equipScroll.FindWidget<LJUIButton>(itemName, "LJUIButtonSelectEquip");
                LJUIImage fragImage = equipScroll.FindWidget<LJUIImage>(itemName, "LJUIImageChipIcon");
                equipBtn.SetOPType(LJUIButton.OperateType.BothClick_Hold);
                // The bag index travels as text in userData, so the shared handlers can tell rows
                // apart.
                equipBtn.userData = i.ToString();
                equipBtn.AddMsgHandler(OnAddBtnClick);
                LJUIButton reduceBtn = equipScroll.FindWidget<LJUIButton>(itemName, "LJUIButtonCut");
                reduceBtn.SetOPType(LJUIButton.OperateType.BothClick_Hold);
                reduceBtn.userData = i.ToString();
                reduceBtn.AddMsgHandler(OnReduceBtnClick);
                // The reduce button starts hidden. It and the count label are appended in
                // completion order, so list position matches bag index only when rows load in
                // index order into empty lists.
                reduceBtn.Visible = false;
                reduceBtns.Add(reduceBtn);
                numberLabels.Add(numberLabel);
                iconImage.SetIcon(item.iconResId);
                // Both fragment kinds show the chip marker; the later Frag-only check sets the
                // same widget visible again.
                if (item.ResType == LJItemTypeEnum.Frag || item.ResType == LJItemTypeEnum.HeroFrag)
                {
                    fragImage.SetVisible(true);
                }
                else
                {
                    fragImage.SetVisible(false);
                }
                sideImage.SetSpriteByName(LJUIUtils.Instance.GetItemBIconByQuality(item.ResType, (byte)(item.Quality)));
                numberLabel.SetText(item.Number.ToString());
                if (item.ResType == LJItemTypeEnum.Frag)
                {
                    LJUIImage ChipIcon = equipScroll.FindWidget<LJUIImage>(itemName, "LJUIImageChipIcon");
                    ChipIcon.SetVisible(true);
                }
                yield return null;
                if (listTasks != null && taskid < listTasks.Count && listTasks[taskid] != null)
                {
                    listTasks[taskid].Done = true;
                }
            }
        }
    }
}
