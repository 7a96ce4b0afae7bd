/*
 * Runs the first-start movie screen. IntialValues binds the go button and tip label. Show
 * schedules a 0.5-second one-shot timer, whose callback either sends GoBtnClick or marks the video
 * as played. Resuming after playback schedules a second timer that sends GoBtnClick. GoBtnClick is
 * the string the first-movie logic matches on.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelFirstMovie : LJUIPanel
    {
        public const string GoBtnClick = "GoBtnClick";
        private LJUIButton goBtn;
        private bool isPlayVideo;
        private LJUILabel tipLabel;

        public LJUIPanelFirstMovie(int id)
            : base(id)
        {
        }

        public override void IntialValues()
        {
            // The handler attachment and label text just below use both lookup results, so these
            // names must match widgets in the panel.
            goBtn = FindWidget<LJUIButton>("LJUIButtonGo", (UnityEngine.Transform)null, true);
            tipLabel = FindWidget<LJUILabel>("TipsLabel", (UnityEngine.Transform)null, true);
            goBtn.AddMsgHandler(OnGoBtnClick);
            tipLabel.SetText(LJUIUtils.Instance.GetString("PhoneVideo"),0);
        }

        private void OnGoBtnClick(object obj)
        {
            SendMessage(GoBtnClick);
        }

        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (base.Show(arg))
            {
                SetTimer(0.5f, DelayShowMovie, false);
                return true;
            }

            return false;
        }

        /// <summary>
        /// If the shared played flag is already set, the callback goes straight to GoBtnClick.
        /// Otherwise it sends GoBtnClick when isPlayVideo is false, or sets the shared flag when it
        /// is true. Every path then clears all timers.
        /// </summary>
        private void DelayShowMovie(object obj)
        {
            if (!LJUIUtils.isPlayedVideo)
            {
                if (!isPlayVideo)
                {
                    SendMessage(LJUIPanelFirstMovie.GoBtnClick);
                }
                else
                {
                    LJUIUtils.isPlayedVideo = true;
                }
            }
            else
            {
                SendMessage(GoBtnClick);
            }

            ClearAllTimer();
        }

        public override void OnResume()
        {
            base.OnResume();
            // Only with isPlayVideo set does resuming hide the tip and schedule DelayShowLogin 0.5
            // seconds later, which clears the timers and sends GoBtnClick.
            if (isPlayVideo)
            {
                tipLabel.SetVisible(false);
                SetTimer(0.5f,DelayShowLogin, false);
            }
        }

        private void DelayShowLogin(object obj)
        {
            ClearAllTimer();
            SendMessage(GoBtnClick);
        }
    }
}
