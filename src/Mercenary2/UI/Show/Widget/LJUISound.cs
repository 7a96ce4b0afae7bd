/*
 * Wraps a widget's transform as a handle to one pooled sound. Initialisation reads the id from the
 * transform's UISound component and caches it in LJUISoundPool. After that, Play, Stop and Destory
 * just forward the stored id to the pool's static methods.
 */
using UnityEngine;
using Cymevel.Mercenary2.UI.Sound;

namespace Cymevel.Mercenary2.UI.Show.Widget
{
    public class LJUISound : LJUIWidget
    {
        /// <summary>
        /// Stays -1 until Load runs; pool calls with an id that was never cached find no entry and
        /// do nothing.
        /// </summary>
        private int soundId = -1;
        public LJUISound(string name, Transform tran) : base(name, tran) { }


        protected override bool Initial()
        {
            if (base.Initial())
            {
                if (cachedTransform != null)
                {
                    UISound uiSound = cachedTransform.GetComponent<UISound>();
                    // A transform without a UISound component fails initialisation, while a null
                    // transform still succeeds without loading anything.
                    if (uiSound == null) {
                        return false;
                    }

                    Load(uiSound.SoundId);
                }
                return true;
            }
            return false;
        }

        public void Load(int soundId)
        {
            this.soundId = soundId;
            LJUISoundPool.CacheSound(soundId);
        }

        public void Play() {
            LJUISoundPool.PlaySound(soundId);
        }

        public void Stop() {
            LJUISoundPool.PauseSound(soundId);
        }

        public void Destory() {
            LJUISoundPool.Dispose(soundId);
        }

    }
}
