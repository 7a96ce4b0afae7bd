/*
 * Keeps one lazily created pool of LJSound objects keyed by sound id, reached only through static
 * methods. CacheSound starts loading a sound once per id. PlaySound plays the sound if it is
 * loaded and sound is on; otherwise it queues the sound in a pending set, which OnSoundLoadOk, the
 * load callback, drains as sounds finish loading. PauseSound stops a loaded sound or drops it from
 * the queue, and Dispose unloads sounds and forgets them. Initial must run before any other static
 * call, since they all dereference soundPool.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.Sound;

namespace Cymevel.Mercenary2.UI.Sound
{
    public class LJUISoundPool : UnityEngine.Object
    {
        private LJUISoundPool() { }
        private static LJUISoundPool soundPool = null;
        public static void Initial()
        {
            if (soundPool == null)
            {
                soundPool = new LJUISoundPool();
            }
        }

        private Dictionary<int, LJSound> sounds = new Dictionary<int, LJSound>();
        // 已经缓存的声音尚未加载完毕，需要稍后播放的声音暂时存起来
        private Dictionary<int, LJSound> delayPlaySounds = new Dictionary<int, LJSound>();


        /// <summary>
        /// Repeated calls for a still-loading id queue it only once, so it plays once when loading
        /// completes; an id that was never cached is ignored.
        /// </summary>
        public static void PlaySound(int id)
        {
            LJSound sound = null;
            if (soundPool.sounds.TryGetValue(id, out sound))
            {
                if (sound.IsLoadedDone())
                {
                    if (LJSound.SoundOn) {
                        sound.Play();
                    }
                }
                else {
                    if (!soundPool.delayPlaySounds.ContainsKey(id)) {
                        soundPool.delayPlaySounds.Add(id, sound);
                    }
                }
            }

        }

        public static void PauseSound(int id)
        {
            LJSound sound = null;
            if (soundPool.sounds.TryGetValue(id, out sound))
            {
                if (sound.IsLoadedDone())
                {
                    if (LJSound.SoundOn)
                    {
                        sound.Stop();
                    }
                }
                else {
                    // Before the load finishes, stopping only cancels the queued play so the load
                    // callback won't start it later.
                    if (soundPool.delayPlaySounds.ContainsKey(id)) {
                        soundPool.delayPlaySounds.Remove(id);
                    }
                }
            }
        }

        private void CreateSound(int id)
        {
            LJSound sound = new LJSound();
            sound.IsCache = true;
            sound.Load(id, OnSoundLoadOk);
            sounds.Add(id, sound);
        }

        public static void CacheSound(int id)
        {
            if (!soundPool.sounds.ContainsKey(id))
            {
                soundPool.CreateSound(id);
            }
        }

        /// <summary>
        /// The callback carries no id, so each load completion scans the whole pending set, playing
        /// and removing every sound that has finished loading. Keys are collected first because
        /// removing from a Dictionary while enumerating it throws.
        /// </summary>
        private void OnSoundLoadOk() {
            List<int> removedKeys = new List<int>();
            if (delayPlaySounds.Count != 0) {
                foreach (KeyValuePair<int, LJSound> pair in delayPlaySounds) {
                    if (pair.Value.IsLoadedDone()) {
                        pair.Value.Play();
                        removedKeys.Add(pair.Key);
                    }
                }

                foreach (int key in removedKeys) {
                    delayPlaySounds.Remove(key);
                }

                removedKeys.Clear();
            }
        }

        /* 
         unload, 同时从缓存列表中删掉，
        */
        public static void Dispose(int id)
        {
            LJSound sound = null;
            if (soundPool.sounds.TryGetValue(id, out sound))
            {
                sound.Unload(false);
                // Removing the entry lets a later CacheSound for the same id create and load a
                // fresh LJSound.
                soundPool.sounds.Remove(id);
                sound = null;
            }
        }

        /*
            Dispose All
         */

        public static void Dispose() {

            foreach (KeyValuePair<int, LJSound> pair in soundPool.sounds) {
                   if (pair.Value != null) {
                    pair.Value.Unload(false);
                   }
            }

            // Clearing after the loop rather than inside it avoids changing the dictionary during
            // enumeration; later CacheSound calls load from scratch.
            soundPool.sounds.Clear();
        }


    }
}
