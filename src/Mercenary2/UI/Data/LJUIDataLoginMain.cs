using System.Collections.Generic;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Data
{
    /// <summary>
    /// 登录主界面数据: the chosen server and the state of the login screen buttons.
    /// </summary>
    public class LJUIDataLoginMain : LJUIData
    {
        private static LJUIDataLoginMain handler = null;

        public static LJUIDataLoginMain Instance
        {
            get
            {
                if (handler != null && handler.IsDispose)
                {
                    handler = null;
                }
                if (handler == null)
                {
                    handler = new LJUIDataLoginMain();
                }
                return handler;
            }
        }

        /// <summary>
        /// 选中的服务器在服务器列表中的序号
        /// </summary>
        public int selServerIndex;
        /// <summary>
        /// 选中的服务器
        /// </summary>
        public ServerData selData;
        /// <summary>
        /// 登录操作按钮是否显示
        /// </summary>
        public bool opCtrlVisible;
        /// <summary>
        /// 帐号按钮是否可用
        /// </summary>
        public bool AccountBtnIsUse;
        /// <summary>
        /// 平台登录返回的帐号
        /// </summary>
        public LoginAccountData mfaceAcount;
        /// <summary>
        /// 选服完成回调
        /// </summary>
        public LJUIData.UICallBack selServerCallBack;
        /// <summary>
        /// 帐号界面关闭回调
        /// </summary>
        public LJUIData.UICallBack accountCloseCallBack;

    }
}
