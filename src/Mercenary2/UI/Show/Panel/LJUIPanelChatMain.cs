/*
 * Runs a chat panel with three channels (world, guild, personal), each with its own scroll list,
 * input box and lazily built rows. IntialValues finds the controls and shares state with the
 * LJUIDataChat singleton, which holds the message lists, the cooldowns and the values the button
 * handlers hand on. SetItem copies one channel's list into row widgets, or, while the panel
 * animation is playing, sets a flag so OnUpdate can fill that channel once the animation ends.
 * Clicks write their inputs into dataChat and then raise a named event with SendMessage. ChangeTab
 * shows one channel's scroll panel by moving the other two aside. Destroy waits until isScaleDone
 * is set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelChatMain : LJUIPanel
    {
        /// <summary>
        /// The tab on click event.
        /// </summary>
        public const string OnTabClickEvent = "OnTabClickEvent";

        /// <summary>
        /// The Close button click event.
        /// </summary>
        public const string CloseBtnClickEvent = "CloseBtnClickEvent";

        /// <summary>
        /// The send button click event.
        /// </summary>
        public const string SendMsgBtnClickEvent = "SendMsgBtnClickEvent";

        /// <summary>
        /// The Icon button click event.
        /// </summary>
        
        public const string OnUserIconBtnClickEvent = "HeroIconBtnClickEvent";
        /// <summary>
        /// Raised by OnShareBtnClick right after it stores the clicked row's war id in
        /// dataChat.WarIdToShow.
        /// </summary>
        public const string OnShareBtnClickEvent = "OnShareBtnClickEvent";

        /// <summary>
        /// Row widgets per channel. Row i shows entry i of the matching chat list in dataChat. The
        /// lists stay empty until SetItem first builds that channel's rows.
        /// </summary>
        private List<Widget> widgetListWorld;
        private List<Widget> widgetListAlliance;
        private List<Widget> widgetListPrivate;
        /// <summary>
        /// Server time used for the send cooldown checks. It is only as fresh as the last SetData
        /// or freshTime call, not read live when Send is clicked.
        /// </summary>
        private DateTime nowTime;
        /// <summary>
        /// Last send times for the alliance and private channels. The world channel keeps its last
        /// send time on dataChat instead.
        /// </summary>
        private DateTime oldAllianceTime;
        private DateTime oldPrivateTime;
        /// <summary>
        /// Local position of the visible scroll panel. ChangeTab puts the chosen channel here and
        /// moves the other two 1000 units to the left on x.
        /// </summary>
        private Vector3 panelLocation;
        /// <summary>
        /// Set once a channel's maxNum rows have been created and collected, so FindWidgets never
        /// adds a second set of rows to a list.
        /// </summary>
        private bool worldScrollInit;
        private bool privateScrollInit;
        private bool allianceScrollInit;

        /// <summary>
        /// Set by SetItem when it is called while the animation is playing. OnUpdate then refills
        /// those channels after an open. They stay set until Destroy clears them.
        /// </summary>
        public bool isShowWorldData;
        public bool isShowAllianceData;
        public bool isShowWPrivaceData;

        /// <summary>
        /// References to the controls of one chat row, collected by FindWidgets. Release destroys
        /// the two images and drops every other reference.
        /// </summary>
        class Widget
        {
            public Transform trsTab;
            public LJUIButton btnIcon;
            public LJUIImage imgQuality;
            public LJUIImage imgIcon;
            public LJUILabel labelLevel;
            public LJUILabel labelTime;
            public Transform trsMessageTab;
            public Transform trsSenderName;

            public Transform trsShare;
            public LJUIButton btnShare;
            public LJUILabel labelShare;

            public LJUILabel labelToOther;
            public LJUILabel labelName;
            public LJUILabel labelToYou;  
            public LJUILabel labelChat;

            public void Release()
            {
                trsTab = null;
                btnIcon = null;
                if (imgQuality != null) { imgQuality.Destroy(); imgQuality = null; }
                if (imgIcon != null) { imgIcon.Destroy(); imgIcon = null; }
                labelLevel = null;
                labelTime = null;
                trsMessageTab = null;
                trsSenderName = null;
                trsShare = null;
                btnShare = null;
                labelShare = null;
                labelToOther = null;
                labelName = null;
                labelToYou = null;
                labelChat = null;
            }
        }

        private LJUIDataChat dataChat;
        
        /// <summary>
        /// The close button.
        /// </summary>
        private LJUIButton closeBtn;
        /// <summary>
        /// closePanel waits for the back animation to end before the close event is raised.
        /// openPanel lets OnUpdate run the deferred SetItem calls once after Show.
        /// </summary>
        private bool closePanel;
        private bool openPanel;
        
        private Animation animation;
        
        /// <summary>
        /// The tab.
        /// Tab index:
        /// 0:World
        /// 1:Alliance
        /// 2:Private
        /// </summary>
        private LJUITab tab;
        private LJUIButton btnSend;
  
        private LJUIScrollist scrollListWorld;
        private Transform trsScrollPanelWorld;
        private Transform trsLJScrollPanelWorld;
        private UIPanel scrollPanelWorld;
  
        private LJUIScrollist scrollListAlliance;
        private Transform trsScrollPanelAlliance;
        private Transform trsLJScrollPanelAlliance;
        private UIPanel scrollPanelAlliance;
   
        private LJUIScrollist scrollListPrivate;
        private Transform trsScrollPanelPrivate;
        private Transform trsLJScrollPanelPrivate;
        private UIPanel scrollPanelPrivate;
        
        private LJUILabel labelDiamond;
        private LJUIInput inputAccountWorld;
        private LJUIInput inputAccountAlliance;
        private LJUIInput inputAccountPrivate;
        private LJUIImage imgDiamond;
        private LJUILabel labelFreeTime;

        private LJUILabel labelOtherName;
        private LJUIImage imgPrivaceChatNotice;

        /// <summary>
        /// Handle of the timer that runs freshTime. -1 means no timer is set.
        /// </summary>
        int cdTimer = -1;

        public LJUIPanelChatMain(int id)
            : base(id)
        {
        }

        /// <summary>
        /// Finds every control by name, hooks up the button and tab handlers, and starts on the
        /// world channel with only its input box visible. The scroll lists are created with zero
        /// items here; their rows are built later by SetItem.
        /// </summary>
        public override void IntialValues()
        {
            widgetListWorld = new List<Widget>();
            widgetListAlliance = new List<Widget>();
            widgetListPrivate = new List<Widget>();

            closeBtn = FindWidget<LJUIButton>("LJUIButtonChatOpen");
            closeBtn.AddMsgHandler(OnCloseBtnClick);

            // The Animation on the LJUIChat child is what SetItem, OnUpdate and the close flow
            // check to decide whether to wait.
            animation = FindChild("LJUIChat", cachedTransform, false).gameObject.animation;
            
            tab = FindWidget<LJUITab>("LJUITab");
            tab.AddMsgHandler(OnTabClick);
            tab.SelectTab(0);

            scrollListWorld = FindWidget<LJUIScrollist>("LJUIScrollPanelWorld");
            scrollListAlliance = FindWidget<LJUIScrollist>("LJUIScrollPanelAlliance");
            scrollListPrivate = FindWidget<LJUIScrollist>("LJUIScrollPanelPrivate");

            labelDiamond = FindWidget<LJUILabel>("LJUILabelDiamond");

            inputAccountWorld = FindWidget<LJUIInput>("LJUIInputAccountWorld");
            inputAccountAlliance = FindWidget<LJUIInput>("LJUIInputAccountAlliance");
            inputAccountAlliance.Visible = false;
            inputAccountPrivate = FindWidget<LJUIInput>("LJUIInputAccountPrivate");
            inputAccountPrivate.Visible = false;
            btnSend = FindWidget<LJUIButton>("LJUIButtonSell");
            btnSend.AddMsgHandler(OnSendBtnClick);


            trsScrollPanelWorld = FindChild("ScrollPanelWorld", cachedTransform, false);
            trsLJScrollPanelWorld = FindChild("LJUIScrollPanelWorld", cachedTransform, false);
            scrollPanelWorld=trsScrollPanelWorld.GetComponent<UIPanel>();

            trsScrollPanelAlliance = FindChild("ScrollPanelAlliance", cachedTransform, false);
            trsLJScrollPanelAlliance = FindChild("LJUIScrollPanelAlliance", cachedTransform, false);
            scrollPanelAlliance = trsScrollPanelAlliance.GetComponent<UIPanel>();

            trsScrollPanelPrivate = FindChild("ScrollPanelPrivate", cachedTransform, false);
            trsLJScrollPanelPrivate = FindChild("LJUIScrollPanelPrivate", cachedTransform, false);
            scrollPanelPrivate = trsScrollPanelPrivate.GetComponent<UIPanel>();

            imgDiamond = FindWidget<LJUIImage>("LJUIImageDiamond");
            labelFreeTime = FindWidget<LJUILabel>("LJUILabelEquipSell");

            labelOtherName = FindWidget<LJUILabel>("LJUILabelOtherName");
            imgPrivaceChatNotice = FindWidget<LJUIImage>("LJUIImageNotice");
            dataChat = LJUIDataChat.Instance;

            // Seeds all three last-send times with a fixed date far in the past. This lets the
            // first message in each channel pass the cooldown check in OnSendBtnClick.
            oldPrivateTime = oldAllianceTime = dataChat.oldWorldTime = new DateTime(1990, 10, 14);
            // Only the world panel keeps its authored position. The alliance and private panels
            // start shifted 1000 units left on x, matching what ChangeTab does for the world tab.
            panelLocation = trsLJScrollPanelWorld.localPosition;
            trsLJScrollPanelAlliance.localPosition = new Vector3(panelLocation.x - 1000, panelLocation.y, panelLocation.z);
            trsLJScrollPanelPrivate.localPosition = new Vector3(panelLocation.x - 1000, panelLocation.y, panelLocation.z);
            scrollListWorld.CreateItems(0, "LJUIItemWorld");
            scrollListAlliance.CreateItems(0, "LJUIItemAlliance");
            scrollListPrivate.CreateItems(0, "LJUIItemPrivate");
        }

        /// <summary>
        /// Builds maxNum row wrappers. Each row is the child named itemName plus its index, for
        /// example "LJUIItemWorld0" to "LJUIItemWorld{maxNum-1}". The method appends to widgetList,
        /// so it must follow CreateItems with the same name and count, and run once per channel.
        /// </summary>
        void FindWidgets(string itemName, LJUIScrollist scrollList, List<Widget> widgetList)
        {
            for (int i = 0; i < LJUIDataChat.Instance.maxNum; i++)
            {
                Widget widget = new Widget();

                widget.trsTab = FindChild(itemName + i, cachedTransform, false);


                widget.btnIcon = scrollList.FindWidget<LJUIButton>(itemName + i, "LJUIButtonIcon");
                // Every row's icon and share button share one handler each. The handler tells the
                // rows apart through the button's userData, which SetItem sets.
                widget.btnIcon.AddMsgHandler(OnHeroIconBtnClick);
                // The message and sender-name containers are children of the row transform.
                // SetItem lays them out before the row that holds them.
                widget.trsMessageTab = FindChild("LJUIAll", widget.trsTab, false);
                widget.trsSenderName = FindChild("LJUIName", widget.trsTab, false);


                widget.trsShare = FindChild("1LJUIShare", widget.trsTab, false);
                widget.btnShare = scrollList.FindWidget<LJUIButton>(itemName + i, "LJUIButtonShare");
                widget.btnShare.AddMsgHandler(OnShareBtnClick);

                widget.labelShare = scrollList.FindWidget<LJUILabel>(itemName + i, "LJUILabelShareTouch");

                widget.imgIcon = scrollList.FindWidget<LJUIImage>(itemName + i, "LJUIImageHeroIcon");
                widget.imgQuality = scrollList.FindWidget<LJUIImage>(itemName + i, "LJUIImageQualityGray");

                widget.labelLevel = scrollList.FindWidget<LJUILabel>(itemName + i, "LJUILabelLevel");
                widget.labelName = scrollList.FindWidget<LJUILabel>(itemName + i, "1LJUILabelName");

                widget.labelTime = scrollList.FindWidget<LJUILabel>(itemName + i, "LJUILabelTime");

                widget.labelToOther = scrollList.FindWidget<LJUILabel>(itemName + i, "0LJUILabelToOther");
                widget.labelToYou = scrollList.FindWidget<LJUILabel>(itemName + i, "2LJUILabelToYou");
                widget.labelChat = scrollList.FindWidget<LJUILabel>(itemName + i, "LJUILabelChat");
                widgetList.Add(widget);
            }
        }

        /// <summary>
        /// Deactivates every row, so rows past the current message count stay hidden after SetItem
        /// turns on only the rows it fills.
        /// </summary>
        void HideWidgets(List<Widget> widgetList)
        {
            for (int i = 0; i < widgetList.Count; i++)
            {
                widgetList[i].trsTab.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// After the base Show succeeds, mirrors the main data's HasNewChat flag onto the
        /// private-chat notice image. It also arms openPanel so the next OnUpdate after the
        /// animation replays any SetItem calls that were deferred.
        /// </summary>
        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (!base.Show(arg))
            {
                return false;
            }
            imgPrivaceChatNotice.Visible = LJUIDataMain.Instance.GetNoticeTypeState(LJUIDataMain.NoticeType.HasNewChat);
            openPanel = true;
            return true;
        }

        /// <summary>
        /// If scaling is not done, only sets delayDestroy and returns without clearing anything.
        /// Otherwise it resets the shared chat target and the deferred-refresh flags, drops every
        /// control reference, releases all row widgets, and finally calls the base Destroy.
        /// </summary>
        public override void Destroy()
        {
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }
            // chatTargetInfo lives on the shared LJUIDataChat instance, so it is cleared while
            // dataChat is still set. The reference is nulled on the next lines.
            this.dataChat.chatTargetInfo = null;
            this.isShowAllianceData = false;
            this.isShowWorldData = false;
            this.isShowWPrivaceData = false;
            dataChat = null;
            closeBtn = null;
            animation = null;
            tab = null;
            btnSend = null;
            scrollListWorld = null;
            trsScrollPanelWorld = null;
            trsLJScrollPanelWorld = null;
            scrollPanelWorld = null;
            scrollListAlliance = null;
            trsScrollPanelAlliance = null;
            trsLJScrollPanelAlliance = null;
            scrollPanelAlliance = null;
            scrollListPrivate = null;
            trsScrollPanelPrivate = null;
            trsLJScrollPanelPrivate = null;
            scrollPanelPrivate = null;
            labelDiamond=null;
            inputAccountWorld = null;
            inputAccountAlliance = null;
            inputAccountPrivate = null;
            imgDiamond = null;
            labelFreeTime = null;
            labelOtherName = null;
            imgPrivaceChatNotice = null;
            // Clearing the init flags means a later SetItem would create rows and run FindWidgets
            // again. By then the widget lists are null, so IntialValues must have run first to
            // recreate them.
            worldScrollInit = false;
            allianceScrollInit = false;
            privateScrollInit = false;
            if (widgetListWorld != null)
            {
                for (int i = 0; i < widgetListWorld.Count; i++)
                {
                    widgetListWorld[i].Release();
                    widgetListWorld[i] = null;
                }
                widgetListWorld.Clear();
                widgetListWorld = null;
            }
            if (widgetListPrivate != null)
            {
                for (int i = 0; i < widgetListPrivate.Count; i++)
                {
                    widgetListPrivate[i].Release();
                    widgetListPrivate[i] = null;
                }
                widgetListPrivate.Clear();
                widgetListPrivate = null;
            }
            if (widgetListAlliance != null)
            {
                for (int i = 0; i < widgetListAlliance.Count; i++)
                {
                    widgetListAlliance[i].Release();
                    widgetListAlliance[i] = null;
                }
                widgetListAlliance.Clear();
                widgetListAlliance = null;
            }
            base.Destroy();

            
        }

        /// <summary>
        /// Accepts only LJUIDataChat. It refreshes the world cost/free-time labels and the private
        /// target name, takes a fresh server time, refreshes the three scroll UIPanels, and
        /// restarts the freshTime timer. Any other data type returns false after the base call.
        /// </summary>
        public override bool SetData(LJUIData data)
        {
            if (!base.SetData(data))
            {
                return false;
            }
            if (data is LJUIDataChat)
            {
                setWorldChannelGlobalWidget();
                setPrivateChannelGlobalWidget();
                dataChat = LJUIDataChat.Instance;
                nowTime = LJTime.ServerTime;


                scrollPanelAlliance.Refresh();
                scrollPanelPrivate.Refresh();
                scrollPanelWorld.Refresh();
                

                // Cancels the previous timer before starting a new one, so repeated SetData calls
                // leave only one freshTime timer in cdTimer.
                if (cdTimer != -1) { CancelTimer(cdTimer); }
                cdTimer = SetTimer(1, freshTime);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only starts the back animation. OnUpdate raises CloseBtnClickEvent once the animation
        /// has stopped.
        /// </summary>
        void OnCloseBtnClick(object obj)
        {
            PlayAnimation("LJUIChat", "Chat_AnimationBack");
            closePanel = true;
        }

        /// <summary>
        /// Called with the tab as obj when clicked, or with no argument to reapply the current
        /// dataChat.tabIndex. It then shows the input box for that channel, refreshes that
        /// channel's header widget where one exists, and raises OnTabClickEvent.
        /// </summary>
        public void OnTabClick(object obj = null)
        {
            if (obj != null)
            {
                LJUITab myTab = (LJUITab)obj;
                byte tabIndex = (byte)myTab.GetSelectedIndex();


                // The guild tab requires membership. With allianceId 0 it shows error 38, selects
                // the previous tab index again and returns before tabIndex changes or any event is
                // raised.
                if (tabIndex == (byte)ChatChannel.Guild && dataChat.allianceId == 0)
                {
                    LJUIUtils.Instance.ShowUIErrorInfo(38, String.Empty);
                    myTab.SelectTab(dataChat.tabIndex);
                    return;
                }
                dataChat.tabIndex = tabIndex;



            }
            // A pending changedTab set on the shared data overrides the clicked or current tab. It
            // is reset to -1 so it applies only once.
            if (dataChat.changedTab != -1)
            {
                dataChat.tabIndex = (byte)dataChat.changedTab;
                tab.SelectTab(dataChat.tabIndex);
                dataChat.changedTab = -1;
            }
            if (dataChat.tabIndex == (byte)ChatChannel.World)
            {
                inputAccountPrivate.Visible = false;
                inputAccountAlliance.Visible = false;
                inputAccountWorld.Visible = true;
                setWorldChannelGlobalWidget();
            }
            else if (dataChat.tabIndex == (byte)ChatChannel.Guild)
            {
                inputAccountPrivate.Visible = false;
                inputAccountAlliance.Visible = true;
                inputAccountWorld.Visible = false;

            }
            else if (dataChat.tabIndex == (byte)ChatChannel.Personal)
            {
                inputAccountPrivate.Visible = true;
                inputAccountAlliance.Visible = false;
                inputAccountWorld.Visible = false;

                setPrivateChannelGlobalWidget();
            }
            SendMessage(OnTabClickEvent);
        }

        /// <summary>
        /// Sends only from the input box of the active channel, and only when that box has text. If
        /// nowTime minus the last send time is at or below the channel's cooldown, it shows error
        /// 32 and keeps the text. For example, with a cooldown of 10 and a last send at 12:00:00, a
        /// nowTime of 12:00:10 gives 10 seconds and is refused, while 12:00:11 passes.
        /// </summary>
        private void OnSendBtnClick(object obj)
        {
            if (inputAccountWorld.GetText().Length > 0 && dataChat.tabIndex == (byte)ChatChannel.World)
            {
                if ((nowTime - dataChat.oldWorldTime).TotalSeconds <= dataChat.worldChatCd)
                {
                    LJUIUtils.Instance.ShowUIErrorInfo(32, String.Empty);
                    return;
                }

                // The text is moved into dataChat.Content before the box is cleared. Listeners of
                // SendMsgBtnClickEvent read it from there.
                dataChat.Content = inputAccountWorld.GetText();
                inputAccountWorld.ClearText();
                SendMessage(SendMsgBtnClickEvent);
            }
            else if (inputAccountAlliance.GetText().Length > 0 && dataChat.tabIndex == (byte)ChatChannel.Guild)
            {
                if ((nowTime - oldAllianceTime).TotalSeconds <= dataChat.OtherChannelCD)
                {
                    LJUIUtils.Instance.ShowUIErrorInfo(32, String.Empty);
                    return;
                }
                // Alliance and private stamp their last send time with live server time just
                // before sending. The check above compares against the cached nowTime.
                oldAllianceTime = LJTime.ServerTime;
                dataChat.Content = inputAccountAlliance.GetText();
                inputAccountAlliance.ClearText();
                SendMessage(SendMsgBtnClickEvent);

            }
            else if (inputAccountPrivate.GetText().Length > 0 && dataChat.tabIndex == (byte)ChatChannel.Personal)
            {
                if ((nowTime - oldPrivateTime).TotalSeconds <= dataChat.OtherChannelCD)
                {
                    LJUIUtils.Instance.ShowUIErrorInfo(32, String.Empty);
                    return;
                }
                // A private message needs a chosen target. Without one it shows error 39. The
                // cooldown is checked first, so a message sent too soon reports error 32 even if
                // no target is set.
                if (dataChat.chatTargetInfo == null)
                { 
                    LJUIUtils.Instance.ShowUIErrorInfo(39, String.Empty);
                    return;
                }

                oldPrivateTime = LJTime.ServerTime;
                dataChat.Content = inputAccountPrivate.GetText();
                inputAccountPrivate.ClearText();
                SendMessage(SendMsgBtnClickEvent);
            }
        }

        /// <summary>
        /// Fills one channel's rows from its dataChat list, where tabIndex is 0 world, 1 guild or 2
        /// personal. While the panel animation is playing, it only records the request in an isShow
        /// flag and returns. It expects each list to hold at most maxNum entries, because entry i
        /// is shown in row i.
        /// </summary>
        public void SetItem(int tabIndex)
        {
            if (cachedTransform == null)
                return;
            string itemName = string.Empty;
            if (tabIndex == (byte)ChatChannel.World)
            {
                if (animation.isPlaying)
                {
                    isShowWorldData = true;
                    return;
                }
                itemName = "LJUIItemWorld";
                if (!worldScrollInit)
                {
                    worldScrollInit = true;
                    // The first fill of a channel creates maxNum row items and collects their
                    // widgets. Later fills reuse them, hiding all rows and turning on only the
                    // first Count.
                    scrollListWorld.CreateItems(LJUIDataChat.Instance.maxNum, "LJUIItemWorld");
                    FindWidgets("LJUIItemWorld", scrollListWorld, widgetListWorld);
                }
                HideWidgets(widgetListWorld);
                for (int i = dataChat.worldChatList.Count - 1; i >= 0; i--)
                {

                    Widget widget = widgetListWorld[i];
                    widget.trsTab.gameObject.SetActive(true);
                    var chatInfo = dataChat.worldChatList[i];

                    // The icon carries "itemName|CharId", for example "LJUIItemWorld|1234".
                    // OnHeroIconBtnClick copies it into dataChat.chatTarget, so the receiver can
                    // tell the channel and the sender apart.
                    widget.btnIcon.userData = string.Format("{0}|{1}",itemName,chatInfo.Sender.CharId);
                    widget.labelName.SetText(chatInfo.Sender.CharName);
                    widget.labelLevel.SetText(chatInfo.Sender.Level.ToString());

                    // SendTime is a DateTime in ToBinary form. The label shows hour and minute
                    // padded to two digits, so 9:05 becomes "09:05".
                    var theTime = DateTime.FromBinary(chatInfo.SendTime);

                    widget.labelTime.SetText(string.Format("{0:D2}:{1:D2}", theTime.Hour, theTime.Minute));

                    widget.labelToOther.SetVisible(false);
                    widget.labelToYou.SetVisible(false);

                    // A nonzero VipRank picks the VIP frame. Anything else gets the base quality
                    // frame.
                    if (chatInfo.Sender.VipRank != 0)
                    {
                        widget.imgQuality.SetSpriteByName("UINewIconVipSide");
                    }
                    else
                    {
                        widget.imgQuality.SetSpriteByName("UINewIconHeroQuality1");
                    }
                    widget.imgIcon.SetIcon(chatInfo.Sender.LogoId);

                    widget.trsShare.gameObject.SetActive(false);
                    // The share block is hidden first and shown only when GetChatMsg succeeds and
                    // the parsed type is warReport. The parsed text, war id and player names are
                    // read from dataChat right after the call, so each row uses its own result.
                    // When GetChatMsg returns false, labelChat is not set here.
                    if(dataChat.GetChatMsg(chatInfo.Content))
                    {
                        widget.labelChat.SetText(dataChat.ChatContent);

                        if (dataChat.chatType == LJUIDataChat.ChatType.warReport)
                        {
                            widget.trsShare.gameObject.SetActive(true);
                            widget.btnShare.userData = dataChat.WarId;
                            widget.labelShare.SetText(string.Format("[ffea00][ {0} VS {1} ][-]", dataChat.UserNameAttack, dataChat.UserNameDefense));
                        }
                    }
                    // Layout runs from the innermost containers (the name and message, which are
                    // children of the row) to the row, and then to the whole scroll panel after
                    // the loop.
                    UIUtils.LayoutChild(widget.trsSenderName, true);
                    UIUtils.LayoutChild(widget.trsMessageTab, true);
                    UIUtils.LayoutChild(widget.trsTab, true);
                }
                UIUtils.LayoutChild(trsScrollPanelWorld, true);
            }
            else if (tabIndex == (byte)ChatChannel.Guild)
            {
                if (animation.isPlaying)
                {
                    isShowAllianceData = true;
                    return;
                }
                itemName = "LJUIItemAlliance";

                if (!allianceScrollInit)
                {
                    allianceScrollInit = true;
                    scrollListAlliance.CreateItems(LJUIDataChat.Instance.maxNum, "LJUIItemAlliance");
                    FindWidgets("LJUIItemAlliance", scrollListAlliance, widgetListAlliance);
                }
                HideWidgets(widgetListAlliance);
                for (int i = dataChat.allianceChatList.Count - 1; i >= 0; i--)
                {

                    Widget widget = widgetListAlliance[i];
                    widget.trsTab.gameObject.SetActive(true);
                    var chatInfo = dataChat.allianceChatList[i];

                    widget.btnIcon.userData = string.Format("{0}|{1}", itemName, chatInfo.Sender.CharId);
                    widget.labelName.SetText(chatInfo.Sender.CharName);
                    widget.labelLevel.SetText(chatInfo.Sender.Level.ToString());

                    var theTime = DateTime.FromBinary(chatInfo.SendTime);

                    widget.labelTime.SetText(string.Format("{0:D2}:{1:D2}", theTime.Hour, theTime.Minute));

                    widget.labelToOther.SetVisible(false);
                    widget.labelToYou.SetVisible(false);

                    if (chatInfo.Sender.VipRank != 0)
                    {
                        widget.imgQuality.SetSpriteByName("UINewIconVipSide");
                    }
                    else
                    {
                        widget.imgQuality.SetSpriteByName("UINewIconHeroQuality1");
                    }
                    widget.imgIcon.SetIcon(chatInfo.Sender.LogoId);

                    widget.trsShare.gameObject.SetActive(false);
                    if (dataChat.GetChatMsg(chatInfo.Content))
                    {
                        widget.labelChat.SetText(dataChat.ChatContent);

                        if (dataChat.chatType == LJUIDataChat.ChatType.warReport)
                        {
                            widget.trsShare.gameObject.SetActive(true);
                            widget.btnShare.userData = dataChat.WarId;
                            widget.labelShare.SetText(string.Format("[ffea00][ {0} VS {1} ][-]", dataChat.UserNameAttack, dataChat.UserNameDefense));
                        }
                    }
                    UIUtils.LayoutChild(widget.trsSenderName, true);
                    UIUtils.LayoutChild(widget.trsMessageTab, true);
                    UIUtils.LayoutChild(widget.trsTab, true);
                }
                UIUtils.LayoutChild(trsScrollPanelAlliance, true);
            }
            else if (tabIndex == (byte)ChatChannel.Personal)
            {
                if (animation.isPlaying)
                {
                    isShowWPrivaceData = true;
                    return;
                }
                // The notice dot is updated from the main data only while the private channel is
                // not open. ChangeTab hides it and clears the flag when the private channel is
                // entered.
                if (LJUIDataChat.Instance.inPrivaceChannel == false)
                {
                    imgPrivaceChatNotice.Visible = LJUIDataMain.Instance.GetNoticeTypeState(LJUIDataMain.NoticeType.HasNewChat);
                }

                itemName = "LJUIItemPrivate";
                if (!privateScrollInit)
                {
                    privateScrollInit = true;
                    scrollListPrivate.CreateItems(LJUIDataChat.Instance.maxNum, "LJUIItemPrivate");
                    FindWidgets("LJUIItemPrivate", scrollListPrivate, widgetListPrivate);
                }
                HideWidgets(widgetListPrivate);
                for (int i = dataChat.privateChatList.Count - 1; i >= 0 ; i--)
                {

                    Widget widget = widgetListPrivate[i];
                    widget.trsTab.gameObject.SetActive(true);
                    var chatInfo = dataChat.privateChatList[i];

                    var theTime = DateTime.FromBinary(chatInfo.SendTime);

                    widget.labelTime.SetText(string.Format("{0:D2}:{1:D2}", theTime.Hour, theTime.Minute));
                    // Private rows first get the raw content. It is replaced below only when
                    // GetChatMsg parses it. These rows never show the share block.
                    widget.labelChat.SetText(chatInfo.Content);

                    widget.btnIcon.userData = string.Format("{0}|{1}", itemName, chatInfo.Sender.CharId);
                    widget.labelLevel.SetText(chatInfo.Sender.Level.ToString());
                    widget.imgIcon.SetIcon(chatInfo.Sender.LogoId);
                    if (chatInfo.Sender.VipRank != 0)
                    {
                        widget.imgQuality.SetSpriteByName("UINewIconVipSide");
                    }
                    else
                    {
                        widget.imgQuality.SetSpriteByName("UINewIconHeroQuality1");
                    }
                    // Messages sent by the local user show the "to other" marker and the target's
                    // name. That name is the second '|' field of TargetInfo, so "id|Name" gives
                    // "Name", and a value without '|' would fail. Incoming messages show the "to
                    // you" marker and the sender's name instead.
                    if (chatInfo.Sender.CharId.Equals(dataChat.userId))
                    {
                        widget.labelToOther.SetVisible(true);
                        widget.labelName.SetText(chatInfo.TargetInfo.Split('|')[1]);
                        widget.labelToYou.SetVisible(false);
                    }
                    else
                    {
                        widget.labelToOther.SetVisible(false);
                        widget.labelToYou.SetVisible(true);
                        widget.labelName.SetText(chatInfo.Sender.CharName);
                    }

                    widget.trsShare.gameObject.SetActive(false);
                    if (dataChat.GetChatMsg(chatInfo.Content))
                    {
                        widget.labelChat.SetText(dataChat.ChatContent);
                    }
                    UIUtils.LayoutChild(widget.trsSenderName, true);
                    UIUtils.LayoutChild(widget.trsMessageTab, true);
                    UIUtils.LayoutChild(widget.trsTab, true);
                }
                UIUtils.LayoutChild(trsScrollPanelPrivate, true);
            }
 
        }
        /// <summary>
        /// Timer callback that refreshes the cached server time used by the send cooldown checks.
        /// </summary>
        void freshTime(object obj)
        {
            nowTime = LJTime.ServerTime;
        }

        /// <summary>
        /// Switches the visible scroll panel by position, not by activating objects. The chosen
        /// channel goes to panelLocation and the others move 1000 units left. It also records on
        /// the shared data whether the private channel is the one being viewed.
        /// </summary>
        public void ChangeTab(int tabIndex)
        {

            if (tabIndex == (int)ChatChannel.World)
            {
                LJUIDataChat.Instance.inPrivaceChannel = false;
                trsLJScrollPanelWorld.localPosition = panelLocation;
                trsLJScrollPanelAlliance.localPosition = new Vector3(panelLocation.x - 1000, panelLocation.y, panelLocation.z);
                trsLJScrollPanelPrivate.localPosition = new Vector3(panelLocation.x - 1000, panelLocation.y, panelLocation.z);
            }
            else if (tabIndex == (int)ChatChannel.Guild)
            {
                LJUIDataChat.Instance.inPrivaceChannel = false;
                trsLJScrollPanelAlliance.localPosition = panelLocation;
                trsLJScrollPanelWorld.localPosition = new Vector3(panelLocation.x - 1000, panelLocation.y, panelLocation.z);
                trsLJScrollPanelPrivate.localPosition = new Vector3(panelLocation.x - 1000, panelLocation.y, panelLocation.z);

            }
            else if (tabIndex == (int)ChatChannel.Personal)
            {
                // Entering the private channel counts as reading new chats, so both the main
                // data's notice flag and the dot are cleared.
                LJUIDataMain.Instance.SetNoticeType(LJUIDataMain.NoticeType.HasNewChat, false);

                imgPrivaceChatNotice.Visible = false;
                LJUIDataChat.Instance.inPrivaceChannel = true;
                trsLJScrollPanelPrivate.localPosition = panelLocation;
                trsLJScrollPanelAlliance.localPosition = new Vector3(panelLocation.x - 1000, panelLocation.y, panelLocation.z);
                trsLJScrollPanelWorld.localPosition = new Vector3(panelLocation.x - 1000, panelLocation.y, panelLocation.z);
            }
        }

        /// <summary>
        /// Shows the current private chat target's name, or the localized "selectChatTarget" prompt
        /// when no target is set.
        /// </summary>
        public void setPrivateChannelGlobalWidget()
        {
            if (dataChat.chatTargetInfo != null)
            {
                labelOtherName.SetText(dataChat.chatTargetInfo.CharName);
            }
            else
            {
                labelOtherName.SetText(LJUIUtils.Instance.GetString("selectChatTarget"));
            }
        }

        /// <summary>
        /// Branches are checked in order. For example, a userLevel of 5 with a worldChatLevel of 10
        /// shows "WorldNoOpen". With no free sends left and a VipLevelChatNum of 3, the diamond
        /// icon and wordChatCost are shown. Two free sends show the free-count text. No free sends
        /// with a VipLevelChatNum of -1 shows "FreeChat". With no free sends and a VipLevelChatNum
        /// of exactly 0, no branch runs and the widgets keep their previous state.
        /// </summary>
        public void setWorldChannelGlobalWidget()
        {
            if (dataChat.userLevel < dataChat.worldChatLevel)
            {
                imgDiamond.SetVisible(false);
                labelDiamond.SetVisible(false);

                labelFreeTime.SetVisible(true);
                labelFreeTime.SetText(LJUIUtils.Instance.GetString("WorldNoOpen"));
            }
            else if (dataChat.worldChatFreeNum <= 0 && dataChat.VipLevelChatNum > 0)
            {
                imgDiamond.SetVisible(true);
                labelDiamond.SetVisible(true);

                labelFreeTime.SetVisible(false);
                labelDiamond.SetText(dataChat.wordChatCost.ToString());
            }
            else if (dataChat.worldChatFreeNum > 0)
            {

                imgDiamond.SetVisible(false);
                labelDiamond.SetVisible(false);

                labelFreeTime.SetVisible(true);
                labelFreeTime.SetText(LJUIUtils.Instance.GetString("WorldChannelFreeTime", dataChat.worldChatFreeNum.ToString()));
            }
            else if (dataChat.VipLevelChatNum < 0)
            {
                imgDiamond.SetVisible(false);
                labelDiamond.SetVisible(false);

                labelFreeTime.SetVisible(true);
                labelFreeTime.SetText(LJUIUtils.Instance.GetString("FreeChat"));
            }
        }

        /// <summary>
        /// Passes the clicked row's "itemName|CharId" userData to dataChat.chatTarget, then raises
        /// the icon event.
        /// </summary>
        private void OnHeroIconBtnClick(object obj)
        {
            LJUIButton btn = (LJUIButton)obj;
            dataChat.chatTarget = btn.userData;
            SendMessage(OnUserIconBtnClickEvent);
        }

        private void OnShareBtnClick(object obj)
        {
            LJUIButton btn = (LJUIButton)obj;
      
            dataChat.WarIdToShow = btn.userData;
            SendMessage(OnShareBtnClickEvent);
        }

        /// <summary>
        /// Each frame after a close click, raises CloseBtnClickEvent once the animation has
        /// stopped. After Show, once the animation stops, it refills every channel whose isShow
        /// flag is set, in world, guild, personal order, and then clears openPanel so this runs
        /// once per open.
        /// </summary>
        public override void OnUpdate()
        {
          if (closePanel == true && animation.isPlaying == false)
          {
            this.SendMessage(CloseBtnClickEvent);
            closePanel = false;
         }
         if (openPanel == true && animation.isPlaying == false)
         {
            if (isShowWorldData == true)
            {
               this.SetItem((byte) 0);
            }

            if (isShowAllianceData == true)
            {
               this.SetItem((byte) 1);
            }

            if (isShowWPrivaceData == true)
            {
               this.SetItem((byte) 2);
            }

            openPanel = false;
         }
         base.OnUpdate();
      }
    }
}
