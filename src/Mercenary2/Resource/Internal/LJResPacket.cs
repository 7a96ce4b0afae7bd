using System.Collections;
using System.Collections.Generic;

namespace Cymevel.Mercenary2.Resource.Internal
{
    /// <summary>
    /// One resource packet: it is prepared once (downloaded or opened), then builds the resources
    /// asked of it by name and keeps them, counted, until their users unload them.
    /// </summary>
    public abstract class LJResPacket
    {
        /// <summary>
        /// Called by a subclass's coroutine load once the resource is built.
        /// </summary>
        public delegate void FinishLoadResDelegate(ResLoadedHandler handler, ResTypeEnum type, LJResObject resObj, string asset);

        private class WaitingLoad
        {
            public string Asset { get; set; }
            public ResTypeEnum Type { get; set; }
            public ResLoadedHandler Handler { get; set; }
            public bool NeedCache { get; set; }
        }

        protected string path;

        private bool prepared;
        private bool preparing;
        private List<WaitingLoad> waitingLoads;
        private Dictionary<string, LJResObject> loadedObjects;
        private Dictionary<string, bool> cachedObjects;

        public LJResPacket(string path)
        {
            this.path = path;
            waitingLoads = new List<WaitingLoad>();
            loadedObjects = new Dictionary<string, LJResObject>();
            cachedObjects = new Dictionary<string, bool>();
        }

        public abstract void PreparePacket();
        protected abstract void DestroyPacket();
        protected abstract LJResObject CreateResObject(string asset, ResTypeEnum type);
        protected abstract IEnumerator CreateResObjectAsync(string asset, ResTypeEnum type, FinishLoadResDelegate fishHandler, ResLoadedHandler Reshandler);

        /// <summary>
        /// Number of resources of this packet that are loaded now.
        /// </summary>
        public int LoadedObjCount
        {
            get { return loadedObjects.Count; }
        }

        /// <summary>
        /// Loads asset and passes it to handler. Before the packet is prepared the request waits
        /// and the packet is prepared; a resource already loaded is shared. With needCache the
        /// resource stays in the packet after its last user unloads it.
        /// </summary>
        public void LoadObject(string asset, ResTypeEnum type, ResLoadedHandler handler, bool needCache)
        {
            if (!prepared)
            {
                waitingLoads.Add(new WaitingLoad() { Asset = asset, Type = type, Handler = handler, NeedCache = needCache });
                if (!preparing)
                {
                    preparing = true;
                    PreparePacket();
                }
                return;
            }

            if (needCache)
                cachedObjects[asset] = true;

            LJResObject resObj;
            if (!loadedObjects.TryGetValue(asset, out resObj))
            {
                resObj = CreateResObject(asset, type);
                if (resObj == null)
                    return;
            }

            FinishLoadRes(handler, type, resObj, asset);
        }

        /// <summary>
        /// Lets one user of asset go; the resource is dropped when nobody uses it and it is not
        /// kept as cached.
        /// </summary>
        public void UnloadObject(string asset)
        {
            if (asset == null)
                return;

            LJResObject resObj;
            if (!loadedObjects.TryGetValue(asset, out resObj))
                return;

            if (resObj.RefCount > 1 || cachedObjects.ContainsKey(asset))
            {
                if (resObj.RefCount > 1)
                    resObj.UnReffer();
                return;
            }

            resObj.UnReffer();
            loadedObjects.Remove(asset);

            if (loadedObjects.Count < 1 && prepared)
                DestroyPacket();
        }

        /// <summary>
        /// Stores a built resource, counts its new user and hands it over.
        /// </summary>
        private void FinishLoadRes(ResLoadedHandler handler, ResTypeEnum type, LJResObject resObj, string asset)
        {
            loadedObjects[asset] = resObj;
            resObj.Reffer();

            if (handler != null)
                handler(resObj.GetObj(), asset);
        }

        /// <summary>
        /// Called by a subclass once the packet can build resources; waiting loads run now.
        /// </summary>
        protected void OnPreparedPacket()
        {
            // A packet prepared again (downloaded anew) has new contents, so the resources built
            // from the old ones are dropped and the next loads build them again.
            if (prepared)
            {
                loadedObjects.Clear();
                cachedObjects.Clear();
            }

            prepared = true;
            preparing = false;

            List<WaitingLoad> loads = waitingLoads;
            waitingLoads = new List<WaitingLoad>();
            foreach (WaitingLoad load in loads)
                LoadObject(load.Asset, load.Type, load.Handler, load.NeedCache);
        }

        /// <summary>
        /// Called by a subclass once the packet's contents are freed; the next load prepares it
        /// again.
        /// </summary>
        protected void OnDestroyPacket()
        {
            prepared = false;
            preparing = false;
        }

        public virtual void Update()
        {
        }

        public virtual void ReleaseAB()
        {
        }
    }
}
