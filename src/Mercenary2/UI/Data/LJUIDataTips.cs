/*
 * Holds the title and body text for a small popup window, with a lazily created shared instance.
 */
using UnityEngine;
using Cymevel.Mercenary2;

namespace Cymevel.Mercenary2.UI.Data
{
	///<!	小窗口通用Data
    public class LJUIDataTips : LJUIData
	{
        //显示标题
        public string Title { get; set; }
        //显示内容
        public string Content { get; set; }

        private static LJUIDataTips _handler = null;

        public LJUIDataTips()
        {

        }

        public static LJUIDataTips Instance
        {
            get
            {
                // An instance that reports IsDispose is dropped so the next check builds a fresh
                // one; a reference taken earlier then differs from what Instance returns.
                if (_handler != null && _handler.IsDispose)
                {
                    _handler = null;
                }
                if (_handler == null)
                {
                    _handler = new LJUIDataTips();
                }
                return _handler;
            }
        }
	}
}
