/*
 * Builds and manages a scrolling list of rows cloned from a named template child, switching off
 * rows that scroll out of view. Initial finds the UIPanel, records its start position and hooks
 * OnMove to its clip moves. CreateItems or AppendItem then clone the template into cpObjs, and the
 * delete, show, hide and clear methods act on that list. The order of cpObjs gives the row index
 * that ShowItem, HideItem, GetChild and DeleteItem take, while row names are the template name
 * plus a number. FindWidget caches controls per row name in cpItems, which deletion, clearing and
 * Destroy drop.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cymevel.Mercenary2.UI.Utils;
namespace Cymevel.Mercenary2.UI.Show.Widget
{
    public class LJUIBagItemList : LJUIWidgetContainer
    {
        protected UIPanel scrollPanel;
        protected Transform copyItem;
        /// <summary>
        /// Widget cache keyed first by row name, then by control name; FindWidget fills it on
        /// demand.
        /// </summary>
        private Dictionary<string, Dictionary<string, LJUIWidget>> cpItems = new Dictionary<string, Dictionary<string, LJUIWidget>>();
        /// <summary>
        /// Cloned rows in creation order; a position in this list is the row index the public
        /// methods take.
        /// </summary>
        private List<GameObject> cpObjs = new List<GameObject>();
        /// <summary>
        /// Row count after the last create, append or delete; CreateItems sets it to its own count,
        /// not to cpObjs.Count, so earlier rows are not included.
        /// </summary>
        protected int useCount;
        /// <summary>
        /// Panel local position captured in Initial and restored by ResetPosition.
        /// </summary>
        private Vector3 initialPos = Vector3.zero;
        public LJUIBagItemList(string name, Transform tran) : base(name, tran)
        {
        }
        protected override bool Initial()
        {
            if (base.Initial())
            {
                // With no cached transform, initialisation still succeeds but scrollPanel stays
                // null.
                if (cachedTransform != null)
                {
                    scrollPanel = cachedTransform.GetComponentInChildren<UIPanel>();
                    // Initialisation fails when no UIPanel exists under the list, because
                    // scrolling and culling both work through it.
                    if (scrollPanel == null)
                    {
                        return false;
                    }
                    initialPos = scrollPanel.transform.localPosition;
                    // The start is stored on the panel so AppendItem can express the scroll end
                    // relative to it.
                    scrollPanel.InitLocalPosition = initialPos;
                    scrollPanel.onClipMove = OnMove;
                }
                return true;
            }
            return false;
        }
       
        /// <summary>
        /// Runs on every clip move and culls rows by their local y against the visible band, with a
        /// 48-unit margin on each side. The top edge is clipOffset.y and the bottom is clipOffset.y
        /// minus baseClipRegion.w, the clip height. Example: clipOffset.y = -200 and a height of
        /// 400 keep rows with y between -648 and -152 active, while rows at -100 or -700 are
        /// switched off.
        /// </summary>
        protected virtual void OnMove(UIPanel panel)
        {
            for (int i = 0; i < cpObjs.Count; i++)
            {
                Transform itemTran = cpObjs[i].transform;
                if (itemTran == null)
                {
                    continue;
                }

                if (itemTran.localPosition.y - 48f > scrollPanel.clipOffset.y)
                {
                    // A pressed row stays active while the press lasts and is culled on a later
                    // move.
                    if (!UICamera.IsPressed(itemTran.gameObject))
                    {
                        NGUITools.SetActive(itemTran.gameObject, false);
                    }
                }
                else if (-scrollPanel.baseClipRegion.w + scrollPanel.clipOffset.y - 48f > itemTran.localPosition.y)
                {
                    if (!UICamera.IsPressed(itemTran.gameObject))
                    {
                        NGUITools.SetActive(itemTran.gameObject, false);
                    }
                }
                else
                {
                    NGUITools.SetActive(itemTran.gameObject, true);
                }
            }
        }
        /// <summary>
        /// Looks up the template child by name, stores it in copyItem and hides it so only the
        /// clones show; an absent name leaves copyItem null.
        /// </summary>
        private Transform GetCpItem(string name)
        {
            copyItem = FindChild(name, cachedTransform);
            if (copyItem != null)
            {
                NGUITools.SetActive(copyItem.gameObject, false);
            }
            return copyItem;
        }
        /// <summary>
        /// Clones the template count times and names each clone after the template plus its loop
        /// index, so template "Slot" with count 3 gives Slot0, Slot1 and Slot2. Clones are added
        /// after any existing rows, and numbering restarts at 0 on each call. Returns false only
        /// when the template is missing.
        /// </summary>
        public bool CreateItems(int count, string itemName)
        {
            GetCpItem(itemName);

            if (copyItem == null)
            {
                return false;
            }

            for (int i = 0; i < count; i++)
            {
                GameObject itemObj = UIUtils.CopyObject(copyItem.gameObject);
                itemObj.name = copyItem.name + i;
                cpObjs.Add(itemObj);
            }
            useCount = count;
            return true;
        }
        /// <summary>
        /// Adds one clone at pos. With index -1, numbering starts at cpObjs.Count and moves past
        /// any name already taken: if rows Slot0 and Slot2 remain after a delete, Count is 2, Slot2
        /// exists, so the new row becomes Slot3. An explicit index is used as given, without this
        /// check.
        /// </summary>
        public GameObject AppendItem(string itemName, Vector3 pos, int index = -1)
        {
            int createIndex = index == -1 ? cpObjs.Count : index;
            GetCpItem(itemName);
            if (copyItem == null)
            {
                return null;
            }

            while (index == -1 && cpObjs.Exists(o => o != null && o.name == copyItem.name + createIndex))
            {
                createIndex++;
            }
            GameObject itemObj = UIUtils.CopyObject(copyItem.gameObject);
            itemObj.name = copyItem.name + createIndex;
            itemObj.transform.localPosition = pos;
            // Sets the scroll end 60 units below the new row, relative to the panel start: pos
            // (0,-300,0) with start (0,50,0) gives (0,-410,0).
            scrollPanel.EndLocalPosition = pos - new Vector3(0f,60f, 0f) - scrollPanel.InitLocalPosition;
            cpObjs.Add(itemObj);
            useCount = cpObjs.Count;
            return itemObj;
        }
        /// <summary>
        /// Removes and destroys the row at index, or the first row for -1, and drops its cached
        /// widgets by name. A row must exist at that position. Remaining rows keep their names, so
        /// afterwards a row's index and the number in its name can differ.
        /// </summary>
        public bool DeleteItem(int index = -1)
        {
            if (index == -1)
            {
                cpItems.Remove(cpObjs[0].name);
                GameObject.DestroyImmediate(cpObjs[0]);
                cpObjs.RemoveAt(0);
            }
            else
            {
                cpItems.Remove(cpObjs[index].name);
                GameObject.DestroyImmediate(cpObjs[index]);
                cpObjs.RemoveAt(index);
            }
            useCount = cpObjs.Count;
            return true;
        }
        /// <summary>
        /// Removes the first row equal to obj, if any, then switches every remaining row on, which
        /// undoes OnMove culling until the next clip move. Returns true whether or not obj was
        /// found.
        /// </summary>
        public bool DeleteItem(GameObject obj)
        {
            for (int i = 0; i < cpObjs.Count; i++)
            {
                if (obj == cpObjs[i])
                {
                    cpItems.Remove(cpObjs[i].name);
                    GameObject.DestroyImmediate(cpObjs[i]);
                    cpObjs.RemoveAt(i);
                    useCount = cpObjs.Count;
                    break;
                }
            }
            for (int j = 0; j < cpObjs.Count; j++)
            {
                NGUITools.SetActive(cpObjs[j], true);
            }
            return true;
        }
        public void SetItemColor(string targetName, Color col)
        {
            // Searches the whole list by name, so the target can be a row or the template.
            Transform item = FindChild(targetName, cachedTransform);
            if (item != null)
            {
                UIUtils.SetTargetColor(item, col);
            }
        }
        public void RefreshLayout()
        {
            
        }
        public void RefreshLayoutNoDelay()
        {

        }

        public int GetItemCount()
        {
            return cpObjs.Count;
        }
        /// <summary>
        /// Returns the control named ctrlName inside the row named itemName and caches the result
        /// per row. A null result is cached as well, so later calls with the same names return null
        /// without searching again. A cached entry is cast to T, so a given ctrlName must always be
        /// requested with the same T.
        /// </summary>
        public T FindWidget<T>(string itemName, string ctrlName) where T : LJUIWidget
        {
            T elem = null;
            if (cpItems.ContainsKey(itemName) && cpItems[itemName].ContainsKey(ctrlName))
            {
                elem = (T)cpItems[itemName][ctrlName];
                return elem;
            }
            Transform item = null;
            item = FindChild(itemName, cachedTransform);
            if (item != null)
            {
                elem = this.FindWidget<T>(ctrlName, item, false);
                if (cpItems.ContainsKey(itemName))
                {
                    cpItems[itemName].Add(ctrlName, elem);
                }
                else
                {
                    Dictionary<string, LJUIWidget> tmpItem = new Dictionary<string, LJUIWidget>();
                    tmpItem.Add(ctrlName, elem);
                    cpItems[itemName] = tmpItem;
                }
            }
            return elem;
        }
        
        /// <summary>
        /// Destroys every row and empties both caches; the template stays under the list, hidden,
        /// ready for the next create.
        /// </summary>
        public void ClearItem()
        {
            for (int i = 0; i < cpObjs.Count; i++)
            {
                GameObject.DestroyImmediate(cpObjs[i]);
            }
            cpObjs.Clear();
            cpItems.Clear();
            if (copyItem != null)
            {
                NGUITools.SetActive(copyItem.gameObject, false);
            }
        }
        /// <summary>
        /// A negative or too-large index, or a null row, is ignored.
        /// </summary>
        public void ShowItem(int index)
        {
            if (index < 0)
            {
                return;
            }
            if (index >= cpObjs.Count)
            {
                return;
            }
            if (cpObjs[index] != null)
            {
                NGUITools.SetActive(cpObjs[index], true);
            }
        }
        public void HideItem(int index)
        {
            if (index < 0)
            {
                return;
            }
            if (index >= cpObjs.Count)
            {
                return;
            }
            if (cpObjs[index] != null)
            {
                NGUITools.SetActive(cpObjs[index], false);
            }
        }
        /// <summary>
        /// Toggles the whole list object, not the individual rows, so each row keeps its own active
        /// state.
        /// </summary>
        public void HideAllItems()
        {
            UIUtils.SetActive(cachedTransform.gameObject, false);
        }
        public void ShowAllItems()
        {
            UIUtils.SetActive(cachedTransform.gameObject, true);
        }
        /// <summary>
        /// An out-of-range row or a row without childName gives null.
        /// </summary>
        public GameObject GetChild(int itemIndex, string childName)
        {
            if (itemIndex < 0)
            {
                return null;
            }
            if (itemIndex >= cpObjs.Count)
            {
                return null;
            }
            if (cpObjs[itemIndex] != null)
            {
                // The search covers only that row, so a child name repeated across rows is
                // resolved separately for each row.
                Transform child = FindChild(childName, cpObjs[itemIndex].transform);
                return child != null ? child.gameObject : null;
            }
            return null;
        }
        /// <summary>
        /// Stops any SpringPanel motion so it cannot move the panel after the reset. The start
        /// position and a zero clip offset are then restored together, because NGUI scrolling
        /// shifts both.
        /// </summary>
        public void ResetPosition()
        {
            if (scrollPanel!=null)
            {
                SpringPanel _sp = scrollPanel.GetComponent<SpringPanel>();
                if (_sp != null)
                { 
                    _sp.enabled = false;
                }
                scrollPanel.transform.localPosition = initialPos;
                scrollPanel.clipOffset = Vector2.zero;
            }
        }
        /// <summary>
        /// Hiding sets alpha to 0.001 rather than 0 and switches no object off.
        /// </summary>
        public void SetVisible(bool isVisible)
        {
            if (scrollPanel != null)
            {
                scrollPanel.alpha = isVisible ? 1f : 0.001f;
            }
        }
        /// <summary>
        /// Calls Destroy on every non-null cached widget and clears the cache before the base
        /// teardown.
        /// </summary>
        public override void Destroy()
        {
            foreach (var kvp in cpItems)
            {
                foreach (var kvpWidget in kvp.Value)
                {
                    if (kvpWidget.Value != null)
                    {
                        kvpWidget.Value.Destroy();
                    }
                }
            }
            cpItems.Clear();
            base.Destroy();
        }
    }
}
