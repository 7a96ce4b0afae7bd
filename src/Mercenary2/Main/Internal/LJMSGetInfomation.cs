/*
 * Main state that sends data query 182 on entry and then polls LJGame.GetInformationState each
 * frame, moving to CheckVersion on Success, or at once in the editor. ShowNetWorkTips finds and
 * caches the connecting and retry tips under the loading panel, writes CH or EN text into their
 * labels, and wires the retry button. A 5-second countdown shows the retry tip while success has
 * not arrived. OnRetry hides that tip, shows the connecting tip, sets the state to Connecting and
 * sends query 182 again.
 */
using UnityEngine;
using LJResInternal = Cymevel.Mercenary2.Resource.Internal;
using LJMessage = Cymevel.Mercenary2.Message;
using LJDt = Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2.Main.Internal
{
    public class LJMSGetInfomation : LJMainState
    {
        /// <summary>
        /// Cached scene objects found by ShowNetWorkTips; Leave clears them so the next entry looks
        /// them up again.
        /// </summary>
        GameObject objConnect = null;
        GameObject objReTry = null;
        /// <summary>
        /// Seconds left before the retry tip is shown; it restarts at 5 after each timeout.
        /// </summary>
        float fTimePeriod = 5.0f;
        public LJMSGetInfomation()
        {

        }

        public override void Enter()
        {
            LJGame.Instance.SendMessage(this, LJMessage.MsgTarget.Data, new LJMessage.LJMsgDtQuery
                (182, null, new LJDt.LJData.QPAll()));
        }

        public override void Update()
        {
            // While the retry tip is visible, the countdown and the success check pause, so a
            // success is seen only after OnRetry hides the tip.
            if (objReTry != null && objReTry.activeSelf)
            {
                return;
            }
            fTimePeriod -= Time.deltaTime;
            // Runs every frame, but it only searches the scene while a cached reference is still
            // null.
            ShowNetWorkTips();

            if (LJResInternal.LJResGlobalInternal.IsEditor)
            {
                if (objConnect != null)
                {
                    objConnect.SetActive(false);
                }
                if (objReTry != null)
                {
                    objReTry.SetActive(false);
                }
                // The editor skips the network wait, but the state is still marked Success so
                // other code sees the same outcome.
                LJGame.Instance.GetInformationState = EGetInformation.Success;
                LJGame.Instance.SendMessage(this, LJMessage.MsgTarget.Main, new LJMessage.LJMsgMainChangeState
                {
                    NextState = MainStateEnum.CheckVersion
                });
            }
            else if (LJGame.Instance.GetInformationState == EGetInformation.Success)
            {
                if (objConnect != null)
                {
                    objConnect.SetActive(false);
                }
                if (objReTry != null)
                {
                    objReTry.SetActive(false);
                }
                LJGame.Instance.SendMessage(this, LJMessage.MsgTarget.Main, new LJMessage.LJMsgMainChangeState
                {
                    NextState = MainStateEnum.CheckVersion
                }); 
            }
            else
            {
                // After 5 seconds without success, the retry tip replaces the connecting tip; at
                // 60 frames per second that is about 300 frames.
                if (fTimePeriod <= 0.0f)
                {
                    fTimePeriod = 5.0f;
                    if (objReTry != null)
                    {
                        objReTry.SetActive(true);
                    }
                    if (objConnect != null)
                    {
                        objConnect.SetActive(false);
                    }
                }
            }
        }

        public override void Leave()
        {
            objConnect = null;
            objReTry = null;
           
        }

        private void ShowNetWorkTips()
        {
            string strTipsConnecting = "UI Root/Camera/LJUIPanelConnectLoading/LJUITips2";
            string strTipsReTry = "UI Root/Camera/LJUIPanelConnectLoading/LJUITips1";
            // Languages other than CH and EN leave the label text as it is in the scene.
            if (objConnect == null)
            {
                objConnect = GameObject.Find(strTipsConnecting);
                int nLanguage = LJLanguageSetting.Instance.GetLanguage();
                GameObject objConnectLabel = GameObject.Find("UI Root/Camera/LJUIPanelConnectLoading/LJUITips2/LJUILabelTips2");
                if (objConnectLabel != null)
                {
                    UILabel label = objConnectLabel.GetComponent<UILabel>();
                    if (nLanguage == (int)LanugageType.CH)
                    {
                        label.text = "连接中...";
                    }
                    else if (nLanguage == (int)LanugageType.EN)
                    {
                        label.text = "Connecting ...";
                    }
                }
                if (null != objConnect)
                {
                    objConnect.SetActive(true);
                }
            }
            if (objReTry == null)
            {
                objReTry = GameObject.Find(strTipsReTry);
                int nLanguage = LJLanguageSetting.Instance.GetLanguage();
                GameObject objConnectLabel = GameObject.Find("UI Root/Camera/LJUIPanelConnectLoading/LJUITips1/LJUILabelTips1");
                if (objConnectLabel != null)
                {
                    UILabel label = objConnectLabel.GetComponent<UILabel>();
                    if (nLanguage == (int)LanugageType.CH)
                    {
                        label.text = "网络异常";
                    }
                    else if (nLanguage == (int)LanugageType.EN)
                    {
                        label.text = "Network problem";
                    }
                }

                GameObject objConnectLabelInfo = GameObject.Find("UI Root/Camera/LJUIPanelConnectLoading/LJUITips1/LJUILabelTipsInfo1");
                if (objConnectLabelInfo != null)
                {
                    UILabel label = objConnectLabelInfo.GetComponent<UILabel>();
                    if (nLanguage == (int)LanugageType.CH)
                    {
                        label.text = "请确认网络通畅后重试";
                    }
                    else if (nLanguage == (int)LanugageType.EN)
                    {
                        label.text = "Try again";
                    }
                }

                GameObject objButton = GameObject.Find("UI Root/Camera/LJUIPanelConnectLoading/LJUITips1/LJUIButtonConnect");
                if (objButton != null)
                {
                    UIButton uiBtn = objButton.GetComponent<UIButton>();
                    // The retry handler is registered when the retry tip is looked up, normally
                    // once per entry, since Leave nulls objReTry.
                    uiBtn.AddMessageListener(this, OnRetry);
                }
                
                GameObject objLabel = GameObject.Find("UI Root/Camera/LJUIPanelConnectLoading/LJUITips1/LJUIButtonConnect/LJUILabelConnect");
                if (objLabel != null)
                {
                    UILabel label = objLabel.GetComponent<UILabel>();
                    if (nLanguage == (int)LanugageType.CH)
                    {
                        label.text = "重  试";
                    }
                    else if (nLanguage == (int)LanugageType.EN)
                    {
                        label.text = "Retry";
                    }
                }
                if (null != objReTry)
                {
                    // The retry tip starts hidden; Update shows it only after a timeout.
                    objReTry.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Uses both cached objects without null checks, so it relies on ShowNetWorkTips having
        /// found them.
        /// </summary>
        private void OnRetry(object obj)
        {
            objReTry.SetActive(false);
            objConnect.SetActive(true);
            LJGame.Instance.GetInformationState = EGetInformation.Connecting;

            LJDt.LJData.QPAll query = new LJDt.LJData.QPAll();
            // Unlike the query from Enter, this one sets Refresh on the query parameters.
            query.Refresh = true;
            LJGame.Instance.SendMessage(this, LJMessage.MsgTarget.Data, new LJMessage.LJMsgDtQuery
                (182, null, query));
        }
    }
}
