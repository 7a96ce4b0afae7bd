/*
 * Wraps one LJEntitySound loaded by resource id and keeps two static registries shared by all
 * instances. entitySounds holds the first loaded entity per resource id, and loadedObjects holds
 * cached resource objects by string key. Load starts an entity load whose callback registers the
 * entity and fires the caller's handler once. SoundOn pauses or resumes every registered entity,
 * and the first Play call takes its starting value from the player's voice setting.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Effect;
using Cymevel.Mercenary2.Entity;
using Cymevel.Mercenary2.Entity.Internal;
using Cymevel.Mercenary2.Entity.Sound;
using Cymevel.Mercenary2.Resource;
using Cymevel.Mercenary2.Resource.Internal;
using UnityEngine;

namespace Cymevel.Mercenary2.Sound
{
    public class LJSound
    {
        #region Private members

        protected LJEntitySound entity;
        private SoundLoadedHandler loadedHandler;
        public static LJSound ljSound = null;

        public static LJSound CacheManager()
        {
            // Returns ljSound when it is set, otherwise a new LJSound on each call.
            return ljSound == null ? (new LJSound()) : ljSound;
        }

        public bool IsCache { get; set; }

        private bool IsLoaded { get; set; }
        private static GameObject CacheParentObj { get; set; }
        protected static Dictionary<string, LJResObject> loadedObjects = new Dictionary<string, LJResObject>();
        /// <summary>
        /// Keyed by ResId. Only the first entity loaded for an id is stored, and SoundOn, PlaySound
        /// and GetSound act on that one.
        /// </summary>
        private static Dictionary<int, LJEntitySound> entitySounds = new Dictionary<int, LJEntitySound>();
        #endregion

        public LJSound()
        { }

        public bool IsBackMusic
        {
            get
            {
                if (entity != null)
                {
                    return entity.IsBackMusic;
                }
                return false;
            }
            set
            {
                if (entity != null)
                {
                    entity.IsBackMusic = value;
                }
            }
        }
        private static bool _soundOn = true;
        public static bool SoundOn
        {
            get { return _soundOn; }
            set
            {
                _soundOn = value;
                // Changing the flag acts at once on every registered entity, resuming them when
                // set true and pausing them when set false.
                if (_soundOn)
                {
                    foreach (KeyValuePair<int, LJEntitySound> kvp in entitySounds )
                    {
                        kvp.Value.ReSume();
                    }
                }
                else
                {
                    foreach (KeyValuePair<int, LJEntitySound> kvp in entitySounds)
                    {
                        kvp.Value.Pause();
                    }
                }
            }
        }

        public void Load(int resId, SoundLoadedHandler loadedHandler)
        {
            this.loadedHandler = loadedHandler;
            this.entity = new LJEntitySound();
            this.entity.ResId = resId; 
            this.entity.Load(resId,
                new EntityLoadedHandler(OnEntityLoaded), false); 
        }

        public void Load(string path, SoundLoadedHandler loadedHandler)
        {
            // The path must be a decimal resource id, because int.Parse throws on any other text.
            Load(int.Parse(path), loadedHandler);
        }

        private void OnEntityLoaded()
        {
            // After Unload has cleared entity, a completion that still arrives does nothing.
            if (this.entity == null)
            {
                return;
            }

            if (this.PrepareSound())
            {
                this.IsLoaded = true;

                if (this.entity != null && !entitySounds.ContainsKey(this.entity.ResId))
                {
                    entitySounds[this.entity.ResId] = this.entity;
                }
                if (this.loadedHandler != null)
                {
                    this.loadedHandler();
                    // Cleared after the call so the handler fires at most once per Load.
                    this.loadedHandler = null;
                }
            }
        }

        protected bool PrepareSound()
        {
            return true;
        }

        public bool Update()
        {
            if (!this.IsLoaded || this.entity == null)
                return false;
            // True means loaded and no longer playing, so callers can treat it as finished; false
            // while loading or playing.
            return !this.entity.IsPlaying();
        }

        public void Unload(bool bRemoveCache = false)
        {
            this.DestroySound();
            if (this.entity != null)
            {
                LJEntitySound tempEntity = null;
                if (entitySounds.TryGetValue(this.entity.ResId, out tempEntity))
                {
                    // Removes whatever entity is registered under this id, which can be one loaded
                    // by another LJSound with the same id.
                    entitySounds.Remove(this.entity.ResId);
                }

                this.entity.Unload();
                this.entity = null;
            }
            if (bRemoveCache)
            {

            }
        }


        protected void DestroySound()
        {
        }


        #region private members
        private static bool IsSetPlayerSetting = false;
        #endregion



        public bool IsLoadedDone()
        {
            return this.IsLoaded;
        }

        public void Play()
        {
            // The voice setting is read only once, on the first Play by any instance, and later
            // changes must go through SoundOn.
            if (!IsSetPlayerSetting)
            {
                IsSetPlayerSetting = true;
                SoundOn = LJPlayerSetting.Instance.ToggleVoice;
            }
            if (!SoundOn)
            {
                return;
            }
            if (this.entity == null)
                return;
            this.entity.Play();
        }

        public void Stop()
        {
            this.entity.Stop();
        }

        public void RemoveCacheSound(string strKey)
        {
            LJResObject resObj = null;
            if (null != strKey)
                loadedObjects.TryGetValue(strKey, out resObj);
            if (resObj != null)
            {
                resObj.UnReffer();
                loadedObjects.Remove(strKey);
            }
        }

        public void AddCacheSound(string strKey, LJResObject Obj)
        {
            // The first object stored under a key wins, and a duplicate is neither stored nor
            // deactivated.
            if (loadedObjects.ContainsKey(strKey))
                return;
            (Obj.GetObj() as GameObject).SetActive(false);
            // Stored inactive. RemoveCacheSound and ClearCacheSound call UnReffer on each object
            // as they drop it.
            loadedObjects[strKey] = Obj;
        }

        public bool GetCacheSound(string strKey, out LJResObject Obj)
        {
            LJResObject resObj = null;
            if (null != strKey)
                loadedObjects.TryGetValue(strKey, out resObj);
            // A null key and a missing entry both give false with Obj set to null.
            Obj = resObj;
            if (Obj == null)
            {
                return false;
            }

            return true;
        }

        public void PlaySound(int id)
        {
            LJEntitySound tempEntity = null;
            // Plays the registered entity for this id only while SoundOn is true, and unknown ids
            // are ignored.
            if (entitySounds.TryGetValue(id, out tempEntity) && SoundOn)
            {
                tempEntity.Play();
            }
        }

        public LJEntitySound GetSound(int id)
        {
            LJEntitySound tempEntity = null;
            if (entitySounds.TryGetValue(id, out tempEntity))
            {
                return tempEntity;
            }
            return tempEntity;
        }

        public void ClearCacheSound()
        {
            // Releases every cached object, then unloads and forgets every registered entity.
            // LJSound instances that still hold those entities are not reset.
            foreach (KeyValuePair<string, LJResObject> obj in loadedObjects)
            { 
                obj.Value.UnReffer();
            }
            loadedObjects.Clear();

            foreach (KeyValuePair<int, LJEntitySound> kvp in entitySounds)
            {
                kvp.Value.Unload();
            }
            entitySounds.Clear();
        }
    }
}
