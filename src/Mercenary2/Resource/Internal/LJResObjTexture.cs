using UnityEngine;

namespace Cymevel.Mercenary2.Resource.Internal
{
    /// <summary>
    /// Texture resource; the texture asset itself is handed out, not a copy.
    /// </summary>
    public sealed class LJResObjTexture : LJResObject
    {
        private Texture texture;

        public LJResObjTexture(Texture texture)
        {
            this.texture = texture;
        }

        public override object GetObj()
        {
            return texture;
        }

        protected override void Release()
        {
            texture = null;
        }
    }
}
