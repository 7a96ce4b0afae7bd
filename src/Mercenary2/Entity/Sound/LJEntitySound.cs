/*
 * Wraps a cloned prefab that carries an AudioSource and exposes play, stop, pause and resume on
 * it. Preparation fails if the clone has no AudioSource, and each control method returns quietly
 * when none was found. Pause and ReSume work by disabling and re-enabling the component rather
 * than by pausing playback, and IsBackMusic decides whether resuming also calls Play.
 */
using UnityEngine;
using Cymevel.Mercenary2.Entity.Internal;

namespace Cymevel.Mercenary2.Entity.Sound
{
    /// <summary>
    /// 声音类
    /// </summary>
    public class LJEntitySound : LJEntityObject
    {
        /// <summary>
        /// 声音源
        /// </summary>
        private AudioSource audio;
        /// <summary>
        /// 构造
        /// </summary>
        public LJEntitySound()
        {
        }

        /// <summary>
        /// 声源
        /// </summary>
        public GameObject GameObj
        {
            get
            {
                return gameObject;
            }
        }

        /// <summary>
        /// id
        /// </summary>
        public int ResId { get; set; }

        /// <summary>
        /// 变换
        /// </summary>
        public Transform Trans
        {
            get
            {
                return transform;
            }
        }

        /// <summary>
        /// 是否是背景音乐
        /// </summary>
        public bool IsBackMusic { get; set; }

        /// <summary>
        /// 准备资源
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
            // gameObject.audio is Unity's legacy shortcut to the AudioSource on the clone's root,
            // so sources on child objects are not picked up.
            audio = gameObject.audio;

            return audio != null;
        }
        /// <summary>
        /// 播放
        /// </summary>
        public void Play()
        {
            //存在音源则播放
            if (audio == null)
            {
                return;
            }

            audio.PlayDelayed(0);
        }

        /// <summary>
        /// 继续播放
        /// </summary>
        public void ReSume()
        {
            //存在音源则继续播放
            if (audio == null)
            {
                return;
            }

            // Non-background sounds only get re-enabled; background music is also started again
            // with Play.
            audio.enabled = true;

            //音源若背景音乐则重新播放
            if (IsBackMusic)
            {
                audio.Play();
            }

        }

        /// <summary>
        /// 停止播放
        /// </summary>
        public void Stop()
        {
            if (audio == null)
            {
                return;
            }
            // Stop does not touch the enabled flag, so a paused source stays disabled after
            // stopping.
            audio.Stop();
        }

        /// <summary>
        /// 是否在播放
        /// </summary>
        /// <returns></returns>
        public bool IsPlaying()
        {
            //存在音源则返回播放状态
            if (audio == null)
            {
                return false;
            }

            return audio.isPlaying;
        }

        /// <summary>
        /// 暂停
        /// </summary>
        public void Pause()
        {
            //暂停音源
            if (audio == null)
            {
                return;
            }
            // Disabling the component silences the source; ReSume is the matching call that
            // enables it again.
            audio.enabled = false;
        }
    }
}
