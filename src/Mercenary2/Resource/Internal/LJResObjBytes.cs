namespace Cymevel.Mercenary2.Resource.Internal
{
    /// <summary>
    /// Raw bytes resource; the load handler receives the byte array.
    /// </summary>
    public sealed class LJResObjBytes : LJResObject
    {
        private byte[] bytes;

        public LJResObjBytes(byte[] bytes)
        {
            this.bytes = bytes;
        }

        public override object GetObj()
        {
            return bytes;
        }

        protected override void Release()
        {
            bytes = null;
        }
    }
}
