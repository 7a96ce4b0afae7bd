/*
 * One shared instance, made on first use of Instance, holds the login account and password; both
 * fields stay null until something sets them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Data
{
    /// <summary>
    /// 帐号数据: the account and password of the login screen.
    /// </summary>
    public class LJUIDataLoginAccount : LJUIData
    {
        private static LJUIDataLoginAccount handler = null;

        public static LJUIDataLoginAccount Instance
        {
            get
            {
                // A disposed handler is dropped here, so the next step builds a fresh one with
                // empty fields.
                if (handler != null && handler.IsDispose)
                {
                    handler = null;
                }
                if (handler == null)
                {
                    handler = new LJUIDataLoginAccount();
                }
                return handler;
            }
        }

        public string account;
        public string password;

    }
}
