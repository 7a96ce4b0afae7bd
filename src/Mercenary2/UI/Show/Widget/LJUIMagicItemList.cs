/*
 * Manages a scrolling NGUI list built from one template row. CreateItems and AppendItem find that
 * row under this node, hide it, and add copies to cpObjs named after the template plus a number.
 * OnMove is hooked to the panel's clip movement in Initial; it deactivates rows outside the
 * clipped area unless pressed and activates the rest, using height and padding values from the
 * UIScrollView. FindWidget caches widgets found inside rows in cpItems, keyed by row name and
 * control name. The delete methods drop a row's cache entry along with its GameObject, and Destroy
 * tears down every cached widget.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Show.Widget
{
    public class LJUIMagicItemList : LJUIWidgetContainer
    {
        /// <summary>
        /// First UIPanel under this node; its clipOffset and clip region drive OnMove.
        /// </summary>
        protected UIPanel scrollPanel;
        /// <summary>
        /// Template row last found by GetCpItem, kept inactive so that only the copies show.
        /// </summary>
        protected Transform copyItem;

        //item列表，保存weight去查询，key = itemname, value = 查询的dictionary; 查询的dictionary，key=控件name,value=控件.
        //设计思想是，Item一定存在,所以先查第一级,再查第二级,从而省略按itemname分组.
        private Dictionary<string, Dictionary<string, LJUIWidget>> cpItems = new Dictionary<string, Dictionary<string, LJUIWidget>>();
        /// <summary>
        /// Copies in the order they were added. The indexes given to ShowItem, HideItem, GetChild
        /// and DeleteItem refer to this list.
        /// </summary>
        private List<GameObject> cpObjs = new List<GameObject>();
        /// <summary>
        /// Panel position recorded in Initial and restored by ResetPosition.
        /// </summary>
        private Vector3 initialPos = Vector3.zero;

        /// <summary>
        /// Row count set by CreateItems, AppendItem and the delete methods.
        /// </summary>
        protected int useCount = 0;
        protected UIScrollView scrollview;

        public LJUIMagicItemList(string name, Transform tran)
            : base(name, tran)
        {
        }

        #region 属性

        /// <summary>
        /// Layout values read from the scroll view, or 0 before Initial has found one.
        /// </summary>
        public float pad { get { return scrollview != null ? scrollview.pad : 0; } }
        public float wide { get { return scrollview != null ? scrollview.wide : 0; } }
        public float high { get { return scrollview != null ? scrollview.high : 0; } }
        public float leftpad { get { return scrollview != null ? scrollview.leftpad : 0; } }
        public float toppad { get { return scrollview != null ? scrollview.toppad : 0; } }
        #endregion
        ///初始化UI
        protected override bool Initial()
        {
            if (base.Initial())
            {
                if (cachedTransform != null)
                {
                    // A UIPanel and a UIScrollView must both exist under this node, or
                    // initialisation fails.
                    scrollPanel = cachedTransform.GetComponentInChildren<UIPanel>();
                    if (scrollPanel == null)
                    {
                        return false;
                    }
                    scrollview = cachedTransform.GetComponentInChildren<UIScrollView>();
                    if (scrollview == null)
                    {
                        return false;
                    }
                    initialPos = scrollPanel.transform.localPosition;
                    // Stored on the panel so OnMove can measure row positions against the panel's
                    // starting height.
                    scrollPanel.InitLocalPosition = initialPos;

                    // Row visibility is recalculated every time the clip moves.
                    scrollPanel.onClipMove = OnMove;
                }

                return true;
            }

            return false;
        }
        //视口外的条目影藏
        protected virtual void OnMove(UIPanel panel)
        {
            // A row is above the view when its bottom edge, y − high/2 − pad/2, is above the clip
            // top, clipOffset.y + start y + toppad. It is below when the clip bottom, clipOffset.y
            // − baseClipRegion.w, is above its top edge, y + high/2 + pad/2 + start y − toppad.
            // Example with high 100, pad 10, toppad 0, start y 0, clipOffset.y 0 and clip height
            // 400: a row at y 60 gives 5 > 0 and is hidden; a row at y −200 is shown; a row at y
            // −520 gives −400 > −465 and is hidden.
            for (int i = 0; i < cpObjs.Count;i++)
            {
                Transform item = cpObjs[i].transform;
                if(item == null)
                {
                    continue;
                }
                //视口上
                if (item.localPosition.y - high / 2f - pad / 2f >
                    scrollPanel.clipOffset.y + scrollPanel.InitLocalPosition.y + toppad)
                {
                    // A row that is currently pressed stays active even outside the view.
                    if (!UICamera.IsPressed(item.gameObject))
                    {
                        NGUITools.SetActive(item.gameObject, false);
                    }

                }
                //视口下
                else if (scrollPanel.clipOffset.y - scrollPanel.baseClipRegion.w >
                    item.localPosition.y + high / 2f + pad / 2f + scrollPanel.InitLocalPosition.y - toppad)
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
        /// 得到条目节点
        /// </summary>
        /// <param name="name">条目名称</param>
        /// <returns>条目节点</returns>
        private Transform GetCpItem(string name)
        {
            // Searches the whole container by name and stores the result in copyItem, which
            // callers then read. The template is deactivated so it never shows among the copies.
            copyItem = FindChild(name, cachedTransform, false);
            if (copyItem != null)
            {
                NGUITools.SetActive(copyItem.gameObject, false);
            }
            return copyItem;
        }

        /// <summary>
        /// 创建列表
        /// </summary>
        /// <param name="count">创建数量</param>
        /// <param name="itemName">单个条目名称</param>
        /// <returns>是否创建成功</returns>
        public bool CreateItems(int count, string itemName)
        {
            // Copies are appended after any rows already present and named after the template plus
            // the loop index, such as Item0 and Item1 for count 2. useCount becomes count, not the
            // total in cpObjs.
            GetCpItem(itemName);

            if (copyItem == null)
            {
                return false;
            }

            for (int i = 0; i < count; ++i)
            {
                GameObject obj = UIUtils.CopyObject(copyItem.gameObject);
                obj.name = copyItem.name + i;
                cpObjs.Add(obj);
            }

            useCount = count;
            return true;
        }

        /// <summary>
        /// 动态增加一个条目
        /// </summary>
        /// <param name="itemName">单个条目名称</param>
        /// <param name="pos">单个条目的localPosition</param>
        /// <returns>新建的条目,失败返回null</returns>
        public GameObject AppendItem(string itemName, Vector3 pos, int index = -1)
        {
            // With the default index the new row gets the next position number not already used by
            // a row; an explicit index only changes the name, and the row is still added at the end.
            int cpIndex = (index == -1) ? cpObjs.Count : index;
            GetCpItem(itemName);

            if (copyItem == null)
            {
                return null;
            }

            // Example: with rows Item0 and Item2 present, cpIndex starts at 2, collides, and the
            // new row becomes Item3.
            while (index == -1 && cpObjs.Any(o => o != null && o.name == copyItem.name + cpIndex))
            {
                cpIndex++;
            }
            GameObject obj = UIUtils.CopyObject(copyItem.gameObject);
            obj.name = copyItem.name + cpIndex;
            obj.transform.localPosition = pos;

            //设置回弹的终点
            scrollPanel.EndLocalPosition = pos - new Vector3(0, high, 0);

            // Here useCount follows the real list size. The spring end point above is one row
            // height below pos, so pos.y −300 with high 100 gives −400.
            cpObjs.Add(obj);
            useCount = cpObjs.Count;
            return obj;
        }

        /// <summary>
        /// 删除一个条目
        /// </summary>
        /// <param name="index">条目索引号,-1表示第一个</param>
        /// <returns>是否删除成功</returns>
        public bool DeleteItem(int index = -1)
        {
            // -1 means the first row. The list must not be empty and any other index must be in
            // range, or the list indexer throws. The row's name is its cpItems key, so its cached
            // widgets are dropped with it.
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

        public bool DeleteItem(GameObject obj)
        {
            for (int i = 0; i < cpObjs.Count; ++i)
            {
                // Removes only the first match, and the method returns true whether or not obj was
                // found.
                if (obj == cpObjs[i])
                {
                    cpItems.Remove(cpObjs[i].name);
                    GameObject.DestroyImmediate(cpObjs[i]);
                    cpObjs.RemoveAt(i);
                    useCount = cpObjs.Count;
                    break;
                }
            }

            // Reactivates every remaining row, including rows OnMove had hidden; the next clip
            // move hides them again.
            for (int i = 0; i < cpObjs.Count; ++i)
            {
                NGUITools.SetActive(cpObjs[i], true);
            }

            return true;
        }

        /// <summary>
        /// 设置条目颜色
        /// </summary>
        /// <param name="targetName">条目名称</param>
        /// <param name="col">颜色</param>
        public void SetItemColor(string targetName, Color col)
        {
            Transform child = FindChild(targetName, cachedTransform, false);
            if (child != null)
            {
                UIUtils.SetTargetColor(child, col);
            }
        }

        public void RefreshLayout()
        {
        }

        public void RefreshLayoutNoDelay()
        {
        }
        /// <summary>
        /// 获得条目数量
        /// </summary>
        /// <returns>条目数量</returns>
        public int GetItemCount()
        {
            return cpObjs.Count;
        }

        /// <summary>
        /// 根据条目名称和控件名称得到控件
        /// </summary>
        /// <param name="itemName">条目名称</param>
        /// <param name="ctrlName">控件名称</param>
        /// <returns>控件，没有找到的话，返回NULL</returns>
        public T FindWidget<T>(string itemName, string ctrlName) where T : LJUIWidget
        {
            T t = null;
            // Cache hit: returns without searching. The cast throws if the cached widget is not a
            // T.
            if (cpItems.ContainsKey(itemName) && cpItems[itemName].ContainsKey(ctrlName))
            {
                t = (T)cpItems[itemName][ctrlName];
                return t;
            }
            else
            {
                Transform child = null;
                // Cache miss: finds the row by name anywhere under the container, then the control
                // inside it via the base FindWidget. A null control is cached too, so later calls
                // for the same pair return null from the cache. If the row itself is missing,
                // nothing is cached.
                child = FindChild(itemName, cachedTransform, false);

                if (child != null)
                {
                    t = (T)this.FindWidget<T>(ctrlName, child, false);
                    if (cpItems.ContainsKey(itemName))
                    {
                        cpItems[itemName].Add(ctrlName, t);
                    }
                    else
                    {
                        Dictionary<string, LJUIWidget> widDic = new Dictionary<string, LJUIWidget>();
                        widDic.Add(ctrlName, t);
                        cpItems[itemName] = widDic;
                    }                    
                }
            }

            return t;
        }

        /// <summary>
        /// 清除列表
        /// </summary>
        public void ClearItem()
        {
            // Destroys the copies immediately and empties the cache. The template remains, hidden,
            // so CreateItems can rebuild the list.
            for (int i = 0; i < cpObjs.Count; ++i)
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
        /// 打开单个条目列表
        /// </summary>
        /// <param name="index">条目索引号</param>
        public void ShowItem(int index)
        {
            // Out-of-range indexes are ignored.
            if (index < 0 || index>=cpObjs.Count)
            {
                return;
            }

            if (cpObjs[index] != null)
            {
                NGUITools.SetActive(cpObjs[index], true);
            }
        }
        /// <summary>
        /// 关闭单个条目列表
        /// </summary>
        /// <param name="index">条目索引号</param>
        public void HideItem(int index)
        {
            if (index < 0 || index>=cpObjs.Count)
            {
                return;
            }

            if (cpObjs[index] != null)
            {
                NGUITools.SetActive(cpObjs[index],false);
            }
        }
        /// <summary>
        /// 关闭所有条目列表
        /// </summary>
        public void HideAllItems()
        {
            // Hides the whole container node rather than each row.
            UIUtils.SetActive(cachedTransform.gameObject, false);
        }
        /// <summary>
        /// 打开所有条目列表
        /// </summary>
        public void ShowAllItems()
        {
            UIUtils.SetActive(cachedTransform.gameObject, true);
        }

        /// <summary>
        /// 得到某个条目中的孩子节点
        /// </summary>
        /// <param name="itemIndex">条目的对应索引</param>
        /// <param name="childName">孩子节点的名称</param>
        /// <returns>孩子节点,没有则返回null</returns>
        public GameObject GetChild(int itemIndex, string childName)
        {
            if (itemIndex < 0 || itemIndex >= cpObjs.Count)
            {
                return null;
            }

            if (cpObjs[itemIndex] != null)
            {
                // A missing child makes FindChild return null, and null is then returned.
                Transform child = FindChild(childName, cpObjs[itemIndex].transform, false);
                return child != null ? child.gameObject : null;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 将滚动区域还原到初始状态
        /// </summary>
        public void ResetPosition()
        {
            if (scrollPanel != null)
            {
                // A running SpringPanel is disabled first so it cannot move the panel after the
                // reset. Position and clipOffset are then restored together.
                SpringPanel sp = scrollPanel.GetComponent<SpringPanel>();

                if (sp != null)
                {
                    sp.enabled = false;
                }

                scrollPanel.transform.localPosition = initialPos;
                scrollPanel.clipOffset = Vector2.zero;
            }
        }

        public void SetVisible(bool isVisible)
        {
            if (scrollPanel != null)
            {
                // Hides by near-zero alpha, leaving the panel and its rows active.
                scrollPanel.alpha = isVisible ? 1.0f : 0.001f;
            }
        }

        public override void Destroy()
        {
            // Calls Destroy on every cached widget, skipping nulls, before clearing the cache and
            // running the base teardown.
            foreach (KeyValuePair<string,Dictionary<string,LJUIWidget>> kp in cpItems)
            {
                foreach (KeyValuePair<string,LJUIWidget> itemkp in kp.Value)
                {
                    if (itemkp.Value != null)
                    {
                        itemkp.Value.Destroy();
                    }
                }
            }
            cpItems.Clear();
            base.Destroy();
        }
    }
}
