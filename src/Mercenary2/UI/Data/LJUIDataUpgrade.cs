/*
 * Holds result data for hero upgrade screens: before and after values for a star upgrade and a
 * quality upgrade, plus the items returned after an attach magic action. LJUIDataUpgrade is one
 * shared object reached through Instance, which creates it when none exists or when the current
 * one reports IsDispose. At that point it also creates both property objects, so they are non-null
 * on any object obtained through Instance, while returnItems starts null.
 */
#region
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using UnityEngine;
#endregion
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Data
{
    /// <summary>
    /// change star properity
    /// </summary>
    public class UpgradeStarProperty
    {
        public bool IsMaxStar;
        public bool IsCanUpgradeStar;
        public float BeforeGrowStr;
        public float AfterGrowStr;
        public float ChangeStr;
        public float BeforeGrowInt;
        public float AfterGrowInt;
        public float ChangeInt;
        public float BeforeGrowAgi;
        public float AfterGrowAgi;
        public float ChangeAgi;
     }
    /// <summary>
    /// change lv properity
    /// </summary>
    public class UpgradeQualityProperty
    {
        public bool IsMaxQuality;
        public bool IsCanUpgradeQuality;
        public int BeforeHp;
        public int AfterHp;
        public int BeforeFightPower;
        public int AfterFightPower;
        public int Quality;

        public LJDtSkillTab NewSkill;
        public LJDtSkillTab NextSkill;
    }

    /// <summary>
    /// attach magic return item info.
    /// </summary>

    public class AttachMagicReturnItemInfo
    {
        public int ItemID { set; get; }
        public int Num { set; get; }
        public LJItemTypeEnum ItemType { set; get; }
    }
    /// <summary>
    /// upgrade data
    /// </summary>
    public class LJUIDataUpgrade : LJUIData
    {
        public UpgradeStarProperty UpgradeStarProperty;
        public UpgradeQualityProperty UpgradeQualityProperty;
        /// <summary>
        /// Not set up in Instance, so it stays null until assigned and must be checked before
        /// iterating.
        /// </summary>
        public List<AttachMagicReturnItemInfo> returnItems { get; set; }
        private static LJUIDataUpgrade _handler = null;
        public static LJUIDataUpgrade Instance
        {
            get
            {
                // Replacing a disposed object discards every upgrade value stored on it, so
                // readers see fresh defaults.
                if (_handler != null && _handler.IsDispose)
                {
                    _handler = null;
                }

                if (_handler == null)
                {
                    _handler = new LJUIDataUpgrade();
                    _handler.UpgradeQualityProperty = new UpgradeQualityProperty();
                    _handler.UpgradeStarProperty = new UpgradeStarProperty();
                }

                return _handler;
            }
        }
    }
}
