/*
 * Drives the cross-platform server switch panel. Initial registers a panel message handler and a
 * change handler on the switch-platform data, and the change handler is removed again on
 * PanelDestory. The get-code button sends an operation to that data, and its result arrives
 * through OnDataChange, which stores the expiry and shows the code. Confirm starts a coroutine
 * that posts the stored code to a web endpoint and, on a successful reply, saves the returned
 * server id, address, port and code into LJGlobal before re-login.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Utils;
using JsonFx.Json;
using UnityEngine;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicCrossPlatform : LJUILogic
    {
        /// <summary>
        /// Typed view of Panel, set in Initial so OnDataChange can call ShowCode; it is null before
        /// Initial runs.
        /// </summary>
        LJUIPanelCrossPlatform panel;

        public LJUILogicCrossPlatform(byte id, LJUIPanel panel)
            : base(id, panel)
        {
            
        }

        protected override bool Initial()
        {
            if (!base.Initial()) return false;
            panel = (LJUIPanelCrossPlatform)Panel;
            Panel.AddMsgHandler(OnPanelMsgHandler);
            // Subscribes to switch-platform data changes. The matching removal is sent on
            // PanelDestory, so the two must stay paired or the handler would outlive the panel.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtSwitchPlatform, OnDataChange));
            return true;
        }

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
            switch (message)
            {
                case LJUIDefine.PanelBaseMessage.PanelShow:
                    break;
                case LJUIDefine.PanelBaseMessage.PanelHide:
                    break;

                case LJUIDefine.PanelBaseMessage.PanelAutoHide:
                    break;
                case LJUIDefine.PanelBaseMessage.PanelDestory:
                    LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtSwitchPlatform, OnDataChange));
                    break;
            }
        }

        private void ProcessPanelMessage(string message)
        {
            // Event strings must match exactly what the panel sends; unknown strings are ignored.
            switch (message)
            {
                case "OnCloseBtnClickEvent":
                    OnCloseBtnClick();
                    break;
                case "OnConfirmBtnClickEvent":
                    OnConfirmBtnClick();
                    break;
                case "OnGetLinkCodeBtnClickEvent":
                    GetCodeFromServer();
                    break;
                default:
                    break;
            }
        }

        private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            // The cast makes changes from any other data type fall through with no effect.
            LJDtSwitchPlatform switchData = data as LJDtSwitchPlatform;
            if (switchData != null)
            {
                LJDtOperationParam opData = null;
                // Every get-code result in the batch is applied in order, so when several arrive
                // the last one's expiry and code win.
                for (int i = 0 ; i < changeParams.Count ; ++ i)
                {
                    opData = changeParams[i];
                    if (opData is LJDtSwitchPlatform.OPSwitchPlatformGetCodeRes)
                    {
                        LJDtSwitchPlatform.OPSwitchPlatformGetCodeRes opRes = opData as LJDtSwitchPlatform.OPSwitchPlatformGetCodeRes;
                        // Only the expiry is stored here; the code itself is handed to the panel.
                        LJUIDataCrossPlatform.Instance.expireTime = opRes.Res.ExpireTime;
                        panel.ShowCode(opRes.Res.Code);
                    }
                }
                opData = null;
            }
        }

        /// <summary>
        /// 关闭按钮
        /// </summary>
        private void OnCloseBtnClick()
        {
            // Hides panel 173, the same id the successful switch hides before re-login.
            LJUIUtils.Instance.HidePanel(173);
        }

        /// <summary>
        /// 确认按钮
        /// </summary>
        private void OnConfirmBtnClick()
        {
            LJCoroutiner.StartCoroutine(GetServerInfosFromIdServer());
        }

        /// <summary>
        /// 从服务器获得验证码数据
        /// </summary>
        private void GetCodeFromServer()
        {
            // Only queues the operation; the reply comes back asynchronously through OnDataChange.
            LJDtSwitchPlatform.OPSwitchPlatformGetCode op = new LJDtSwitchPlatform.OPSwitchPlatformGetCode();
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtSwitchPlatform, op));
        }

        /// <summary>
        /// 将玩家验证码发送到GoSu服务器，判断错误代码，如果等于1，说明该验证码存在，则保存返回的玩家IP,端口数据，重连游戏
        /// </summary>
        /// <returns></returns>
        IEnumerator GetServerInfosFromIdServer()
        {
            WWWForm form = new WWWForm();
            // Posts the code stored in LJUIDataCrossPlatform at the moment of the click, as the
            // form field code.
            form.AddField("code", LJUIDataCrossPlatform.Instance.code);
            Debug.Log(LJGlobal.CaldaLioGetSwitchCodeUrl);
            WWW www = new WWW(LJGlobal.CaldaLioGetSwitchCodeUrl, form);
            yield return www;
            // Network or HTTP failures take the else branch and end the coroutine without showing
            // any error.
            if (www.isDone && string.IsNullOrEmpty(www.error))
            {
                try
                {
                    // The reply must decode to a JSON object; any other shape leaves tableJson
                    // null, and nothing happens.
                    Hashtable tableJson = MiniJSON.jsonDecode(www.text) as Hashtable;
                    if (tableJson != null)
                    {
                        string content = tableJson["content"] as string;
                        // If errorcode is absent this throws into the catch below; ToString lets a
                        // numeric or a string 1 both match "1".
                        string errorCode = tableJson["errorcode"].ToString();

                        // Only errorcode 1 means the code was accepted; any other value shows UI
                        // error 157.
                        if (errorCode.Equals("1"))
                        {
                            if (!string.IsNullOrEmpty(content))
                            {
                                // Address and port are read as strings; a non-string or missing
                                // value leaves them null and skips the switch.
                                string serverIp = tableJson["serverip"] as string;
                                string port = tableJson["serverport"] as string;
                                // content is itself a JSON string, parsed a second time with
                                // JsonFx into LJPlatformSwitchInfo; null values are allowed for
                                // value types, and object keys must be quoted.
                                JsonReaderSettings readerSettings = new JsonReaderSettings();
                                readerSettings.AllowNullValueTypes = true;
                                readerSettings.AllowUnquotedObjectKeys = false;

                                JsonReader reader = new JsonReader(content, readerSettings);
                                LJPlatformSwitchInfo Info = reader.Deserialize(typeof(LJPlatformSwitchInfo)) as LJPlatformSwitchInfo;


                                if (Info != null)
                                {
                                    if (!string.IsNullOrEmpty(serverIp) && !string.IsNullOrEmpty(port))
                                    {
                                        int serverId = Info.ServerId;
                                        string code = Info.Code;
                                        // SameServer records whether the returned server id equals
                                        // the one saved before: saved 12 and returned 12 gives
                                        // true, while returned 15 gives false.
                                        if (serverId != LJGlobal.SaveServerId)
                                            LJGlobal.SameServer = false;
                                        else
                                            LJGlobal.SameServer = true;

                                        //跨平台切服玩家输入的Code，重连之前需要保存
                                        LJGlobal.SaveSwitchPlatformCode = code;
                                        // All the globals are written before the panel is hidden
                                        // and ReLogin is called, so they are in place by the time
                                        // it runs.
                                        LJGlobal.SaveServerId = serverId;
                                        LJGlobal.SaveServerIp = serverIp;
                                        // int.Parse throws on a non-numeric port, which is caught
                                        // below and rethrown.
                                        LJGlobal.SaveServerPort = int.Parse(port);
                                        LJGlobal.SwitchPlatform = true;

                                        LJUIUtils.Instance.HidePanel(173);
                                        LJGame.Instance.ReLogin();
                                    }
                                }
                            }
                        }
                        else
                        {
                            LJUIUtils.Instance.ShowUIErrorInfo(157, string.Empty);
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Any failure is rethrown as a new Exception. It uses the inner exception's
                    // message and object when one exists; otherwise it uses the text Error and
                    // keeps the original as the inner exception.
                    if (exception.InnerException != null)
                        throw new Exception(exception.InnerException.Message, exception.InnerException);
                    else
                        throw new Exception("Error ", exception);
                }
                www.Dispose();
                www = null;
                form = null;
                yield break;
            }
            else
            {
                www = null;
                form = null;
                yield break;
            }
        }

    }
}
