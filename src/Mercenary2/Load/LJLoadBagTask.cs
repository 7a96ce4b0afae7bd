/*
 * Fills a bag item list with one entry per task. Each LJLoadBagTask remembers a bag index and a
 * screen position, and its Begin starts a coroutine on its team's AddBagItemAsync. The team holds
 * what all its tasks share: the bag data, the target list widget and the click listener. The
 * coroutine appends a button, fills in its icon, quality frame and count, waits one frame, and
 * then marks the task with the matching TaskId as Done in listTasks.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.Load
{
    public class LJLoadBagTask : LJLoadTask
    {
		/// <summary>
		/// Position passed to the list when this task's entry is appended.
		/// </summary>
		private Vector3 vpos;
		public LJLoadBagTask(int taskid, int id, Vector3 pos, LJLoadTaskTeam taskTeam)
		{
			loadTaskTeam= taskTeam;
            Done = false;
            Loading = false;
            TaskId = taskid;
            Index = id;
			vpos = pos;
		}

		public override void Begin ()
		{
			// bBegin is set whenever a team is attached. Loading is set and the coroutine started
			// only when that team is an LJLoadBagTaskTeam.
			if(loadTaskTeam != null) {
				bBegin = true;
				LJLoadBagTaskTeam taskTeam = loadTaskTeam as LJLoadBagTaskTeam;
				if(taskTeam == null)
					return;
				Loading = true;
				LJCoroutiner.StartCoroutine(taskTeam.AddBagItemAsync(TaskId, Index, vpos));
			}
		}
	}
	
	public class LJLoadBagTaskTeam : LJLoadTaskTeam
	{
		
        private List<LJDtBagItem> cateBag;
        private LJUIBagItemList scrollist;
        private LJUIEventWidget.MessageListener listener;
		
		public LJLoadBagTaskTeam(List<LJDtBagItem> bag, LJUIBagItemList scroll, LJUIEventWidget.MessageListener handler) {
            cateBag = bag;
            scrollist = scroll;
            listener = handler;
			finishCount =0;
		}

		/// <summary>
		/// Nothing is added while listTasks is empty. Widget names are built from the bag index, so
		/// with i = 3 the entry is looked up as LJUIButtonSelectEquip3. The lookups expect the
		/// appended entry to exist under that name.
		/// </summary>
		public IEnumerator AddBagItemAsync(int taskid, int i, Vector3 pos) {
            if (listTasks.Count > 0)
            {
                LJDtBagItem item = cateBag[i];
                scrollist.AppendItem("LJUIButtonSelectEquip", pos, -1);
                string uiItemName = string.Format("{0}{1}", "LJUIButtonSelectEquip", i);
                LJUIImage iconImage = scrollist.FindWidget<LJUIImage>(uiItemName, "LJUIImageEquipIcon");
                LJUILabel numLabel = scrollist.FindWidget<LJUILabel>(uiItemName, "LJUILabelEquipSum");
                LJUIImage sideImage = scrollist.FindWidget<LJUIImage>(uiItemName, "LJUIImageEquipSide");
                if (item.ResType == LJItemTypeEnum.Frag || item.ResType == LJItemTypeEnum.HeroFrag)
                {
                    LJUIImage ChipIcon = scrollist.FindWidget<LJUIImage>(uiItemName, "LJUIImageChipIcon");
                    // 标记为碎片
                    ChipIcon.SetVisible(true);
                }
                LJUIButton btn = scrollist.FindWidget<LJUIButton>(uiItemName, uiItemName);
                btn.AddMsgHandler(listener);
                // The item id is stored on the button as a string for the shared listener to read.
                btn.userData = item.ItemId.ToString();

                iconImage.SetIcon(item.iconResId);
                sideImage.SetSpriteByName(LJUIUtils.Instance.GetItemBIconByQuality(item.ResType, (byte)item.Quality));
                numLabel.SetText(item.Number.ToString(), 0);

                // Done is set only after the one-frame yield, and only when taskid indexes a
                // non-null entry of listTasks.
                yield return null;
				if(listTasks != null && taskid < listTasks.Count && null != listTasks[taskid] ) {
					listTasks[taskid].Done =true;
				}
                    
            }
        }
	}
}
