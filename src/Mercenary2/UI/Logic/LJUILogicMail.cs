/*
 * Builds the mail list from the player's mail data and opens the info or reward detail panel for
 * the selected mail. Initial queries six configs and subscribes to player data changes;
 * OnDataQueried collects the configs, and UpdateMail turns each unexpired mail into a MailItem in
 * the shared LJUIDataMail singleton, sorts them newest first and hands them to the panel. Showing
 * the panel triggers a fresh mail query, a click opens or refreshes a detail panel, and mail add
 * or delete notices rebuild the list. The detail panel logics render from the same singleton.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Logic;
using Cymevel.Mercenary2.UI.Manager;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Logic
{
	public class LJUILogicMail : LJUILogic
	{
		private LJUIPanelMail mailPanel;
		
		private LJDtGameMasterCfg gameCfg;
		private LJDtPItemCfg itemCfg;
		private LJDtHeroCfg heroCfg;
		private LJDtEquipCfg equipCfg;
		private LJDtMapCfg mapCfg;
		/// <summary>
		/// Fallback sender name and receiver name, read from tab 0 of the game master config. They
		/// stay empty until all six configs have arrived, so mails built before then show an empty
		/// sender and receiver.
		/// </summary>
		private string cfgFromName = string.Empty;
		private string cfgToName = string.Empty;
		
		/// <summary>
		/// Last player data passed to UpdateMail; OnMailClick reuses it to rebuild the list without
		/// sending a new query.
		/// </summary>
		private LJDtPlayerMe pdt;
		
		private LJDtMailCfg mailCfg;
		
		public LJUILogicMail( byte id, LJUIPanel panel )
			:base(id, panel)
		{

		}
		
		protected override bool Initial()
		{
			if (base.Initial())
			{
				mailPanel = (LJUIPanelMail)(Panel);
				
				Panel.AddMsgHandler( new LJUIEventWidget.MessageListener( OnPanelMsgHandler ) );
				
				// The six config queries share OnDataQueried, which stores each result by its
				// type, so the answers may arrive in any order.
				LJGame.Instance.SendMessage( this, MsgTarget.Data, new LJMsgDtQuery( LJDataGlobal.IdDtCfgGameMaster, new DataQueryHandler( OnDataQueried ), new LJDtQueryParam[] { new LJData.QPAll() } ) );
				LJGame.Instance.SendMessage( this, MsgTarget.Data, new LJMsgDtQuery( LJDataGlobal.IdDtCfgItem, new DataQueryHandler( OnDataQueried ), new LJDtQueryParam[] { new LJData.QPAll() } ) );
				LJGame.Instance.SendMessage( this, MsgTarget.Data, new LJMsgDtQuery( LJDataGlobal.IdDtCfgEquipment, new DataQueryHandler( OnDataQueried ), new LJDtQueryParam[] { new LJData.QPAll() } ) );
				LJGame.Instance.SendMessage( this, MsgTarget.Data, new LJMsgDtQuery( LJDataGlobal.IdDtCfgHero, new DataQueryHandler( OnDataQueried ), new LJDtQueryParam[] { new LJData.QPAll() } ) );
				LJGame.Instance.SendMessage( this, MsgTarget.Data, new LJMsgDtQuery( LJDataGlobal.IdDtCfgMap, new DataQueryHandler( OnDataQueried ), new LJDtQueryParam[] { new LJData.QPAll() } ) );
				LJGame.Instance.SendMessage( this, MsgTarget.Data, new LJMsgDtQuery( LJDataGlobal.IdDtCfgMail, new DataQueryHandler( OnDataQueried ), new LJDtQueryParam[] { new LJData.QPAll() } ) );
				// Registered here and removed on PanelDestory, so mail add and delete notices
				// rebuild the list only while the panel exists.
				LJGame.Instance.SendMessage( this, MsgTarget.Data, new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtPlayerMe, new DataChangeHandler(OnDataChange)) ); 
				
				return true;
			}
			return false;
		}
		
		private void OnPanelMsgHandler(System.Object obj)
		{
			
			if(obj is LJUIDefine.PanelBaseMessage)
			{
				ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)(int)obj);
			}
			else if(obj is string)
			{
				if( ((string)obj).CompareTo("CloseBtnClickEvent") == 0)
				{
					OnCloseBtnClick();
				}
				else if( ((string)obj).CompareTo("MailClickEvent") == 0)
				{
					OnMailClick();
				}
			}
		}
		
		private void OnDataQueried(LJData data)
		{
			
			if (data is LJDtGameMasterCfg)
			{
				gameCfg = data as LJDtGameMasterCfg;
			}
			if (data is LJDtPItemCfg)
			{
				itemCfg = data as LJDtPItemCfg;
			}
			if (data is LJDtEquipCfg)
			{
				equipCfg = data as LJDtEquipCfg;
			}
			if (data is LJDtHeroCfg)
			{
				heroCfg = data as LJDtHeroCfg;
			}
			if (data is LJDtMapCfg)
			{
				mapCfg = data as LJDtMapCfg;
			}
			if( data is LJDtMailCfg )
			{
				mailCfg = data as LJDtMailCfg;
			}
			
			// The names are read only once every config is set. If any query answers again later,
			// tab 0 is read again.
			if(gameCfg == null || itemCfg == null || equipCfg == null 
				|| heroCfg == null || mapCfg == null || mailCfg == null)
				return;
			LJDtGameMasterTab tab = gameCfg.GetTab(0) as LJDtGameMasterTab;
			
			if(tab != null)
			{
				cfgFromName = tab.From;
				cfgToName = tab.Receiver;
			}
			
		}
		
		private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
		{
			if(message == LJUIDefine.PanelBaseMessage.PanelShow)
			{
				// Each show queries the mail part of the player data again; UpdateMail receives
				// the answer.
				UpdateMailList();
			}
			else if(message == LJUIDefine.PanelBaseMessage.PanelHide)
			{
				// Hiding the list also hides both detail panels, since they render the shared list
				// data.
				LJGame.Instance.SendMessage( this, MsgTarget.UI, new LJMsgUIHide( (byte)((byte)LJUIDefine.PanelId.PanelIdMailInfoPanel) ) );
				LJGame.Instance.SendMessage( this, MsgTarget.UI, new LJMsgUIHide( (byte)((byte)LJUIDefine.PanelId.PanelIdMailRewardPanel) ) );
			}
			else if(message == LJUIDefine.PanelBaseMessage.PanelDestory)
			{
				LJGame.Instance.SendMessage( this, MsgTarget.Data, new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtPlayerMe, new DataChangeHandler(OnDataChange)) ); 
			}
		}
		
		
		private void OnCloseBtnClick()
		{
			LJGame.Instance.SendMessage( this, MsgTarget.UI, new LJMsgUIHide( (byte)((byte)LJUIDefine.PanelId.PanelIdMailPanel) ) );
		}
		
		private void OnMailClick()
		{
			// selMailIndex indexes the shared mailList, so it is checked against the current
			// count. An out-of-range index does nothing.
			if(LJUIDataMail.Instance.selMailIndex >= 0
				&& LJUIDataMail.Instance.selMailIndex < LJUIDataMail.Instance.mailList.Count)
			{
				MailItem mail = LJUIDataMail.Instance.mailList[LJUIDataMail.Instance.selMailIndex];
				if(!mail.isReaded)
				{
					// A read operation is sent only for unread mail, so reopening a read mail
					// sends nothing.
					LJDtPlayerMe.OPMailRead opMailRead = new LJDtPlayerMe.OPMailRead();
					opMailRead.Id = mail.id;
					
					LJGame.Instance.SendMessage( this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtPlayerMe, new LJDtOperationParam[] { opMailRead } ) );
				}
				LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
				arg.IsModel = false;
				arg.IsCloseAuto = false;
				if(mail.template == MailTemplate.Info)
				{
					// An already open detail panel is refreshed in place through UpdataCb, which
					// the detail logic registers on show. Otherwise the panel is shown non-modal
					// and without auto-close.
					if(LJUIManager.IsPanelShow((byte)LJUIDefine.PanelId.PanelIdMailInfoPanel)
						&& LJUIDataMail.Instance.UpdataCb != null)
					{
						LJUIDataMail.Instance.UpdataCb.Invoke(null);
					}
					else
					{
						LJGame.Instance.SendMessage( this, MsgTarget.UI, new LJMsgUIShow( (byte)((byte)LJUIDefine.PanelId.PanelIdMailInfoPanel), arg) );
					}
				}
				else
				{
					if(LJUIManager.IsPanelShow((byte)LJUIDefine.PanelId.PanelIdMailRewardPanel)
						&& LJUIDataMail.Instance.UpdataCb != null)
					{
						LJUIDataMail.Instance.UpdataCb.Invoke(null);
					}
					else
					{
						LJGame.Instance.SendMessage( this, MsgTarget.UI, new LJMsgUIShow( (byte)((byte)LJUIDefine.PanelId.PanelIdMailRewardPanel), arg) );
					}
				}
				// Rebuilds the list from the cached player data; pdt is null only until the first
				// query answer.
				if(pdt != null)
				{
					UpdateMail(pdt);
				}
			}
		}
		
		
		
		private void UpdateMailList()
		{
			LJGame.Instance.SendMessage( this, MsgTarget.Data, new LJMsgDtQuery( LJDataGlobal.IdDtPlayerMe, new DataQueryHandler( UpdateMail ), new LJDtQueryParam[] { new LJDtPlayerMe.QPMail() } ) );
		}
		
		/// <summary>
		/// Negating the time comparison sorts newest first. If mail1 is later, CompareTo returns a
		/// positive value, which becomes negative, so mail1 goes first.
		/// </summary>
		private int CompareMail(MailItem mail1, MailItem mail2)
		{
			return -mail1.createTime.CompareTo(mail2.createTime);
		}
		
		/// <summary>
		/// Used as the query callback and also called from OnMailClick and OnDataChange. It caches
		/// the player data, clears the shared list and rebuilds it completely, so the list matches
		/// pdt.Mails minus expired mail.
		/// </summary>
		private void UpdateMail(LJData data)
		{
			pdt = data as LJDtPlayerMe;
			if(pdt == null)
				return;
			List<LJDtMail> mails = pdt.Mails;
			
			LJUIDataMail uidata = LJUIDataMail.Instance;
			uidata.mailList.Clear();
			
			foreach(LJDtMail tempMail in mails)
			{
				if(tempMail.EndTime.HasValue)
				{
					// Mail without an EndTime is always kept.
					TimeSpan diffTime = tempMail.EndTime.Value - LJTime.ServerTime;
					if(diffTime < TimeSpan.Zero)
					   continue;   //过期的邮件不会出现在客户端
				}
				
				MailItem item = new MailItem();
				item.title = tempMail.Title;
				item.id = tempMail.Id;
				item.TabId = tempMail.TabId;
				item.isReaded = tempMail.IsReaded;
				item.type = tempMail.Type;
				
				item.mailInfo = new MailInfo();
				item.mailInfo.title = tempMail.Title;
				item.mailInfo.content = LJUIUtils.Instance.GetString(tempMail.Content);
				item.mailInfo.to = cfgToName;
				item.mailInfo.MailProgress = tempMail.MailProgress;
				item.sourceType = (LJOptTypeEnum)tempMail.SourceType;
				item.mailInfo.SourceType = (LJOptTypeEnum)tempMail.SourceType;

				if(!string.IsNullOrEmpty( tempMail.SenderCharName))
				{
					item.from = tempMail.SenderCharName;
					item.mailInfo.from = tempMail.SenderCharName;
				}
				else
				{
					item.from = cfgFromName;
					item.mailInfo.from = cfgFromName;
				}

				// A non-empty attachment list makes this a reward mail and fills its items and
				// money. The source-type branches below may override the template and content.
				if (tempMail.AttachmentDesc != null && tempMail.AttachmentDesc.Count != 0)
				{	
					item.template = MailTemplate.Reward;
					FillDropItem(tempMail.AttachmentDesc, item.mailInfo);
				}
				else
				{
					item.template = MailTemplate.Info;
				}
				
				if((LJOptTypeEnum)tempMail.SourceType ==
				   (LJOptTypeEnum.AllianceChapterPass))
				{
					item.template = MailTemplate.Reward;
					string contentString = tempMail.Content;
					string replaceString = string.Empty;
					
					// Here the content is seven comma-separated fields: map id, player name,
					// cause, then the gold, ps, oper and record rewards. Any other count leaves
					// the content empty.
					string[] contentList = contentString.Split (new char[]{','});
					if(contentList.Length  == 7)
					{
						try{
							
							int mapId = int.Parse(contentList[0]);
							string playerName = contentList[1];
							string uncoverCause = contentList[2];
							int goldReward = int.Parse(contentList[3]);
							int psReward = int.Parse(contentList[4]);
							int operReward = int.Parse(contentList[5]);
							int recordReward = int.Parse(contentList[6]);
							
							// A single drop of type 19 carries the gold, ps and record rewards
							// added together, e.g. 100, 20 and 5 give 125. It is appended before
							// the descriptions are looked up, so it remains even if a later step
							// throws.
							AccItem createItemNum = new AccItem();
							createItemNum.ItemType = 19;
							createItemNum.ItemCount = goldReward + psReward + recordReward ;
							
							AppendOneDropItem(createItemNum, item.mailInfo);
							
							
							int mailTabId = tempMail.TabId;
							LJDtMailTab mailTab = mailCfg.GetTab(mailTabId) as LJDtMailTab;
							LJDtMapTab tab = mapCfg.GetTab(mapId) as LJDtMapTab;
							if(mailTab != null)
							{
								string mapDesc = string.Empty;
								
								// The localized description splits into four format pieces. The
								// first two are kept only when psReward is positive, the third
								// always, and the fourth only when recordReward is positive.
								string [] tempDescArray = LJUIUtils.Instance.GetString(mailTab.Desc).Split(new char[]{','});
								
								if(psReward > 0)
								{
									mapDesc = ((string)(tempDescArray[0])+(string)(tempDescArray[1]));
								}
								mapDesc += (string)tempDescArray[2];
								
								if(recordReward > 0)
								{
									mapDesc += (string)tempDescArray[3];
								}

								
								// The argument list follows the chosen pieces. With both rewards
								// positive all eight values are passed; with both zero only six
								// are passed, leaving out ps and record.
								if(psReward > 0 && recordReward > 0)
								{
									replaceString = string.Format(mapDesc, pdt.AllianceName, 
									                              LJUIUtils.Instance.GetString(tab.MapName), playerName, uncoverCause,
									                              goldReward,  psReward,  operReward,  recordReward);	
								}
								else if(psReward > 0 && recordReward == 0)
								{
									replaceString = string.Format(mapDesc, pdt.AllianceName, 
									                              LJUIUtils.Instance.GetString(tab.MapName), playerName, uncoverCause,
									                              goldReward,  psReward,  operReward);	
								}
								else if(psReward == 0 && recordReward > 0)
								{
									replaceString = string.Format(mapDesc, pdt.AllianceName, 
									                              LJUIUtils.Instance.GetString(tab.MapName), playerName, uncoverCause,
									                              goldReward,   operReward,  recordReward);	
								}
								else if(psReward == 0 && recordReward == 0)
								{
									replaceString = string.Format(mapDesc, pdt.AllianceName, 
									                              LJUIUtils.Instance.GetString(tab.MapName), playerName, uncoverCause,
									                              goldReward,   operReward);	
								}
							}
							
						}
						catch(System.Exception)
						{
						}
					}
					item.mailInfo.content = replaceString;
				}
				else if((LJOptTypeEnum)tempMail.SourceType ==
				        (LJOptTypeEnum.Alliance) ||
				        (LJOptTypeEnum)tempMail.SourceType ==
				        (LJOptTypeEnum.AllianceAutoGood))  //公会的特殊邮件
				{
					item.template = MailTemplate.Reward;
					string contentString = tempMail.Content;
					string[] contentList = contentString.Split (new char[]{','});
					// Here the content starts with a member name and an item id. The item name
					// comes from the item table first, then the equipment table, and otherwise
					// stays empty.
					if(contentList.Length >= 2)
					{
						string memberName = contentList[0];
						string descString = string.Empty;
						int tempItemId = int.Parse(contentList[1]);
						LJDtPItemTab itemTab = LJUIUtils.Instance.GetItemTab(tempItemId);
						LJDtEquipTab equipTab = LJUIUtils.Instance.GetEquipTab(tempItemId);
						if(itemTab != null)
						{
							descString = itemTab.Name;
						}
						else if(equipTab != null)
						{
							descString = equipTab.Name;
						}
						
						LJDtMailTab tab = mailCfg.GetTab(item.TabId) as LJDtMailTab;
						
						item.mailInfo.content = string.Format(LJUIUtils.Instance.GetString(tab.Desc), memberName, LJUIUtils.Instance.GetString(descString));
					}
				}
				
				// Year, month and day are joined without zero padding, e.g. month 3 and day 7 end
				// in -3-7.
				item.time = string.Format("{0}-{1}-{2}", tempMail.CreateTime.Year, tempMail.CreateTime.Month,
				                          tempMail.CreateTime.Day);
				item.createTime = tempMail.CreateTime;
				
				
				
				uidata.mailList.Add(item);
			}
			// Sorted newest first before the panel receives the shared data.
			uidata.mailList.Sort(CompareMail);
			mailPanel.SetData(LJUIDataMail.Instance);
		}
		
		private void AppendOneDropItem(AccItem item, MailInfo mail)
		{
			LJDropDownEnum dropType = (LJDropDownEnum)item.ItemType;
			
			ItemInfo info = new ItemInfo();
			info.IsFrag = false;
			info.DropType = dropType;
			// These currency types go to the Money list with an icon chosen by type; all other
			// types go to the Item list.
			if(dropType == LJDropDownEnum.Diamond
			   || dropType == LJDropDownEnum.DragonCoin
			   || dropType == LJDropDownEnum.Gold
			   || dropType == LJDropDownEnum.RacePoint
			   || dropType == LJDropDownEnum.XDL
			   || dropType == LJDropDownEnum.CharExp
			   || dropType == LJDropDownEnum.VipExp
			   || dropType == LJDropDownEnum.Diamond2)
			{
				info.icon = LJUIUtils.Instance.GetMoneyIconByType(dropType);
				info.Number = item.ItemCount;
				mail.Money.Add(info);
			}
			else
			{
				int id = item.ItemId;
				int icon = -1;
				string name = string.Empty;
				// The id is looked up in the item, equipment and hero configs, and the first match
				// wins. With no match the entry is still added, with icon -1 and an empty name.
				LJDtPItemTab itemTab = itemCfg.GetTab(id) as LJDtPItemTab;
				LJDtEquipTab equipTab = equipCfg.GetTab(id) as LJDtEquipTab;
				LJDtHeroTab heroTab = heroCfg.GetTab(id) as LJDtHeroTab;
				if(itemTab != null)
				{
					icon = itemTab.IconResId;
					name = itemTab.Name;
					// Item types 17 and 15 are flagged as fragments.
					if(itemTab.Type == 17
					   || itemTab.Type == 15)
					{
						info.IsFrag = true;
					}
					info.ItemType = (LJItemTypeEnum)(itemTab.Type);
					info.Quality = itemTab.Quality;
				}
				else if(equipTab != null)
				{
					icon = equipTab.IconResId;
					name = equipTab.Name;
					info.ItemType = LJItemTypeEnum.Equip;
					info.Quality = equipTab.Quality;
				}
				else if(heroTab != null)
				{
					icon = heroTab.IconResId;
					name = heroTab.Name;
					// Heroes get no item type and a fixed quality of 1.
					info.ItemType = LJItemTypeEnum.None;
					info.Quality = 1;
				}
				info.Number = item.ItemCount;
				info.Id = id;
				info.name = name;
				info.icon = icon;
				mail.Item.Add(info);
			}
		}
		
		private void FillDropItem(List<AccItem> dropList, MailInfo mail)
		{
			// Each attachment goes through AppendOneDropItem in list order, so Money and Item keep
			// the attachment order.
			foreach(AccItem item in dropList)
			{
				AppendOneDropItem(item, mail);
			}
		}
		
		private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
		{
			LJDtPlayerMe pdt = data as LJDtPlayerMe;
			if(pdt != null)
			{
				foreach(LJDtOperationParam param in changeParams)
				{

					
					// Each add or delete notice in the batch triggers a full rebuild. Other
					// changes, such as read state, do not rebuild the list here.
					if(param is LJDtPlayerMe.OPMailAddNotice || param is LJDtPlayerMe.OPMailDelNotice)
					{
						UpdateMail(pdt);
					}
				}
			}
		}
	}
}
