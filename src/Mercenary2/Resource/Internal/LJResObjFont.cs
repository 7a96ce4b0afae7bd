/*
 * Wraps a font so a packet can hand it out and count its users.
 */
using UnityEngine;

namespace Cymevel.Mercenary2.Resource.Internal
{
    /// <summary>
    /// Font resource.
    /// </summary>
    public sealed class LJResObjFont : LJResObject
    {
        private Font font;

        public LJResObjFont(Font font)
        {
            this.font = font;
        }

        public override object GetObj()
        {
            return font;
        }

        protected override void Release()
        {
            // Runs when the last user lets go; only the reference is dropped, and nothing is
            // destroyed here.
            font = null;
        }
    }
}
