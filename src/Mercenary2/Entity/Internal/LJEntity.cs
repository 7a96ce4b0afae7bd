using Cymevel.Mercenary2.Message;

namespace Cymevel.Mercenary2.Entity.Internal
{
    /// <summary>
    /// Base of every loaded thing: asks the resource layer for a resource id, hands the result to
    /// the subclass to prepare, and lets the resource go on Unload.
    /// </summary>
    public abstract class LJEntity
    {
        /// <summary>
        /// The loaded resource as the resource layer gave it (a prefab, a texture, a text ...).
        /// </summary>
        protected object resObj;

        private int loadedResId = -1;
        private EntityLoadedHandler loadedHandler;
        private bool loading;

        protected LJEntity()
        {
        }

        /// <summary>
        /// True once the resource has arrived and been prepared.
        /// </summary>
        public bool IsLoaded
        {
            get;
            private set;
        }

        /// <summary>
        /// Asks for resource resId; loadedHandler runs once it has arrived and PreparedRes has
        /// run. A resource loaded before is let go first.
        /// </summary>
        public void Load(int resId, EntityLoadedHandler loadedHandler, bool needCache = false)
        {
            if (loadedResId > -1)
                Unload();

            this.loadedResId = resId;
            this.loadedHandler = loadedHandler;
            this.loading = true;

            LJGame.Instance.SendMessage(this, MsgTarget.Resource, new LJMsgResLoad(resId, OnResLoaded, needCache));
        }

        /// <summary>
        /// Destroys what was made from the resource (or given to the entity) and lets the
        /// resource go; a load still under way is dropped when it arrives.
        /// </summary>
        public void Unload()
        {
            DestroyRes();

            if (loadedResId > -1)
                LJGame.Instance.SendMessage(this, MsgTarget.Resource, new LJMsgResUnload(loadedResId));

            loadedResId = -1;
            IsLoaded = false;
            loading = false;
            loadedHandler = null;
            resObj = null;
        }

        private void OnResLoaded(object obj, string strName)
        {
            if (!loading)
                return;

            loading = false;
            resObj = obj;

            // The handler runs also when the resource could not be prepared (an empty text, say):
            // callers check what they got, as the game info does to ask again later.
            IsLoaded = PreparedRes(strName);

            EntityLoadedHandler handler = loadedHandler;
            loadedHandler = null;
            if (handler != null)
                handler();
        }

        /// <summary>
        /// Makes the entity from resObj; false when the resource is not of the kind expected.
        /// </summary>
        protected abstract bool PreparedRes(string strName);

        /// <summary>
        /// Destroys what PreparedRes made.
        /// </summary>
        protected abstract void DestroyRes();
    }
}
