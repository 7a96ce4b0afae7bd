/*
 * Shows a reward mail, which has a title, sender, body, an optional progress bar and a scroll list
 * of money and item rewards. Its get button sends GetBtnClickEvent. SetData clears and hides the
 * list and starts a 0.2-second timer. DelayLayout then reads the selected mail from
 * LJUIDataMail.Instance, creates and fills the rows, and sets the progress display and button
 * state. It also shows the list and moves the sender label and bottom block to fit the text.
 */
using System;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using UnityEngine;


namespace Cymevel.Mercenary2.UI.Show.Panel
{	
	public class LJUIPanelMailReward : LJUIPanel
	{
		public const string GetBtnClickEvent = "GetBtnClickEvent";
		
		private LJUILabel fromLabel;
		private LJUILabel contentLabel;
		private LJUIButton getBtn;
		private LJUIScrollist scrollList;
		private LJUILabel titleLabel;
		private LJUIProgressBar mailProgressBar;
		private LJUILabel mailProgLabel;
		private GameObject mailProgressGO;
		private Transform topTran;
		private Transform bottomTran;
		
		public LJUIPanelMailReward(int id) : base(id)
		{
			
		}
		
		public override void IntialValues()
		{
			fromLabel = FindWidget<LJUILabel>("LJUILabel3");
			contentLabel = FindWidget<LJUILabel>("LJUILabel2");
			getBtn = FindWidget<LJUIButton>("LJUIButtonMailControl");
			scrollList = FindWidget<LJUIScrollist>("LJUIScrollPanelMailInfo");
			titleLabel = FindWidget<LJUILabel>("LJUILabelMailTitle");
			
			mailProgressBar = FindWidget<LJUIProgressBar>("2LJUIProgressHeroNoGain0");
			mailProgLabel = FindWidget<LJUILabel>("LJUILabelNumber0");
			// Found by full path under the panel rather than by FindWidget; DelayLayout toggles it
			// to show or hide the progress display.
			mailProgressGO = cachedTransform.Find("GameObject/LJUIAward/LJUIScrollPanelMailInfo/LJUIScrollPanelMailInfoList/UIMailInfoBg/LJUIBottom/0GameObject").gameObject;
			
			topTran = FindChild("Top",cachedTransform);
			bottomTran = FindChild("UIMailInfoBg",cachedTransform);
			
			getBtn.AddMsgHandler(OnGetBtnClick);
		}
		
		private void OnGetBtnClick(object obj)
		{
			SendMessage(GetBtnClickEvent);
		}
		
		public override bool SetData (LJUIData data)
		{
			if (base.SetData(data))
			{
				if(data is LJUIDataMail)
				{
						// Scrolls back to the start so a newly shown mail does not keep the
						// previous scroll offset.
						scrollList.ResetPosition();
						LJUIDataMail mailData = LJUIDataMail.Instance;
						// The mail comes from the shared instance's selMailIndex, not from the
						// data argument.
						MailInfo mail = mailData.mailList[mailData.selMailIndex].mailInfo;
						UpdateMailInfo(mail);
				}
			}
			// Returns false in every case.
			return false;
		}
		
		private void UpdateMailInfo(MailInfo mail)
		{
			UpdateAcc(mail);
		}
		
		private void UpdateAcc(MailInfo mail)
		{
			if (mail != null)
			{
				scrollList.ClearItem();
				// The list stays hidden while empty; DelayLayout refills it and shows it when the
				// timer fires.
				scrollList.SetVisible(false);
				// Schedules DelayLayout after 0.2 seconds; DelayLayout ends by clearing all of the
				// panel's timers.
				SetTimer(0.2f, DelayLayout, false);
			}
		}
		
		private void DelayLayout(object obj)
		{
			LJUIDataMail mailData = LJUIDataMail.Instance;
			// The selection is read again when the timer fires, so the mail shown is the one
			// selected at that moment.
			MailInfo mail = mailData.mailList[mailData.selMailIndex].mailInfo;
			if (scrollList != null)
			{
				// Money rows are named "LJUIAward0", "LJUIAward1" and so on, and item rows
				// "LJUIItem0" onward; the loops below use the same names with their index.
				scrollList.CreateItems(mail.Money.Count, "LJUIAward");
				scrollList.CreateItems(mail.Item.Count, "LJUIItem");
			}

			if(titleLabel != null)
			{
				titleLabel.SetTextByKeyWord(mail.title, string.Empty, string.Empty);
			}
			if(fromLabel != null)
			{
				fromLabel.SetTextByKeyWord(mail.from, string.Empty, string.Empty);
			}
			if(contentLabel != null)
			{
				contentLabel.SetText(mail.content);
			}
			
			// By default the progress display is hidden and the button enabled; only a parsed
			// progress entry changes them.
			mailProgressGO.SetActive(false);
			getBtn.SetEnable(true);
			if(!string.IsNullOrEmpty(mail.MailProgress) && mailProgressBar!=null)
			{
				// Only the first comma-separated entry is used, in the form "current|total". "3|5"
				// gives the label "3/5", a bar value of 0.6 and a disabled button, while "5|5"
				// gives 1.0 and an enabled button.
				string[] prog = mail.MailProgress.Split(',');
				if(prog.Length > 0)
				{
					string[] progArray = prog[0].Split('|');
					if(progArray.Length>1)
					{
						mailProgressGO.SetActive(true);
						int currentPro = int.Parse(progArray[0]);
						int totalPro = int.Parse(progArray[1]);
						mailProgLabel.SetText(string.Format("{0}/{1}",currentPro,totalPro));
						mailProgressBar.SetValue((float)currentPro/(float)totalPro);
						if(currentPro<totalPro)
						{
							getBtn.SetEnable(false);
						}
						else
						{
							getBtn.SetEnable(true);
						}
					}
				}
			}			
			

			for (int i = 0; i < mail.Money.Count; i++)
			{
				object icon = mail.Money[i].icon;
				int iconNum = mail.Money[i].Number;
				
				LJUIImage iconImg = scrollList.FindWidget<LJUIImage>("LJUIAward"+i, "LJUIImageAward");
				LJUILabel labelNum = scrollList.FindWidget<LJUILabel>("LJUIAward"+i, "LJUILabelAward");
				
				labelNum.SetText("x" + iconNum);
				
				// An icon is either a sprite name string or an int icon id; VipExp rows hide the
				// image and put localized "VipExp" text before the count.
				if (icon is string){
					iconImg.SetVisible(true);
					if (mail.Money[i].DropType==LJDropDownEnum.VipExp)
					{
						labelNum.SetText(LJUIUtils.Instance.GetString("VipExp")+ "x" + iconNum);
						iconImg.SetVisible(false);
					}else{
						iconImg.SetSpriteByName((string)icon);
					}
				}else{
					iconImg.SetIcon((int)icon);
				}
			}
			for (int i = 0; i < mail.Item.Count; i++)
			{
				object icon = mail.Item[i].icon;
				int iconNum = mail.Item[i].Number;

				LJUIImage iconImg = scrollList.FindWidget<LJUIImage>("LJUIItem"+i, "LJUIImageAwardIcon");
				LJUILabel labelNum = scrollList.FindWidget<LJUILabel>("LJUIItem"+i, "LJUILabelAwardNumber");
				LJUIImage sideIcon = scrollList.FindWidget<LJUIImage>("LJUIItem"+i, "LJUIImageSide");
				LJUIImage chipIcon = scrollList.FindWidget<LJUIImage>("LJUIItem"+i, "LJUIImageChipIcon1");
				labelNum.SetText("x" + iconNum);
				
				// The chip marker is only set for int icons, where it is shown for HeroFrag or
				// Frag items; string-icon rows leave it unchanged.
				if(icon is string){
					iconImg.SetSpriteByName((string)icon);
				}else{
					iconImg.SetIcon((int)icon);
					if (mail.Item[i].ItemType == LJItemTypeEnum.HeroFrag || mail.Item[i].ItemType == LJItemTypeEnum.Frag)
					{
						chipIcon.SetVisible(true);
					}else{
						chipIcon.SetVisible(false);
					}
				}
				// Every item row gets a frame sprite picked by item type and quality.
				sideIcon.SetSpriteByName(LJUIUtils.Instance.GetItemBIconByQuality(mail.Item[i].ItemType,mail.Item[i].Quality));
			}
				scrollList.SetVisible(true);
				// The LJUIBottom children are laid out again now that the rows exist and are
				// visible.
				UIUtils.LayoutChild(FindChild("LJUIBottom",cachedTransform));

			if(topTran!=null && bottomTran!=null)
			{
				// Puts the sender label 20 units below the content label's position minus its
				// current text height, so a longer body pushes the sender label down.
				fromLabel.cachedTransform.localPosition = new Vector2(fromLabel.cachedTransform.localPosition.x,contentLabel.cachedTransform.localPosition.y-contentLabel.GetSize().y-20);
				Vector2 topSize = NGUIMath.CalculateRelativeWidgetBounds(topTran).size;
				// Places the bottom block 80 units below the top block's measured height; with the
				// top at y 100 and a height of 300, newy is -280.
				float newy = topTran.localPosition.y - topSize.y - 80;
				bottomTran.localPosition = new Vector2(bottomTran.localPosition.x,newy);
			}
			// Clears every timer on the panel, including the one that called this method.
			ClearAllTimer();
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
			fromLabel = null;
			contentLabel = null;
			getBtn = null;
			scrollList = null;
			titleLabel = null;
			
			mailProgressBar = null;
			mailProgLabel = null;
			mailProgressGO = null;

			base.Destroy ();
		}
	}
}
