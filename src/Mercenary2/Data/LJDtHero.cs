/*
 * Keeps one hero's identity, level, fragments, skills, equipment and numeric stats. Every stat
 * getter reads a single shared attrs table by numeric key. Totals sit at low keys, growth values
 * at 1000 plus the key, and base values at 2000 plus the key. Skills and Eqipments return fresh
 * dictionaries copied from protected backing maps. IsEquipPrepare combines the hero level with
 * those equipment states. Most setters are protected, so values are written from this class or a
 * subclass.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Data.ProtectedData;
using Cymevel.Mercenary2.Entity;
using Cymevel.Mercenary2.Entity.Config;
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using UnityEngine;

namespace Cymevel.Mercenary2.Data
{
    // || 功能：英雄数据。
    public class LJDtHero
    {
        // || 职责：存储英雄数据。

        /// <summary>
        /// 英雄攻击方式, 即英雄表的 AttackRange: 1 近战, 2 远程, 3 技能
        /// </summary>
        public enum LJHeroActionType : byte
        {
            BH_CLOSEATTACK = 1,
            BH_LONGATTACK = 2,
            BH_INHERITEDSKILL = 3,
        }

        /// <summary>
        /// Among the scalar properties, only StarPiece, ExclusiveEquipID, EquipmentQuality and
        /// EngraveLevel have public setters; the rest can only be assigned from this class or a
        /// subclass.
        /// </summary>
        public ushort Id { get; protected set; }

        public LJDtHeroTab Tab { get; protected set; }

        public QualityEnum Quality { get; protected set; }

        //英雄星级
        public StarEnum Star { get; protected set; }

        public int StarPiece { get; set; }

        public int ExclusiveEquipID { get; set; }

        //专属装备品质
        public LJEquipmentEnum EquipmentQuality { get; set; }

        //专属装备雕文等级
        public int EngraveLevel { get; set; }

        public ushort Level { get; protected set; }

        public float FightPower { get; protected set; }

        public float FightPowerWithoutFumo { get; protected set; }

        public float HealthWithoutFumo { get; protected set; }


        public uint Exp { get; protected set; }

        public ushort CurFragmentCount { get; protected set; }

        //合成魂角色所用的碎片总数
        public ushort TotalFragmentCount { get; protected set; }

        public byte AttackRange { get; protected set; }

        public uint LevelMaxExp { get; protected set; }

        public ushort StandPosition { get; protected set; }


        /// <summary>
        /// 技能栏
        /// </summary>
        public Dictionary<SkillTypeEnum, LJDtSkill> Skills
        {
            // Builds a new dictionary on every read, copying each entry from skills and exposing
            // each LJPDtSkill value as LJDtSkill. It returns an empty dictionary when skills is
            // null, and editing the result does not change the hero's skill slots.
            get
            {
                Dictionary<SkillTypeEnum, LJDtSkill> dic = new Dictionary<SkillTypeEnum, LJDtSkill>();
                if (skills != null)
                {
                    foreach (var item in skills)
                    {
                        dic[item.Key] = item.Value;
                    }
                }
                return dic;
            }
        }

        /// <summary>
        /// Uses the same copy-on-read as Skills, with an empty result when eqipments is null.
        /// IsEquipPrepare reads this property, so each of its calls allocates a new dictionary.
        /// </summary>
        public Dictionary<EquipPosEnum, LJDtEquipment> Eqipments
        {
            get
            {
                Dictionary<EquipPosEnum, LJDtEquipment> dic = new Dictionary<EquipPosEnum, LJDtEquipment>();
                if (eqipments != null)
                {
                    foreach (var item in eqipments)
                    {
                        dic[item.Key] = item.Value;
                    }
                }
                return dic;
            }
        }

        /// <summary>
        /// Each getter reads attrs through the dictionary indexer, which throws
        /// KeyNotFoundException when the key is absent. So the table must already hold every key a
        /// caller asks for.
        /// </summary>
        public float StrengthTotal
        {
            get
            {
                return attrs[1];
            }
        }

        /// <summary>
        /// Intelligence uses key 3 and Agility key 2, which is not declaration order; the growth
        /// and base getters keep the same mapping with 1003/1002 and 2003/2002.
        /// </summary>
        public float IntelligenceTotal
        {
            get
            {
                return attrs[3];
            }
        }

        public float AgilityTotal
        {
            get
            {
                return attrs[2];
            }
        }

        /// <summary>
        /// Keys 4 to 10 are not read; the remaining primary totals run from 11 to 20.
        /// </summary>
        public float HealthTotal
        {
            get
            {
                return attrs[11];
            }
        }

        public float PhyAttactTotal
        {
            get
            {
                return attrs[12];
            }
        }

        public float PhyArmorTotal
        {
            get
            {
                return attrs[13];
            }
        }

        public float PhyCriticalTotal
        {
            get
            {
                return attrs[14];

            }
        }

        public float ManaAttactTotal
        {
            get
            {
                return attrs[15];
            }
        }
        public float ManaResistancesTotal
        {
            get
            {
                return attrs[16];
            }
        }

        public float ManaCriticalTotal
        {
            get
            {
                return attrs[17];
            }
        }

        public float EnergyRecoveryTotal
        {
            get
            {
                return attrs[18];
            }
        }

        public float HealthRecoveryTotal
        {
            get
            {
                return attrs[19];
            }
        }

        public float AttachSpeedTotal
        {
            get
            {
                return attrs[20];
            }
        }
        /// <summary>
        /// Keys 105 to 109 belong to the 101–114 group, which also holds the hit, dodge, heal,
        /// sputtering, move speed and energy totals below.
        /// </summary>
        public float DecPhyArmorTotal
        {
            get
            {
                return attrs[105];
            }
        }

        public float DecManaResistancesTotal
        {
            get
            {
                return attrs[106];
            }
        }

        public float SuckBloodRatioTotal
        {
            get
            {
                return attrs[107];
            }
        }

        public float SuckBloodNumberTotal
        {
            get
            {
                return attrs[108];
            }
        }

        public float CriticalDamageTotal
        {
            get
            {
                return attrs[109];
            }
        }

		public float PhyHitTotal
		{
			get
			{
				return attrs[101];
			}
		}

		public float ManaHitTotal
		{
			get
			{
				return attrs[103];
			}
		}

		public float ManaDodgeTotal
		{
			get
			{
				return attrs[104];
			}
		}

        // 移动速度
        public float MoveSpeedTotal
        {
            get
            {
                return attrs[113];
            }
        }

        // 能量上限
        public float EnergyExtraTotal
        {
            get
            {
                return attrs[114];
            }
        }

		public float PhyDodgeTotal
		{
			get
			{
				return attrs[102];
			}
		}

		public float HealEffectTotal
		{
			get
			{
				return attrs[110];
			}
		}

		public float SputteringRatioTotal
		{
			get
			{
				return attrs[111];
			}
		}

		public float SputteringRangeTotal
		{
			get
			{
				return attrs[112];
			}
		}

        #pragma warning disable    //添加后台属性

        /// <summary>
        /// None of the keys 201–212 or 301–304 has a matching base getter in the 2000 range.
        /// </summary>
        public float LinkDamageRatioTotal {
            get {
                return attrs [201];
            }
        }

        public float ReflectRateTotal {
            get {
                return attrs [202];
            }
        }

        public float ReflectRatioTotal {
			get {
				return attrs [203];
			}
        }

        public float BlockNumberTotal {
            get {
                return attrs [204];
            }
        }

        /// <summary>
        /// BlockPhyTotal and BlockManaTotal read 209 and 210, after the rate keys (205, 206) and
        /// the ratio keys (207, 208), so key order here differs from declaration order.
        /// </summary>
        public float BlockPhyTotal
        {
            get
            {
                return attrs[209];
            }
        }

        public float BlockPhyRateTotal
        {
            get
            {
                return attrs[205];
            }
        }

        public float BlockPhyRatioTotal
        {
            get
            {
                return attrs[207];
            }
        }

        public float BlockManaTotal
        {
            get
            {
                return attrs[210];
            }
        }

        public float BlockManaRateTotal
        {
            get
            {
                return attrs[206];
            }
        }

        public float BlockManaRatioTotal
        {
            get
            {
                return attrs[208];
            }
        }

        public float ReboundRateTotal
        {
            get
            {
                return attrs[211];
            }
        }

        public float ReboundRatioTotal
        {
            get
            {
                return attrs[212];
            }
        }

        public float ControlledTotal {
            get {
                return attrs [301];
            }
        }

        public float SilenceTotal {
            get {
                return attrs [302];
            }
        }

        public float ForceMoveTotal {
            get {
                return attrs [303];
            }
        }

        public float DisableAttackTotal {
            get {
                return attrs [304];
            }
        }

        #pragma warning restore    //添加后台属性
		/// <summary>
		/// A growth value sits at 1000 plus its total's key, for example StrengthGrow at 1001 for
		/// StrengthTotal at 1; only the three primary stats have one.
		/// </summary>
		public float StrengthGrow
		{
			get
			{
				return attrs[1001];
			}
		}

		public float IntelligenceGrow
		{
			get
			{
				return attrs[1003];
			}
		}

		public float AgilityGrow
		{
			get
			{
				return attrs[1002];
			}
		}

        /// <summary>
        /// A base value sits at 2000 plus its total's key: Strength at 2001 pairs with
        /// StrengthTotal at 1, and PhyHit at 2101 pairs with PhyHitTotal at 101.
        /// </summary>
        public float Strength
        {
            get
            {
                return attrs[2001];
            }
        }

        public float Intelligence
        {
            get
            {
                return attrs[2003];
            }
        }

        public float Agility
        {
            get
            {
                return attrs[2002];
            }
        }

        public float Health
        {
            get
            {
                return attrs[2011];
            }
        }

        public float PhyAttact
        {
            get
            {
                return attrs[2012];
            }
        }

        public float PhyArmor
        {
            get
            {
                return attrs[2013];
            }
        }

        public float PhyCritical
        {
            get
            {
                return attrs[2014];

            }
        }

        public float ManaAttact
        {
            get
            {
                return attrs[2015];
            }
        }
        public float ManaResistances
        {
            get
            {
                return attrs[2016];
            }
        }

        public float ManaCritical
        {
            get
            {
                return attrs[2017];
            }
        }

        public float EnergyRecovery
        {
            get
            {
                return attrs[2018];
            }
        }

        public float HealthRecovery
        {
            get
            {
                return attrs[2019];
            }
        }

        public float AttachSpeed
        {
            get
            {
                return attrs[2020];
            }
        }
        public float DecPhyArmor
        {
            get
            {
                return attrs[2105];
            }
        }

        public float DecManaResistances
        {
            get
            {
                return attrs[2106];
            }
        }

        public float SuckBloodRatio
        {
            get
            {
                return attrs[2107];
            }
        }

        public float SuckBloodNumber
        {
            get
            {
                return attrs[2108];
            }
        }

        public float CriticalDamage
        {
            get
            {
                return attrs[2109];
            }
        }

		public float PhyHit
		{
			get
			{
				return attrs[2101];
			}
		}

		public float ManaHit
		{
			get
			{
				return attrs[2103];
			}
		}

		public float ManaDodge
		{
			get
			{
				return attrs[2104];
			}
		}

        // 移动速度
        public float MoveSpeed
        {
            get
            {
                return attrs[2113];
            }
        }

        // 能量上限
        public float EnergyExtra
        {
            get
            {
                return attrs[2114];
            }
        }

		public float PhyDodge
		{
			get
			{
				return attrs[2102];
			}
		}

		public float HealEffect
		{
			get
			{
				return attrs[2110];
			}
		}

		public float SputteringRatio
		{
			get
			{
				return attrs[2111];
			}
		}

		public float SputteringRange
		{
			get
			{
				return attrs[2112];
			}
		}

		/// <summary>
		/// Returns true when the hero's Level is at least playerLevel minus 10 and at least one
		/// equipment entry is in the CanEquip or CanCreate state. Otherwise it returns false, which
		/// includes the case where there are no equipment entries.
		/// </summary>
		public bool IsEquipPrepare (ushort playerLevel)
		{
			foreach (var item in Eqipments)
			{
				// The subtraction is done in int, so playerLevel 5 gives -5 and every hero passes.
				// With playerLevel 30, Level 20 passes and Level 19 fails. The test does not
				// depend on the slot, so a hero below the bound returns false however its
				// equipment stands.
				if (Level >= playerLevel - 10)
                {
					if (item.Value.EquipState == EquipStateEnum.CanEquip ||
					    item.Value.EquipState == EquipStateEnum.CanCreate)
                    {
						return true;
                    }
                }
			}
			return false;
		}

        /// <summary>
        /// Backing map for Eqipments; only this class or subclasses can assign it, and a null value
        /// is read as empty.
        /// </summary>
        protected Dictionary<EquipPosEnum, LJPDtEquipment> eqipments;
        protected Dictionary<SkillTypeEnum, LJPDtSkill> skills;
        /// <summary>
        /// Stat table behind every attribute getter, keyed by numeric id; the getters expect it to
        /// be non-null and to contain the requested key.
        /// </summary>
        protected Dictionary<ushort, float> attrs;
        protected Dictionary<ushort, float> curAddAttrs;
        /// <summary>
        /// Plain public fields, writable by any caller, unlike the properties above whose setters
        /// are protected.
        /// </summary>
        public float Hp;
        public float Ep;
    }
}
