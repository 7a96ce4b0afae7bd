/*
 * Abstract base for UI data: each instance registers itself with the UI manager when constructed,
 * and Dispose only sets IsDispose to true.
 */
using UnityEngine;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.UI.Data;


namespace Cymevel.Mercenary2.UI.Data
{
    public abstract class LJUIData
    {
        public LJUIData()
        {
            Cymevel.Mercenary2.UI.Manager.LJUIManager.RegisterUIData(this);
        }
        protected bool IsDispose { get; set; }
        public virtual void Dispose()
        {
            IsDispose = true;
        }

        public delegate void UICallBack(object obj);
    }
}
