/*
 * Drives the main settings panel by turning each button event string into a UI action. Closing
 * applies the anti-aliasing choice before hiding. The photo and name buttons open the Photo and
 * Name panels handled by LJUILogicHead and LJUILogicName. The game-settings button swaps this
 * panel for GameSetting. The language and notice buttons open the language panel or check notices.
 * Every interaction with the panel passes through the handler registered in Initial.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using System;
using UnityEngine;
using Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2.UI.Logic
{
    /// <summary>
    /// 扩展系统面板_设置面板PANEL
    /// </summary>
    public class LJUILogicSetting : LJUILogic
    {
        public LJUILogicSetting(byte id, LJUIPanel panel)
            : base(id, panel)
        {	
		}

        /// <summary>
        /// Only hooks the panel message handler; returns false without hooking when base
        /// initialization fails.
        /// </summary>
        protected override bool Initial()
        {
            bool result = false;

            if (base.Initial())
            {
                //面板通讯
                Panel.AddMsgHandler(OnPanelMsgHandler);
                result = true;
            }

            return result;
        }

        //处理面板通讯
        private void OnPanelMsgHandler(object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)obj);
            }
            else if (obj is string)
            {
                string message = (string)obj;
                ProcessPanelMessage(message);
            }
        }

        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            if (message == LJUIDefine.PanelBaseMessage.PanelShow)
            {

            }
        }

        /// <summary>
        /// The first three events are matched against literal strings and the rest against
        /// constants on LJUIPanelSetting; an unmatched string is ignored.
        /// </summary>
        private void ProcessPanelMessage(string message)
        {
            if (message.CompareTo("CloseBtnEvent") == 0)
            {
                OnClickCloseBtn();
            }
            else if (message.CompareTo("ChangePhotoBtnEvent") == 0)
            {
                OnClickChangeIconBtn();
            }
            else if (message.CompareTo("ChangeNameBtnEvent") == 0)
            {
                OnClickChangeName();
            }
            else if (message.CompareTo(LJUIPanelSetting.GameSettingBtnClickEvent)
                   == 0)
            {
                OnGameSettingBtnClick();
            }
            else if (message.CompareTo(LJUIPanelSetting.GameLanguageBtnClickEvet)
                   == 0)
            {
                OnLanguageBtnClick();
            }
            else if (message.CompareTo(LJUIPanelSetting.NoticeBtnClickEvent)
                     == 0)
            {
                OnNoticeBtnClick();
            }
            else if (message.CompareTo(LJUIPanelSetting.HelpBtnClickEvent)
                     == 0)
            {
                OnHelpBtnClick();
            }
        }

        /// <summary>
        /// 点击语言选项的响应方法
        /// </summary>
        private void OnLanguageBtnClick()
        {
            //显示界面
            LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.Language, true, true, false);
        }

        /// <summary>
        /// 点击了关闭按钮
        /// </summary>
        private void OnClickCloseBtn()
        {
            // Applies the toggle before hiding: 8 multisample anti-aliasing when ToggleAniAliasing
            // is set, 0 (off) otherwise.
            if (LJPlayerSetting.Instance.ToggleAniAliasing)
            {
                UnityEngine.QualitySettings.antiAliasing = 8;
            }
            else
            {
                UnityEngine.QualitySettings.antiAliasing = 0;
            }

            LJGame.Instance.SendMessage(this, MsgTarget.UI,
                                    new LJMsgUIHide((byte)LJUIDefine.PanelId.Setting));

            // The coroutine starts only when the toggle differs from lastAniAliasing, that is,
            // only when the setting has changed.
            if(LJPlayerSetting.Instance.lastAniAliasing != LJPlayerSetting.Instance.ToggleAniAliasing)
            {
                LJCoroutiner.StartCoroutine(LJPlayerSetting.Instance.SetLastAniAliasing());
            }
        }

        /// <summary>
        /// 点击了头像的响应方法
        /// </summary>
        private void OnClickChangeIconBtn()
        {
            // Photo and Name both open modal and auto-closing; LJUILogicHead and LJUILogicName
            // close them again.
            LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
            arg.IsModel = true;
            arg.IsCloseAuto = true;

            LJGame.Instance.SendMessage(this, MsgTarget.UI,
                new LJMsgUIShow((byte)LJUIDefine.PanelId.Photo, arg));
        }

        /// <summary>
        /// 点击了修改昵称按钮的响应方法
        /// </summary>
        private void OnClickChangeName()
        {
            // Same arguments as the photo button, so the Name panel also opens modal and
            // auto-closing.
            LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
            arg.IsModel = true;
            arg.IsCloseAuto = true;

            LJGame.Instance.SendMessage(this, MsgTarget.UI,
                new LJMsgUIShow((byte)LJUIDefine.PanelId.Name, arg));
        }

        /// <summary>
        /// 游戏设置响应方法
        /// </summary>
        private void OnGameSettingBtnClick()
        {
            //隐藏当前界面
            LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.Setting);
            //显示设置界面
            LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.GameSetting, true, false, true);
        }

        /// <summary>
        /// 点击了公告按钮的响应方法
        /// </summary>
        private void OnNoticeBtnClick()
        {
            LJUIDataGameNotice.Instance.CheckGameNoticeState(); //关闭已经打开的面板，发送请求申明新公告
        }

        private void OnHelpBtnClick()
        {
        }
    }
}
