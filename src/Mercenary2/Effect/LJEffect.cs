using System.Collections.Generic;
using Cymevel.Mercenary2.Entity.Effect;

namespace Cymevel.Mercenary2.Effect
{
    /// <summary>
    /// An effect loaded by resource id. Effects loaded with the cache flag go back, hidden, to a
    /// shared cache when unloaded, and the next load of the same id takes them from there at once.
    /// Nothing is drawn: playing an effect only starts its particle systems.
    /// </summary>
    public class LJEffect
    {
        #region Private members
        private static LJEffect cacheManager;

        /// <summary>
        /// Hidden effects kept for reuse, by resource id; shared by every instance.
        /// </summary>
        private static Dictionary<int, List<LJEntityEffect>> cachedEffects = new Dictionary<int, List<LJEntityEffect>>();

        private LJEntityEffect loadingEntity;
        private EffectLoadedHandler loadedHandler;
        private int resId;
        private bool isCache;
        #endregion

        /// <summary>
        /// The loaded effect; null until it has loaded.
        /// </summary>
        public LJEntityEffect entity;

        public LJEffect()
        { }

        /// <summary>
        /// The instance that manages the shared cache.
        /// </summary>
        public static LJEffect CacheManager()
        {
            if (cacheManager == null)
            {
                cacheManager = new LJEffect();
            }
            return cacheManager;
        }

        /// <summary>
        /// Loads effect resId; true when it was there at once (from the cache or a prepared
        /// packet), and entity can be used right away.
        /// </summary>
        public bool Load(int resId, EffectLoadedHandler loadedHandler, bool isCache)
        {
            Unload(false);

            this.resId = resId;
            this.isCache = isCache;
            this.loadedHandler = loadedHandler;

            if (isCache)
            {
                LJEntityEffect cached = TakeCached(resId);
                if (cached != null)
                {
                    OnLoaded(cached);
                    return true;
                }
            }

            loadingEntity = new LJEntityEffect();
            LJEntityEffect loading = loadingEntity;
            loading.Load(resId, () => OnLoaded(loading), isCache);
            return entity != null;
        }

        /// <summary>
        /// Loads the effect whose id is written in path; false when path is not a number.
        /// </summary>
        public bool Load(string path, EffectLoadedHandler loadedHandler, bool isCache)
        {
            int id;
            if (!int.TryParse(path, out id))
            {
                return false;
            }
            return Load(id, loadedHandler, isCache);
        }

        private void OnLoaded(LJEntityEffect loaded)
        {
            if (loadingEntity != null && loadingEntity != loaded)
            {
                return;
            }
            loadingEntity = null;
            entity = loaded;
            entity.SetActive(true);

            EffectLoadedHandler handler = loadedHandler;
            loadedHandler = null;
            if (handler != null)
            {
                handler();
            }
        }

        /// <summary>
        /// Lets the effect go: an effect loaded with the cache flag is stopped, hidden and kept
        /// for reuse unless bRemoveCache; any other is destroyed.
        /// </summary>
        public void Unload(bool bRemoveCache)
        {
            if (loadingEntity != null)
            {
                loadingEntity.Unload();
                loadingEntity = null;
            }
            loadedHandler = null;

            if (entity == null)
            {
                return;
            }

            if (isCache && !bRemoveCache && entity.GameObj != null)
            {
                entity.Stop();
                entity.Trans.parent = null;
                entity.SetActive(false);
                AddCacheEffect(resId, entity);
            }
            else
            {
                entity.Unload();
            }
            entity = null;
        }

        private static void AddCacheEffect(int id, LJEntityEffect cached)
        {
            List<LJEntityEffect> list;
            if (!cachedEffects.TryGetValue(id, out list))
            {
                list = new List<LJEntityEffect>();
                cachedEffects[id] = list;
            }
            list.Add(cached);
        }

        /// <summary>
        /// A kept effect whose object was destroyed meanwhile (with a scene, say) is dropped.
        /// </summary>
        private static LJEntityEffect TakeCached(int id)
        {
            List<LJEntityEffect> list;
            if (!cachedEffects.TryGetValue(id, out list))
            {
                return null;
            }
            while (list.Count > 0)
            {
                LJEntityEffect cached = list[list.Count - 1];
                list.RemoveAt(list.Count - 1);
                if (cached.GameObj != null)
                {
                    return cached;
                }
                cached.Unload();
            }
            return null;
        }

        /// <summary>
        /// Destroys every kept effect.
        /// </summary>
        public void ClearCacheEffect()
        {
            foreach (KeyValuePair<int, List<LJEntityEffect>> pair in cachedEffects)
            {
                foreach (LJEntityEffect cached in pair.Value)
                {
                    cached.Unload();
                }
            }
            cachedEffects.Clear();
        }
    }
}
