/*
 * Pauses a fight while its panel is up. When the panel reports it was shown, the current Unity
 * time scale is saved and then set to zero, which freezes scaled time. Panel messages reach
 * OnPanelMsgHandler, which sends base panel events and button-name strings to separate switches.
 * The continue button restores the saved scale and hides the panel. The quit button forces normal
 * speed and ends the fight through the fight helper.
 */
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicFightPause : LJUILogic
    {
        /// <summary>
        /// Time scale that was in effect when the panel was shown; only the continue button reads
        /// it back.
        /// </summary>
        private float _timeScale;

        public LJUILogicFightPause(byte id, LJUIPanel panel)
            : base(id, panel)
        {
        }

        #region Implementation of ILJUILogic

        protected override bool Initial()
        {
            // The message handler is registered only when base initialisation succeeds, and that
            // result is passed up unchanged.
            if (base.Initial())
            {
                Panel.AddMsgHandler(OnPanelMsgHandler);
                return true;
            }
            return false;
        }

        #endregion

        #region Panel事件处理


        private void OnPanelMsgHandler(object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)(int)obj);
            }
            else if (obj is string)
            {
                string msgname = (string)obj;
                ProcessPanelMessage(msgname);
            }
        }

        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            switch (message)
            {
                case LJUIDefine.PanelBaseMessage.PanelShow:
                    // Saving must come before zeroing; if the two were swapped, the stored value
                    // would be 0 and continue would leave the game frozen.
                    _timeScale = Time.timeScale;
                    Time.timeScale = 0f;
                    break;
                case LJUIDefine.PanelBaseMessage.PanelHide:
                    break;
                case LJUIDefine.PanelBaseMessage.PanelDestory:
                    break;
            }
        }

        private void ProcessPanelMessage(string message)
        {
            switch (message)
            {
                case "QuitBtnEvent":
                    OnClickQuitBtn();
                    break;
                case "ContinueBtnEvent":
                    OnClickContinueBtn();
                    break;
            }
        }

        #endregion

        #region Panel事件处理器

        private void OnClickQuitBtn()
        {
            // Quit sets 1 rather than the saved value, so time runs at normal speed whatever it
            // was before the pause.
            Time.timeScale = 1f;
            if (LJUIHelperFight.Instance.FightType == LJFightType.PlunderAutoFight ||
                LJUIHelperFight.Instance.FightType == LJFightType.PlunderReplayFight)
            {
                LJUIHelperFight.Instance.OnFightEnd(LJFightEndAction.PlunderFightRepeat);
            }
            else
            {
                LJUIHelperFight.Instance.OnFightEnd(LJFightEndAction.FightAgain);
            }
        }

        private void OnClickContinueBtn()
        {
            Time.timeScale = _timeScale;
            LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.PanelFightPause);
        }

        #endregion

    }
}
