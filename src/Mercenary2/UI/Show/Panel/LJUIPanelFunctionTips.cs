/*
 * Shows the function-open tip. IntialValues binds four widgets and queries the function-open
 * config. SetData passes the tip data to Refresh, which finds the config row by funcType, writes
 * that row's texts and icon, then replays the fade tween. If the config has not arrived yet,
 * Refresh stores the data and the query answer replays it.
 */
using UnityEngine;

using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;

using Cymevel.MercenarySoldier2.Protocols;

using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
     /**
     * UI面板-系统功能开启提示
     */
    public class LJUIPanelFunctionTips : LJUIPanel
    {
        private LJUILabel labelTipsInfo = null;
        private LJUILabel nameLabel = null;
        private LJUILabel topLabel = null;
        private LJUIImage buildingIcon = null;

        /// <summary>
        /// funCfg stays null until the query answers. Until then, fdata and isDelayShow hold the
        /// refresh waiting for it.
        /// </summary>
        private LJDtFunctionOpenCfg funCfg = null;
        private bool isDelayShow;
        private LJUIDataFunctionTips fdata = null;
        
        public LJUIPanelFunctionTips(int id) : base(id)
        { }
        public override void IntialValues()
        {
            labelTipsInfo = FindWidget<LJUILabel>("LJUILabelFunction");
            nameLabel = FindWidget<LJUILabel>("LJUILabelFunctionName");
            topLabel = FindWidget<LJUILabel>("LJUILabelFunctionOpen");
            buildingIcon = FindWidget<LJUIImage>("LJUIImageFunctionIcon");

            //数据查询 功能开启
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtQuery(37, OnDataQuery,
                    new LJData.QPAll()));
        }
        //显示数据
        public override bool SetData(LJUIData data)
        {
            // If the base SetData refuses the data, nothing is drawn and false is returned.
            if (base.SetData(data))
            {
                LJUIDataFunctionTips tData = data as LJUIDataFunctionTips;
                Refresh(tData);
                return true;
            }
            else
            {
                return false;
            }
        }
        //数据查询处理
        private void OnDataQuery(LJData data)
        {
            if (data is LJDtFunctionOpenCfg)
            {
                funCfg = data as LJDtFunctionOpenCfg;
            }
            // Replays the stored data when a refresh was requested before the config arrived.
            if (isDelayShow)
            {
                Refresh(fdata);
            }
        }

        /// <summary>
        /// Adds nothing beyond the base result.
        /// </summary>
        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (!base.Show(arg))
            {
                return false;
            }
            return true;
        }
        private void Refresh(LJUIDataFunctionTips data)
        {
            if (funCfg != null)
            {
                LJFunTypeEnum ftype = data.funcType;
                // The row is found by funcType cast to int. If no row matches, the labels keep
                // their old text but the fade still replays.
                LJDtFunctionOpenTab tabData = funCfg.GetTab((int)ftype) as LJDtFunctionOpenTab;
                if (tabData != null)
                {
                    string functionName = tabData.BuildingName;
                    int buildingID = tabData.FunctionID;
                    string functionOpen = tabData.FunctionOpen;
                    string functionInfo = tabData.FunctionInfo;

                    // Each row field goes through SetTextByKeyWord with two empty extra arguments;
                    // the icon is set from FunctionID.
                    labelTipsInfo.SetTextByKeyWord(functionInfo, string.Empty, string.Empty);
                    nameLabel.SetTextByKeyWord(functionName, string.Empty, string.Empty);
                    topLabel.SetTextByKeyWord(functionOpen, string.Empty, string.Empty);
                    buildingIcon.SetIcon(buildingID);
                }
                //重置
                resetTweenAlpha();
            }
            else
            {
                fdata = data;
                isDelayShow = true;
            }
        }

        //重置渐渐消失
        private void resetTweenAlpha()
        {
            // Takes the first TweenAlpha under the panel and restarts it from the beginning, so
            // each tip fades in anew. If there is no tween, nothing animates.
            TweenAlpha tweenAlpha = cachedTransform.gameObject.GetComponentInChildren<TweenAlpha>();
            if (tweenAlpha == null)
            {
                return;
            }
            tweenAlpha.ResetToBeginning();
            tweenAlpha.PlayForward();
        }
    }

}
