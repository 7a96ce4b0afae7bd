/*
 * Shows the mail list panel. IntialValues binds the scroll list, close button and no-mail label,
 * and SetData rebuilds one row per MailItem from an LJUIDataMail. Each row's message button keeps
 * its row index as text in userData. Clicking it parses that index, stores it in the shared
 * LJUIDataMail.Instance and sends MailClickEvent, so handlers of that event read the selection
 * from the shared instance. GetData writes the remembered index to that same instance before
 * returning it.
 */
using System;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
	public class LJUIPanelMail : LJUIPanel
	{
		public const string CloseBtnClickEvent = "CloseBtnClickEvent";
		public const string MailClickEvent = "MailClickEvent";
		
		private LJUIScrollist mailList;
		private LJUIButton closeBtn;
		/// <summary>
		/// -1 means no row has been clicked yet; GetData copies it into LJUIDataMail.Instance, so
		/// callers see -1 until OnMailClick runs.
		/// </summary>
		private int selMailIndex = -1;
		private LJUILabel labelNoMail;
		
		public LJUIPanelMail(int id) : base(id)
		{
			
		}
		
		public override void IntialValues()
		{
			mailList = FindWidget<LJUIScrollist>("LJUIScrollListMail");
			closeBtn = FindWidget<LJUIButton>("LJUIButtonClose");
			labelNoMail = FindWidget<LJUILabel>("LJUILabelNoMail");
			closeBtn.AddMsgHandler(OnCloseBtnClick);
			// Starts the list empty so no rows show until SetData fills it.
			mailList.ClearItem();
		}
		
		private void OnCloseBtnClick(object obj)
		{
			SendMessage(CloseBtnClickEvent);
		}
		
		private void OnMailClick(object obj)
		{
			// userData holds the row index written in UpdateMailList, for example "2" for the
			// third row, which is also that mail's position in data.mailList.
			selMailIndex = int.Parse(((LJUIButton)obj).userData);
			LJUIDataMail mailPanel = LJUIDataMail.Instance;
			mailPanel.selMailIndex = selMailIndex;
			SendMessage(MailClickEvent);
		}
		
		private void UpdateMailList(LJUIDataMail data)
		{
			if (mailList != null && data != null)
			{
				mailList.ClearItem();
				// An empty mail list shows the no-mail label, and CreateItems is still called with
				// a count of zero.
				if(data.mailList.Count == 0)
				{
					labelNoMail.SetVisible(true);
				}
				// Rows are named "LJUIItem0", "LJUIItem1" and so on, and count below addresses
				// them by the same suffix; if creation fails, no row is filled.
				bool re = mailList.CreateItems(data.mailList.Count, "LJUIItem");
				if (re)
				{
					int count = 0;
					foreach (MailItem mail in data.mailList)
					{
						string titile = mail.title;
						string from = mail.from;
						string time = mail.time;
						bool isReaded = mail.isReaded;
						
						LJUILabel mailTitile = mailList.FindWidget<LJUILabel>("LJUIItem"+count,"LJUILabelMailTitle");
						LJUILabel mailPlayer = mailList.FindWidget<LJUILabel>("LJUIItem"+count,"LJUILabelMailPlayer");
						LJUILabel mailTime = mailList.FindWidget<LJUILabel>("LJUIItem"+count,"LJUILabelMailTime");
						LJUIButton messageBtn = mailList.FindWidget<LJUIButton>("LJUIItem"+count,"LJUIButtonMailMessage");
						LJUIImage mailOpen = mailList.FindWidget<LJUIImage>("LJUIItem"+count,"LJUIImageMailOpen");
						LJUIImage mailClose = mailList.FindWidget<LJUIImage>("LJUIItem"+count,"LJUIImageMailClose");	
						LJUIImage noticeImg = mailList.FindWidget<LJUIImage>("LJUIItem"+count,"LJUIImageNotice");	
						
						messageBtn.AddMsgHandler(OnMailClick);
						// The index is stored as text because userData is a string; OnMailClick
						// parses it back.
						messageBtn.userData = count.ToString();
						
						mailTitile.SetTextByKeyWord(titile, string.Empty, string.Empty);
						mailPlayer.SetTextByKeyWord(from, string.Empty, string.Empty);
						mailTime.SetTextByKeyWord(time, string.Empty, string.Empty);
						
						// Read mails show the open image, while unread mails show the closed image
						// plus the notice image.
						if (isReaded)
						{
							mailOpen.SetVisible(true);
							mailClose.SetVisible(false);
							noticeImg.SetVisible(false);
						}
						else
						{
							mailOpen.SetVisible(false);
							mailClose.SetVisible(true);
							noticeImg.SetVisible(true);
						}
						count++;
					}
				}
			}
		}
		
		public override bool SetData(LJUIData data)
		{
			// Returns true only when the base accepts the data and it is an LJUIDataMail;
			// otherwise the list is left as it was.
			if (base.SetData(data))
			{
				if(data is LJUIDataMail)
				{
					UpdateMailList(data as LJUIDataMail);
					return true;
				}
			}
			return false;
		}
		
		public override object GetData(Type type)
		{
			// Only LJUIDataMail is served, and any other type gets null.
			if(type.Equals(typeof(LJUIDataMail)))
			{
				LJUIDataMail mailPanel = LJUIDataMail.Instance;
				mailPanel.selMailIndex = selMailIndex;
				return mailPanel;
			}
			return null;
		}

		public override void Destroy ()
		{
			// While the scale animation is not done, this only sets delayDestroy and returns,
			// leaving every widget reference in place.
			if(!isScaleDone)
			{
				delayDestroy = true;
				return;
			}
			mailList = null;
			closeBtn = null;
			labelNoMail = null;
			base.Destroy ();
		}
	}
}
