namespace Cymevel.Mercenary2.Resource.Internal
{
    /// <summary>
    /// Text resource; the load handler receives the string.
    /// </summary>
    public sealed class LJResObjText : LJResObject
    {
        private string text;

        public LJResObjText(string text)
        {
            this.text = text;
        }

        public override object GetObj()
        {
            return text;
        }

        protected override void Release()
        {
            text = null;
        }
    }
}
