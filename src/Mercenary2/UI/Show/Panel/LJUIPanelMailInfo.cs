/*
 * Shows one mail's title, sender and body. SetData uses the passed object only for its type check.
 * It reads the selected index from LJUIDataMail.Instance, which the list panel sets when a row is
 * clicked. UpdateMail fills the labels from the mail's mailInfo, turns a price token in the body
 * into a "$" amount, and then lays out the children of "LJUIItem1" again.
 */
using System;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using UnityEngine;


namespace Cymevel.Mercenary2.UI.Show.Panel
{	
	public class LJUIPanelMailInfo : LJUIPanel
	{
		public const string CloseBtnClickEvent = "CloseBtnClickEvent";
		
		private LJUILabel titleLabel;
		private LJUILabel fromLabel;
		private LJUILabel contentLabel;
		private LJUIButton closeBtn;
		private Transform layOutTran;
		
		
		public LJUIPanelMailInfo(int id) : base(id)
		{
			
		}
		
		public override void IntialValues()
		{
			titleLabel = FindWidget<LJUILabel>("LJUILabelMailTitle");
			fromLabel = FindWidget<LJUILabel>("LJUILabel3");
			contentLabel = FindWidget<LJUILabel>("LJUILabel2");
			closeBtn = FindWidget<LJUIButton>("LJUIButtonMailControl");
			closeBtn.AddMsgHandler(OnCloseBtnClick);
			// Container whose children UpdateMail lays out again after the labels change.
			layOutTran = FindChild("LJUIItem1",cachedTransform);
		}
		
		private void OnCloseBtnClick(object obj)
		{
			SendMessage(CloseBtnClickEvent);
		}
		
		public override bool SetData (LJUIData data)
		{
			if (base.SetData(data))
			{
				if(data is LJUIDataMail)
				{
					LJUIDataMail mailData = LJUIDataMail.Instance;
					// Skips the update for -1 (no selection) or an index past the end of the list,
					// leaving the labels unchanged.
					if(mailData.selMailIndex >=0 && mailData.selMailIndex < mailData.mailList.Count)
					{
						UpdateMail(mailData.mailList[mailData.selMailIndex]);
					}
				}
			}
			// Returns false in every case, even after a mail was shown.
			return false;
		}
		
		private void UpdateMail(MailItem mail)
		{
			if(titleLabel != null)
			{
				titleLabel.SetTextByKeyWord(mail.mailInfo.title, string.Empty, string.Empty);
			}
			if(fromLabel != null)
			{
				fromLabel.SetTextByKeyWord(mail.mailInfo.from, string.Empty, string.Empty);
			}
			if(contentLabel != null)
			{
				string content = mail.mailInfo.content;
				// Only the first "#Price...#" token is replaced, and the whole token is swapped
				// for its cost shown as a price. For "Buy #Price|5# now", tmpKey is "#Price|5#" and cost is
				// "5".
				if(content.Contains("#Price"))
				{
					int firstIndex = content.IndexOf("#Price");
					// For "Buy #Price|5# now", firstIndex is 4 and the closing "#" is at 12, so
					// tmpKey has length 12-4+1 = 9.
					int secondIndex = content.IndexOf("#",firstIndex+1);
					string tmpKey = content.Substring(firstIndex,secondIndex - firstIndex +1);
					int splitIndex = tmpKey.IndexOf('|');
					// Takes the text between '|' and the closing '#': with tmpKey "#Price|5#",
					// splitIndex is 6 and the length is 9-2-6 = 1, which gives "5".
					string cost = tmpKey.Substring(splitIndex+1,tmpKey.Length - 2 - splitIndex);
					// Replace swaps every occurrence of this exact token, so identical copies
					// elsewhere in the body also become "$5".
					content = content.Replace(tmpKey,"$" + cost);
				}
				contentLabel.SetText(content);
			}
			UIUtils.LayoutChild(layOutTran);
		}

		public override void Destroy ()
		{
			// While the scale animation is not done, this only flags delayDestroy and keeps the
			// references.
			if(!isScaleDone)
			{
				delayDestroy = true;
				return;
			}
			titleLabel = null;
			fromLabel = null;
			contentLabel = null;
			closeBtn = null;
			layOutTran = null;
			
			base.Destroy ();
		}
	}
}
