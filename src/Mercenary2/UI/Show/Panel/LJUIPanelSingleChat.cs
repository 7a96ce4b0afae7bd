/*
 * Shows details of the player selected in chat and offers chat, blacklist and add-friend actions.
 * IntialValues binds widgets and button handlers. Chat and blacklist clicks are forwarded as
 * string events, while add-friend copies the target's fields into LJUIDataFriend and opens panel
 * 137. On each successful show, LJUIDataChat.touchTargetInfo fills the icon, level, name, alliance
 * and VIP frame. A blacklist check decides whether the toggle button reads Remove or
 * ToBlackFriend. Destroy is deferred until scaling is done.
 */
using UnityEngine;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.Message;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelSingleChat : LJUIPanel
    {
        /// <summary>
        /// Event strings sent through SendMessage; the receiving logic must compare against these
        /// exact values.
        /// </summary>
        public const string OnStartChatBtnClickEvent = "OnStartChatBtnClickEvent";
        public const string OnToBlackBtnClickEvent = "OnToBlackBtnClickEvent";
        public const string OnRemoveBlackBtnClickEvent = "OnRemoveBlackBtnClickEvent";

        private LJUIImage imgQualityGray;
        private LJUIImage imgHeroIcon;
        private LJUILabel labelLevel;
        private LJUILabel labelTargetName;
        private GameObject goAllianceInfo;
        private LJUILabel labelAllianceName;
        private LJUIButton btnStartChat;
        private LJUIButton btnToBlack;
        private LJUILabel labelStartChat;
        private LJUILabel labelToBlack;
        private LJUIDataChat dataChat;
        /// <summary>
        /// Set by SetPanelData on each show, and decides which event the blacklist button sends.
        /// </summary>
        private bool isInBlackList;

        public LJUIPanelSingleChat(int id) : base(id)
        {
        }
        public override void IntialValues()
        {

            imgQualityGray = FindWidget<LJUIImage>("LJUIImageQualityGray");
            imgHeroIcon = FindWidget<LJUIImage>("LJUIImageHeroIcon");
            labelLevel = FindWidget<LJUILabel>("LJUILabelLevelInfo");

            labelTargetName = FindWidget<LJUILabel>("LJUILabelArmyName");
            goAllianceInfo = FindChild("LJUIInfo", cachedTransform).gameObject;

            labelAllianceName = FindWidget<LJUILabel>("LJUILabelAllianceName");


            btnStartChat = FindWidget<LJUIButton>("LJUIButtonStartChat");
            btnToBlack = FindWidget<LJUIButton>("LJUIButtonToBlack");

            labelStartChat = FindWidget<LJUILabel>("LJUILabelStartChat");
            labelToBlack = FindWidget<LJUILabel>("LJUILabelToBlack");
            // Kept only as a local, so Destroy does not clear it.
            LJUIButton btnAddFriend = FindWidget<LJUIButton>("LJUIButtonAddFriend");
            btnAddFriend.AddMsgHandler(OnClickBtnAddFriend);

            btnStartChat.AddMsgHandler(OnStartChatBtnClick);
            btnToBlack.AddMsgHandler(OnToBlackBtnClick);
        }


        void OnClickBtnAddFriend(object obj)
        {
            // Requires touchTargetInfo to be set; its values are copied at click time.
            LJUIDataFriend.Instance.CharId = LJUIDataChat.Instance.touchTargetInfo.CharId;
            LJUIDataFriend.Instance.IconId = LJUIDataChat.Instance.touchTargetInfo.LogoId;
            LJUIDataFriend.Instance.Level = LJUIDataChat.Instance.touchTargetInfo.Level;
            LJUIDataFriend.Instance.Name = LJUIDataChat.Instance.touchTargetInfo.CharName;
            // Any nonzero VipRank counts as VIP: rank 3 gives true and rank 0 gives false.
            LJUIDataFriend.Instance.IsVip = (int)LJUIDataChat.Instance.touchTargetInfo.VipRank != 0 ? true : false;
            LJUIUtils.Instance.ShowPanel(137, true);

        }
        private void OnStartChatBtnClick(object obj)
        {
            SendMessage(OnStartChatBtnClickEvent);
        }
        private void OnToBlackBtnClick(object obj)
        {
            // The flag from the last show decides the event; neither the label nor the flag is
            // refreshed here after the click.
            if (isInBlackList)
            {
                SendMessage(OnRemoveBlackBtnClickEvent);
            }
            else
            {
                SendMessage(OnToBlackBtnClickEvent);
            }

        }

        private void SetPanelData()
        {
            // A blacklist entry with the same CharId as the target makes the button read Remove
            // and send the remove event.
            if (dataChat.BlackList.Exists(mId => mId.CharId.Equals(dataChat.touchTargetInfo.CharId)))
            {
                labelToBlack.SetText(LJUIUtils.Instance.GetString("Remove"));
                isInBlackList = true;
            }
            else
            {
                labelToBlack.SetText(LJUIUtils.Instance.GetString("ToBlackFriend"));
                isInBlackList = false;
            }
            labelStartChat.SetText(LJUIUtils.Instance.GetString("BeginToChat"));
            // Uses the same nonzero rule as the add-friend copy.
            if ((int)dataChat.touchTargetInfo.VipRank != 0)
            {
                //设置 vip 背景
                imgQualityGray.SetSpriteByName("UINewIconVipSide");
            }
            else
            {
                //设置 普通的 背景
                imgQualityGray.SetSpriteByName("UINewIconHeroQuality1");
            }
            imgHeroIcon.SetIcon(dataChat.touchTargetInfo.LogoId);
            labelLevel.SetText(dataChat.touchTargetInfo.Level.ToString());
            labelTargetName.SetText(dataChat.touchTargetInfo.CharName);
            // An empty alliance string hides the whole alliance block; Alliance must be non-null
            // for the Length check.
            if (dataChat.touchTargetInfo.Alliance.Length != 0)
            {
                goAllianceInfo.SetActive(true);
                labelAllianceName.SetText(dataChat.touchTargetInfo.Alliance);
            }
            else
            {
                goAllianceInfo.SetActive(false);
            }
        }
        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            // Data is filled only after base.Show succeeds; a failed show returns false with the
            // panel untouched.
            if (!base.Show(arg)) return false;
            dataChat = LJUIDataChat.Instance;
            // A missing target only logs an error, and the panel still reports success and keeps
            // its previous contents.
            if (dataChat.touchTargetInfo != null)
            {
                SetPanelData();

            }
            else
            {
                Debug.LogError("should not get there, at LJUIPanelSingleChat line 110");
            }
            return true;
        }
        public override void Destroy()
        {
            // Until scaling finishes, Destroy only marks delayDestroy and keeps everything.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }
            // Only the two images are destroyed; the other references are dropped before base
            // cleanup.
            if (imgQualityGray != null)
            {
                imgQualityGray.Destroy();
                imgQualityGray = null;
            }
            if (imgHeroIcon != null)
            {
                imgHeroIcon.Destroy();
                imgHeroIcon = null;
            }
            labelLevel = null;
            labelTargetName = null;
            goAllianceInfo = null;
            labelAllianceName = null;
            btnStartChat = null;
            btnToBlack = null;
            labelStartChat = null;
            labelToBlack = null;
            dataChat = null;
            base.Destroy();
        }

    }
}
