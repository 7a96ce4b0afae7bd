/*
 * Holds UI-side state for hero screens, plus plain holder types for skills, displayed properties
 * and skill points. LJUIDataHero is one shared object reached through Instance. Instance builds a
 * new object when none exists or when the current one reports IsDispose. Only then does it fill
 * the quality-to-grade table that GetGradeByQuality reads, so callers should go through Instance
 * rather than construct the class themselves.
 */
#region
using Cymevel.Mercenary2.Data;
using System;
using System.Collections.Generic;
using UnityEngine;
#endregion

namespace Cymevel.Mercenary2.UI.Data
{
    public class HeroSkill
    {
        public string Name { set; get; }
        public int Level { set; get; }
        public int NextLevelCost { set; get; }
        public int SkillIconId { set; get; }
        public int id { set; get; }
        public string skillDesc { set; get; }
        public string minuteDesc { set; get; }
        public bool QualityEnough { set; get; }
        public bool TeamLevelEnough { set; get; }
        public bool SkillIsMax { set; get; }
    }
    public class HeroProperty
    {
        public string Name
        {
            set;
            get;
        }

        public string Value
        {
            set;
            get;
        }

        public string AddVal
        {
            set;
            get;
        }
    }


    public class SkillPoint
    {
        public byte LeftPoint { set; get; }
        public byte TotalPoint { set; get; }
        public DateTime? RecoveryTime { set; get; }
        public byte SkillRecoveryDelta { set; get; }
        public byte SkillRecoveryPoint { set; get; }
        public DateTime baseTime { set; get; }

        public byte buySkillCost { set; get; }

        public byte buySkillTimeTab { set; get; }

        public bool findSkillTab = false;
    }

    /// <summary>
    /// 和武将相关的数据
    /// </summary>
    public class LJUIDataHero : LJUIData
    {
        public const byte heroMaxQuality = 15;
        public const byte heroStar = 5;        //武将总星数
        public const byte heroStarDotCount = 10;        //武将星级小点数
        public const byte equipCount = 6;        //装备位置的个数
        public const byte equipStar = 5;        //装备星数
        public const byte skillCount = 4;        //技能个数

        public const string CanComposeEquip = "CanComposeEquip";
        public const string CanEquip = "CanEquip";
        public const string NoneEquip = "NoneEquip";    //当前位置无且预览位置的装备
        public const string NoEquip = "NoEquip";    //当前位置无装备
        //skill
        public Dictionary<SkillTypeEnum, HeroSkill> skills = new Dictionary<SkillTypeEnum, HeroSkill>();

        public HeroSkill skillInfo { get; set; }

        public DateTime? nowCDSkillTime { get; set; }

        /// <summary>
        /// Maps each quality tier to its step within its colour, e.g. Blue2 gives 2 and plain
        /// Orange gives 0; White and every base colour map to 0.
        /// </summary>
        private Dictionary<QualityEnum, byte> qualityGrade = new Dictionary<QualityEnum, byte>();
        //hero
        public List<HeroProperty> property = new List<HeroProperty>();

        public LJDtHero heroInfo;

        public string curHeroDesc = string.Empty;

        public SkillTypeEnum LevelUpSkillType;

        /// <summary>
        /// Backing field for Instance. It is public, so an object assigned here directly has not
        /// had its quality table filled by Instance.
        /// </summary>
        public static LJUIDataHero handler = null;

        #region Tips
		public int ClickEquipPos = -1;
        public bool TipsOnRight = true;
        public bool isHeroUpGrade;
        public bool isHeroStarUp;
        public bool isEquipChange;
        #region skill select
        public int nowSkillLevel = -1;
        #endregion

        public SkillTypeEnum skillTipType;
        public Vector3 skillTipsLocation;
        public Vector3 skillTipsOffset;
        public bool skillTipsPanelShow;

        #region BUFF
        public string buffDesc = string.Empty;
        public bool isBuffTips;
        #endregion 
        #endregion

        public SkillPoint PlayerSP { set; get; }

		public int addedPoint;

        public int buySkillTime = -1;

        public bool CurHeroCanUpQuality { get; set; }

        //是否优先显示快捷使用道具界面
        public bool isShowShortCut;
        
        public bool isPlayAddSkillSound;
        
		public static LJUIDataHero Instance
        {
            get
            {
                // A disposed object is dropped here so that the next block replaces it with a
                // fresh one, which also starts with empty skills, property and default flags.
                if (handler != null && handler.IsDispose)
                {
                    handler = null;
                }

                if (handler == null)
                {
                    handler = new LJUIDataHero();
                    
                    // Fifteen entries, one per quality listed. Add cannot hit a duplicate key here
                    // because every object built in this block starts with an empty table.
                    handler.qualityGrade.Add(QualityEnum.White, 0);
                    handler.qualityGrade.Add(QualityEnum.Green, 0);
                    handler.qualityGrade.Add(QualityEnum.Green1, 1);
                    handler.qualityGrade.Add(QualityEnum.Blue, 0);
                    handler.qualityGrade.Add(QualityEnum.Blue1, 1);
                    handler.qualityGrade.Add(QualityEnum.Blue2, 2);
                    handler.qualityGrade.Add(QualityEnum.Purple, 0);
                    handler.qualityGrade.Add(QualityEnum.Purple1, 1);
                    handler.qualityGrade.Add(QualityEnum.Purple2, 2);
                    handler.qualityGrade.Add(QualityEnum.Purple3, 3);
                    handler.qualityGrade.Add(QualityEnum.Orange, 0);
                    handler.qualityGrade.Add(QualityEnum.Orange1, 1);
                    handler.qualityGrade.Add(QualityEnum.Orange2, 2);
                    handler.qualityGrade.Add(QualityEnum.Orange3, 3);
                    handler.qualityGrade.Add(QualityEnum.Orange4, 4);
                }

                return handler;
            }
        }

        /// <summary>
        /// Reads the table filled in Instance; for example, QualityEnum.Purple3 returns 3. A
        /// quality with no entry raises KeyNotFoundException instead of returning 0.
        /// </summary>
        public byte GetGradeByQuality(QualityEnum quality)
        {
            return qualityGrade[quality];
        }
    }
}
