/*
 * Base for entities backed by an instantiated GameObject. PreparedRes clones the prefab held in
 * resObj and caches the clone and its Transform, DestroyRes destroys the clone, and the public
 * helpers act on that cached pair. Each helper checks the transform or GameObject first and
 * returns early, a default vector or null when nothing is loaded, so calls made before preparation
 * or after release do nothing. FindChild is the shared hierarchy search that AttachChild,
 * FindChildPosition and FindGameObject use to locate named nodes, and subclasses override
 * PreparedRes to pick extra components off the clone.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cymevel.Mercenary2.Entity.Internal
{
    /// <summary>
    /// 接口引用类
    /// </summary>
    public abstract class LJEntityObject : LJEntity
    {
        /// <summary>
        /// GameObject缓存类
        /// </summary>
        protected GameObject cachedGameObject;

        /// <summary>
        /// Trans缓存类
        /// </summary>
        protected Transform cachedTransform;

        #region lifecircle
        /// <summary>
        /// 构造函数
        /// </summary>
        protected LJEntityObject()
        {
        }
        #endregion

        /// <summary>
        /// 返回cachedGameObject
        /// </summary>
        protected GameObject gameObject
        {
            get
            {
                return cachedGameObject;
            }
        }

        /// <summary>
        /// 返回cachedTransform
        /// </summary>
        protected Transform transform
        {
            get
            {
                // Checking the GameObject first matters because DestroyRes and SetGameObject(null)
                // clear only cachedGameObject; a stale cachedTransform is never returned once that
                // reference is null.
                if (gameObject == null)
                {
                    return null;
                }

                if (cachedTransform == null)
                {
                    cachedTransform = gameObject.transform;
                }

                return cachedTransform;
            }
        }

        /// <summary>
        /// 资源准备
        /// </summary>
        /// <param name="strName"></param>
        /// <returns></returns>
        protected override bool PreparedRes(string strName)
        {
            // Any resObj that is not a GameObject, including null, makes preparation fail without
            // creating a clone.
            GameObject asset = resObj as GameObject;

            //检查
            if (asset == null)
            {
                return false;
            }

            //预设克隆
            cachedGameObject = Object.Instantiate(asset) as GameObject;
            // The clone is activated even if the prefab was saved inactive, and is then renamed to
            // the asset name because Instantiate adds a "(Clone)" suffix.
            cachedGameObject.SetActive(true);
            //改名
            cachedGameObject.name = asset.name;
            //克隆Trans
            cachedTransform = cachedGameObject.transform;

            return true;
        }

        #region List<T>List改动
        /// <summary>
        /// 释放
        /// </summary>
        protected override void DestroyRes()
        {
            // Destroying the clone takes its whole hierarchy with it, so children parented under
            // it by AttachChild go too unless they are moved out first.
            Object.Destroy(cachedGameObject);

            cachedGameObject = null;
        }
        #endregion
        /// <summary>
        /// 查找子节点
        /// </summary>
        /// <param name="parent">父节点</param>
        /// <param name="name">子节点名</param>

        protected Transform FindChild(Transform parent, string name)
        {
            int nodeCount;
            int childCount;
            int j;
            Transform node;
            List<Transform> nodeList;

            //检查
            if (parent == null)
            {
                return null;
            }
            // The start node itself is tested first, so passing a node that already has the name
            // returns it at once, even if it is inactive.
            if (parent.name.Equals(name))
            {
                return parent;
            }

            //初始化
            nodeList = new List<Transform>();
            nodeList.Add(parent);

            //广度搜索
            while (nodeList.Count != 0)//遍历节点集合，
            {
                //获取父节点
                nodeCount = nodeList.Count - 1;
                // Entries are taken from the end of the list, so the search runs
                // last-in-first-out: a subtree queued later is explored before the subtrees of
                // earlier siblings.
                parent = nodeList[nodeCount];
                //将父节点移除集合
                nodeList.RemoveAt(nodeCount);

                //获取子节点信息
                childCount = parent.childCount;

                //遍历所有子节点
                for (j = 0; j < childCount; ++j)
                {
                    //获取子节点信息
                    node = parent.GetChild(j);

                    // A child that is inactive in the hierarchy is skipped together with its whole
                    // subtree, so hidden nodes are never matched.
                    if (node != null && !node.gameObject.activeInHierarchy)
                    {
                        continue;
                    }

                    //查找子节点
                    //当该节点为匹配节点，则直接返回该节点
                    if (node != null && node.name.Equals(name))
                    {
                        return node;
                    }

                    //当该节点下有子节点时，则添加该节点至列表
                    if (node.childCount != 0)
                    {
                        // Only nodes that have children are queued; leaves have already been
                        // compared by name above.
                        nodeList.Add(node);
                    }
                }
            }

            //失败，返回null
            return null;
        }

        /// <summary>
        /// 拼接节点
        /// </summary>
        /// <param name="bindPoint">绑定点</param>
        /// <param name="child">子模型</param>
        public void AttachChild(string bindPoint, LJEntityObject child)
        {
            Transform parent;
            Vector3 tempPosition;
            Quaternion tempRotation;

            // Nothing happens if either side has no loaded object or if the bind point cannot be
            // found; an empty bindPoint attaches the child directly to this object's root.
            if (transform == null || child == null || child.transform == null)
            {
                return;
            }
            if (bindPoint == string.Empty)
            {
                parent = transform;
            }
            else
            {
                parent = this.FindChild(transform, bindPoint);
            }

            if (parent == null)
            {
                return;
            }
            // The parent's world position and rotation are read before the reparent and written
            // back after it.
            tempPosition = parent.position;
            tempRotation = parent.rotation;
            child.transform.parent = parent;
            parent.position = tempPosition;
            parent.rotation = tempRotation;

            // Zeroing the child's local pose places it exactly on the bind point and aligned with
            // it, whatever its world pose was before.
            child.transform.localPosition = Vector3.zero;
            child.transform.localRotation = Quaternion.identity;
        }

        /// <summary>
        /// 设置位置
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        public void SetPosition(float x, float y, float z)
        {
            if (transform == null)
            {
                return;
            }

            transform.position = new Vector3(x, y, z);
        }

        /// <summary>
        /// 返回位置
        /// </summary>
        /// <returns></returns>
        public Vector3 GetPosition()
        {
            if (transform != null)
            {
                return transform.position;
            }
            else
            {
                return Vector3.zero;
            }
        }

        /// <summary>
        /// 查找子节点位置
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public Vector3 FindChildPosition(string name)
        {
            Transform ret;

            if (transform == null)
            {
                return Vector3.zero;
            }
            if (name == string.Empty)
            {
                return transform.position;
            }

            //循寻在此父节点上
            ret = null;
            // Iterating a Transform visits its direct children. Each one is matched by name
            // ignoring case; otherwise its subtree is searched with the case-sensitive FindChild,
            // and the first hit ends the loop.
            foreach (Transform child in transform)
            {
                if (string.Compare(child.name, name, true) == 0)
                {
                    ret = child;
                }
                else
                {
                    ret = this.FindChild(child, name);
                }
                if (ret != null)
                {
                    break;
                }
            }

            //检查
            if (ret == null)
            {
                // Vector3.zero is returned both when the name is not found and when the node sits
                // at the origin, so callers cannot tell these apart.
                return Vector3.zero;
            }
            return ret.position;
        }

        /// <summary>
        /// 返回GameObject
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public GameObject FindGameObject(string name)
        {
            Transform ret;

            if (transform == null)
            {
                return null;
            }
            if (name == string.Empty)
            {
                return transform.gameObject;
            }

            ret = this.FindChild(transform, name);
            if (ret != null)
            {
                return ret.gameObject;
            }
            // When the name is not found, the root GameObject is returned instead of null.
            return transform.gameObject;
        }

        /// <summary>
        /// 关联预设与模型
        /// </summary>
        /// <param name="go"></param>
        public void SetGameObject(GameObject go)
        {
            cachedGameObject = go;
            if (go != null)
            {
                cachedTransform = go.transform;
            }
        }

        /// <summary>
        /// 获取面朝方向
        /// </summary>
        /// <returns></returns>
        public Vector3 GetForward()
        {
            if (transform == null)
            {
                // Without a transform this returns (1,1,1), not a unit vector.
                return Vector3.one;
            }
            return transform.forward;
        }

        /// <summary>
        /// 设置面朝方向
        /// </summary>
        /// <param name="x">X轴方向</param>
        /// <param name="y">Y轴方向</param>
        /// <param name="z">Z轴方向</param>
        public void SetForward(float x, float y, float z)
        {
            if (transform == null)
            {
                return;
            }
            transform.forward = new Vector3(x, y, z);
        }

        /// <summary>
        /// 显隐物体
        /// </summary>
        /// <param name="active">是否显示</param>
        public void SetActive(bool active)
        {
            if (gameObject == null)
            {
                return;
            }
            gameObject.SetActive(active);
        }
    }
}
