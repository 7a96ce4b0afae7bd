/*
 * Runs the main chat panel: it loads player, game-master and VIP tables, keeps the shared
 * LJUIDataChat singleton filled, and turns panel button events into data-layer operations. Initial
 * registers the panel handler, the tab-change callback and a change handler on the player data,
 * and sends three queries whose replies meet in OnDataQueried, which calls FillData only once all
 * three tables have arrived. Showing the panel subscribes to the World channel, tab clicks switch
 * the subscription, and hiding subscribes to None. Subscription results and incoming messages
 * reach OnDataChange, which appends to the per-channel lists, filters blacklisted senders and
 * trims each list to maxNum.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.UI.Show.Widget;

namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicChatMain : LJUILogic
    {
        /// <summary>
        /// Set in Initial by casting the base Panel, so the panel given to the constructor must be
        /// an LJUIPanelChatMain.
        /// </summary>
        private LJUIPanelChatMain chatMainPanel = null;
        /// <summary>
        /// Alias of LJUIDataChat.Instance, taken in Initial; the panel reads its state from the
        /// same singleton through SetData.
        /// </summary>
        private LJUIDataChat dataChat = null;

        /// <summary>
        /// These three tables start null and are filled by OnDataQueried; FillData runs only after
        /// every one of them is non-null.
        /// </summary>
        private LJDtGameMasterCfg gameMasterCfg = null;
        private LJDtPlayerMe playerMe = null;
        private LJDtVipCfg vipCfg = null;

        /// <summary>
        /// Each flag is cleared the first time a subscription result with an empty history arrives
        /// for its channel, so that branch runs at most once per channel for this logic instance.
        /// </summary>
        private bool firstInitWorld = true;
        private bool firstInitAlliance = true;
        private bool firstInitPrivace = true;

        public LJUILogicChatMain(byte id, LJUIPanel panel) : base(id, panel)
        {
        }

        /// <summary>
        /// Registration happens only when the base Initial succeeds; otherwise nothing is hooked
        /// and false is returned. All three queries reply to OnDataQueried in whatever order they
        /// arrive, and the change handler added here is removed again on PanelDestory.
        /// </summary>
        protected override bool Initial()
        {
            if (base.Initial())
            {
                chatMainPanel = (LJUIPanelChatMain)this.Panel;
                this.Panel.AddMsgHandler(OnPanelMsgHandler);

                // Lets other code ask this panel to change tab; handled by OnChatPanelChangeTabCB.
                LJUIDataChat.Instance.chatMainPanelChangeTabCallBack += OnChatPanelChangeTabCB;

                dataChat = LJUIDataChat.Instance;

                //常量表
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnDataQueried, new LJDtPlayerMe.QPChatInfo()));
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgGameMaster, OnDataQueried, new LJData.QPAll()));
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgVip, OnDataQueried, new LJData.QPAll()));

                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtPlayerMe, OnDataChange));

                return true;
            }
            return false;
        }

        /// <summary>
        /// Panel base messages (show, hide, destroy) are handled first; any other object is treated
        /// as a button event name, and strings that match none of the five names are ignored.
        /// </summary>
        private void OnPanelMsgHandler(System.Object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)obj);
            }
            else if (obj is string)
            {
                string message = (string)obj;
                if (message.CompareTo("CloseBtnClickEvent") == 0)
                {
                    OnCloseBtnClick();
                }
                else if (message.CompareTo("SendMsgBtnClickEvent") == 0)
                {
                    OnSendMessageBtnClick();
                }
                else if (message.CompareTo("OnTabClickEvent") == 0)
                {
                    OnTabBtnClick();
                }
                else if (message.CompareTo("HeroIconBtnClickEvent") == 0)
                {
                    OnUserIconBtnClick();
                }
                else if (message.CompareTo("OnShareBtnClickEvent") == 0)
                {
                    OnShareBtnClick();
                }
            }
        }

        /// <summary>
        /// PanelShow resets both tab indices to 0 so OnTabBtnClick sees no change until the user
        /// picks another tab, re-reads the player into QuryPlayerme, and subscribes to World with
        /// the stored history time. PanelHide subscribes to None, so no channel stays subscribed
        /// while the panel is hidden.
        /// </summary>
        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            if (message == LJUIDefine.PanelBaseMessage.PanelShow)
            {
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, QuryPlayerme, new LJDtPlayerMe.QPChatInfo()));
                dataChat.tabIndex = dataChat.oldTabIndex = 0;
                LJDtPlayerMe.OPSubscribeChannel operation = new LJDtPlayerMe.OPSubscribeChannel();
                operation.Channel = LJChatChannelTypeEnum.World;
                operation.HistoryTime = LJUIDataChat.Instance.GetHistoryTime();
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtPlayerMe,
                        operation
                    ));
            }
            else if (message == LJUIDefine.PanelBaseMessage.PanelHide)
            {
                LJDtPlayerMe.OPSubscribeChannel operation = new LJDtPlayerMe.OPSubscribeChannel();
                operation.Channel = LJChatChannelTypeEnum.None;
                operation.HistoryTime = LJUIDataChat.Instance.GetHistoryTime();
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtPlayerMe, operation));
                // Cleared on hide so the private-channel state does not survive the next showing
                // of the panel.
                LJUIDataChat.Instance.inPrivaceChannel = false;
                //迷宫构建中不显示点赞
                if (!LJUIDataChat.Instance.inMaze)
                {
                    LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.goodFeelMini, false);
                }
                // Reset after the check, so the maze flag only suppresses the panel on the one
                // hide that follows it being set.
                LJUIDataChat.Instance.inMaze = false;
            }
            else if (message == LJUIDefine.PanelBaseMessage.PanelDestory)
            {
                // Assigning null removes every handler on this callback, not only the one this
                // logic added in Initial.
                LJUIDataChat.Instance.chatMainPanelChangeTabCallBack = null;
                // Pairs with the LJMsgDtAddChangeHandler sent in Initial, so no player-data
                // changes are delivered to this instance after destruction.
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtPlayerMe, OnDataChange));
            }
        }
        //聊天主界面数据查询需要这个函数来刷新
        private void QuryPlayerme(LJData data)
        {

            // Copies level, alliance and world-chat usage from the live player data into the
            // shared chat data before the panel redraws.
            if (data is LJDtPlayerMe)
            {

                playerMe = data as LJDtPlayerMe;
                dataChat.userLevel = playerMe.Level;
                dataChat.allianceId = playerMe.AllianceId;
                dataChat.allianceName = playerMe.AllianceName;
                dataChat.worldChatUseNum = playerMe.WorldChatTimes;
                // The free count is worked out only when the VIP table has already loaded; before
                // that, the earlier free count is kept. Example: a VIP tab allowing 10 free world
                // messages with 4 used gives worldChatFreeNum 6.
                if (vipCfg != null)
                {
                    LJDtVipTab vipTab = vipCfg.GetTab((int)playerMe.VipLevel) as LJDtVipTab;
                    if (vipTab != null)
                    {
                        dataChat.VipLevelChatNum = vipTab.WorldChatFreeNum;
                        dataChat.worldChatFreeNum = dataChat.VipLevelChatNum - dataChat.worldChatUseNum;
                    }
                }
                chatMainPanel.SetData(LJUIDataChat.Instance);
            }
        }

        private void OnDataQuery(LJData data)
        {
        }
        //这个函数用来刷新静态数据
        private void OnDataQueried(LJData data)
        {
            // Each reply fills only its own field, so the replies may arrive in any order.
            if (data is LJDtGameMasterCfg)
            {
                gameMasterCfg = data as LJDtGameMasterCfg;
            }
            else if (data is LJDtPlayerMe)
            {
                playerMe = data as LJDtPlayerMe;
            }
            else if (data is LJDtVipCfg)
            {
                vipCfg = data as LJDtVipCfg;
            }

            // Any reply that arrives after all three are set runs FillData again and redraws the
            // panel.
            if (gameMasterCfg != null && playerMe != null && vipCfg != null)
            {
                FillData();
            }
        }

        /// <summary>
        /// Reads row 0 of the game-master table for list size, blacklist size, cooldowns, the
        /// world-chat level and cost, then copies the blacklist and user id from the player and
        /// pushes everything to the panel.
        /// </summary>
        private void FillData()
        {
            LJDtGameMasterTab gameMasterTab = gameMasterCfg.GetTab(0) as LJDtGameMasterTab;
            dataChat.maxNum = gameMasterTab.ChatNum;
            dataChat.blacklistNumber = gameMasterTab.BlacklistNumber;

            dataChat.OtherChannelCD = gameMasterTab.OtherChannelCD;

            // WorldChatCost must hold at least two '|'-separated parts: part 0 is the money type
            // as a byte and part 1 is the cost as a byte. For example, "2|10" gives type byte 2
            // and cost 10.
            string[] worldChatCostString = gameMasterTab.WorldChatCost.Split(new char[] { '|' });
            dataChat.wordChatCost = LJStringConverter.StringToValue<byte>(worldChatCostString[1]);
            dataChat.worldChatCostType = (LJMoneyTypeEnum)LJStringConverter.StringToValue<byte>(worldChatCostString[0]);
            dataChat.worldChatCd = gameMasterTab.WorldChatCd;
            dataChat.worldChatLevel = gameMasterTab.WorldChatLevel;

            dataChat.BlackList = playerMe.BlackList;

            dataChat.worldChatUseNum = this.playerMe.WorldChatTimes;
            // VipLevelChatNum is read here from the VIP table, which is loaded by this point.
            LJDtVipTab vipTab = vipCfg.GetTab((int)playerMe.VipLevel) as LJDtVipTab;
            // If the player's VIP level has no tab, VipLevelChatNum keeps its earlier value and
            // the free count below is worked out from that value.
            if (vipTab != null)
            {
                dataChat.VipLevelChatNum = vipTab.WorldChatFreeNum;
            }
            // Can go negative when more messages were used than the VIP allowance;
            // OnSendMessageBtnClick then treats the free count as used up.
            dataChat.worldChatFreeNum = dataChat.VipLevelChatNum - dataChat.worldChatUseNum;

            dataChat.userId = playerMe.CharId;

            chatMainPanel.SetData(LJUIDataChat.Instance);
        }

        /// <summary>
        /// Walks every operation result in the change batch for the player data; changes to other
        /// data types are ignored.
        /// </summary>
        private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            if (data is LJDtPlayerMe)
            {
                foreach (LJDtOperationParam operation in changeParams)
                {

                    // A subscription result that carries history appends that history to the list
                    // of the channel the player is now in, leaving out blacklisted senders, then
                    // trims all three lists and redraws the tab named in the result.
                    if (operation is LJDtPlayerMe.OPSubscribeChannelRes)
                    {
                        LJDtPlayerMe.OPSubscribeChannelRes param = operation as LJDtPlayerMe.OPSubscribeChannelRes;
                        //如果是刷新，则更改list
                        if (playerMe.HistoryMessage != null && playerMe.HistoryMessage.Count > 0)
                        {
                            // The list chosen depends on playerMe.Channel, while the tab redrawn
                            // further down depends on param.Res.Channel.
                            dataChat.Channel = playerMe.Channel;
                            dataChat.listCount = playerMe.HistoryMessage.Count;

                            if (dataChat.Channel == LJChatChannelTypeEnum.World)
                            {
                                foreach (LJChatSendMessageNotifyProtocol obj in playerMe.HistoryMessage)
                                {
                                    LJChatSendMessageNotifyProtocol protocol = obj;
                                    // Each message is kept only if no blacklist entry has the same
                                    // CharId as its sender.
                                    if (!dataChat.BlackList.Exists(delegate (ChatCharInfo mId) { return mId.CharId.Equals(protocol.Sender.CharId); }))
                                    {
                                        dataChat.worldChatList.Add(protocol);
                                    }
                                }
                                chatMainPanel.setWorldChannelGlobalWidget();
                            }
                            else if (dataChat.Channel == LJChatChannelTypeEnum.Alliance)
                            {
                                foreach (LJChatSendMessageNotifyProtocol obj in playerMe.HistoryMessage)
                                {
                                    LJChatSendMessageNotifyProtocol protocol = obj;
                                    if (!dataChat.BlackList.Exists(delegate (ChatCharInfo mId) { return mId.CharId.Equals(protocol.Sender.CharId); }))
                                    {
                                        dataChat.allianceChatList.Add(protocol);
                                    }
                                }
                            }
                            else if (dataChat.Channel == LJChatChannelTypeEnum.Privacy)
                            {
                                foreach (LJChatSendMessageNotifyProtocol obj in playerMe.HistoryMessage)
                                {
                                    LJChatSendMessageNotifyProtocol protocol = obj;
                                    if (!dataChat.BlackList.Exists(delegate (ChatCharInfo mId) { return mId.CharId.Equals(protocol.Sender.CharId); }))
                                    {
                                        dataChat.privateChatList.Add(protocol);
                                    }
                                }
                                // Stores the history time as a string in player settings after the
                                // private history is loaded.
                                LJPlayerSetting.Instance.LastViewPrivateTime = LJUIDataChat.Instance.GetHistoryTime().ToString();
                                chatMainPanel.setPrivateChannelGlobalWidget();
                            }

                            // Each list keeps only the newest maxNum entries by removing from
                            // index 0. Example: with maxNum 50, a list of 53 loses its three
                            // oldest messages.
                            while (dataChat.privateChatList.Count > LJUIDataChat.Instance.maxNum)
                            {
                                dataChat.privateChatList.RemoveAt(0);
                            }

                            while (dataChat.allianceChatList.Count > LJUIDataChat.Instance.maxNum)
                            {
                                dataChat.allianceChatList.RemoveAt(0);
                            }

                            while (dataChat.worldChatList.Count > LJUIDataChat.Instance.maxNum)
                            {
                                dataChat.worldChatList.RemoveAt(0);
                            }

                            if (param.Res.Channel == LJChatChannelTypeEnum.World)
                            {
                                chatMainPanel.SetItem(0);
                            }
                            if (param.Res.Channel == LJChatChannelTypeEnum.Alliance)
                            {
                                chatMainPanel.SetItem(1);
                            }
                            if (param.Res.Channel == LJChatChannelTypeEnum.Privacy)
                            {
                                chatMainPanel.SetItem(2);
                            }
                        }
                        //如果是第一次
                        else
                        {
                            if (firstInitWorld && param.Res.Channel == LJChatChannelTypeEnum.World)
                            {
                                firstInitWorld = false;

                                while (dataChat.privateChatList.Count > LJUIDataChat.Instance.maxNum)
                                {
                                    dataChat.privateChatList.RemoveAt(0);
                                }
                                if (param.Res.Channel == LJChatChannelTypeEnum.World)
                                {
                                    chatMainPanel.SetItem(0);
                                }
                            }
                            if (firstInitAlliance && param.Res.Channel == LJChatChannelTypeEnum.Alliance)
                            {
                                firstInitAlliance = false;

                                while (dataChat.allianceChatList.Count > LJUIDataChat.Instance.maxNum)
                                {
                                    dataChat.allianceChatList.RemoveAt(0);
                                }
                                if (param.Res.Channel == LJChatChannelTypeEnum.Alliance)
                                {
                                    chatMainPanel.SetItem(1);
                                }
                            }
                            if (firstInitPrivace && param.Res.Channel == LJChatChannelTypeEnum.Privacy)
                            {
                                firstInitPrivace = false;
                                while (dataChat.worldChatList.Count > LJUIDataChat.Instance.maxNum)
                                {
                                    dataChat.worldChatList.RemoveAt(0);
                                }
                                if (param.Res.Channel == LJChatChannelTypeEnum.Privacy)
                                {
                                    chatMainPanel.SetItem(2);
                                }
                            }
                        }
                        // The history is cleared once consumed, so a later change that reuses this
                        // player data does not append the same batch again, and it sends the next
                        // result down the empty-history branch.
                        this.playerMe.HistoryMessage = null;
                    }
                    else if (operation is LJDtPlayerMe.OPChatSendMessageNotify)
                    {
                        // A live message is kept only for a known channel and a sender not in the
                        // blacklist; the message fields come from the player data, not from the
                        // operation object.
                        if (playerMe.MessageChannel == LJChatChannelTypeEnum.World && !dataChat.BlackList.Exists(delegate (ChatCharInfo mId) { return mId.CharId.Equals(playerMe.Sender.CharId); }))
                        {
                            LJChatSendMessageNotifyProtocol protocol = new LJChatSendMessageNotifyProtocol();
                            protocol.Channel = playerMe.MessageChannel;
                            protocol.Content = playerMe.Content;
                            protocol.Sender = playerMe.Sender;
                            // When the user sent it, one free world message is used up while any
                            // remain. Example: free 3 and used 2 become free 2 and used 3, and the
                            // use count is written back to the player data. The send time and
                            // widget are updated whether or not a free message was left.
                            if (protocol.Sender.CharId.Equals(dataChat.userId))
                            {
                                if (dataChat.worldChatFreeNum > 0)
                                {
                                    dataChat.worldChatFreeNum--;
                                    dataChat.worldChatUseNum++;
                                    playerMe.WorldChatTimes = dataChat.worldChatUseNum;
                                }
                                dataChat.oldWorldTime = LJTime.ServerTime;
                                chatMainPanel.setWorldChannelGlobalWidget();
                            }
                            protocol.SendTime = playerMe.SendTime;
                            protocol.TargetInfo = playerMe.TargetInfo;
                            // The new message is appended at the end and the oldest entries are
                            // dropped past maxNum, so the list stays in arrival order.
                            dataChat.worldChatList.Add(protocol);
                            while (dataChat.worldChatList.Count > LJUIDataChat.Instance.maxNum)
                            {
                                dataChat.worldChatList.RemoveAt(0);
                            }
                            chatMainPanel.SetItem(0);
                        }
                        else if (playerMe.MessageChannel == LJChatChannelTypeEnum.Alliance && !dataChat.BlackList.Exists(delegate (ChatCharInfo mId) { return mId.CharId.Equals(playerMe.Sender.CharId); }))
                        {
                            LJChatSendMessageNotifyProtocol protocol = new LJChatSendMessageNotifyProtocol();
                            protocol.Channel = playerMe.MessageChannel;
                            protocol.Content = playerMe.Content;
                            protocol.Sender = playerMe.Sender;
                            protocol.SendTime = playerMe.SendTime;
                            protocol.TargetInfo = playerMe.TargetInfo;

                            dataChat.allianceChatList.Add(protocol);
                            while (dataChat.allianceChatList.Count > LJUIDataChat.Instance.maxNum)
                            {
                                dataChat.allianceChatList.RemoveAt(0);
                            }
                            chatMainPanel.SetItem(1);
                        }
                        else if (playerMe.MessageChannel == LJChatChannelTypeEnum.Privacy && !dataChat.BlackList.Exists(delegate (ChatCharInfo mId) { return mId.CharId.Equals(playerMe.Sender.CharId); }))
                        {
                            LJChatSendMessageNotifyProtocol protocol = new LJChatSendMessageNotifyProtocol();
                            protocol.Channel = playerMe.MessageChannel;
                            protocol.Content = playerMe.Content;
                            protocol.Sender = playerMe.Sender;
                            protocol.SendTime = playerMe.SendTime;
                            protocol.TargetInfo = playerMe.TargetInfo;

                            dataChat.privateChatList.Add(protocol);
                            while (dataChat.privateChatList.Count > LJUIDataChat.Instance.maxNum)
                            {
                                dataChat.privateChatList.RemoveAt(0);
                            }
                            chatMainPanel.SetItem(2);
                        }
                    }
                    else if (operation is LJDtPlayerMe.OPAddBlackListRes)
                    {
                        // The blacklisted character is taken to be touchTargetInfo, the sender
                        // last picked by CheckAndFindTargetInfo, so that value must still be set
                        // when this result arrives.
                        dataChat.BlackList.Add(dataChat.touchTargetInfo);

                        int counts = dataChat.worldChatList.Count - 1;
                        bool flash = false;
                        // The loop walks backwards so that RemoveAt does not shift indices it has
                        // not yet visited.
                        for (int index = counts; index >= 0; index--)
                        {
                            if (dataChat.worldChatList[index].Sender.CharId.Equals(dataChat.touchTargetInfo.CharId))
                            {
                                dataChat.worldChatList.RemoveAt(index);
                                flash = true;
                            }
                        }
                        // A tab is redrawn only when it actually lost messages; flash is reset
                        // before the next list is checked.
                        if (flash)
                        {
                            chatMainPanel.SetItem(0);
                            flash = false;
                        }
                        counts = dataChat.allianceChatList.Count - 1;
                        for (int index = counts; index >= 0; index--)
                        {
                            if (dataChat.allianceChatList[index].Sender.CharId.Equals(dataChat.touchTargetInfo.CharId))
                            {
                                flash = true;
                                dataChat.allianceChatList.RemoveAt(index);
                            }
                        }
                        if (flash)
                        {
                            chatMainPanel.SetItem(1);
                            flash = false;
                        }

                        counts = dataChat.privateChatList.Count - 1;
                        for (int index = counts; index >= 0; index--)
                        {
                            if (dataChat.privateChatList[index].Sender.CharId.Equals(dataChat.touchTargetInfo.CharId))
                            {
                                flash = true;
                                dataChat.privateChatList.RemoveAt(index);
                            }
                        }
                        if (flash)
                        {
                            chatMainPanel.SetItem(2);
                        }
                    }
                    else if (operation is LJDtPlayerMe.OPRemoveBlackListRes)
                    {
                        // Removes by the index stored when the user touched a blacklist row. The
                        // removal is skipped while blackListPanelInit is set.
                        if (!dataChat.blackListPanelInit)
                        {
                            dataChat.BlackList.RemoveAt(dataChat.blackListTouchIndex);
                        }
                    }
                }
            }
        }

        private void OnCloseBtnClick()
        {
            // Clearing touchTargetInfo on close keeps an old target from carrying over to the next
            // opening.
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((byte)LJUIDefine.PanelId.ChatMain));
            dataChat.touchTargetInfo = null;
        }

        /// <summary>
        /// The tab index picks the send path: 0 is world, 1 uses the same send with no private
        /// target, and 2 sends privately. Only tab 0 checks the level and free count.
        /// </summary>
        private void OnSendMessageBtnClick()
        {
            if (dataChat.tabIndex == 0)
            {
                if (playerMe.Level < dataChat.worldChatLevel)
                {
                    LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.Chat_NotEnough_Level, dataChat.worldChatLevel.ToString());
                    return;
                }
                // The message goes out at once when free messages remain or when the VIP allowance
                // is negative; otherwise the user is asked to pay wordChatCost first.
                if(dataChat.worldChatFreeNum > 0 || dataChat.VipLevelChatNum < 0)
                {
                    SendWordlMessage();
                }
                else
                {
                    LJUIUtils.Instance.ShowUIDialog(LJUIUtils.Instance.GetString("needBuyChatTimes", dataChat.wordChatCost.ToString()),
                    LJUIUtils.Instance.GetString("Yes"), LJUIUtils.Instance.GetString("No"),
                    DialogStyle.OK_CLOSE, OnCallBackDialogBuyChatTime);
                }
            }
            else if (dataChat.tabIndex == 1)
            {
                SendWordlMessage();
            }
            else if (dataChat.tabIndex == 2)
            {
                SendPrivateMessage();
            }
        }

        /// <summary>
        /// Sends only when the dialog result in LJUIDataDialog is Ok; any other choice drops the
        /// message.
        /// </summary>
        private void OnCallBackDialogBuyChatTime(System.Object obj)
        {
            //全局聊天次数不够，需要弹出购买提示框
            if (LJUIDataDialog.Instance.operate == OperateType.Ok)
            {
                SendWordlMessage();
            }
        }

        /// <summary>
        /// Passes the text through the bad-word filter before sending; the channel is not set on
        /// the operation.
        /// </summary>
        private void SendWordlMessage()
        {
            bool isError = false;
            LJDtPlayerMe.OPChatSendMessage operation = new LJDtPlayerMe.OPChatSendMessage();
            operation.Content = LJUIDataChatWorldsReplace.Instance.ReplaceBadWord(dataChat.Content, out isError);
            LJGame.Instance.SendMessage(
                            this,
                            MsgTarget.Data,
                            new LJMsgDtOperation(LJDataGlobal.IdDtPlayerMe, operation));
        }

        private void SendPrivateMessage()
        {
            bool isError = false;
            LJDtPlayerMe.OPChatSendMessage operation = new LJDtPlayerMe.OPChatSendMessage();
            operation.Content = LJUIDataChatWorldsReplace.Instance.ReplaceBadWord(dataChat.Content, out isError);
            // Requires chatTargetInfo to be set; its id and name are sent as the private
            // recipient.
            operation.PrivacyCharId = dataChat.chatTargetInfo.CharId;
            operation.PrivacyCharName = dataChat.chatTargetInfo.CharName;
            LJGame.Instance.SendMessage(
                            this,
                            MsgTarget.Data,
                            new LJMsgDtOperation(LJDataGlobal.IdDtPlayerMe, operation));
        }

        /// <summary>
        /// Does nothing when the tab did not change. Otherwise it moves the subscription to the new
        /// tab's channel and remembers the tab, so a repeat click on the same tab sends nothing.
        /// </summary>
        private void OnTabBtnClick()
        {
            if (dataChat.oldTabIndex != dataChat.tabIndex)
            {
                LJDtPlayerMe.OPSubscribeChannel operation = new LJDtPlayerMe.OPSubscribeChannel();
                // Relies on the channel enum values sitting one above the tab index: tab 0 gives
                // value 1 and tab 2 gives value 3.
                operation.Channel = (LJChatChannelTypeEnum)(dataChat.tabIndex + 1);
                operation.HistoryTime = LJUIDataChat.Instance.GetHistoryTime();
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtPlayerMe, operation));
                dataChat.oldTabIndex = dataChat.tabIndex;
                chatMainPanel.ChangeTab(dataChat.tabIndex);
            }
        }

        /// <summary>
        /// The friend-info panel opens as a modal that closes itself, and only when a sender other
        /// than the user was found for the touched item.
        /// </summary>
        private void OnUserIconBtnClick()
        {
            if (CheckAndFindTargetInfo())
            {
                LJMsgUIShow.MsgArg msgArg = new LJMsgUIShow.MsgArg();
                msgArg.IsModel = true;
                msgArg.IsCloseAuto = true;
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((byte)LJUIDefine.PanelId.FriendInfo, msgArg));
            }
        }

        private void OnShareBtnClick()
        {
            // Asks the data layer for the report whose id is held in WarIdToShow.
            LJDtPlayerMe.OPReportGet report = new LJDtPlayerMe.OPReportGet();
            report.ReportId = dataChat.WarIdToShow;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtPlayerMe,
                        report
                    ));
        }

        /// <summary>
        /// chatTarget must hold at least two '|'-separated parts: the item type name and the sender
        /// CharId. Returns true and sets touchTargetInfo when a message in the matching list was
        /// sent by that CharId and not by the user.
        /// </summary>
        private bool CheckAndFindTargetInfo()
        {
            string[] targetArr = dataChat.chatTarget.Split(new char[] { '|' });
            List<LJChatSendMessageNotifyProtocol> targetList = null;
            if (targetArr[0].Equals("LJUIItemWorld"))
            {
                targetList = dataChat.worldChatList;
            }
            else if (targetArr[0].Equals("LJUIItemAlliance"))
            {
                targetList = dataChat.allianceChatList;
            }
            else if (targetArr[0].Equals("LJUIItemPrivate"))
            {
                targetList = dataChat.privateChatList;
            }

            // Reset first, so an unknown item type or a missing sender leaves it null and the
            // method returns false.
            dataChat.touchTargetInfo = null;
            if (targetList != null)
            {
                foreach (var obj in targetList)
                {
                    // Keeps scanning after a match, so the last matching message in the list
                    // supplies the sender info.
                    if (obj.Sender.CharId.Equals(targetArr[1]) && !obj.Sender.CharId.Equals(dataChat.userId))
                    {
                        dataChat.touchTargetInfo = obj.Sender;
                    }
                }
            }
            if (dataChat.touchTargetInfo != null)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// A changedTab of -1 means no tab change was asked for. Otherwise the private-channel
        /// widget is refreshed and the panel's tab-click path is run with a null argument.
        /// </summary>
        private void OnChatPanelChangeTabCB(object obj)
        {
            if (dataChat.changedTab == -1) return;
            chatMainPanel.setPrivateChannelGlobalWidget();
            chatMainPanel.OnTabClick(null);
        }
    }
}
