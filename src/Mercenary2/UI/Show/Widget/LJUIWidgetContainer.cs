/*
 * Base for widgets that own child widgets. It finds descendant transforms by name and wraps them
 * in widget types created through a (string, Transform) constructor. Two caches support this:
 * widgets holds wrappers and childTrans maps names to transforms. Scroll list and hero item list
 * wrappers are also kept in childContainer so that FindChildInCache can search their caches. The
 * remaining helpers show, hide or destroy children by name, checking the caches first and
 * searching the tree otherwise.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Cymevel.Mercenary2.UI.Show.Widget
{
    public class LJUIWidgetContainer:LJUIEventWidget
    {
        /// <summary>
        /// Keys are child names, or rootName/name for widgets found under a group root.
        /// </summary>
        protected Dictionary<string, LJUIWidget> widgets = new Dictionary<string, LJUIWidget>();

        protected Dictionary<string, Transform> childTrans = new Dictionary<string, Transform>();

        protected List<LJUIWidgetContainer> childContainer = new List<LJUIWidgetContainer>();

        public LJUIWidgetContainer()
            :base()
        {
        }

        public LJUIWidgetContainer(string name, Transform tran)
            :base(name, tran)
        {
        }

        /// <summary>
        /// On first use, while childTrans is empty, caches every transform in the subtree by name,
        /// including inactive ones and the root itself; a later duplicate name overwrites an
        /// earlier one. If childTrans already has any entry, no scan happens and root is ignored.
        /// Each name can be wrapped only once this way, because Dictionary.Add throws on a repeated
        /// key.
        /// </summary>
        protected T FindWidget_Quick<T>(string name, Transform root = null) where  T : LJUIWidget
        {
            Transform tran = root;

            if (tran == null)
                tran = cachedTransform;

            if (childTrans.Count == 0)
            {
                Transform[] childs = tran.GetComponentsInChildren<Transform>(true);
                for (int i = 0; i < childs.Length; i++)
                {
                    childTrans[childs[i].name] = childs[i];
                }
            }
            if (childTrans.ContainsKey(name))
            {
                Transform childTemp = childTrans[name];
                if (childTemp != null)
                {
                    Type type = typeof(T);
                    // T needs a public constructor taking (string, Transform), or
                    // Activator.CreateInstance fails.
                    T widget = (T)Activator.CreateInstance(type, name, childTemp);
                    widgets.Add(name, widget);
                    return widget;
                }
            }
            return null;
        }

        protected T FindWidget<T>(string name, Transform root = null, bool cache = true) where T : LJUIWidget
        {
            Transform tran = root;

            if (tran == null)
                tran = cachedTransform;

            // A cached wrapper is returned cast to T, so each request for a name must use a
            // compatible type.
            if (cache)
            {
                if (widgets.ContainsKey(name))
                    return (T)widgets[name];

                Transform foundTran = null;

                if (childTrans.ContainsKey(name))
                {
                    foundTran = childTrans[name];
                }
                else
                {
                    // The search result is cached even when it is null, so a name that was not
                    // found returns null on later calls without searching again.
                    foundTran = FindChild(name, tran, false);
                    CacheTran(name, foundTran);
                }


                if (foundTran != null)
                {
                    Type type = typeof(T);
                    T widget = (T)Activator.CreateInstance(type, name, foundTran);
                    widgets.Add(name, widget);
                    // These list wrappers are registered so FindChildInCache can reach their own
                    // transform caches.
                    if (widget is LJUIScrollist || widget is LJUIHeroItemList)
                    {
                        childContainer.Add(widget as LJUIWidgetContainer);
                    }
                    return widget;
                }
            }
            else
            {
                // Without caching, each call searches again and returns a new wrapper that is not
                // stored.
                Transform tranChild = FindChild(name, tran, false);
                if (tranChild != null)
                {
                    Type type = typeof(T);
                    T widget = (T)Activator.CreateInstance(type, name, tranChild);
                    return widget;
                }
            }
            return null;
        }

        //查找多个子节点同名控件，比如一组按钮，根节点名称为rootName,子节点名称为name
        protected T FindWidget<T>(string name, string rootName, bool cache = true) where T : LJUIWidget
        {
            // Searches for name only inside the rootName subtree, so repeated names in different
            // groups stay separate: with cache on, Buttons/Btn1 and Tabs/Btn1 are stored under
            // separate keys. The inner lookup is uncached, so childTrans gets no entry for name.
            Transform tran = FindChild(rootName, cachedTransform, false);
            if (tran != null)
            {
                if (cache)
                {
                    string key = rootName + "/" + name;
                    if (widgets.ContainsKey(key))
                        return (T)widgets[key];
                    T found = FindWidget<T>(name, tran, false);
                    if (found != null)
                        widgets.Add(key, found);
                    return found;
                }
                return FindWidget<T>(name, tran,cache);
            }
            return null;
        }

        /// <summary>
        /// Shares the full-subtree scan with FindWidget_Quick, so whichever runs first on an empty
        /// cache fills it from its own root. Returns null for a null root or an unknown name.
        /// </summary>
        protected Transform FindChild_Quick(string name, Transform root, bool active = false)
        {
            Transform r = root;
            if (r == null)
                return null;
            if (childTrans.Count == 0)
            {
                Transform[] childs = r.GetComponentsInChildren<Transform>(true);
                for (int i = 0; i < childs.Length; i++)
                {
                    childTrans[childs[i].name] = childs[i];
                }
            }
            Transform tran = null;
            childTrans.TryGetValue(name, out tran);
            return tran;
        }

        protected Transform FindChild(string name, Transform root, bool active = false)
        {
            Transform r = root;
            if (r == null)
                return null;

            if (r.name.Equals(name))
            {
                if (active && !r.gameObject.activeSelf)
                    return null;
                return r;
            }

            // Iterative depth-first search that uses a list as a stack. Each popped node's
            // children are tested by name before any grandchild, and children that have children
            // of their own are pushed. Example: with root children A and B, both names are tested,
            // then B's children, then A's.
            List<Transform> traverseState = new List<Transform>();
            traverseState.Add(r);

            while (traverseState.Count != 0)
            {
                int i = traverseState.Count - 1;
                r = traverseState[i];
                traverseState.RemoveAt(i);

                for (int j = 0; j < r.childCount; j++)
                {
                    Transform child = r.GetChild(j);
                    // With active set, children inactive in the hierarchy are skipped together
                    // with their subtrees.
                    if (active && child != null && !child.gameObject.activeInHierarchy)
                        continue;
                    if (child != null && child.name.Equals(name))
                        return child;

                    if (child.childCount != 0)
                        traverseState.Add(child);
                }
            }
            return null;
        }

        /// <summary>
        /// Keeps the first entry for a name, unlike the subtree scans, where the last one wins.
        /// </summary>
        protected void CacheTran(string name,Transform tran)
        {
            if (!childTrans.ContainsKey(name))
            {
                childTrans.Add(name,tran);
            }
        }

        /// <summary>
        /// Looks in this container's cache first, then in each registered list container's cache in
        /// registration order; returns null if none has the name.
        /// </summary>
        protected Transform FindChildInCache(string name, Transform tran)
        {
            Transform child = null;

            if (childTrans.ContainsKey(name))
            {
                return childTrans[name];
            }

            foreach (LJUIWidgetContainer container in childContainer)
            {
                if (container.childTrans.ContainsKey(name))
                {
                    return container.childTrans[name];
                }
            }

            return child;
        }

        protected void SetTranVisible(string name, bool isVisible)
        {
            if ((string.IsNullOrEmpty(name)) || (cachedTransform == null))
                return;
            Transform tran = null;

            if (childTrans.ContainsKey(name))
            {
                tran = childTrans[name];
            }
            else
            {
                tran = FindChild(name, cachedTransform, false);
            }

            // SetActive is called only when the object's own active flag would change, and a
            // transform found by search here is not cached.
            bool lastState = tran != null && tran.gameObject.activeSelf;  
            if (tran != null && lastState != isVisible)
            {
                NGUITools.SetActive(tran.gameObject, isVisible);
            }
        }

        /// <summary>
        /// A wrapped widget's object is destroyed immediately and its wrapper dropped. An unwrapped
        /// name is searched under root, which defaults to this widget's transform, and its object
        /// is destroyed if found.
        /// </summary>
        protected void RemoveWidget(string name, Transform root = null)
        {
            if (string.IsNullOrEmpty(name))
                return;

            if (root == null)
                root = cachedTransform;

            if (widgets.ContainsKey(name))
            {
                if (widgets[name].cachedTransform != null)
                    UnityEngine.Object.DestroyImmediate(widgets[name].cachedTransform.gameObject);
                widgets.Remove(name);
            }
            else
            {
                Transform child = FindChild(name, root, false);
                if (child != null)
                {
                    UnityEngine.Object.DestroyImmediate(child.gameObject);
                }
            }
        }

    }
}
