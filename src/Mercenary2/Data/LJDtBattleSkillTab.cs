/*
 * Describes one Id-keyed battle skill row covering timing, interruption flags, targeting, friendly
 * and enemy damage lists, and special events. ReadTitleInfos records where each of 37 expected
 * headers sits in a static list. ReadInstance then reads one split row through those positions,
 * converting cells into scalars, flat lists or nested lists with LJStringConverter.
 * ReleaseTitleInfos nulls the list, so rows can only be read between the header pass and the
 * release.
 */
namespace Cymevel.Mercenary2.Data
{
    using System;
    using System.Collections.Generic;
    // 战斗技能

    public class LJDtBattleSkillTab : LJDtConfigTab
    {
        
        // 当前 LJDtData 的索引对应数据列
        private static List<int> titleIndex;
        
        // 构造
        public LJDtBattleSkillTab()
        {
        }

		// 标识
		public override int Key { 
		    get {
		        // Id widens from ushort; a table without an Id column gives every row key 0.
		        return Id;
		    }
		}

		// id
		public ushort Id { get; protected set; }
		// 名称
		public string Name { get; protected set; }
		// 动作id
		public ushort ActionId { get; protected set; }
		// 能量消耗
		public short Ep { get; protected set; }
		// 冷却时间
		public float CoolDown { get; protected set; }
		// 战斗开始的技能冷却时间
		public float BattleBeginCoolDown { get; protected set; }
		// 释放范围
		public float Range { get; protected set; }
		// 站立范围
		public float StandRange { get; protected set; }
		// 等待时间
		public float WaitTime { get; protected set; }
		// 停顿时间
		public float StopTime { get; protected set; }
		// 技能命中水平ID
		public int SkillHitRateLevel { get; protected set; }
		// 是否打断
		public bool IsInterrupt { get; protected set; }
		// 是否可被打断
		public bool IsInterrupted { get; protected set; }
		// 受到伤害是否被打断
		public bool IsDemageInterrupted { get; protected set; }
		// 是否同一目标
		public bool IsTargetSame { get; protected set; }
		// 技能使用类型
		public byte SkillUseType { get; protected set; }
		// 技能伤害类型
		public byte SkillDemageType { get; protected set; }
		// 技能主目标
		public byte SkillMainTarget { get; protected set; }
		// 伤害时间点
		public List<List<float>> DemageTime { get; protected set; }
		// 对我方的目标
		public List<byte> DemageFriendTarget { get; protected set; }
		// 对我方的目标范围类型
		public List<byte> DemageFriendTargetRangeType { get; protected set; }
		// 对我方的目标范围参数
		public List<List<float>> DemageFriendArea { get; protected set; }
		// 对我方的伤害计算公式
		public List<byte> DemageFriendFormulaIndex { get; protected set; }
		// 对我方的伤害计算公式参数
		public List<List<float>> DemageFriendArgument { get; protected set; }
		// 对敌方的目标
		public List<byte> DemageEnemyTarget { get; protected set; }
		// 对敌方的目标范围类型
		public List<byte> DemageEnemyTargetRangeType { get; protected set; }
		// 对敌方的目标范围参数
		public List<List<float>> DemageEnemyArea { get; protected set; }
		// 对敌方的伤害计算公式
		public List<byte> DemageEnemyFormulaIndex { get; protected set; }
		// 对敌方的伤害计算公式参数
		public List<List<float>> DemageEnemyArgument { get; protected set; }
		// 特殊效果的概率
		public float SpecialEventProbability { get; protected set; }
		// 特殊效果
		public List<byte> SpecialEvent { get; protected set; }
		// 特殊效果的参数
		public List<string> SpecialEventArgument { get; protected set; }
		// 特殊效果的对象是否是友方
		public List<bool> SpecialEventIsFriend { get; protected set; }
		// UI显示距离
		public float UiShowDistance { get; protected set; }
		// 结束时间
		public float EndTime { get; protected set; }
		// 属性类型
		public int PropType { get; protected set; }
		// 属性参数
		public string PropAttr { get; protected set; }

        // 读取数据列头描述信息
        public static bool ReadTitleInfos(string[] titleNames)
        {
            titleIndex = new List<int>();
            List<string> titleString = new List<string>(titleNames);
            // On an empty header this returns false after titleIndex is already an empty list, so
            // the caller must not go on to ReadInstance.
            if (titleString.Count < 1)
            {
                return false;
            }
			// Slot numbers come from this Add order, not from the property order. SkillMainTarget
			// is slot 30, UiShowDistance 31, BattleBeginCoolDown 32 and StandRange 33, although
			// they are declared earlier. A new column should be appended here and read with the
			// next free slot in ReadInstance; inserting it in the middle shifts every later slot.
			titleIndex.Add(titleString.IndexOf("Id"));
			titleIndex.Add(titleString.IndexOf("Name"));
			titleIndex.Add(titleString.IndexOf("ActionId"));
			titleIndex.Add(titleString.IndexOf("Ep"));
			titleIndex.Add(titleString.IndexOf("CoolDown"));
			titleIndex.Add(titleString.IndexOf("Range"));
			titleIndex.Add(titleString.IndexOf("WaitTime"));
			titleIndex.Add(titleString.IndexOf("StopTime"));
			titleIndex.Add(titleString.IndexOf("SkillHitRateLevel"));
			titleIndex.Add(titleString.IndexOf("IsInterrupt"));
			titleIndex.Add(titleString.IndexOf("IsInterrupted"));
			titleIndex.Add(titleString.IndexOf("IsDemageInterrupted"));
			titleIndex.Add(titleString.IndexOf("IsTargetSame"));
			titleIndex.Add(titleString.IndexOf("SkillUseType"));
			titleIndex.Add(titleString.IndexOf("SkillDemageType"));
			titleIndex.Add(titleString.IndexOf("DemageTime"));
			titleIndex.Add(titleString.IndexOf("DemageFriendTarget"));
			titleIndex.Add(titleString.IndexOf("DemageFriendTargetRangeType"));
			titleIndex.Add(titleString.IndexOf("DemageFriendArea"));
			titleIndex.Add(titleString.IndexOf("DemageFriendFormulaIndex"));
			titleIndex.Add(titleString.IndexOf("DemageFriendArgument"));
			titleIndex.Add(titleString.IndexOf("DemageEnemyTarget"));
			titleIndex.Add(titleString.IndexOf("DemageEnemyTargetRangeType"));
			titleIndex.Add(titleString.IndexOf("DemageEnemyArea"));
			titleIndex.Add(titleString.IndexOf("DemageEnemyFormulaIndex"));
			titleIndex.Add(titleString.IndexOf("DemageEnemyArgument"));
			titleIndex.Add(titleString.IndexOf("SpecialEventProbability"));
			// IndexOf compares whole strings, so this finds only an exact "SpecialEvent" header
			// and never the "SpecialEventProbability" or "SpecialEventArgument" columns.
			titleIndex.Add(titleString.IndexOf("SpecialEvent"));
			titleIndex.Add(titleString.IndexOf("SpecialEventArgument"));
			titleIndex.Add(titleString.IndexOf("SpecialEventIsFriend"));
			titleIndex.Add(titleString.IndexOf("SkillMainTarget"));
			titleIndex.Add(titleString.IndexOf("UiShowDistance"));
			titleIndex.Add(titleString.IndexOf("BattleBeginCoolDown"));
			titleIndex.Add(titleString.IndexOf("StandRange"));
			titleIndex.Add(titleString.IndexOf("EndTime"));
			titleIndex.Add(titleString.IndexOf("PropType"));
			titleIndex.Add(titleString.IndexOf("PropAttr"));
            return true;
        }

        public static void ReleaseTitleInfos()
        {            
            // Nulls the shared mapping; after this, ReadInstance fails on titleIndex[0] until
            // ReadTitleInfos is called again.
            titleIndex = null;
        }

        public static LJDtBattleSkillTab ReadInstance(string[] segments, bool checkSpecialChar)
        {
            // Columns whose slot is -1 are skipped, so absent scalar columns stay at 0 or false
            // and absent list columns stay null rather than empty. Code reading DemageTime or the
            // Demage and SpecialEvent lists must allow for null.
            LJDtBattleSkillTab data = new LJDtBattleSkillTab();
			if (titleIndex[0] > -1)
			{
				data.Id = LJStringConverter.StringToValue<System.UInt16>(segments[titleIndex[0]]);
			}
			if (titleIndex[1] > -1)
			{
				data.Name = LJStringConverter.StringToString(segments[titleIndex[1]], checkSpecialChar);
			}
			if (titleIndex[2] > -1)
			{
				data.ActionId = LJStringConverter.StringToValue<System.UInt16>(segments[titleIndex[2]]);
			}
			if (titleIndex[3] > -1)
			{
				// Ep is parsed as Int16, the only signed short in the row, so the property can
				// hold negative values.
				data.Ep = LJStringConverter.StringToValue<System.Int16>(segments[titleIndex[3]]);
			}
			if (titleIndex[4] > -1)
			{
				data.CoolDown = LJStringConverter.StringToValue<System.Single>(segments[titleIndex[4]]);
			}
			if (titleIndex[5] > -1)
			{
				data.Range = LJStringConverter.StringToValue<System.Single>(segments[titleIndex[5]]);
			}
			if (titleIndex[6] > -1)
			{
				data.WaitTime = LJStringConverter.StringToValue<System.Single>(segments[titleIndex[6]]);
			}
			if (titleIndex[7] > -1)
			{
				data.StopTime = LJStringConverter.StringToValue<System.Single>(segments[titleIndex[7]]);
			}
			if (titleIndex[8] > -1)
			{
				data.SkillHitRateLevel = LJStringConverter.StringToValue<System.Int32>(segments[titleIndex[8]]);
			}
			if (titleIndex[9] > -1)
			{
				// The flags IsInterrupt through IsTargetSame (slots 9 to 12) stay false when their
				// column is absent.
				data.IsInterrupt = LJStringConverter.StringToValue<System.Boolean>(segments[titleIndex[9]]);
			}
			if (titleIndex[10] > -1)
			{
				data.IsInterrupted = LJStringConverter.StringToValue<System.Boolean>(segments[titleIndex[10]]);
			}
			if (titleIndex[11] > -1)
			{
				data.IsDemageInterrupted = LJStringConverter.StringToValue<System.Boolean>(segments[titleIndex[11]]);
			}
			if (titleIndex[12] > -1)
			{
				data.IsTargetSame = LJStringConverter.StringToValue<System.Boolean>(segments[titleIndex[12]]);
			}
			if (titleIndex[13] > -1)
			{
				data.SkillUseType = LJStringConverter.StringToValue<System.Byte>(segments[titleIndex[13]]);
			}
			if (titleIndex[14] > -1)
			{
				data.SkillDemageType = LJStringConverter.StringToValue<System.Byte>(segments[titleIndex[14]]);
			}
			if (titleIndex[15] > -1)
			{
				// Returns nested float lists, matching the List<List<float>> type of DemageTime;
				// the two Area columns and the two Argument columns use the same shape.
				data.DemageTime = LJStringConverter.StringToListList<float>(segments[titleIndex[15]]);
			}
			if (titleIndex[16] > -1)
			{
				// Friendly-side columns (slots 16 to 20) and enemy-side columns (21 to 25) are
				// read the same way: target, range type and formula index as byte lists, and area
				// and argument as nested float lists.
				data.DemageFriendTarget = LJStringConverter.StringToList<System.Byte>(segments[titleIndex[16]]);
			}
			if (titleIndex[17] > -1)
			{
				data.DemageFriendTargetRangeType = LJStringConverter.StringToList<System.Byte>(segments[titleIndex[17]]);
			}
			if (titleIndex[18] > -1)
			{
				data.DemageFriendArea = LJStringConverter.StringToListList<float>(segments[titleIndex[18]]);
			}
			if (titleIndex[19] > -1)
			{
				data.DemageFriendFormulaIndex = LJStringConverter.StringToList<System.Byte>(segments[titleIndex[19]]);
			}
			if (titleIndex[20] > -1)
			{
				data.DemageFriendArgument = LJStringConverter.StringToListList<float>(segments[titleIndex[20]]);
			}
			if (titleIndex[21] > -1)
			{
				data.DemageEnemyTarget = LJStringConverter.StringToList<System.Byte>(segments[titleIndex[21]]);
			}
			if (titleIndex[22] > -1)
			{
				data.DemageEnemyTargetRangeType = LJStringConverter.StringToList<System.Byte>(segments[titleIndex[22]]);
			}
			if (titleIndex[23] > -1)
			{
				data.DemageEnemyArea = LJStringConverter.StringToListList<float>(segments[titleIndex[23]]);
			}
			if (titleIndex[24] > -1)
			{
				data.DemageEnemyFormulaIndex = LJStringConverter.StringToList<System.Byte>(segments[titleIndex[24]]);
			}
			if (titleIndex[25] > -1)
			{
				data.DemageEnemyArgument = LJStringConverter.StringToListList<float>(segments[titleIndex[25]]);
			}
			if (titleIndex[26] > -1)
			{
				// SpecialEventProbability is a single float, read apart from the three
				// SpecialEvent lists that follow in slots 27 to 29.
				data.SpecialEventProbability = LJStringConverter.StringToValue<System.Single>(segments[titleIndex[26]]);
			}
			if (titleIndex[27] > -1)
			{
				data.SpecialEvent = LJStringConverter.StringToList<System.Byte>(segments[titleIndex[27]]);
			}
			if (titleIndex[28] > -1)
			{
				// Only this call passes ',' as an explicit separator, while the other StringToList
				// calls pass none. The elements of SpecialEventArgument are therefore the
				// comma-separated pieces of the cell, kept as strings.
				data.SpecialEventArgument = LJStringConverter.StringToList<System.String>(segments[titleIndex[28]], ',');
			}
			if (titleIndex[29] > -1)
			{
				data.SpecialEventIsFriend = LJStringConverter.StringToList<System.Boolean>(segments[titleIndex[29]]);
			}
			if (titleIndex[30] > -1)
			{
				data.SkillMainTarget = LJStringConverter.StringToValue<System.Byte>(segments[titleIndex[30]]);
			}
			if (titleIndex[31] > -1)
			{
				data.UiShowDistance = LJStringConverter.StringToValue<System.Single>(segments[titleIndex[31]]);
			}
			if (titleIndex[32] > -1)
			{
				data.BattleBeginCoolDown = LJStringConverter.StringToValue<System.Single>(segments[titleIndex[32]]);
			}
			if (titleIndex[33] > -1)
			{
				data.StandRange = LJStringConverter.StringToValue<System.Single>(segments[titleIndex[33]]);
			}
			if (titleIndex[34] > -1)
			{
				data.EndTime = LJStringConverter.StringToValue<System.Single>(segments[titleIndex[34]]);
			}
			if (titleIndex[35] > -1)
			{
				data.PropType = LJStringConverter.StringToValue<System.Int32>(segments[titleIndex[35]]);
			}
			if (titleIndex[36] > -1)
			{
				// PropAttr is copied from the segment as is, without StringToString, so
				// checkSpecialChar has no effect on it, unlike on Name.
				data.PropAttr = segments[titleIndex[36]];
			}

            // The instance is returned even when no column was found; all its properties then keep
            // their defaults.
            return data;
        }
    }
}
