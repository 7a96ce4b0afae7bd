/*
 * Builds maze chapter cards, one per load task, on the maze main list. The coroutine
 * AddMazeMainItemAsync appends a card to scrollList and fills its widgets from the chapter's
 * MazeMainInfo. It then waits one frame and marks task taskid Done. Because the team's Update
 * starts tasks strictly in order, the next card begins only after that frame.
 */
using System.Collections;
using UnityEngine;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.Load
{
    /// <summary>
    /// Builds the maze chapter cards past the first four, one per task, as the maze main screen
    /// builds the first ones.
    /// </summary>
    public class LJLoadMazeMainTaskTeam : LJLoadTaskTeam
    {
        /// <summary>
        /// When this is null, AddMazeMainItemAsync does nothing and its task is not marked Done, so
        /// the team's Update keeps waiting on that task.
        /// </summary>
        private LJUIMazeMainItemList scrollList;
        /// <summary>
        /// Added to each card's select button, which carries the chapter id as text in its
        /// userData.
        /// </summary>
        private LJUIEventWidget.MessageListener OnTabMissionClick;

        public LJLoadMazeMainTaskTeam(LJUIMazeMainItemList scroll, LJUIEventWidget.MessageListener tabMissionClick)
        {
            scrollList = scroll;
            OnTabMissionClick = tabMissionClick;
            finishCount = 0;
        }

        /// <summary>
        /// Card index i is named "LJUIEquip" + i; cfgId is the chapter id the card's button
        /// carries.
        /// </summary>
        public IEnumerator AddMazeMainItemAsync(int taskid, int i, int cfgId, Vector3 pos, LJUIDataMaze.MazeMainInfo info)
        {
            // An empty task list means the team was cleared or never filled, so no card is added.
            if (listTasks.Count > 0 && scrollList != null && info != null)
            {
                // The lookups below find the new card by the name built from i, so they must come
                // after the append.
                scrollList.AppendItem("LJUIEquip", pos, -1);
                string itemName = string.Format("{0}{1}", "LJUIEquip", i);
                // Each widget is looked up by name inside the card and may be null, and every use
                // below checks for that.
                LJUIButton btnSelectEquip = scrollList.FindWidget<LJUIButton>(itemName, "LJUIButtonSelectEquip");
                LJUILabel labelQrade = scrollList.FindWidget<LJUILabel>(itemName, "LJUILabelQrade");
                LJUILabel labelExplore = scrollList.FindWidget<LJUILabel>(itemName, "LJUILabelExplore");
                LJUILabel labelSuccess = scrollList.FindWidget<LJUILabel>(itemName, "LJUILabelSuccess");
                LJUIImage imageLock = scrollList.FindWidget<LJUIImage>(itemName, "LJUIImaheLock");
                LJUIImage imageFarmeQreen = scrollList.FindWidget<LJUIImage>(itemName, "LJUIImageFarmeQreen");
                LJUILabel labelDevil = scrollList.FindWidget<LJUILabel>(itemName, "LJUILabelDevil");
                LJUILabel labelChest = scrollList.FindWidget<LJUILabel>(itemName, "LJUILabelChest");
                LJUILabel labelEmptyFiqure = scrollList.FindWidget<LJUILabel>(itemName, "LJUILabelEmptyFiqure");
                LJUILabel labelName = scrollList.FindWidget<LJUILabel>(itemName, "LJUILabelName");
                LJUIImage imageEquipBg = scrollList.FindWidget<LJUIImage>(itemName, "LJUIImageEquipBg");

                if (btnSelectEquip != null)
                {
                    // The chapter id is stored as text, so cfgId 3 gives "3".
                    btnSelectEquip.userData = cfgId.ToString();
                    btnSelectEquip.AddMsgHandler(OnTabMissionClick);
                }
                if (labelChest != null)
                {
                    labelChest.SetText(info.boxNum.ToString());
                }
                if (labelDevil != null)
                {
                    labelDevil.SetText(info.BossNum.ToString());
                }
                if (imageEquipBg != null)
                {
                    imageEquipBg.SetIcon(info.iconID);
                }
                if (imageFarmeQreen != null)
                {
                    // The frame sprite name comes from the chapter's quality side through
                    // LJUIUtils.
                    imageFarmeQreen.SetSpriteByName(LJUIUtils.Instance.GetMazeMissionQualitySideName(info.qualitySide));
                }

                // Only the label of the chapter's state shows; a chapter not open yet shows its
                // level and a lock, greyed.
                bool notOpen = info.state == LJUIDataMaze.OpenState.NotOpen;
                if (info.state == LJUIDataMaze.OpenState.Searching || info.state == LJUIDataMaze.OpenState.Success)
                {
                    // A chapter that is being searched or already won scrolls the list to card
                    // index i.
                    scrollList.SetPosition(i);
                }
                if (labelQrade != null)
                {
                    labelQrade.SetVisible(notOpen);
                    // The open-level text is filled only for a chapter that is not open; in the
                    // other states the label is just hidden.
                    if (notOpen)
                    {
                        labelQrade.SetTextByKeyWord("MazeOpenLevel", info.openLevel.ToString());
                    }
                }
                if (labelExplore != null)
                {
                    labelExplore.SetVisible(info.state == LJUIDataMaze.OpenState.Searching);
                }
                if (labelSuccess != null)
                {
                    labelSuccess.SetVisible(info.state == LJUIDataMaze.OpenState.Success);
                }
                if (imageLock != null)
                {
                    imageLock.SetVisible(notOpen);
                }
                if (imageEquipBg != null && notOpen)
                {
                    imageEquipBg.SetGrey(true);
                }
                if (labelEmptyFiqure != null)
                {
                    labelEmptyFiqure.SetText(info.capacity.ToString());
                }
                if (labelName != null)
                {
                    // info.name is passed as a key word, like "MazeOpenLevel" above, rather than
                    // as the text to show.
                    labelName.SetTextByKeyWord(info.name);
                }

                // Waiting one frame before marking the task done means the next card starts no
                // earlier than the following frame.
                yield return null;
                // The list is checked again after the wait because Clear may have emptied it in
                // the meantime; then taskid is out of range and nothing is marked.
                if (listTasks != null && taskid < listTasks.Count && listTasks[taskid] != null)
                {
                    listTasks[taskid].Done = true;
                }
            }
        }
    }
}
