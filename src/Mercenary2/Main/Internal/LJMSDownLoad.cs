/*
 * Main state that, on Enter, logs an analytics event and at once asks to move to the Login state,
 * so its real work runs in Leave. Leave asks the resource module to prepare, then sends a fixed
 * batch of data queries without callbacks. On the first login it sends one more query whose
 * platform table result can switch anti-aliasing on. Finally it applies the stored anti-aliasing
 * choice to QualitySettings and logs a closing event.
 */
using System.Collections.Generic;
using UnityEngine;
using LJMessage = Cymevel.Mercenary2.Message;
using LJResInternal = Cymevel.Mercenary2.Resource.Internal;
using LJDt = Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2.Main.Internal
{
    /// <summary>
    /// 进入自动下载是状态
    /// </summary>
    internal class LJMSDownLoad : LJMainState
    {
        /// <summary>
        /// Set only by OnDataQuery when the platform config arrives.
        /// </summary>
        Data.LJDtPlatFormCfg platformCfg;
        public LJMSDownLoad()
        {
        }

        public override void Enter()
        {
            TalkingDataShareSdk.LJTalkingDataShareSdkScript.Instance.OnEvent("200001-自动更新开始", null);
            
            // The state change is requested on entry, so the setup below runs when this state is
            // left.
            LJGame.Instance.SendMessage(this, LJMessage.MsgTarget.Main, new LJMessage.LJMsgMainChangeState
            {
                NextState = MainStateEnum.Login
            });
            
        }

        public override void Update()
        {
      
        }

        public override void Leave()
        {
            LJGame.Instance.SendMessage(this, LJMessage.MsgTarget.Resource, new LJMessage.LJMsgResPrepare());

            // These queries pass no callback, so this state never reads their results.
            LJGame.Instance.SendMessage(this, LJMessage.MsgTarget.Data, new LJMessage.LJMsgDtQuery
                            (17, null, new LJDt.LJData.QPAll()));

            LJGame.Instance.SendMessage(this, LJMessage.MsgTarget.Data, new LJMessage.LJMsgDtQuery
                            (18, null, new LJDt.LJData.QPAll()));

            LJGame.Instance.SendMessage(this, LJMessage.MsgTarget.Data, new LJMessage.LJMsgDtQuery
                            (10, null, new LJDt.LJData.QPAll()));

            LJGame.Instance.SendMessage(this, LJMessage.MsgTarget.Data, new LJMessage.LJMsgDtQuery
                           (4, null, new LJDt.LJData.QPAll()));

            LJGame.Instance.SendMessage(this, LJMessage.MsgTarget.Data, new LJMessage.LJMsgDtQuery
                            (12, null, new LJDt.LJData.QPAll()));

			LJGame.Instance.SendMessage(this, LJMessage.MsgTarget.Data, new LJMessage.LJMsgDtQuery
							(1, null, new LJDt.LJData.QPAll()));

			LJGame.Instance.SendMessage(this, LJMessage.MsgTarget.Data, new LJMessage.LJMsgDtQuery
							(16, null, new LJDt.LJData.QPAll()));

			LJGame.Instance.SendMessage(this, LJMessage.MsgTarget.Data, new LJMessage.LJMsgDtQuery
							(14, null, new LJDt.LJData.QPAll()));

			LJGame.Instance.SendMessage(this, LJMessage.MsgTarget.Data, new LJMessage.LJMsgDtQuery
							(15, null, new LJDt.LJData.QPAll()));

            LJGame.Instance.SendMessage(this, LJMessage.MsgTarget.Data, new LJMessage.LJMsgDtQuery
                            (30, null, new LJDt.LJData.QPAll()));

			LJGame.Instance.SendMessage(this, LJMessage.MsgTarget.Data, new LJMessage.LJMsgDtQuery
							(37, null, new LJDt.LJData.QPAll()));

			LJGame.Instance.SendMessage(this, LJMessage.MsgTarget.Data, new LJMessage.LJMsgDtQuery
							(11, null, new LJDt.LJData.QPAll()));

			LJGame.Instance.SendMessage(this, LJMessage.MsgTarget.Data, new LJMessage.LJMsgDtQuery
							(38, null, new LJDt.LJData.QPAll()));

			LJGame.Instance.SendMessage(this, LJMessage.MsgTarget.Data, new LJMessage.LJMsgDtQuery
							(41, null, new LJDt.LJData.QPAll()));

            // The flag is set before the query is sent, so this branch runs only while the stored
            // setting is still false.
            if (LJDt.LJPlayerSetting.Instance.FirstLogin == false)
            {
                LJDt.LJPlayerSetting.Instance.FirstLogin = true;
                // Whether OnDataQuery's change reaches QualitySettings in this call depends on
                // whether the data module answers before the anti-aliasing check below.
                LJGame.Instance.SendMessage(this, LJMessage.MsgTarget.Data,
                                            new LJMessage.LJMsgDtQuery(50, OnDataQuery, new LJDt.LJData.QPAll()));
               
            }
            // Anti-aliasing is either 8 samples or off; there is no middle setting.
            if (LJDt.LJPlayerSetting.Instance.ToggleAniAliasing)
            {


                    QualitySettings.antiAliasing = 8;
            }
            else
                QualitySettings.antiAliasing = 0;
            // Records the value just applied, so later code can compare against it.
            LJDt.LJPlayerSetting.Instance.lastAniAliasing = LJDt.LJPlayerSetting.Instance.ToggleAniAliasing;
            TalkingDataShareSdk.LJTalkingDataShareSdkScript.Instance.OnEvent("200002-自动更新结束", null);
        }
        void OnDataQuery(LJDt.LJData data)
        {
            // Any other data type is ignored.
            if (data is LJDt.LJDtPlatFormCfg)
            {
                platformCfg = data as LJDt.LJDtPlatFormCfg;

                List<int> list = platformCfg.GetTabKeys();
                string platform = LJPerformanceManager.Instance.GetDevicePlatformString();
                for (int i = 0; i < list.Count; ++i)
                {
                    LJDt.LJDtPlatFormTab tab = platformCfg.GetTab(list[i]) as LJDt.LJDtPlatFormTab;
                    // This is a prefix match, and the first matching row switches anti-aliasing
                    // on. For example, a device string "ABC-123" matches a row whose Platform is
                    // "ABC". An empty device string never matches.
                    if (!string.IsNullOrEmpty(platform)&&platform.StartsWith(tab.Platform))
                    {
                        LJDt.LJPlayerSetting.Instance.ToggleAniAliasing = true;
                        break;
                    }
                }
                // Keeps the recorded value in step with the new default.
                LJDt.LJPlayerSetting.Instance.lastAniAliasing = LJDt.LJPlayerSetting.Instance.ToggleAniAliasing;

            }
        }

    }
}
