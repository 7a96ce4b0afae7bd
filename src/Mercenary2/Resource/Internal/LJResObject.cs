namespace Cymevel.Mercenary2.Resource.Internal
{
    /// <summary>
    /// A loaded resource held by a packet, counted by the users that loaded it; GetObj gives
    /// what the load handler receives.
    /// </summary>
    public abstract class LJResObject
    {
        private int refCount;

        protected LJResObject()
        {
            refCount = 0;
        }

        public int RefCount
        {
            get { return refCount; }
        }

        public abstract object GetObj();

        /// <summary>
        /// Frees what the object holds once no user is left.
        /// </summary>
        protected virtual void Release()
        {
        }

        public void Reffer()
        {
            refCount++;
        }

        /// <summary>
        /// Releases the object when the last user lets it go.
        /// </summary>
        public void UnReffer()
        {
            if (refCount > 0)
                refCount--;

            if (refCount == 0)
                Release();
        }
    }
}
