/*
 * Holds the data for a daily sign-in reward screen. SignItem is a plain record for one reward
 * entry, with its award, display text, icon and flags for whether it can be signed or needs
 * payment. LJUIDataSign holds the player's sign-in counters, the reward list, tip-panel placement
 * and cached dates. LJUIDataSign is reached through a lazily created shared instance, which is
 * replaced once the old one reports it is disposed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cymevel.Mercenary2.Data;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Data
{
    /// <summary>
    /// Plain field bag with no logic. Text fields start as empty strings, and AwardReqLevel and
    /// ItemQuality start at 1 rather than 0.
    /// </summary>
    public class SignItem
    {
        public ushort SignTime;
        public ushort AwardType;
        public ushort AwardID;
        public ushort AwardNum;
        public ushort DoubleLevel;

        public string AwardName = string.Empty;
        public string AwardDesc = string.Empty;
		public string AwardMoney = string.Empty;
        public ushort AwardReqLevel = 1;
        public byte ItemQuality = 1;

        public int IconId;
        public byte IconType;
        public bool canSign;
        public bool needPay;

        public DropGoodTypeEnum signIconType;
    }

    public class LJUIDataSign : LJUIData
    {
        public int signinTimes;
        public int signinDouble;
        public int vipLevel;

        public int itemIndex = -1;      //该刷新对话框显示的物品。
        public int Days = -1;

        public WordsTipsType wordsTipsType;
        public bool TipsShow;
        public Vector3 TipsPosition;
        public Vector2 IconSize;
        public Vector3 IconScreenPosition;
        public Vector3 TipsPanelInitPos;
        public Vector3 TipsPanelInitLocalPos;
      

        /// <summary>
        /// Starts empty and is never null on a new instance, so callers can append SignItem entries
        /// directly.
        /// </summary>
        public List<SignItem> signList = new List<SignItem>();

        public DateTime lastSigninTime = new DateTime(1990, 10, 14);     //签到日期
        /// <summary>
        /// Nullable, unlike lastSigninTime, but it starts with the same fixed date, so it is
        /// non-null until something clears it.
        /// </summary>
        public DateTime? refreshTime = new DateTime(1990, 10, 14);
        public short awardDoubleItem = -1;                              //录入双倍领取时的物品
        public LJDropDownEnum downType;
        public string itemKey = string.Empty;                           //缓存key

        private static LJUIDataSign handler = null;

		public LJUIDataSign()
        {
        }

        /// <summary>
        /// Callers should read this each time rather than keep the result, because a disposed
        /// instance is swapped for a new one with all fields back at their defaults.
        /// </summary>
        public static LJUIDataSign Instance
        {
            get
            {
                // A disposed handler is dropped first, so the null check below then builds a fresh
                // instance.
                if (handler != null
                    && handler.IsDispose)
                {
                    handler = null;
                }
                if (handler == null)
                {
                    handler = new LJUIDataSign();
                }
                return handler;
            }
        }

        public LJUIData.UICallBack OnHideCallBack { get; set; }
    }
}
