/*
 * Keeps a scrolling list of rows cloned from a named template child and switches rows off once
 * they pass outside the visible band. Initial hooks OnMove to the panel's clip moves and records
 * the panel start. CreateItems and AppendItem add clones to cpObjs, whose order gives the row
 * index for ShowItem, HideItem, GetChild and DeleteItem. Rows are named after the template plus a
 * number, and FindWidget caches controls per row name in cpItems, which deletion, clearing and
 * Destroy drop. The logic matches LJUIBagItemList except for a 60-unit culling margin, a scroll
 * end 100 units below the last appended row, and a CacheTran call on each newly looked-up row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cymevel.Mercenary2.UI.Utils;
namespace Cymevel.Mercenary2.UI.Show.Widget
{
    public class LJUIHeroItemList : LJUIWidgetContainer
    {
        protected UIPanel scrollPanel;
        protected Transform copyItem;
        /// <summary>
        /// Widget cache keyed by row name, then control name; FindWidget fills it on demand.
        /// </summary>
        private Dictionary<string, Dictionary<string, LJUIWidget>> cpItems = new Dictionary<string, Dictionary<string, LJUIWidget>>();
        /// <summary>
        /// Cloned rows in creation order; a position here is the row index the public methods take.
        /// </summary>
        private List<GameObject> cpObjs = new List<GameObject>();
        /// <summary>
        /// Row count after the last create, append or delete; CreateItems stores its own count
        /// rather than cpObjs.Count.
        /// </summary>
        protected int useCount;
        /// <summary>
        /// Panel local position captured in Initial and restored by ResetPosition.
        /// </summary>
        private Vector3 initialPos = Vector3.zero;
        public LJUIHeroItemList(string name, Transform tran) : base(name, tran)
        {
        }
        protected override bool Initial()
        {
            if (base.Initial())
            {
                // With no cached transform, initialisation succeeds but scrollPanel remains null.
                if (cachedTransform != null)
                {
                    scrollPanel = cachedTransform.GetComponentInChildren<UIPanel>();
                    // Without a UIPanel under the list there is nothing to scroll or cull, so
                    // initialisation fails.
                    if (scrollPanel == null)
                    {
                        return false;
                    }
                    initialPos = scrollPanel.transform.localPosition;
                    scrollPanel.InitLocalPosition = initialPos;
                    scrollPanel.onClipMove = OnMove;
                }
                return true;
            }
            return false;
        }
       
        /// <summary>
        /// Runs on each clip move and culls rows by local y, with a 60-unit margin past each edge
        /// of the visible band. The band runs from clipOffset.y down to clipOffset.y minus
        /// baseClipRegion.w. Example: clipOffset.y = 0 and a clip height of 500 keep rows with y
        /// from -560 to 60 active, while rows at 80 or -600 are switched off.
        /// </summary>
        protected virtual void OnMove(UIPanel panel)
        {
            for (int i = 0; i < cpObjs.Count; i++)
            {
                Transform item = cpObjs[i].transform;
                if (item == null)
                {
                    continue;
                }

                if (item.localPosition.y - 60f > scrollPanel.clipOffset.y)
                {
                    // A pressed row is left active while the press lasts and is culled on a later
                    // move.
                    if (!UICamera.IsPressed(item.gameObject))
                    {
                        NGUITools.SetActive(item.gameObject, false);
                    }
                }
                else if (-scrollPanel.baseClipRegion.w + scrollPanel.clipOffset.y - 60f > item.localPosition.y)
                {
                    if (!UICamera.IsPressed(item.gameObject))
                    {
                        NGUITools.SetActive(item.gameObject, false);
                    }
                }
                else
                {
                    NGUITools.SetActive(item.gameObject, true);
                }
            }
        }
        /// <summary>
        /// Finds the template child by name, stores it in copyItem and hides it so only clones
        /// show; an unknown name leaves copyItem null.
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
        /// index, so "Hero" with count 2 gives Hero0 and Hero1. Clones are appended after existing
        /// rows, and numbering restarts at 0 on each call. Returns false only when the template is
        /// missing.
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
                GameObject obj = UIUtils.CopyObject(copyItem.gameObject);
                obj.name = copyItem.name + i;
                cpObjs.Add(obj);
            }
            useCount = count;
            return true;
        }
        /// <summary>
        /// Adds one clone at pos. For index -1, numbering starts at cpObjs.Count and skips names
        /// already in use: if Hero0 and Hero2 remain, Count is 2, Hero2 is taken, so the new row is
        /// Hero3. A given index is used unchecked.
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
            GameObject obj = UIUtils.CopyObject(copyItem.gameObject);
            obj.name = copyItem.name + createIndex;
            obj.transform.localPosition = pos;
            // The scroll end is 100 units below the new row in panel space, with no start offset
            // subtracted: pos (0,-450,0) gives (0,-550,0).
            scrollPanel.EndLocalPosition = pos - new Vector3(0f, 100f, 0f);
            cpObjs.Add(obj);
            useCount = cpObjs.Count;
            return obj;
        }
        /// <summary>
        /// Removes and destroys the row at index, or the first row for -1, and drops its cached
        /// widgets by name. A row must exist at that position. Survivors keep their names, so
        /// afterwards an index and the number in a name can differ.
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
        /// Removes the first row equal to obj, if present, then switches all remaining rows on,
        /// overriding OnMove culling until the next clip move. Returns true even when obj is not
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
            for (int i = 0; i < cpObjs.Count; i++)
            {
                NGUITools.SetActive(cpObjs[i], true);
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

        /// <summary>
        /// Returns the control ctrlName inside row itemName and caches it per row. A null result is
        /// cached too, so repeat calls return null without searching. Cached entries are cast to T,
        /// so a given ctrlName must always be requested with the same T.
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
                // Hands the found row to CacheTran under its name before searching it for the
                // control.
                CacheTran(itemName, item);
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
        /// Destroys every row and empties both caches; the hidden template stays for the next
        /// create.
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
        /// Toggles the whole list object, leaving each row's own active state unchanged.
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
                // The search is limited to that row, so child names repeated across rows are
                // resolved separately for each row.
                Transform child = FindChild(childName, cpObjs[itemIndex].transform);
                return child != null ? child.gameObject : null;
            }
            return null;
        }
        /// <summary>
        /// Disables any SpringPanel so it cannot move the panel after the reset, then restores the
        /// start position and a zero clip offset together, because NGUI scrolling shifts both.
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
        /// Hiding sets alpha to 0.001 rather than 0, and no object is switched off.
        /// </summary>
        public void SetVisible(bool isVisible)
        {
            if (scrollPanel != null)
            {
                scrollPanel.alpha = isVisible ? 1f : 0.001f;
            }
        }
        /// <summary>
        /// Destroys every non-null cached widget and clears the cache before the base teardown.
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
