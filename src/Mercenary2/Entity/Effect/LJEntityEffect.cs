/*
 * Wraps an instantiated effect prefab and drives all particle systems found in it as one unit.
 * Preparation clones the prefab through the base class, collects the particle systems and enabled
 * renderers under it, and stops the systems so the effect stays idle until Play is called. Play,
 * Stop and IsAlive then walk the same list, skipping entries that have become null. Before
 * preparation succeeds, all three do nothing or report false.
 */
using System.Collections.Generic;
using UnityEngine;
using Cymevel.Mercenary2.Entity;
using Cymevel.Mercenary2.Entity.Internal;

namespace Cymevel.Mercenary2.Entity.Effect
{
    /// <summary>
    /// 特效类
    /// </summary>
    public class LJEntityEffect : LJEntityObject
    {
        /// <summary>
        /// 特效系统
        /// </summary>
        private List<ParticleSystem> particleSystems;
        /// <summary>
        /// 渲染系统
        /// </summary>
        private List<Renderer> particleRenders;

        #region lifecircle
        /// <summary>
        /// 构造函数
        /// </summary>
        public LJEntityEffect()
        {
        }
        #endregion

        /// <summary>
        /// 返回GameObject类型的cacheObject
        /// </summary>
        public GameObject GameObj
        {
            get
            {
                return gameObject;
            }
        }
        /// <summary>
        /// 返回Transform类型的cacheObject
        /// </summary>
        public Transform Trans
        {
            get
            {
                return transform;
            }
        }


        /// <summary>
        /// 资源准备
        /// </summary>
        /// <param name="strName"></param>
        /// <returns></returns>
        protected override bool PreparedRes(string strName)
        {
            //预设克隆
            if (!base.PreparedRes(strName))
            {
                return false;
            }

            //获取特效系统
            particleSystems = new List<ParticleSystem>(gameObject.GetComponentsInChildren<ParticleSystem>(true));
            //获取渲染系统
            particleRenders = new List<Renderer>(gameObject.GetComponentsInChildren<Renderer>(true));
            // Walks backward so RemoveAt never shifts an unvisited entry; e.g. with renderers A
            // (enabled), B (disabled) and C (disabled), index 2 and then index 1 are removed and
            // only A remains.
            for (int i = particleRenders.Count - 1; i > -1; --i)
            {
                if (!particleRenders[i].enabled)
                {
                    particleRenders.RemoveAt(i);
                }
            }

            // The systems are stopped right after cloning so a freshly prepared effect does not
            // start on its own; Play has to be called to show it.
            if (particleSystems != null)//有特效系统，则停止播放特效系统
            {
                foreach (ParticleSystem ps in particleSystems)
                {
                    if (ps != null)
                    {
                        ps.Stop();
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 开始播放
        /// </summary>
        public void Play()
        {
            if (particleSystems != null)//有特效系统，则播放特效系统
            {
                foreach (ParticleSystem ps in particleSystems)
                {
                    if (ps != null)
                    {
                        ps.Play();
                    }
                }
            }
        }

        /// <summary>
        /// 停止
        /// </summary>
        public void Stop()
        {
            if (particleSystems != null)//有特效系统，则停止播放特效系统
            {
                foreach (ParticleSystem ps in particleSystems)
                {
                    if (ps != null)
                    {
                        ps.Stop();
                        // Clear removes particles already emitted, so the effect vanishes at once
                        // instead of letting live particles fade out.
                        ps.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// 是否正在生效中,有一个生效则返回真
        /// isAlive表示发射器已发射但还未销毁的粒子个数 大于0返回真
        /// </summary>
        /// <returns>当前特效是否存在并可见</returns>
        public bool IsAlive()
        {
            if (particleSystems == null)
            {
                return false;
            }

            foreach (ParticleSystem ps in particleSystems)
            {
                // IsAlive(false) checks this system alone; child systems are in the list
                // themselves, so each is checked in turn and the first live one ends the loop.
                if (ps != null && ps.IsAlive(false))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
