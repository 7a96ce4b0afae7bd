/*
 * Holds one monster row and builds it from text table rows in two steps. ReadTitleInfos maps 61
 * known column names to header positions in a static list that all later reads share. ReadInstance
 * then copies each found column of a data row into a new object through LJStringConverter.
 * ReadTitleInfos must return true before ReadInstance runs, and ReleaseTitleInfos clears the map
 * afterwards. A column missing from the header leaves its property at its default: 0, false or
 * null.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2;

namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// The class is abstract with a protected constructor, so only derived types can be
    /// instantiated. It declares no members.
    /// </summary>
    public abstract class LJDtMonsterCfg : LJDtConfig
    {
        protected LJDtMonsterCfg() { }
    }

    public class LJDtMonsterTab : LJDtConfigTab
    {
        /// <summary>
        /// Slot n holds the header position of the n-th name added in ReadTitleInfos, or -1 if that
        /// name is absent. There are 61 slots, numbered 0 to 60. The field is static, so one layout
        /// serves every row until it is released.
        /// </summary>
        static List<int> titleIndex = null;

        public LJDtMonsterTab()
        {

        }

        public override int Key
        {
            // Id is a ushort, so Key lies within 0..65535.
            get { return Id; }
        }

        // == 表属性 ==
        public ushort Id { get; protected set; }
        public string Name { get; protected set; }			// 名字
        public byte Type { get; protected set; }                  // 怪物类型
        /// <summary>
        /// This property is declared here next to Type, but it is read from slot 46, after
        /// MoveSpeed. Slot numbers follow the order in ReadTitleInfos, not the order of these
        /// declarations.
        /// </summary>
        public byte AttackRange { get; protected set; }    // 远程，近战
        public int ModelResId { get; protected set; }             // 模型ID
        public int IconResId { get; protected set; }              // 图标ID
        public ushort Level { get; protected set; }			        // 等级
        public byte Star { get; protected set; }			   // 星级
        public byte Quality { get; protected set; }			       // 品阶
        public bool Boss { get; protected set; }
        public ushort NormalSkill { get; protected set; }			// 普通技能id
        public ushort NormalSkillLevel { get; protected set; }	// 技能id对应的等级
        public ushort ActiveSkill { get; protected set; }			// 主动技能id
        public ushort ActiveSkillLevel { get; protected set; }	// 技能id对应的等级
        public ushort Skill1 { get; protected set; }			// 被动技能id
        public ushort Skill1Level { get; protected set; }		// 技能id对应的等级
        public ushort Skill2 { get; protected set; }			// 被动技能id
        public ushort Skill2Level { get; protected set; }		// 技能id对应的等级
        public ushort Skill3 { get; protected set; }			// 被动技能id
        public ushort Skill3Level { get; protected set; }		// 技能id对应的等级
        public string BuffId { get; protected set; }			// 攻击时自动附带的Buff
        public float Strength { get; protected set; }			// 力量
        public float Agility { get; protected set; }			// 敏捷
        public float Intelligence { get; protected set; }		// 智力
        public float Health { get; protected set; }			// 生命
        public float PhyAttact { get; protected set; }			// 物攻
        public float PhyArmor { get; protected set; }			// 物防
        public float PhyCritical { get; protected set; }		// 物暴
        public float ManaAttact { get; protected set; }		// 法攻
        public float ManaResistances { get; protected set; }	// 法抗
        public float ManaCritical { get; protected set; }		// 法暴
        public float EnergyRecovery { get; protected set; }	// 专注力回复
        public float HealthRecovery { get; protected set; }	// 生命回复
        public float AttachSpeed { get; protected set; }		// 攻速
        public float PhyHit { get; protected set; }			// 物理命中
        public float PhyDodge { get; protected set; }			// 物理躲闪
        public float ManaHit { get; protected set; }			// 法术命中
        public float ManaDodge { get; protected set; }			// 法术闪避
        public float DecPhyArmor { get; protected set; }		// 物理破甲
        public float DecManaResistances { get; protected set; }// 法术破抗
        public float SuckBloodRatio { get; protected set; }	// 吸血比例
        public float SuckBloodNumber { get; protected set; }	// 吸血值
        public float CriticalDamage { get; protected set; }	// 暴击伤害
        public float HealEffect { get; protected set; }		// 治疗效果
        public float SpurtRatio { get; protected set; }		// 爆发值
        public float SpurtRange { get; protected set; }		// 爆发范围
        public float MoveSpeed { get; protected set; }     // 移动速度
        public byte MonsterType { get; protected set; }                  // 怪物阵营
        public float Scale { get; protected set; }                  // 模型缩放系数
        public string Desc { get; protected set; }                  // 怪物描述
        public float BodyRadius { get; protected set; }             // 站点范围半径
        public bool DontRotation { get; protected set; }            // 是否忽略名字始终面朝相机
        public byte DropAtCenter { get; protected set; }            // 为1时，掉落在模型中心点；为0时，掉落在模型正下方
        public string CameraDis { get; protected set; }
        public string CameraHeight { get; protected set; }
        public int InitEp { get; protected set; }
        public string PveCameraDis { get; protected set; }
        public string PveCameraHeight { get; protected set; }
        public bool DontMove { get; protected set; }
        public int BossSound { get; protected set; }
        public int BekillEpType { get; protected set; }

        // == 方法 ==

        public static bool ReadTitleInfos(string[] titleNames)
        {
            // The new list replaces the old map before the empty check. A false return therefore
            // leaves an empty map, and no rows should be read after it.
            titleIndex = new List<int>();
            List<string> titleNamesList = new List<string>(titleNames);
            // Only an empty header returns false. A header with none of these names still returns
            // true, with every slot set to -1.
            if (titleNamesList.Count < 1)
            {
                return false;
            }

            // IndexOf matches case-sensitively and returns the first position, so a repeated
            // header name maps to its leftmost column. The Add order defines the slot numbers that
            // ReadInstance uses, so the two methods must stay in step. Append new columns at the
            // end so every existing slot keeps its number.
            titleIndex.Add(titleNamesList.IndexOf("Id"));
            titleIndex.Add(titleNamesList.IndexOf("Name"));
            titleIndex.Add(titleNamesList.IndexOf("Type"));
            titleIndex.Add(titleNamesList.IndexOf("ModelResId"));
            titleIndex.Add(titleNamesList.IndexOf("IconResId"));
            titleIndex.Add(titleNamesList.IndexOf("Level"));
            titleIndex.Add(titleNamesList.IndexOf("Star"));
            titleIndex.Add(titleNamesList.IndexOf("Quality"));
            titleIndex.Add(titleNamesList.IndexOf("Boss"));
            titleIndex.Add(titleNamesList.IndexOf("NormalSkill"));
            titleIndex.Add(titleNamesList.IndexOf("NormalSkillLevel"));
            titleIndex.Add(titleNamesList.IndexOf("ActiveSkill"));
            titleIndex.Add(titleNamesList.IndexOf("ActiveSkillLevel"));
            titleIndex.Add(titleNamesList.IndexOf("Skill1"));
            titleIndex.Add(titleNamesList.IndexOf("Skill1Level"));
            titleIndex.Add(titleNamesList.IndexOf("Skill2"));
            titleIndex.Add(titleNamesList.IndexOf("Skill2Level"));
            titleIndex.Add(titleNamesList.IndexOf("Skill3"));
            titleIndex.Add(titleNamesList.IndexOf("Skill3Level"));
            titleIndex.Add(titleNamesList.IndexOf("BuffId"));
            titleIndex.Add(titleNamesList.IndexOf("Strength"));
            titleIndex.Add(titleNamesList.IndexOf("Agility"));
            titleIndex.Add(titleNamesList.IndexOf("Intelligence"));
            titleIndex.Add(titleNamesList.IndexOf("Health"));
            titleIndex.Add(titleNamesList.IndexOf("PhyAttact"));
            titleIndex.Add(titleNamesList.IndexOf("PhyArmor"));
            titleIndex.Add(titleNamesList.IndexOf("PhyCritical"));
            titleIndex.Add(titleNamesList.IndexOf("ManaAttact"));
            titleIndex.Add(titleNamesList.IndexOf("ManaResistances"));
            titleIndex.Add(titleNamesList.IndexOf("ManaCritical"));
            titleIndex.Add(titleNamesList.IndexOf("EnergyRecovery"));
            titleIndex.Add(titleNamesList.IndexOf("HealthRecovery"));
            titleIndex.Add(titleNamesList.IndexOf("AttachSpeed"));
            titleIndex.Add(titleNamesList.IndexOf("PhyHit"));
            titleIndex.Add(titleNamesList.IndexOf("PhyDodge"));
            titleIndex.Add(titleNamesList.IndexOf("ManaHit"));
            titleIndex.Add(titleNamesList.IndexOf("ManaDodge"));
            titleIndex.Add(titleNamesList.IndexOf("DecPhyArmor"));
            titleIndex.Add(titleNamesList.IndexOf("DecManaResistances"));
            titleIndex.Add(titleNamesList.IndexOf("SuckBloodRatio"));
            titleIndex.Add(titleNamesList.IndexOf("SuckBloodNumber"));
            titleIndex.Add(titleNamesList.IndexOf("CriticalDamage"));
            titleIndex.Add(titleNamesList.IndexOf("HealEffect"));
            titleIndex.Add(titleNamesList.IndexOf("SpurtRatio"));
            titleIndex.Add(titleNamesList.IndexOf("SpurtRange"));
            titleIndex.Add(titleNamesList.IndexOf("MoveSpeed"));
            // AttackRange takes slot 46 here, between MoveSpeed and MonsterType.
            titleIndex.Add(titleNamesList.IndexOf("AttackRange"));
            titleIndex.Add(titleNamesList.IndexOf("MonsterType"));
            titleIndex.Add(titleNamesList.IndexOf("Scale"));
            titleIndex.Add(titleNamesList.IndexOf("Desc"));
            titleIndex.Add(titleNamesList.IndexOf("BodyRadius"));
            titleIndex.Add(titleNamesList.IndexOf("DontRotation"));
            titleIndex.Add(titleNamesList.IndexOf("DropAtCenter"));
            titleIndex.Add(titleNamesList.IndexOf("CameraDis"));
            titleIndex.Add(titleNamesList.IndexOf("CameraHeight"));
            titleIndex.Add(titleNamesList.IndexOf("InitEp"));
            titleIndex.Add(titleNamesList.IndexOf("PveCameraDis"));
            titleIndex.Add(titleNamesList.IndexOf("PveCameraHeight"));
            titleIndex.Add(titleNamesList.IndexOf("DontMove"));
            titleIndex.Add(titleNamesList.IndexOf("BossSound"));
            // BekillEpType takes slot 60, the last one, so ReadInstance reads slots 0 through 60.
            titleIndex.Add(titleNamesList.IndexOf("BekillEpType"));
            return true;
        }

        /// <summary>
        /// After this call, ReadInstance cannot be used until ReadTitleInfos runs again.
        /// </summary>
        public static void ReleaseTitleInfos()
        {
            titleIndex = null;
        }

        /// <summary>
        /// The segments must follow the column order of the header given to ReadTitleInfos and be
        /// long enough for the largest position found, or indexing throws. checkSpecialChar is
        /// passed only to the string columns. For example, header {"Id","Name","Health"} maps slot
        /// 0 to 0, slot 1 to 1 and slot 23 to 2. Row {"7","Wolf","120"} then gives Id 7, Name Wolf
        /// and Health 120, and all other stats stay at 0.
        /// </summary>
        public static LJDtMonsterTab ReadInstance(string[] segments, bool checkSpecialChar)
        {
            LJDtMonsterTab tab = new LJDtMonsterTab();
            // Each block checks its slot for -1, so a missing column is skipped instead of reading
            // another column's text.
            if (titleIndex[0] > -1)
            {
                tab.Id = LJStringConverter.StringToValue<ushort>(segments[titleIndex[0]]);
            }
            if (titleIndex[1] > -1)
            {
                tab.Name = LJStringConverter.StringToString(segments[titleIndex[1]], checkSpecialChar);
            }
            if (titleIndex[2] > -1)
            {
                tab.Type = LJStringConverter.StringToValue<byte>(segments[titleIndex[2]]);
            }
            if (titleIndex[3] > -1)
            {
                tab.ModelResId = LJStringConverter.StringToValue<int>(segments[titleIndex[3]]);
            }
            if (titleIndex[4] > -1)
            {
                tab.IconResId = LJStringConverter.StringToValue<int>(segments[titleIndex[4]]);
            }
            if (titleIndex[5] > -1)
            {
                tab.Level = LJStringConverter.StringToValue<ushort>(segments[titleIndex[5]]);
            }
            if (titleIndex[6] > -1)
            {
                tab.Star = LJStringConverter.StringToValue<byte>(segments[titleIndex[6]]);
            }
            if (titleIndex[7] > -1)
            {
                tab.Quality = LJStringConverter.StringToValue<byte>(segments[titleIndex[7]]);
            }
            if (titleIndex[8] > -1)
            {
                // Boss is parsed directly with StringToValue<bool>. The mission table's IsBoss
                // works differently: it compares an int cell with zero.
                tab.Boss = LJStringConverter.StringToValue<bool>(segments[titleIndex[8]]);
            }
            if (titleIndex[9] > -1)
            {
                // Each skill id and its level are separate columns in adjacent slots 9 to 18, read
                // independently, so one can be present without the other.
                tab.NormalSkill = LJStringConverter.StringToValue<ushort>(segments[titleIndex[9]]);
            }
            if (titleIndex[10] > -1)
            {
                tab.NormalSkillLevel = LJStringConverter.StringToValue<ushort>(segments[titleIndex[10]]);
            }
            if (titleIndex[11] > -1)
            {
                tab.ActiveSkill = LJStringConverter.StringToValue<ushort>(segments[titleIndex[11]]);
            }
            if (titleIndex[12] > -1)
            {
                tab.ActiveSkillLevel = LJStringConverter.StringToValue<ushort>(segments[titleIndex[12]]);
            }
            if (titleIndex[13] > -1)
            {
                tab.Skill1 = LJStringConverter.StringToValue<ushort>(segments[titleIndex[13]]);
            }
            if (titleIndex[14] > -1)
            {
                tab.Skill1Level = LJStringConverter.StringToValue<ushort>(segments[titleIndex[14]]);
            }
            if (titleIndex[15] > -1)
            {
                tab.Skill2 = LJStringConverter.StringToValue<ushort>(segments[titleIndex[15]]);
            }
            if (titleIndex[16] > -1)
            {
                tab.Skill2Level = LJStringConverter.StringToValue<ushort>(segments[titleIndex[16]]);
            }
            if (titleIndex[17] > -1)
            {
                tab.Skill3 = LJStringConverter.StringToValue<ushort>(segments[titleIndex[17]]);
            }
            if (titleIndex[18] > -1)
            {
                tab.Skill3Level = LJStringConverter.StringToValue<ushort>(segments[titleIndex[18]]);
            }
            if (titleIndex[19] > -1)
            {
                // BuffId stays a single string. It is neither split nor converted to a number
                // here.
                tab.BuffId = LJStringConverter.StringToString(segments[titleIndex[19]], checkSpecialChar);
            }
            if (titleIndex[20] > -1)
            {
                // The stats in slots 20 through 45 are all parsed as floats, in the same order as
                // the properties are declared.
                tab.Strength = LJStringConverter.StringToValue<float>(segments[titleIndex[20]]);
            }
            if (titleIndex[21] > -1)
            {
                tab.Agility = LJStringConverter.StringToValue<float>(segments[titleIndex[21]]);
            }
            if (titleIndex[22] > -1)
            {
                tab.Intelligence = LJStringConverter.StringToValue<float>(segments[titleIndex[22]]);
            }
            if (titleIndex[23] > -1)
            {
                tab.Health = LJStringConverter.StringToValue<float>(segments[titleIndex[23]]);
            }
            if (titleIndex[24] > -1)
            {
                tab.PhyAttact = LJStringConverter.StringToValue<float>(segments[titleIndex[24]]);
            }
            if (titleIndex[25] > -1)
            {
                tab.PhyArmor = LJStringConverter.StringToValue<float>(segments[titleIndex[25]]);
            }
            if (titleIndex[26] > -1)
            {
                tab.PhyCritical = LJStringConverter.StringToValue<float>(segments[titleIndex[26]]);
            }
            if (titleIndex[27] > -1)
            {
                tab.ManaAttact = LJStringConverter.StringToValue<float>(segments[titleIndex[27]]);
            }
            if (titleIndex[28] > -1)
            {
                tab.ManaResistances = LJStringConverter.StringToValue<float>(segments[titleIndex[28]]);
            }
            if (titleIndex[29] > -1)
            {
                tab.ManaCritical = LJStringConverter.StringToValue<float>(segments[titleIndex[29]]);
            }
            if (titleIndex[30] > -1)
            {
                tab.EnergyRecovery = LJStringConverter.StringToValue<float>(segments[titleIndex[30]]);
            }
            if (titleIndex[31] > -1)
            {
                tab.HealthRecovery = LJStringConverter.StringToValue<float>(segments[titleIndex[31]]);
            }
            if (titleIndex[32] > -1)
            {
                tab.AttachSpeed = LJStringConverter.StringToValue<float>(segments[titleIndex[32]]);
            }
            if (titleIndex[33] > -1)
            {
                tab.PhyHit = LJStringConverter.StringToValue<float>(segments[titleIndex[33]]);
            }
            if (titleIndex[34] > -1)
            {
                tab.PhyDodge = LJStringConverter.StringToValue<float>(segments[titleIndex[34]]);
            }
            if (titleIndex[35] > -1)
            {
                tab.ManaHit = LJStringConverter.StringToValue<float>(segments[titleIndex[35]]);
            }
            if (titleIndex[36] > -1)
            {
                tab.ManaDodge = LJStringConverter.StringToValue<float>(segments[titleIndex[36]]);
            }
            if (titleIndex[37] > -1)
            {
                tab.DecPhyArmor = LJStringConverter.StringToValue<float>(segments[titleIndex[37]]);
            }
            if (titleIndex[38] > -1)
            {
                tab.DecManaResistances = LJStringConverter.StringToValue<float>(segments[titleIndex[38]]);
            }
            if (titleIndex[39] > -1)
            {
                tab.SuckBloodRatio = LJStringConverter.StringToValue<float>(segments[titleIndex[39]]);
            }
            if (titleIndex[40] > -1)
            {
                tab.SuckBloodNumber = LJStringConverter.StringToValue<float>(segments[titleIndex[40]]);
            }
            if (titleIndex[41] > -1)
            {
                tab.CriticalDamage = LJStringConverter.StringToValue<float>(segments[titleIndex[41]]);
            }
            if (titleIndex[42] > -1)
            {
                tab.HealEffect = LJStringConverter.StringToValue<float>(segments[titleIndex[42]]);
            }
            if (titleIndex[43] > -1)
            {
                tab.SpurtRatio = LJStringConverter.StringToValue<float>(segments[titleIndex[43]]);
            }
            if (titleIndex[44] > -1)
            {
                tab.SpurtRange = LJStringConverter.StringToValue<float>(segments[titleIndex[44]]);
            }
            if (titleIndex[45] > -1)
            {
                tab.MoveSpeed = LJStringConverter.StringToValue<float>(segments[titleIndex[45]]);
            }
            if (titleIndex[46] > -1)
            {
                tab.AttackRange = LJStringConverter.StringToValue<byte>(segments[titleIndex[46]]);
            }
            if (titleIndex[47] > -1)
            {
                tab.MonsterType = LJStringConverter.StringToValue<byte>(segments[titleIndex[47]]);
            }
            if (titleIndex[48] > -1)
            {
                tab.Scale = LJStringConverter.StringToValue<float>(segments[titleIndex[48]]);
            }
            if (titleIndex[49] > -1)
            {
                tab.Desc = LJStringConverter.StringToString(segments[titleIndex[49]], checkSpecialChar);
            }
            if (titleIndex[50] > -1)
            {
                tab.BodyRadius = LJStringConverter.StringToValue<float>(segments[titleIndex[50]]);
            }
            if (titleIndex[51] > -1)
            {
                // DontRotation is parsed with StringToValue<bool>, the same as Boss and DontMove.
                tab.DontRotation = LJStringConverter.StringToValue<bool>(segments[titleIndex[51]]);
            }
            if (titleIndex[52] > -1)
            {
                // The byte is stored exactly as parsed. This method does not restrict it to 0 or
                // 1.
                tab.DropAtCenter = LJStringConverter.StringToValue<byte>(segments[titleIndex[52]]);
            }
            if (titleIndex[53] > -1)
            {
                // CameraDis, CameraHeight and their Pve pair are stored as the strings
                // StringToString returns. This method does not parse them into numbers.
                tab.CameraDis = LJStringConverter.StringToString(segments[titleIndex[53]], checkSpecialChar);
            }
            if (titleIndex[54] > -1)
            {
                tab.CameraHeight = LJStringConverter.StringToString(segments[titleIndex[54]], checkSpecialChar);
            }
            if (titleIndex[55] > -1)
            {
                // InitEp is the only int among the camera-related columns around it.
                tab.InitEp = LJStringConverter.StringToValue<int>(segments[titleIndex[55]]);
            }
            if (titleIndex[56] > -1)
            {
                tab.PveCameraDis = LJStringConverter.StringToString(segments[titleIndex[56]], checkSpecialChar);
            }
            if (titleIndex[57] > -1)
            {
                tab.PveCameraHeight = LJStringConverter.StringToString(segments[titleIndex[57]], checkSpecialChar);
            }
            if (titleIndex[58] > -1)
            {
                tab.DontMove = LJStringConverter.StringToValue<bool>(segments[titleIndex[58]]);
            }
            if (titleIndex[59] > -1)
            {
                tab.BossSound = LJStringConverter.StringToValue<int>(segments[titleIndex[59]]);
            }
            if (titleIndex[60] > -1)
            {
                tab.BekillEpType = LJStringConverter.StringToValue<int>(segments[titleIndex[60]]);
            }
            // Every property has a protected setter, so outside code cannot change a returned row,
            // although a subclass can.
            return tab;
        }
    }
}
