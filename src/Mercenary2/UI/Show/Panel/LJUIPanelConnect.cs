/*
 * Panel shown while the client reconnects. Relogin data given to SetData starts a timer using its
 * fTimeScale. Each tick sends OkBtnEvent to the panel's handlers and re-arms a 5-second timer, up
 * to three times. After that, the connecting tips are swapped for the disconnected tips. The retry
 * button restores the connecting tips and sends one more attempt. Show and Hide keep
 * LJUIDataRelogin.bshow in step with visibility, and Hide cancels the timer and resets the count.
 */
using UnityEngine;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Data.Net;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
	public class LJUIPanelConnect : LJUIPanel
	{
		#region Members and Properties
		public LJINetRequest Res { get;set;}

		public const string OkBtnEvent = "OkBtnEvent";
		public const string RetryBtnClickEvent = "RetryBtnClickEvent";
		private Transform ConnectTipsTran;
		private Transform DisConectTipsTran;
		private LJUIButton ReTryBtn;

		/// <summary>
		/// Automatic attempts made since the panel was last hidden; the count is reset only in
		/// Hide.
		/// </summary>
		private int _retryCount = 0;
		#endregion

		public LJUIPanelConnect(int id)
			:
			base(id)
		{
		}

		public override void IntialValues()
		{
			this.ConnectTipsTran = this.FindChild("LJUITips2", this.cachedTransform, false);
			this.DisConectTipsTran = this.FindChild("LJUITips1", this.cachedTransform, false);
			this.ReTryBtn = this.FindWidget<LJUIButton>("LJUIButtonConnect", (UnityEngine.Transform)null, true);
            this.ReTryBtn.AddMsgHandler(this.OnRetryBtnClick);
			SetPanelDepth(213);
		}

		public override bool Show(LJMsgUIShow.MsgArg arg)
		{
			if (base.Show(arg))
			{
				LJUIDataRelogin.Instance.bshow = true;
				this.cachedTransform.localPosition = new Vector3(this.cachedTransform.localPosition.x, this.cachedTransform.localPosition.y, -1000f);

				return true;
			}

			return false;
		}

		private int appTimer = -1;
		public override bool SetData(LJUIData data)
		{
			if (base.SetData(data))
			{
				if (data is LJUIDataRelogin)
				{
					this.appTimer = this.SetTimer(LJUIDataRelogin.Instance.fTimeScale, this.OnTimeReConnect, true);
					this.ConnectTipsTran.gameObject.SetActive(true);
					this.DisConectTipsTran.gameObject.SetActive(false);
				}

				return true;
			}

			return false;
		}


		public override void Hide()
		{
			base.Hide();
			LJUIDataRelogin.Instance.bshow = false;
			this.CancelTimer(this.appTimer);
			_retryCount = 0;
		}

		
		private void OnTimeReConnect(object obj)
		{
			if (_retryCount < 3)
			{
				CancelTimer(this.appTimer);
				_retryCount++;
				this.appTimer = this.SetTimer(5f, this.OnTimeReConnect, true);
				SendMessage(OkBtnEvent);
			}
			else
			{
				this.ConnectTipsTran.gameObject.SetActive(false);
				this.DisConectTipsTran.gameObject.SetActive(true);
			}
		}

		private void OnRetryBtnClick(object obj)
		{
			this.ConnectTipsTran.gameObject.SetActive(true);
			this.DisConectTipsTran.gameObject.SetActive(false);
			// _retryCount is left as it is here. After three automatic retries, each click
			// therefore gives one attempt, and the next tick brings back the disconnected tips.
			this.CancelTimer(this.appTimer);
			this.appTimer = this.SetTimer(5f, this.OnTimeReConnect, true);
			SendMessage(OkBtnEvent);
		}


		public override void Destroy()
		{
		    // While the scale animation is unfinished, destruction is deferred by setting
		    // delayDestroy, and all references are kept.
		    if (!isScaleDone)
		    {
		        this.delayDestroy = true;
		        return;
            
		    }
			this.ConnectTipsTran = null;
            this.DisConectTipsTran = null;
            this.ReTryBtn = null;

            base.Destroy();
		}
	}
}
