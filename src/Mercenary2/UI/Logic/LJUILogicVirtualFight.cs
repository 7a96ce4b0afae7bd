/*
 * Connects a UI logic object to its panel. Once base initialization succeeds, it registers a
 * handler that sorts incoming panel messages by their runtime type. Base-message enum values go to
 * one processor and strings go to another.
 */
using UnityEngine;
using Cymevel.Mercenary2.UI;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.Message;

namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicVirtualFight:LJUILogic
    {
        #region PPUBLIC

        public LJUILogicVirtualFight(byte id,LJUIPanel panel):base(id,panel)
        {
            
        }

      
        #endregion
        #region Init
        /// <summary>
        /// The handler is attached only when base.Initial returns true. A failed base
        /// initialization leaves the panel without this handler and passes false on to the caller.
        /// </summary>
        protected override bool Initial()
        {
            if (base.Initial())
            {
                Panel.AddMsgHandler(OnPanelMsgHandler);
                return true;
            }

            return false;
        }

        #endregion
        #region privateMethod

        /// <summary>
        /// Objects that are neither a PanelBaseMessage nor a string reach neither processor and are
        /// dropped.
        /// </summary>
        private void OnPanelMsgHandler(object obj)
        {
            //发送过来的是一个Btn的Id字符串
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                // The boxed value is unboxed through its int value and then cast back to the enum
                // type.
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)(int)obj);
            }
            else if(obj is string)
            {
                string _msg=obj as string;
                ProcessPanelMessage(_msg);
            }
          
        }

        /// <summary>
        /// 基类相关Msg
        /// </summary>
        /// <param name="message"></param>
        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {

        }

        /// <summary>
        /// 处理PanelMsg
        /// </summary>
        /// <param name="message"></param>
        private void ProcessPanelMessage(string message)
        {

        }

        #endregion
    }
}
