/*
 * Holds the cross-platform switch state as a lazily created singleton: the code posted to the
 * server on confirm, and the expiry time copied from a get-code response.
 */
using System;
using Cymevel.Mercenary2.UI.Data;

namespace Cymevel.Mercenary2.UI.Data
{
    public class LJUIDataCrossPlatform : LJUIData
    {
        public string code;
        /// <summary>
        /// MinValue until a get-code response is applied.
        /// </summary>
        public DateTime expireTime = DateTime.MinValue;

        // 静态引用
        private static LJUIDataCrossPlatform handler = null;
        public static LJUIDataCrossPlatform Instance
        {
            get
            {
                if (handler != null && handler.IsDispose) handler = null;
                if (handler == null) handler = new LJUIDataCrossPlatform();
                return handler;
            }
        }

    }
}
