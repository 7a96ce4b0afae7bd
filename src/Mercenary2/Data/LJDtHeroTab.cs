/*
 * Turns rows of a hero sheet into LJDtHeroTab objects and answers equipment and skill lookups on
 * them. Loading has two steps. ReadTitleInfos records where each expected header sits in the
 * static titleIndex. ReadInstance is then called once per row and parses the cell at each recorded
 * position through LJStringConverter into a typed property. Because every row parse shares
 * titleIndex, ReadTitleInfos must run first and ReleaseTitleInfos only after the last
 * ReadInstance. Properties can be set only by this class and derived types. GetEquipsByKeyRange,
 * GetEquipByPosQuality and GetSkillByType read the six slot dictionaries keyed by quality and the
 * skill dictionaries keyed by level.
 */
using System.Collections.Generic;

namespace Cymevel.Mercenary2.Data
{
	/// <summary>
    /// 英雄表.
	/// </summary>
	public class LJDtHeroTab : LJDtConfigTab
	{
		// Titles of Excel
		static List<int> titleIndex = null;

	    public LJDtHeroTab() {

		}
		
		// Property key
		public override int Key
		{
			// Widens the ushort Id to int, so keys range from 0 to 65535 and are never negative.
			get { return this.Id; }
		}

		/// <summary>
		/// Parsed from the "Id" header, which is entry 0 of titleIndex. It stays 0 when that column
		/// is missing, and Key is then 0 as well.
		/// </summary>
		public ushort Id { get; protected set; }

		//碎片id
		public ushort FragId { get; protected set; }

		//初始星星
		public byte InitStar { get; protected set; }

		//英雄名称
		public string Name { get; protected set; }

		//描述
		public string Desc { get; protected set; }

		//阵营
		public byte Camp { get; protected set; }

		/// <summary>
		/// Read through StringToValue&lt;bool&gt;; stays false when the ShowInSummon column is
		/// absent.
		/// </summary>
		public bool ShowInSummon { get; protected set; }

		//站位
		public ushort StandPosition { get; protected set; }

		//攻击范围
		public byte AttackRange { get; protected set; }

		//职业
		public byte Profession { get; protected set; }

		//人物模型
		public int ModelResId { get; protected set; }

		//立绘调整
		public List<float> ModelUIZoom { get; protected set; }

		//头像显示
		public int IconResId { get; protected set; }

		//腕力
		public float Strength { get; protected set; }

		//腕力成长
		public float StrengthAdd { get; protected set; }

		//智力
		public float Intelligence { get; protected set; }

		//智力成长
		public float IntelligenceAdd { get; protected set; }

		//敏捷
		public float Agility { get; protected set; }

		//敏捷成长
		public float AgilityAdd { get; protected set; }

		//星级增幅
		public Dictionary<byte, List<float>> StarAdds { get; protected set; }

		//英雄装备孔1
		public Dictionary<byte, ushort> EquipmentPos1 { get; protected set; }

		//英雄装备孔2
		public Dictionary<byte, ushort> EquipmentPos2 { get; protected set; }

		//英雄装备孔3
		public Dictionary<byte, ushort> EquipmentPos3 { get; protected set; }

		//英雄装备孔4
		public Dictionary<byte, ushort> EquipmentPos4 { get; protected set; }

		//英雄装备孔5
		public Dictionary<byte, ushort> EquipmentPos5 { get; protected set; }

		//英雄装备孔6
		public Dictionary<byte, ushort> EquipmentPos6 { get; protected set; }

		//普通技能
		public ushort NormalSkill { get; protected set; }

		//主动技能
		public Dictionary<short, ushort> ActiveSkill { get; protected set; }

		//被动技能1
		public Dictionary<short, ushort> Skill1 { get; protected set; }

		//被动技能2
		public Dictionary<short, ushort> Skill2 { get; protected set; }

		//技力技能3
		public Dictionary<short, ushort> Skill3 { get; protected set; }

		//品质等级
		public Dictionary<byte, ushort> QualityLevel { get; protected set; }

		//英雄分解奖励
		public Dictionary<byte, List<float>> QualityReward { get; protected set; }

		//UI展示位置
		public List<float> BookUIZoom { get; protected set; }

		//英雄动作
		public string HeroAction { get; protected set; }

		//死亡语音
		public int DieVoice { get; protected set; }

		//选择语音
		public int ChooseVoice { get; protected set; }

		//项目预留战力值
		public int FightLevel { get; protected set; }

		//胜利循环动作名
		public string VictoryAnimationLoop { get; protected set; }

		//挖矿立绘显示大小
		public float ModelTuituZoom { get; protected set; }

		//大厅和城市界面立绘显示大小
		public float CityHeroZoom { get; protected set; }

		//大厅备用对话
		public string CityHeroStandDialogue { get; protected set; }

		//大厅奔跑对话
		public string CityHeroRunDialogue { get; protected set; }

		//朝向
		public string Orientation { get; protected set; }

		//图鉴封面
		public int BookCoverResId { get; protected set; }

		//大厅和城镇立绘旋转值
		public float CityHeroRotate { get; protected set; }

		//呼唤描述
		public string DescCall { get; protected set; }

		//英雄详情界面档期显示大小
		public float ModelCardZoom { get; protected set; }

		//头像灰白显示
		public int IconGrayResId { get; protected set; }

		//2星增幅
		public Dictionary<byte, List<float>> StarValue2 { get; protected set; }

		//3星增幅
		public Dictionary<byte, List<float>> StarValue3 { get; protected set; }

		//4星增幅
		public Dictionary<byte, List<float>> StarValue4 { get; protected set; }

		//5星增幅
		public Dictionary<byte, List<float>> StarValue5 { get; protected set; }

		//5星增幅:   最后一位是随机位置12345
		public int StarPiecePosID { get; protected set; }

		//专属装备对应英雄星级
		public Dictionary<int, List<int>> ExclusiveEquipment { get; protected set; }

		/// <summary>
        /// 读取标题信息.
		/// </summary>
		public static bool ReadTitleInfos(string[] titleNames)
		{
			// The list is replaced before the header check. A false return therefore leaves
			// titleIndex empty, and ReadInstance must not be called after it because titleIndex[0]
			// would be out of range.
			titleIndex = new List<int>();
			
			// Copies the headers into a List so IndexOf can be used; IndexOf returns the first
			// matching position, or -1. A null titleNames makes this constructor throw
			// ArgumentNullException.
			List<string> checkNames = new List<string>(titleNames);

			// An empty header row is the only case that returns false. Headers that lack some or
			// all of the expected names still return true, with -1 stored in those slots.
			if(checkNames.Count < 1)
			{
				return false;
			}

			// Position in titleIndex is the contract with ReadInstance: entry 0 is Id, entry 1 is
			// FragId, and so on up to entry 54, ExclusiveEquipment. Append any new column here and
			// read it with the same index there, or later fields read the wrong cell. Example:
			// headers [Name, Id] give entry 0 = 1, entry 3 = 0, and -1 elsewhere.
			titleIndex.Add(checkNames.IndexOf("Id")); //英雄编号
			titleIndex.Add(checkNames.IndexOf("FragId")); //碎片id
			titleIndex.Add(checkNames.IndexOf("InitStar")); //初始星星
			titleIndex.Add(checkNames.IndexOf("Name")); //英雄名称
			titleIndex.Add(checkNames.IndexOf("Desc")); //描述
			titleIndex.Add(checkNames.IndexOf("Camp")); //阵营
			titleIndex.Add(checkNames.IndexOf("ShowInSummon"));
			titleIndex.Add(checkNames.IndexOf("StandPosition")); //站位
			titleIndex.Add(checkNames.IndexOf("AttackRange")); //攻击范围
			titleIndex.Add(checkNames.IndexOf("Profession")); //职业
			titleIndex.Add(checkNames.IndexOf("ModelResId")); //人物模型
			titleIndex.Add(checkNames.IndexOf("ModelUIZoom")); //立绘调整
			titleIndex.Add(checkNames.IndexOf("IconResId")); //头像显示
			titleIndex.Add(checkNames.IndexOf("Strength")); //腕力
			titleIndex.Add(checkNames.IndexOf("StrengthAdd")); //成长时增长量
			titleIndex.Add(checkNames.IndexOf("Intelligence")); //智力
			titleIndex.Add(checkNames.IndexOf("IntelligenceAdd")); //智力成长
			titleIndex.Add(checkNames.IndexOf("Agility")); //敏捷
			titleIndex.Add(checkNames.IndexOf("AgilityAdd")); //敏捷成长
			titleIndex.Add(checkNames.IndexOf("StarAdds")); //星级增幅
			titleIndex.Add(checkNames.IndexOf("EquipmentPos1")); //英雄装备孔1
			titleIndex.Add(checkNames.IndexOf("EquipmentPos2")); //英雄装备孔2
			titleIndex.Add(checkNames.IndexOf("EquipmentPos3")); //英雄装备孔3
			titleIndex.Add(checkNames.IndexOf("EquipmentPos4")); //英雄装备孔4
			titleIndex.Add(checkNames.IndexOf("EquipmentPos5")); //英雄装备孔5
			titleIndex.Add(checkNames.IndexOf("EquipmentPos6")); //英雄装备孔6
			titleIndex.Add(checkNames.IndexOf("NormalSkill")); //普通技能
			titleIndex.Add(checkNames.IndexOf("ActiveSkill")); //主动技能
			titleIndex.Add(checkNames.IndexOf("Skill1")); //被动技能1
			titleIndex.Add(checkNames.IndexOf("Skill2")); //被动技能2
			titleIndex.Add(checkNames.IndexOf("Skill3")); //技力技能3
			titleIndex.Add(checkNames.IndexOf("QualityLevel")); //品质等级
			titleIndex.Add(checkNames.IndexOf("QualityReward")); //英雄分解奖励
			titleIndex.Add(checkNames.IndexOf("BookUIZoom")); //UI展示位置
			titleIndex.Add(checkNames.IndexOf("HeroAction")); //英雄动作
			titleIndex.Add(checkNames.IndexOf("DieVoice")); //死亡语音
			titleIndex.Add(checkNames.IndexOf("ChooseVoice")); //选择语音
			titleIndex.Add(checkNames.IndexOf("FightLevel")); //项目预留战力值
			titleIndex.Add(checkNames.IndexOf("VictoryAnimationLoop")); //胜利循环动作名
			titleIndex.Add(checkNames.IndexOf("ModelTuituZoom")); //挖矿立绘显示大小
			titleIndex.Add(checkNames.IndexOf("CityHeroZoom")); //大厅和城市界面立绘显示大小
			// The sheet headers Dialogue and DialogueRun fill CityHeroStandDialogue and
			// CityHeroRunDialogue, so the header and property names differ for these two.
			titleIndex.Add(checkNames.IndexOf("Dialogue")); //大厅备用对话
			titleIndex.Add(checkNames.IndexOf("DialogueRun")); //大厅奔跑对话
			titleIndex.Add(checkNames.IndexOf("Orientation")); //朝向
			titleIndex.Add(checkNames.IndexOf("BookCoverResId")); //图鉴封面
			titleIndex.Add(checkNames.IndexOf("CityHeroRotate")); //大厅和城镇立绘旋转值
			titleIndex.Add(checkNames.IndexOf("DescCall")); //呼唤描述
			titleIndex.Add(checkNames.IndexOf("ModelCardZoom")); //英雄详情界面档期显示大小
			titleIndex.Add(checkNames.IndexOf("IconGrayResId")); //头像灰白显示
			titleIndex.Add(checkNames.IndexOf("StarValue2")); //2星增幅
			titleIndex.Add(checkNames.IndexOf("StarValue3")); //3星增幅
			titleIndex.Add(checkNames.IndexOf("StarValue4")); //4星增幅
			titleIndex.Add(checkNames.IndexOf("StarValue5")); //5星增幅
			titleIndex.Add(checkNames.IndexOf("StarPiecePosID")); //5星增幅:   最后一位是随机位置12345
			titleIndex.Add(checkNames.IndexOf("ExclusiveEquipment")); //专属装备对应英雄星级
			// Exactly 55 entries are stored, whatever the header content is.
			return true;
		}

		/// <summary>
        /// 释放标题信息.
		/// </summary>
		public static void ReleaseTitleInfos()
		{
			// After this, ReadInstance would index a null list. Call it only once every row has
			// been parsed, and run ReadTitleInfos again before the next load.
			titleIndex = null;
		}

		/// <summary>
        /// 分析成对象.
		/// 
		/// @<param name="segments"/> 已经带路径的数据
		/// </summary>
		public static LJDtHeroTab ReadInstance(string[] segments, bool checkSpecialChar)
		{
			// Each property starts at its type's default (0, false or null) and keeps that value
			// when its column is absent. Callers reading collection properties must therefore
			// allow null.
			LJDtHeroTab instance = new LJDtHeroTab();

			// -1 means the header was not found. Any other position must be a valid index into
			// segments, so each row needs at least as many cells as the highest found position
			// plus one.
			if(titleIndex[0] > -1)
			{
				instance.Id = LJStringConverter.StringToValue<ushort>(segments[titleIndex[0]]);
			}
			if(titleIndex[1] > -1)
			{
				instance.FragId = LJStringConverter.StringToValue<ushort>(segments[titleIndex[1]]);
			}
			if(titleIndex[2] > -1)
			{
				instance.InitStar = LJStringConverter.StringToValue<byte>(segments[titleIndex[2]]);
			}
			if(titleIndex[3] > -1)
			{
				// Name uses the caller's checkSpecialChar flag, unlike Desc below.
				instance.Name = LJStringConverter.StringToString(segments[titleIndex[3]], checkSpecialChar);
			}
			if(titleIndex[4] > -1)
			{
				// Desc always passes true as the special-character flag instead of
				// checkSpecialChar, and DescCall does the same.
				instance.Desc = LJStringConverter.StringToString(segments[titleIndex[4]], true);
			}
			if(titleIndex[5] > -1)
			{
				instance.Camp = LJStringConverter.StringToValue<byte>(segments[titleIndex[5]]);
			}
			if(titleIndex[6] > -1)
			{
				instance.ShowInSummon = LJStringConverter.StringToValue<bool>(segments[titleIndex[6]]);
			}
			if(titleIndex[7] > -1)
			{
				instance.StandPosition = LJStringConverter.StringToValue<ushort>(segments[titleIndex[7]]);
			}
			if(titleIndex[8] > -1)
			{
				instance.AttackRange = LJStringConverter.StringToValue<byte>(segments[titleIndex[8]]);
			}
			if(titleIndex[9] > -1)
			{
				instance.Profession = LJStringConverter.StringToValue<byte>(segments[titleIndex[9]]);
			}
			if(titleIndex[10] > -1)
			{
				instance.ModelResId = LJStringConverter.StringToValue<int>(segments[titleIndex[10]]);
			}
			if(titleIndex[11] > -1)
			{
				// List and dictionary cells go through LJStringConverter overloads with no
				// separator passed; only the element types are fixed here.
				instance.ModelUIZoom = LJStringConverter.StringToList<float>(segments[titleIndex[11]]);
			}
			if(titleIndex[12] > -1)
			{
				instance.IconResId = LJStringConverter.StringToValue<int>(segments[titleIndex[12]]);
			}
			if(titleIndex[13] > -1)
			{
				instance.Strength = LJStringConverter.StringToValue<float>(segments[titleIndex[13]]);
			}
			if(titleIndex[14] > -1)
			{
				instance.StrengthAdd = LJStringConverter.StringToValue<float>(segments[titleIndex[14]]);
			}
			if(titleIndex[15] > -1)
			{
				instance.Intelligence = LJStringConverter.StringToValue<float>(segments[titleIndex[15]]);
			}
			if(titleIndex[16] > -1)
			{
				instance.IntelligenceAdd = LJStringConverter.StringToValue<float>(segments[titleIndex[16]]);
			}
			if(titleIndex[17] > -1)
			{
				instance.Agility = LJStringConverter.StringToValue<float>(segments[titleIndex[17]]);
			}
			if(titleIndex[18] > -1)
			{
				instance.AgilityAdd = LJStringConverter.StringToValue<float>(segments[titleIndex[18]]);
			}
			if(titleIndex[19] > -1)
			{
				// StarAdds, QualityReward, StarValue2 to StarValue5 and ExclusiveEquipment each
				// become a dictionary of lists through StringToListDictionary.
				instance.StarAdds = LJStringConverter.StringToListDictionary<byte, float>(segments[titleIndex[19]]);
			}
			if(titleIndex[20] > -1)
			{
				// Each slot column becomes a quality-to-equipment-id dictionary, which
				// GetEquipsByKeyRange and GetEquipByPosQuality read later.
				instance.EquipmentPos1 = LJStringConverter.StringToDictionary<byte, ushort>(segments[titleIndex[20]]);
			}
			if(titleIndex[21] > -1)
			{
				instance.EquipmentPos2 = LJStringConverter.StringToDictionary<byte, ushort>(segments[titleIndex[21]]);
			}
			if(titleIndex[22] > -1)
			{
				instance.EquipmentPos3 = LJStringConverter.StringToDictionary<byte, ushort>(segments[titleIndex[22]]);
			}
			if(titleIndex[23] > -1)
			{
				instance.EquipmentPos4 = LJStringConverter.StringToDictionary<byte, ushort>(segments[titleIndex[23]]);
			}
			if(titleIndex[24] > -1)
			{
				instance.EquipmentPos5 = LJStringConverter.StringToDictionary<byte, ushort>(segments[titleIndex[24]]);
			}
			if(titleIndex[25] > -1)
			{
				instance.EquipmentPos6 = LJStringConverter.StringToDictionary<byte, ushort>(segments[titleIndex[25]]);
			}
			if(titleIndex[26] > -1)
			{
				instance.NormalSkill = LJStringConverter.StringToValue<ushort>(segments[titleIndex[26]]);
			}
			if(titleIndex[27] > -1)
			{
				// The four skill columns become dictionaries from short level keys to skill ids,
				// and GetSkillByType chooses among those keys.
				instance.ActiveSkill = LJStringConverter.StringToDictionary<short, ushort>(segments[titleIndex[27]]);
			}
			if(titleIndex[28] > -1)
			{
				instance.Skill1 = LJStringConverter.StringToDictionary<short, ushort>(segments[titleIndex[28]]);
			}
			if(titleIndex[29] > -1)
			{
				instance.Skill2 = LJStringConverter.StringToDictionary<short, ushort>(segments[titleIndex[29]]);
			}
			if(titleIndex[30] > -1)
			{
				instance.Skill3 = LJStringConverter.StringToDictionary<short, ushort>(segments[titleIndex[30]]);
			}
			if(titleIndex[31] > -1)
			{
				instance.QualityLevel = LJStringConverter.StringToDictionary<byte, ushort>(segments[titleIndex[31]]);
			}
			if(titleIndex[32] > -1)
			{
				instance.QualityReward = LJStringConverter.StringToListDictionary<byte, float>(segments[titleIndex[32]]);
			}
			if(titleIndex[33] > -1)
			{
				instance.BookUIZoom = LJStringConverter.StringToList<float>(segments[titleIndex[33]]);
			}
			if(titleIndex[34] > -1)
			{
				instance.HeroAction = LJStringConverter.StringToString(segments[titleIndex[34]], checkSpecialChar);
			}
			if(titleIndex[35] > -1)
			{
				instance.DieVoice = LJStringConverter.StringToValue<int>(segments[titleIndex[35]]);
			}
			if(titleIndex[36] > -1)
			{
				instance.ChooseVoice = LJStringConverter.StringToValue<int>(segments[titleIndex[36]]);
			}
			if(titleIndex[37] > -1)
			{
				instance.FightLevel = LJStringConverter.StringToValue<int>(segments[titleIndex[37]]);
			}
			if(titleIndex[38] > -1)
			{
				instance.VictoryAnimationLoop = LJStringConverter.StringToString(segments[titleIndex[38]], checkSpecialChar);
			}
			if(titleIndex[39] > -1)
			{
				instance.ModelTuituZoom = LJStringConverter.StringToValue<float>(segments[titleIndex[39]]);
			}
			if(titleIndex[40] > -1)
			{
				instance.CityHeroZoom = LJStringConverter.StringToValue<float>(segments[titleIndex[40]]);
			}
			if(titleIndex[41] > -1)
			{
				instance.CityHeroStandDialogue = LJStringConverter.StringToString(segments[titleIndex[41]], checkSpecialChar);
			}
			if(titleIndex[42] > -1)
			{
				instance.CityHeroRunDialogue = LJStringConverter.StringToString(segments[titleIndex[42]], checkSpecialChar);
			}
			if(titleIndex[43] > -1)
			{
				instance.Orientation = LJStringConverter.StringToString(segments[titleIndex[43]], checkSpecialChar);
			}
			if(titleIndex[44] > -1)
			{
				instance.BookCoverResId = LJStringConverter.StringToValue<int>(segments[titleIndex[44]]);
			}
			if(titleIndex[45] > -1)
			{
				instance.CityHeroRotate = LJStringConverter.StringToValue<float>(segments[titleIndex[45]]);
			}
			if(titleIndex[46] > -1)
			{
				instance.DescCall = LJStringConverter.StringToString(segments[titleIndex[46]], true);
			}
			if(titleIndex[47] > -1)
			{
				instance.ModelCardZoom = LJStringConverter.StringToValue<float>(segments[titleIndex[47]]);
			}
			if(titleIndex[48] > -1)
			{
				instance.IconGrayResId = LJStringConverter.StringToValue<int>(segments[titleIndex[48]]);
			}
			if(titleIndex[49] > -1)
			{
				instance.StarValue2 = LJStringConverter.StringToListDictionary<byte, float>(segments[titleIndex[49]]);
			}
			if(titleIndex[50] > -1)
			{
				instance.StarValue3 = LJStringConverter.StringToListDictionary<byte, float>(segments[titleIndex[50]]);
			}
			if(titleIndex[51] > -1)
			{
				instance.StarValue4 = LJStringConverter.StringToListDictionary<byte, float>(segments[titleIndex[51]]);
			}
			if(titleIndex[52] > -1)
			{
				instance.StarValue5 = LJStringConverter.StringToListDictionary<byte, float>(segments[titleIndex[52]]);
			}
			if(titleIndex[53] > -1)
			{
				instance.StarPiecePosID = LJStringConverter.StringToValue<int>(segments[titleIndex[53]]);
			}
			if(titleIndex[54] > -1)
			{
				instance.ExclusiveEquipment = LJStringConverter.StringToListDictionary<int, int>(segments[titleIndex[54]]);
			}
			// The instance's Key comes from whatever was parsed into Id.
			return instance;
		}
		
		/// <summary>
        /// 通过品质，获取英雄装备列表.
		/// </summary>
		/// <param name="qBegin">品质开始位置 包含 qBegin.</param>
		/// <param name="qEnd">品质结束位置 不包含 qEnd.</param>
		/// <returns>装备列表</returns>
		public List<ushort> GetEquipsByKeyRange(byte qBegin,byte qEnd)
		{
			// Each call, including the early return, gets a new list, so the caller may modify it.
			List<ushort> list = new List<ushort>();

			// The range is half-open: qBegin is included and qEnd is not, so equal bounds select
			// nothing.
			if(qBegin >= qEnd)
			{
				return list;
			}
			
			// q always stays below qEnd, and qEnd is at most 255, so the byte counter never wraps.
			// Results are grouped by quality and then by slot 1 to 6. Example: qBegin 2 and qEnd 4
			// give quality 2's ids from slots 1-6, then quality 3's.
			for(byte q = qBegin; q < qEnd; ++q)
			{
				ushort equipId;
				// A slot with no dictionary, or with no entry for q, is skipped. The list
				// therefore holds at most six ids per quality, and it keeps repeats when two slots
				// share an id.
				if(EquipmentPos1 != null)
				{
					if(EquipmentPos1.TryGetValue(q, out equipId))
					{
						list.Add(equipId);
					}
				}
				if(EquipmentPos2 != null)
				{
					if(EquipmentPos2.TryGetValue(q, out equipId))
					{
						list.Add(equipId);
					}
				}
				if(EquipmentPos3 != null)
				{
					if(EquipmentPos3.TryGetValue(q, out equipId))
					{
						list.Add(equipId);
					}
				}
				if(EquipmentPos4 != null)
				{
					if(EquipmentPos4.TryGetValue(q, out equipId))
					{
						list.Add(equipId);
					}
				}
				if(EquipmentPos5 != null)
				{
					if(EquipmentPos5.TryGetValue(q, out equipId))
					{
						list.Add(equipId);
					}
				}
				if(EquipmentPos6 != null)
				{
					if(EquipmentPos6.TryGetValue(q, out equipId))
					{
						list.Add(equipId);
					}
				}
			}

			return list;
		}

		/// <summary>
        /// 通过孔位和品质获取装备.
		/// </summary>
		/// <returns>装备ID</returns>
		public ushort GetEquipByPosQuality(byte pos, byte quality)
		{
			// Stays null for any pos outside 1 to 6, which leads to the 0 return below.
			Dictionary<byte, ushort> equipData = null;

			switch(pos)
			{
				case 1:
				{
					equipData = EquipmentPos1;
				}
				break;
				case 2:
				{
					equipData = EquipmentPos2;
				}
				break;
				case 3:
				{
					equipData = EquipmentPos3;
				}
				break;
				case 4:
				{
					equipData = EquipmentPos4;
				}
				break;
				case 5:
				{
					equipData = EquipmentPos5;
				}
				break;
				case 6:
				{
					equipData = EquipmentPos6;
				}
				break;
			}

			// 0 is returned for an unknown slot, for a slot column that was not loaded, and for a
			// missing quality. The result alone does not tell these cases apart from an id that is
			// really 0.
			if(equipData == null)
			{
				return 0;
			}
			
			// The key is checked before the indexer reads it, so a missing quality returns 0
			// instead of throwing KeyNotFoundException.
			if(equipData.ContainsKey(quality))
			{
				return equipData[quality];
			}
			else
			{
				return 0;
			}
		}

		/// <summary>
        /// 获取当前英雄可触发技能之一.
		/// </summary>
		/// <param name="type">技能类型，1为普通技能，2为主动技能，3-5为被动技能</param>
		/// <param name="level">技能等级</param>
		/// <returns>技能ID</returns>
		public ushort GetSkillByType(byte type, short level)
		{
			// -1 means no key has been found yet. A key is accepted only when it is greater than
			// lMin, so negative level keys are never chosen.
			short lMin = -1;
			switch(type)
			{
			// The normal skill does not depend on level.
			case 1:
				return NormalSkill;
			case 2:
				// Picks the entry whose key is the largest one not above level. Example: keys 1, 5
				// and 10 with level 7 give the skill at key 5, while level 0 selects nothing and
				// returns 0. ActiveSkill is read without a null check, so type 2 needs that column
				// to have been loaded.
				foreach(short key in ActiveSkill.Keys)
				{
					// The second test compares key with lMin, so the largest qualifying key wins
					// whatever the key order in the dictionary.
					if(level >= key && key > lMin)
					{
						lMin = key;
					}
				}
				if(lMin != -1)
				{
					return ActiveSkill[lMin];
				}
				break;
			// Types 3, 4 and 5 run the same search over Skill1, Skill2 and Skill3, and each needs
			// its dictionary loaded.
			case 3:
				foreach(short key in Skill1.Keys)
				{
					if(level >= key && key > lMin)
					{
						lMin = key;
					}
				}
				if(lMin != -1)
				{
					return Skill1[lMin];
				}
				break;
			case 4:
				foreach(short key in Skill2.Keys)
				{
					if(level >= key && key > lMin)
					{
						lMin = key;
					}
				}
				if(lMin != -1)
				{
					return Skill2[lMin];
				}
				break;
			case 5:
				foreach(short key in Skill3.Keys)
				{
					if(level >= key && key > lMin)
					{
						lMin = key;
					}
				}
				if(lMin != -1)
				{
					return Skill3[lMin];
				}
				break;
			// A type outside 1 to 5 returns 0, the same value as a level below every key.
			default:
				return 0;
			}

			// Reached only when a type 2-5 search found no key at or below level.
			return 0;
		}

	}
}
