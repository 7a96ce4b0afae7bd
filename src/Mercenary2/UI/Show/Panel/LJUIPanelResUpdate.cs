/*
 * Shows the progress of a resource download, reading counts and speed from the game's resource
 * update manager on a half-second timer. Show expects an object array: the first entry is the load
 * state and the second is the callback to run once all resources are downloaded. It resets the
 * progress to zero and starts the timer. Each tick either reports a disk space shortage and offers
 * the OK button, or updates the counts, the bar and, once a second, a waiting or speed text. When
 * every file is done it shows success and stops the timer. OK then either retries after a disk
 * check or finishes the download.
 */
using Cymevel.Mercenary2.Main.Internal;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using System;
using System.Text;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelResUpdate : LJUIPanel
    {
        private LJUILabel mCurStateLabel;
        private LJUIProgressBar mProgress;
        private LJUILabel mProgressLabel;

        private LJUIButton mOKButton;

        private LJUILabel mUpdatingLabel;

        private int mTotalFile;
        private int mTimerID;

        private float mDotTime;

        private int mDotCount;

        private OnAllResDownloaded mResHandle;

        /// <summary>
        /// This flag is set to false in IntialValues. Both the disk-shortage branch and completion
        /// call AddOKHandlerOnce, and this flag keeps them from adding the handler twice.
        /// </summary>
        private bool mOKHandlerAdded;

		/// <summary>
		/// The load state is passed to every count query on the update manager, so the counts are
		/// per state.
		/// </summary>
		public int LoadState;
		
        public LJUIPanelResUpdate(int id)
            : base(id) { }

        #region IUIPanel

        public override void IntialValues()
        {
            base.IntialValues();

            mCurStateLabel = FindWidget<LJUILabel>("LJUILabelResourceExplain");
            mProgress = FindWidget<LJUIProgressBar>("LJUIProgressHeroNoGain0");
            mProgressLabel = FindWidget<LJUILabel>("LJUILabelNumber0");
            mOKButton = FindWidget<LJUIButton>("LJUIButtonOk");
            mOKHandlerAdded = false;
            mUpdatingLabel = FindWidget<LJUILabel>("LJUILabelResourceIng");
        }

        public override void Destroy()
        {
            mCurStateLabel = null;
            mProgress = null;
            mProgressLabel = null;

            mOKButton = null;

            mUpdatingLabel = null;

            base.Destroy();
        }

        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (!base.Show(arg))
                return false;

            // args[0] must be a boxed int, and args[1] the completion callback or null; a wrong
            // entry type in args[0] fails the cast.
            object[] args = arg.obj as object[];

            LoadState =(int)args[0];
			
            mResHandle = args[1] as OnAllResDownloaded;

            mOKButton.Visible = false;
            mUpdatingLabel.Visible = true;

            this.mCurStateLabel.SetText(string.Format(LJUIUtils.Instance.GetString("ResourceUpdateInfo"), LJGame.Instance.ResUpdateManager.GetNeedUpdateNum(LoadState)));
            
            this.mProgress.SetValue(0.0f);
            this.mProgressLabel.SetText(string.Format("0/{0}", LJGame.Instance.ResUpdateManager.GetNeedUpdateNum(LoadState)));
            // The total is fixed when the panel is shown, and every tick measures progress against
            // it.
            this.mTotalFile = LJGame.Instance.ResUpdateManager.GetNeedUpdateNum(LoadState);

            mTimerID = SetTimer(0.5f, OnTimer);

            this.mDotTime = Time.time;

            SetPanelDepth(213);

            return true;
        }

        #endregion

        private void OnTimer(System.Object o)
        {
            //disk not enough space to download the setting files.
            if (LJGame.Instance.ResUpdateManager.InterputByDiskSpace)
            {
                this.mCurStateLabel.SetText(LJUIUtils.Instance.GetString("DiscSpaceLack"));
                this.mOKButton.Visible = true;
                // The handler is registered only once, however many ticks space is lacking.
                AddOKHandlerOnce();
                this.mProgressLabel.Visible = false;
                return;
            }

            // Progress is the total minus the files the manager still needs. For example, a total
            // of 20 with 5 remaining gives 15 done, a bar value of 0.75 and the label "15/20".
            int updatedCount = this.mTotalFile - LJGame.Instance.ResUpdateManager.GetRealNeedUpdateNum(LoadState);
            float stateValue = (float)updatedCount / (float)this.mTotalFile;
            this.mProgress.SetValue(stateValue);
            this.mProgressLabel.SetText(string.Format("{0}/{1}", updatedCount, mTotalFile));

            // The text is refreshed at most once a second. mDotCount rises before use, and its
            // value modulo 3 gives one to three dots padded with spaces to three characters. For
            // example, a count of 1 gives two dots and one space, ".. ", and a count of 3 gives
            // one dot and two spaces.
            if (Time.time - mDotTime >= 1.0f)
            {
                mDotCount++;
                mDotTime = Time.time;
                StringBuilder sb = new StringBuilder();

                for (int i = 0; i <= mDotCount % 3; i++)
                {
                    sb.Append(".");
                }
                for (int i = 0; i < 2 - mDotCount % 3; i++)
                {
                    sb.Append(" ");
                }

                //Network wait
                if (LJGame.Instance.ResUpdateManager.DownloadSpeed <= LJGame.Instance.ResUpdateManager.LowSpeedValue)
                {
                    this.mUpdatingLabel.SetText(LJUIUtils.Instance.GetString("NetworkWaiting") + sb.ToString());
                }
                else
                {
                    // The speed is divided by 1024 and truncated, so 51200 is shown as 50 followed
                    // by "Kb/s".
                    this.mUpdatingLabel.SetText(string.Format(LJUIUtils.Instance.GetString("DownloadSpeed"), (int)(LJGame.Instance.ResUpdateManager.DownloadSpeed / 1024.0f)) + "Kb/s");
                }
            }

            // Completion needs the done count to match the total exactly. The timer is then
            // cancelled so the counts are no longer polled.
            if (updatedCount == this.mTotalFile)
            {
                this.mUpdatingLabel.Visible = false;

                this.mOKButton.Visible = true;
                AddOKHandlerOnce();

                this.mCurStateLabel.SetText(LJUIUtils.Instance.GetString("DownloadSucceed"));

                CancelTimer(mTimerID);
            }
        }

        private void AddOKHandlerOnce()
        {
            if (mOKHandlerAdded)
                return;
            mOKHandlerAdded = true;
            this.mOKButton.AddMsgHandler(OnOKButtonPressed);
        }

        private void OnOKButtonPressed(System.Object o)
        {
            //disk is not enough
            if (LJGame.Instance.ResUpdateManager.InterputByDiskSpace)
            {
                LJGame.Instance.ResUpdateManager.CheckDiskSpace();

                if (!LJGame.Instance.ResUpdateManager.InterputByDiskSpace)
                {
                    this.mOKButton.Visible = false;
                    this.mProgressLabel.Visible = true;
                    this.mCurStateLabel.SetText(string.Format(LJUIUtils.Instance.GetString("ResourceUpdateInfo"), LJGame.Instance.ResUpdateManager.GetNeedUpdateNum(LoadState)));
                    LJGame.Instance.ResUpdateManager.ContinueDownload();
                }
            }
            else
            {
                // After a completed download the panel is hidden first. The manager's reserve is
                // then removed, and the callback given to Show runs last when it is set.
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((int)LJUIDefine.PanelId.UIPanelResUpdate));
				LJGame.Instance.ResUpdateManager.RemoveReserve();
                if (mResHandle != null)
                    mResHandle();
            }
        }

    }
}
