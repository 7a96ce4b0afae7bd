/*
 * Shows the name of a newly opened map by playing an alpha tween on a child element, and hides the
 * panel when that tween finishes. While it fills the label, it also records the map in player
 * settings and sets the map data's ShowEvaluatePanel flag.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using UnityEngine;
using Cymevel.MercenarySoldier2.Protocols;


namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelNewMapHint : LJUIPanel
    {
        private LJUILabel _labelName;

        private TweenAlpha _tween;

        public LJUIPanelNewMapHint(int id) : base(id)
        {

        }

        public override void IntialValues()
        {
            _labelName = FindWidget<LJUILabel>("LJUILabelName");
            _tween = FindChild("LJUIPointOut", cachedTransform).GetComponent<TweenAlpha>();

            // The finish callback is the only shown path that closes this panel.
            _tween.SetOnFinished(OnTweenFinish);
        }

        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (!base.Show(arg))
            {
                return false;
            }
            FillData();
            return true;
        }

        public override void Destroy()
        {
            // While the scale animation is unfinished, only delayDestroy is set and the fields
            // stay intact.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }
            _labelName = null;
            _tween = null;
            base.Destroy();
        }
        private void FillData()
        {
            //在协议数据中查看,打印可知新开启的地图id
            LJDtMapTab tab = LJMapManager.Instance.GetMapTab(LJUIDataMap.Instance.NewOpenMapId);

            // If the id has no map table, nothing is set and the tween is not started.
            if (tab != null)
            {
                _labelName.SetTextByKeyWord(tab.MapName, string.Empty, string.Empty);
                // The tween is rewound before playing so that a repeated show fades in again from
                // the start.
                _tween.ResetToBeginning();
                _tween.PlayForward();

                // Example: LastOpenMap 5 and a new General map 7 stores 7 and sets the flag to
                // true; showing map 7 again sets it to false.
                if (LJPlayerSetting.Instance.LastOpenMap != LJUIDataMap.Instance.NewOpenMapId
                    && tab.MapType == (int)LJMapType.General)
                {
                    LJPlayerSetting.Instance.LastOpenMap = LJUIDataMap.Instance.NewOpenMapId;
                    LJUIDataMap.Instance.ShowEvaluatePanel = true;
                }
                else
                {
                    LJUIDataMap.Instance.ShowEvaluatePanel = false;
                }
            }
        }

        private void OnTweenFinish()
        {
            LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.NewMapHint);
        }
    }
}
