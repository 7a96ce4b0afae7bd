using System;
using System.Collections.Generic;
using System.Reflection;
using Cymevel.Mercenary2;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.MercenarySoldier2.Protocols;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Mail, friends and chat from the city against the server stand-in, with second accounts on
	/// the same server as the other players.
	/// </summary>
	public class SocialTests
	{
		private const byte Hud = (byte)LJUIDefine.PanelId.Hud;
		private const byte Friend = (byte)LJUIDefine.PanelId.Friend;
		private const byte FriendAsk = (byte)LJUIDefine.PanelId.FriendAsk;
		private const byte Mail = (byte)LJUIDefine.PanelId.Mail;
		private const byte MailInfo = (byte)LJUIDefine.PanelId.MailInfo;
		private const byte MailReward = (byte)LJUIDefine.PanelId.MailReward;
		private const byte ChatMain = (byte)LJUIDefine.PanelId.ChatMain;
		private const byte SingleChat = (byte)LJUIDefine.PanelId.SingleChat;
		private const byte ChatBlackList = (byte)LJUIDefine.PanelId.ChatBlackList;
		private const byte FriendApplyInfo = (byte)LJUIDefine.PanelId.FriendApplyInfo;
		private const byte FriendOpt = (byte)LJUIDefine.PanelId.FriendOpt;
		private const byte FriendChangeName = (byte)LJUIDefine.PanelId.FriendChangeName;

		/// <summary>
		/// Runs a job from the city of a new account, logging the account out at the end.
		/// </summary>
		private static void FromTheCity(string account, Action<GameServerProcess> job)
		{
			using (GameServerProcess server = new GameServerProcess())
			{
				try
				{
					FlowTests.NewAccountToCity(server.Port, account, account);
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Hud)), "no hud");
					job(server);
				}
				finally
				{
					LJGame.Instance.ReLogin();
				}
			}
		}

		/// <summary>
		/// Touches the shown object of that name, as the player does (a list's row, not its
		/// hidden template).
		/// </summary>
		private static void Click(string name)
		{
			GameObject target = GameObject.Find(name);
			Assert.True(target != null, name + " not shown");
			UICamera.Notify(target, "OnClick", null);
		}

		private static LJDtPlayerMe Me()
		{
			return (LJDtPlayerMe)FlowTests.DataManager().GetData(LJDataGlobal.IdDtPlayerMe);
		}

		/// <summary>
		/// Shows a panel that nothing in the city opens, as its callers show theirs.
		/// </summary>
		private static void Show(byte panelId)
		{
			LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
			arg.IsModel = false;
			arg.IsCloseAuto = false;
			LJGame.Instance.SendMessage(LJGame.Instance, MsgTarget.UI, new LJMsgUIShow(panelId, arg));
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(panelId)), "panel " + panelId + " not shown");
		}

		/// <summary>
		/// The other account listens to the world channel.
		/// </summary>
		private static void ListenToTheWorld(RawClient other)
		{
			other.Send(LJProtocolCode.LJChatSubscribeChannelCmd, new LJChatSubscribeChannelProtocol { Channel = LJChatChannelTypeEnum.World });
			other.Receive<LJChatSubscribeChannelResultProtocol>(LJProtocolCode.LJChatSubscribeChannelResultCmd);
		}

		/// <summary>
		/// Touches the icon of the newest world message the player sent (its row has the
		/// message's index).
		/// </summary>
		private static void ClickWorldIcon(string charId)
		{
			int row = LJUIDataChat.Instance.worldChatList.FindLastIndex(m => m.Sender.CharId == charId);
			UICamera.Notify(FlowTests.Widget(ChatMain, "LJUIItemWorld" + row).transform.Find("LJUIButtonIcon").gameObject, "OnClick", null);
		}

		private static bool InTheWorldList(string text)
		{
			return LJUIDataChat.Instance.worldChatList.Exists(m => m.Content.EndsWith(text));
		}

		/// <summary>
		/// The new character's mails: the table's gift mail shows its reward, whose button takes
		/// the 100 gold and drops the mail; the welcome mail, without attachment, shows its text.
		/// Nothing in the city opens the mail list, so it is shown directly.
		/// </summary>
		[Fact]
		public void AMailIsReadAndItsRewardTaken()
		{
			FromTheCity("mailer", server =>
			{
				Show(Mail);
				Assert.True(NetRun.FramesUntil(() => LJUIDataMail.Instance.mailList.Count == 2), "no mails");
				int gift = LJUIDataMail.Instance.mailList.FindIndex(m => m.title == "A gift");
				UICamera.Notify(FlowTests.Widget(Mail, "LJUIItem" + gift).transform.Find("LJUIButtonMailMessage").gameObject, "OnClick", null);
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(MailReward) && GameObject.Find("LJUIAward0") != null), "no reward");
				Assert.Equal("x100", FlowTests.Widget(MailReward, "LJUIAward0").transform.Find("LJUILabelAward").GetComponent<UILabel>().text);
				FlowTests.Click(MailReward, "LJUIButtonMailControl");
				Assert.True(NetRun.FramesUntil(() => LJUIDataMail.Instance.mailList.Count == 1), "the mail stays");
				Assert.Equal(1100, Me().Gold);

				Click("LJUIButtonMailMessage");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(MailInfo) && FlowTests.Widget(MailInfo, "LJUILabelMailTitle").GetComponent<UILabel>().text == "Welcome"), "no mail info");
				Assert.Equal("Welcome, mailer.", FlowTests.Widget(MailInfo, "LJUILabel2").GetComponent<UILabel>().text);
			});
		}

		/// <summary>
		/// Friends present stamina: with the other account a friend (its request accepted in the
		/// data) and its present waiting, the friend screen opens on the friend, whose present
		/// button sends it the game master's 2 stamina; the award tab's button takes the friend's
		/// present within the day's limit of 10.
		/// </summary>
		[Fact]
		public void FriendsPresentStaminaAndTakeIt()
		{
			FromTheCity("giver", server =>
			{
				using (RawClient other = new RawClient(server.Port, "taker", "Taker"))
				{
					string me = Me().CharId;
					other.Send(LJProtocolCode.LJFriendRequestCmd, new LJFriendRequestProtocol { RequestId = me, Message = "hi" });
					other.Receive<LJFriendRequestResultProtocol>(LJProtocolCode.LJFriendRequestResultCmd);
					Assert.True(NetRun.FramesUntil(() => Friends().Requests != null), "no friend data");
					LJGame.Instance.SendMessage(LJGame.Instance, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtFriends, new LJDtFriends.OPOperateAllRequests { RequestOpt = LJFriendRequestOpt.Accept }));
					Assert.True(NetRun.FramesUntil(() => FriendsOf(other).Count == 1), "not accepted");
					other.Send(LJProtocolCode.LJFriendPresentXdlCmd, new LJFriendPresentXdlProtocol { FriendId = me });
					other.Receive<LJFriendPresentXdlResultProtocol>(LJProtocolCode.LJFriendPresentXdlResultCmd);

					OpenFriends(1, 0, 0, "LJUIButtonMyFriendsAll0");
					Click("LJUIButtonSendPower");
					Assert.True(NetRun.FramesUntil(() => Friends().Friends[0].IsSend), "not presented");
					other.Send(LJProtocolCode.LJFriendGetAwardInfosCmd, new LJFriendGetAwardInfosProtocol());
					LJFriendAwardInfo sent = other.Receive<LJFriendGetAwardInfosResultProtocol>(LJProtocolCode.LJFriendGetAwardInfosResultCmd).AwardInfos[0];
					Assert.Equal(me, sent.CharId);
					Assert.Equal(2, sent.MoneyNum);

					FlowTests.Click(Friend, "Tab2");
					Assert.True(NetRun.FramesUntil(() => GameObject.Find("LJUIButtonGetAll0") != null), "no award row");
					Assert.Equal("10/10", FlowTests.Widget(Friend, "LJUILabelGetNumber").GetComponent<UILabel>().text);
					Click("LJUIButtonGetPower");
					Assert.True(NetRun.FramesUntil(() => Friends().Rewards.Count == 0 && Me().CurStrength == 62), "not taken");
					Assert.Equal(9, Friends().RemainRewardNum);
				}
			});
		}

		/// <summary>
		/// The chat button of the head-up panel opens the chat on the world channel: a typed
		/// message reaches the other account listening to it, and the other's message shows in
		/// the player's world list.
		/// </summary>
		[Fact]
		public void AChatMessageReachesTheOtherAccount()
		{
			FromTheCity("talker", server =>
			{
				using (RawClient other = new RawClient(server.Port, "listener", "Listener"))
				{
					ListenToTheWorld(other);
					FlowTests.Click(Hud, "LJUIButtonChatOpen");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(ChatMain) && Me().Channel == LJChatChannelTypeEnum.World), "no chat");
					FlowTests.Type(ChatMain, "LJUIInputAccountWorld", "hello");
					FlowTests.Click(ChatMain, "LJUIButtonSell");
					LJChatSendMessageNotifyProtocol heard = other.Receive<LJChatSendMessageNotifyProtocol>(LJProtocolCode.LJChatSendMessageNotifyCmd);
					Assert.Equal("talker", heard.Sender.CharName);
					Assert.EndsWith("\nhello", heard.Content);

					other.Send(LJProtocolCode.LJChatSendMessageCmd, new LJChatSendMessageProtocol { Content = "null\n1\nnull\nnull\nhi there" });
					Assert.True(NetRun.FramesUntil(() => InTheWorldList("hi there")), "not heard");
				}
			});
		}

		/// <summary>
		/// A chatting player's icon opens its chat info, whose black-list button keeps its later
		/// messages from the player; the black list screen's remove button lets them through
		/// again (nothing in the city opens that screen, so it is shown directly).
		/// </summary>
		[Fact]
		public void ABlackListedPlayersMessagesDoNotArrive()
		{
			FromTheCity("quiet", server =>
			{
				using (RawClient other = new RawClient(server.Port, "loud", "Loud"))
				{
					FlowTests.Click(Hud, "LJUIButtonChatOpen");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(ChatMain) && Me().Channel == LJChatChannelTypeEnum.World), "no chat");
					ListenToTheWorld(other);
					other.Send(LJProtocolCode.LJChatSendMessageCmd, new LJChatSendMessageProtocol { Content = "null\n1\nnull\nnull\none" });
					Assert.True(NetRun.FramesUntil(() => InTheWorldList("one")), "not heard");

					ClickWorldIcon(other.CharId);
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(SingleChat)), "no chat info");
					FlowTests.Click(SingleChat, "LJUIButtonToBlack");
					Assert.True(NetRun.FramesUntil(() => LJUIDataChat.Instance.BlackList.Count == 1 && !InTheWorldList("one")), "not black-listed");
					other.Send(LJProtocolCode.LJChatSendMessageCmd, new LJChatSendMessageProtocol { Content = "null\n1\nnull\nnull\ntwo" });
					other.Receive<LJChatSendMessageNotifyProtocol>(LJProtocolCode.LJChatSendMessageNotifyCmd);
					other.Receive<LJChatSendMessageNotifyProtocol>(LJProtocolCode.LJChatSendMessageNotifyCmd);
					NetRun.FramesUntil(() => InTheWorldList("two"), 1);
					Assert.False(InTheWorldList("two"));

					Show(ChatBlackList);
					Assert.True(NetRun.FramesUntil(() => GameObject.Find("LJUIButtonRemove") != null), "no black list row");
					Click("LJUIButtonRemove");
					Assert.True(NetRun.FramesUntil(() => LJUIDataChat.Instance.BlackList.Count == 0), "not removed");
					other.Send(LJProtocolCode.LJChatSendMessageCmd, new LJChatSendMessageProtocol { Content = "null\n1\nnull\nnull\nthree" });
					Assert.True(NetRun.FramesUntil(() => InTheWorldList("three")), "not heard again");
				}
			});
		}

		/// <summary>
		/// A request answered on its own: the request row's info screen closes on a touch outside
		/// it and, opened again, accepts the request; the friend row's screen gives the friend a
		/// remark name (the player's own, the friend's name stays for others) and deletes it, on
		/// both sides.
		/// </summary>
		[Fact]
		public void AFriendIsAcceptedRenamedAndDeleted()
		{
			FromTheCity("keeper", server =>
			{
				using (RawClient other = new RawClient(server.Port, "kept", "Kept"))
				{
					other.Send(LJProtocolCode.LJFriendRequestCmd, new LJFriendRequestProtocol { RequestId = Me().CharId, Message = "me" });
					other.Receive<LJFriendRequestResultProtocol>(LJProtocolCode.LJFriendRequestResultCmd);
					OpenFriends(0, 1, 3, "LJUIButtonCheck");
					Click("LJUIButtonCheck");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(FriendApplyInfo) && FlowTests.Widget(FriendApplyInfo, "LJUILabelMessage").GetComponent<UILabel>().text == "me"), "no request info");
					// a touch outside the screen runs its back collider's close handler: it closes
					// that screen and leaves the friend screen
					UIPanelCloseCtrl outside = FlowTests.Widget(FriendApplyInfo, "backCollider").GetComponent<UIPanelCloseCtrl>();
					((UIWidgetContainer.MessageListener)typeof(UIPanelCloseCtrl).GetField("closeHandler", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(outside))(outside);
					Assert.True(NetRun.FramesUntil(() => !FlowTests.Shown(FriendApplyInfo)), "the request info stays");
					Assert.True(FlowTests.Shown(Friend), "the friend screen closed");
					Click("LJUIButtonCheck");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(FriendApplyInfo)), "no request info");
					FlowTests.Click(FriendApplyInfo, "LJUIButtonAccept");
					Assert.True(NetRun.FramesUntil(() => !FlowTests.Shown(FriendApplyInfo) && Friends().Friends.Count == 1), "not accepted");

					FlowTests.Click(Friend, "Tab0");
					Assert.True(NetRun.FramesUntil(() => GameObject.Find("LJUIButtonMyFriendsAll0") != null), "no friend row");
					Click("LJUIButtonMyFriendsAll0");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(FriendOpt)), "no friend screen");
					FlowTests.Click(FriendOpt, "LJUIButtonChangeName");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(FriendChangeName)), "no rename screen");
					FlowTests.Type(FriendChangeName, "LJUIInputName", "Buddy");
					FlowTests.Click(FriendChangeName, "LJUIButtonOk");
					Assert.True(NetRun.FramesUntil(() => Friends().Friends[0].Name == "Buddy"), "not renamed");
					Assert.Equal("Buddy", NetRun.Query<LJDtFriends>(LJDataGlobal.IdDtFriends, new LJDtFriends.QPFriends()).Friends[0].Name);

					Click("LJUIButtonMyFriendsAll0");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(FriendOpt)), "no friend screen");
					FlowTests.Click(FriendOpt, "LJUIButtonDelete");
					Assert.True(NetRun.FramesUntil(() => Friends().Friends.Count == 0), "not deleted");
					Assert.Empty(FriendsOf(other));
				}
			});
		}

		/// <summary>
		/// A chatting player's info starts the single chat: the chat turns to the private channel,
		/// and a message typed there reaches that player alone, whose answer shows in the
		/// private list.
		/// </summary>
		[Fact]
		public void APrivateMessageReachesItsPlayer()
		{
			FromTheCity("whisperer", server =>
			{
				using (RawClient other = new RawClient(server.Port, "secret", "Secret"))
				using (RawClient third = new RawClient(server.Port, "third", "Third"))
				{
					FlowTests.Click(Hud, "LJUIButtonChatOpen");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(ChatMain) && Me().Channel == LJChatChannelTypeEnum.World), "no chat");
					ListenToTheWorld(other);
					ListenToTheWorld(third);
					other.Send(LJProtocolCode.LJChatSendMessageCmd, new LJChatSendMessageProtocol { Content = "null\n1\nnull\nnull\nhi" });
					Assert.True(NetRun.FramesUntil(() => InTheWorldList("hi")), "not heard");
					ClickWorldIcon(other.CharId);
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(SingleChat)), "no chat info");
					FlowTests.Click(SingleChat, "LJUIButtonStartChat");
					Assert.True(NetRun.FramesUntil(() => Me().Channel == LJChatChannelTypeEnum.Privacy), "not private");

					FlowTests.Type(ChatMain, "LJUIInputAccountPrivate", "psst");
					FlowTests.Click(ChatMain, "LJUIButtonSell");
					LJChatSendMessageNotifyProtocol heard = other.Receive<LJChatSendMessageNotifyProtocol>(LJProtocolCode.LJChatSendMessageNotifyCmd);
					while (heard.Channel != LJChatChannelTypeEnum.Privacy)
					{
						heard = other.Receive<LJChatSendMessageNotifyProtocol>(LJProtocolCode.LJChatSendMessageNotifyCmd);
					}
					Assert.Equal(other.CharId, heard.TargetInfo);
					Assert.EndsWith("\npsst", heard.Content);
					third.Send(LJProtocolCode.LJChatSubscribeChannelCmd, new LJChatSubscribeChannelProtocol { Channel = LJChatChannelTypeEnum.Privacy });
					Assert.Empty(third.Receive<LJChatSubscribeChannelResultProtocol>(LJProtocolCode.LJChatSubscribeChannelResultCmd).HistoryMessage);

					other.Send(LJProtocolCode.LJChatSendMessageCmd, new LJChatSendMessageProtocol { PrivacyCharId = Me().CharId, PrivacyCharName = "whisperer", Content = "null\n1\nnull\nnull\nok" });
					Assert.True(NetRun.FramesUntil(() => LJUIDataChat.Instance.privateChatList.Exists(m => m.Content.EndsWith("ok"))), "no answer");
				}
			});
		}

		/// <summary>
		/// An empty search shows the message asking for an id and sends nothing.
		/// </summary>
		[Fact]
		public void AnEmptySearchAsksForAnId()
		{
			FromTheCity("searcher", server =>
			{
				string shown = null;
				DataChangeHandler onError = (data, changes) => changes.ForEach(c => { if (c is LJDtError.OPErrorNotice) shown = ((LJDtError.OPErrorNotice)c).Content; });
				LJGame.Instance.SendMessage(LJGame.Instance, MsgTarget.Data, new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtError, onError));
				OpenFriends(0, 0, 1, "LJUIButtonSearch");
				Click("LJUIButtonSearch");
				Assert.True(NetRun.FramesUntil(() => shown != null), "no message");
				Assert.Equal("Please enter a player ID", shown);
				LJGame.Instance.SendMessage(LJGame.Instance, MsgTarget.Data, new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtError, onError));
			});
		}

		/// <summary>
		/// The head-up panel's friend button opens the friend screen; once the lists that the
		/// screen asks for as it shows have come (so many friends and strangers), the tab is
		/// picked (the screen keeps the last one) and the shown object waited for. The lists
		/// that the head-up panel asked for earlier do not count: the screen's own answers pick
		/// its first tab, and a request sent while they are on their way is dropped.
		/// </summary>
		private static void OpenFriends(int friends, int strangers, int tab, string shown)
		{
			FlowTests.Click(Hud, "LJUIButtonFriendOpen");
			// the screen shows a group once it has asked for its lists and the player's data is there
			string[] groups = { "LJUIFriendAll", "LJUIRecommendAll", "LJUIGetAll", "LJUIApplyAll" };
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Friend) && Array.Exists(groups, g => FlowTests.Widget(Friend, g).activeSelf)), "no friend screen");
			// a query of the same lists is answered when the ones asked for have come
			bool answered = false;
			LJGame.Instance.SendMessage(LJGame.Instance, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtFriends, data => answered = true,
				new LJDtFriends.QPFriends(), new LJDtFriends.QPRecommends(), new LJDtFriends.QPRewards(), new LJDtFriends.QPRequests()));
			Assert.True(NetRun.FramesUntil(() => answered && Friends().Friends.Count == friends && Friends().Recommends.Count == strangers), "no friend lists");
			FlowTests.Click(Friend, "Tab" + tab);
			Assert.True(NetRun.FramesUntil(() => GameObject.Find(shown) != null), shown + " not shown");
		}

		/// <summary>
		/// The friend requests waiting on the other account.
		/// </summary>
		private static List<LJFriendRequestInfo> Requests(RawClient other)
		{
			other.Send(LJProtocolCode.LJFriendGetRequestInfosCmd, new LJFriendGetRequestInfosProtocol());
			return other.Receive<LJFriendGetRequestInfosResultProtocol>(LJProtocolCode.LJFriendGetRequestInfosResultCmd).RequestInfos;
		}

		private static List<LJCharFriendInfo> FriendsOf(RawClient other)
		{
			other.Send(LJProtocolCode.LJFriendGetCharInfosCmd, new LJFriendGetCharInfosProtocol());
			return other.Receive<LJFriendGetCharInfosResultProtocol>(LJProtocolCode.LJFriendGetCharInfosResultCmd).CharFriendInfos;
		}

		private static LJDtFriends Friends()
		{
			return (LJDtFriends)FlowTests.DataManager().GetData(LJDataGlobal.IdDtFriends);
		}

		/// <summary>
		/// The friend button of the city's head-up panel opens the friend screen on the stranger
		/// tab (no friends yet): a search by character id finds another account, its row asks it
		/// with a message, and the request waits on that account; the request tab accepts the
		/// request a third account made (accept all), and both are friends.
		/// </summary>
		[Fact]
		public void APlayerIsSearchedAndAskedAndARequestAccepted()
		{
			FromTheCity("asker", server =>
			{
				using (RawClient asked = new RawClient(server.Port, "asked", "Asked"))
				using (RawClient asking = new RawClient(server.Port, "asking", "Asking"))
				{
					asking.Send(LJProtocolCode.LJFriendRequestCmd, new LJFriendRequestProtocol { RequestId = Me().CharId, Message = "hi" });
					asking.Receive<LJFriendRequestResultProtocol>(LJProtocolCode.LJFriendRequestResultCmd);
					OpenFriends(0, 2, 1, "LJUIButtonSearch");
					FlowTests.Type(Friend, "LJUIInputNameID", asked.CharId);
					FlowTests.Click(Friend, "LJUIButtonSearch");
					Assert.True(NetRun.FramesUntil(() => Friends().Recommends.Count == 1 && Friends().Recommends[0].CharId == asked.CharId), "not found");
					Click("LJUIButtonSendApply");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(FriendAsk)), "no ask screen");
					FlowTests.Type(FriendAsk, "LJUIInputMessage", "hello");
					FlowTests.Click(FriendAsk, "LJUIButtonSend");
					Assert.True(NetRun.FramesUntil(() => !FlowTests.Shown(FriendAsk)), "not asked");
					LJFriendRequestInfo request = Requests(asked)[0];
					Assert.Equal("asker", request.Name);
					Assert.Equal("hello", request.Message);

					FlowTests.Click(Friend, "Tab3");
					Assert.True(NetRun.FramesUntil(() => GameObject.Find("LJUIButtonCheck") != null), "no request row");
					Assert.Equal("Asking", FlowTests.Widget(Friend, "LJUIButtonApplyAll0").transform.Find("LJUILabelArmyName").GetComponent<UILabel>().text);
					Click("LJUIButtonAcceptAll");
					Assert.True(NetRun.FramesUntil(() => Friends().Friends.Count == 1 && Friends().Requests.Count == 0), "not accepted");
					Assert.Equal("asker", FriendsOf(asking)[0].Name);
				}
			});
		}
	}
}
