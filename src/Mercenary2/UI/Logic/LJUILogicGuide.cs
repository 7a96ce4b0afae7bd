/*
 * Shows the guide panel and keeps global guide state in step with it. Initial listens for panel
 * messages, registers for guide data changes and queries the guide trigger config, which
 * OnDataQueried stores. When a guide notice arrives, the matching config row is copied into an
 * LJUIDataGuide and passed to the panel. Panel show, hide and destroy set or clear the global
 * guide flags and save or restore Time.timeScale. A click either hides the panel or reports the
 * guide as finished and forwards the click to the current target.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Logic.Guide;
using Cymevel.Mercenary2.Logic.Battle;

namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicGuide : LJUILogic
    {
        private LJUIPanelGuide panelGuide;
        public LJDtGuideTriggerCfg guideTriggerCfg;
        /// <summary>
        /// Holds the time scale to restore when the panel goes away. It is first read when the
        /// object is built, then read again on each PanelShow.
        /// </summary>
        private float curTimeScale = Time.timeScale;

        public LJUILogicGuide(byte id, LJUIPanel panel) : base(id, panel)
        {
        }

        #region 初始化
        protected override bool Initial()
        {
            if (!base.Initial())
                return false;

            // Panel messages arrive either as a PanelBaseMessage value or as a plain string, and
            // OnPanelMsgHandler routes each kind.
            Panel.AddMsgHandler(OnPanelMsgHandler);      

            LJGame.Instance.SendMessage(this, MsgTarget.Data, 
                new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtGuide, OnDataChange));

            // The result is delivered to OnDataQueried. Until it arrives, guideTriggerCfg is null
            // and every guide notice hides the panel.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgGuideTrigger,
                OnDataQueried, new LJData.QPAll()));

            return true;
        }

        void OnPanelMsgHandler(System.Object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)obj);
            }
            else if (obj is string)
            {
                string Msg = (string)obj;
                ProcessPanelMessage(Msg);
            }
        }
        void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            switch (message)
            {
                case LJUIDefine.PanelBaseMessage.PanelShow:
                    {
                        // The scale is saved here, before the guide can change it, so that hide or
                        // destroy can put it back.
                        curTimeScale = Time.timeScale;
                        LJGlobal.isGuider = true;
                        break;
                    }
                case LJUIDefine.PanelBaseMessage.PanelHide:
                    {
                        LJGlobal.isGuider = false;
                        LJGlobal.isScreen = false;
                        LJGlobal.guiderTargetObj = null;
                        Time.timeScale = this.curTimeScale;
                        LJPVEBattle battle = LJBattle.Instance as LJPVEBattle;
                        // Outside a PVE battle, including when LJBattle.Instance is null, a
                        // restored double speed is dropped to normal. For example, a saved 2f
                        // becomes 1f, while a saved 1.5f stays 1.5f.
                        if (battle == null)
                        {
                            if (Time.timeScale == 2f)
                            {
                                Time.timeScale = 1f;
                            }
                        }
                        // Hide re-enables city control but keeps the data change handler, so
                        // notices still reach the panel while it is hidden.
                        LJBhvCityController.IsEnableControl = true;
                        break;
                    }
                case LJUIDefine.PanelBaseMessage.PanelDestory:
                    {
                        LJGlobal.isGuider = false;
                        LJGlobal.isScreen = false;
                        LJGlobal.guiderTargetObj = null;
                        Time.timeScale = this.curTimeScale;
                        // Removes the handler added in Initial, so a destroyed panel gets no more
                        // guide data.
                        LJGame.Instance.SendMessage(this, MsgTarget.Data,
                            new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtGuide, OnDataChange));
                        break;
                    }
            }
        }

        void ProcessPanelMessage(string message)
        {
            switch (message)
            {
                case "UIClickEvent":
                    OnUIClickEvent();
                    break;
            }
        }

        void OnUIClickEvent()
        {
            // With no target object, a click only hides the panel. Otherwise the guide named by
            // LJGlobal.GuideId is reported as finished before the click is passed on to the
            // target.
            if(LJGlobal.guiderTargetObj == null)
            {
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((byte)LJUIDefine.PanelId.Guide));
                return;
            }
            LJGame.Instance.SendMessage(this, MsgTarget.Guide, new LJMsgGuideFinish(LJGlobal.GuideId));
            LJGuideEventManager.GetSingleton.OnClick(LJGlobal.guiderTargetObj);
        }

        #endregion

        #region 数据接口
        void OnDataQueried(LJData data)
        {
            if (data is LJDtGuideTriggerCfg)
            {
                guideTriggerCfg = data as LJDtGuideTriggerCfg;
            }
        }



        void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            if (data is LJDtGuide)
            {
                LJDtGuide.OPGuideNotice opGuideNotice = null;
                // Each OPGuideNotice in the batch builds data and calls SetData. When a batch
                // holds several notices, the last one sent to the panel is the one left in effect.
                for (int i = 0; i < changeParams.Count; i++)
                {
                    LJDtOperationParam param = changeParams[i];

                    if (param is LJDtGuide.OPGuideNotice)
                    {
                        opGuideNotice = param as LJDtGuide.OPGuideNotice;
                        if (Panel != null)
                        {
                            LJUIDataGuide dataGuide = initLJUIDataGuide(opGuideNotice.guideId);
                            if (dataGuide != null)
                            {
                                Panel.SetData(dataGuide);
                            }
                        }

                    }
                }
            }
        }

        private LJUIDataGuide initLJUIDataGuide(int guideId)
        {
            // The fields are written onto the object returned by LJUIDataGuide.Instance rather
            // than onto a new object.
            LJUIDataGuide dataGuide = LJUIDataGuide.Instance;
            LJDtGuideTriggerTab tab = this.getGuideTab(guideId);
            // The tab is missing when the config has not loaded yet or the id is unknown. In that
            // case the panel is hidden and null is returned, so the caller skips SetData.
            if (tab == null)
            {
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((byte)LJUIDefine.PanelId.Guide));
                return null;
            }

            dataGuide.guideId = guideId;
            dataGuide.isGuider = tab.IsGuide;
            dataGuide.content = tab.Txt;
            dataGuide.guideDirection = (GuideDirection)tab.GuideDirection;
            dataGuide.cricleTargetName = tab.CirclePosition;
            dataGuide.panelOrScreenName = tab.PanelScene;
            // The circle target name and the target widget name are both taken from the same
            // CirclePosition column.
            dataGuide.targetWigetName = tab.CirclePosition;
            dataGuide.isScreen = tab.IsScreen;
            dataGuide.targetCaremaName = tab.CameraPosition;
            dataGuide.nextId = tab.NextId;
            dataGuide.isHightLight = tab.IsHightLight;

            // Each vector is parsed from a '|'-separated string, so "0|90|0" becomes (0, 90, 0).
            // Any other element count leaves whatever value the data object already held.
            List<float> tempList = LJStringConverter.StringToList<float>(tab.SphereRotataion, '|');
            if (tempList.Count == 3)
            {
                dataGuide.cityRotation = new Vector3(tempList[0], tempList[1], tempList[2]);
            }

            tempList = LJStringConverter.StringToList<float>(tab.CircleSize, '|');
            if (tempList.Count == 3)
            {
                dataGuide.CircleSize = new Vector3(tempList[0], tempList[1], tempList[2]);
            }
            tempList = LJStringConverter.StringToList<float>(tab.GuidePosition, '|');
            if (tempList.Count == 3)
            {
                dataGuide.guiderPosition = new Vector3(tempList[0], tempList[1], tempList[2]);
            }
            return dataGuide;
        }

        LJDtGuideTriggerTab getGuideTab(int guideId)
        {
            if (guideTriggerCfg == null)
            {
                return null;
            }
            // Because of the `as` cast, a row of another type gives null and takes the same hide
            // path as a missing row.
            return guideTriggerCfg.GetTab(guideId) as LJDtGuideTriggerTab;
        }     
        #endregion
    }
}
