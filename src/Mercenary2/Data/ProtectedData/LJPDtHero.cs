/*
 * Builds a hero's runtime stats from a server hero record, in stages that wait on asynchronous
 * data queries. Prepare copies the record's plain fields and asks for the config tables and the
 * player record, and OnHeroCfgQueried keeps every reply until all ten are held. It then creates
 * six equipment slots and the skill set, and their callbacks set bits 0x01 and 0x02 of
 * preparedFlag. At 0x03 the flag setter queries the bag, and OnGetBagData classifies the empty
 * slots and sets 0x04. At 0x07 CaculateAttributes computes attributes and fight power, drops the
 * cached tables and invokes the caller's handler, while ReCheckEquips and ToHeroInfo work on a
 * prepared hero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.UI.Utils;
namespace Cymevel.Mercenary2.Data.ProtectedData
{
	public class LJPDtHero : LJDtHero
	{
		// input data
		/// <summary>
		/// 兵团信息
		/// </summary>
		protected LJHeroInfo info;
        public bool IsRobot;
		/// <summary>
		///  准备好武将信息的回调
		/// </summary>
		protected DataPreparedHandler handler;
        public string charName;
        public string charID;

		// cache
		//武将数据
        private LJDtHeroCfg heroCfg;
		//武将等级配置信息
        private LJDtHeroLevelCfg heroLevelCfg; 
		//技能配置信息
        private LJDtSkillCfg skillCfg;
		//包内装备配置信息
        private LJDtEquipCfg equipCfg;
		//数值配置表
        private LJDtPNumberSettingCfg numberCfg;
        //道具配置表
        private LJDtPItemCfg itemCfg;
        //计算表
        private LJDtCalculateCfg calculateCfg;
        //主数值表
        private LJDtGameMasterCfg gameMasterCfg;

		// important variables 
		private LJDtFunctionOpenCfg funCfg;
		private LJDtPlayerMe _playerMe;
		//各项数据准备的状态
        private byte preparedFlag;
		/// <summary>
		/// 武将是否准备好数据了
		/// </summary>
		public bool Prepared
		{
			get
			{
				// True only when all three bits are set; a partial value such as 0x03 still reads
				// as not prepared.
				return preparedFlag == 0x07;
			}
		}

		private byte PreparedFlag
		{
			get
			{
				return preparedFlag;
			}
			set
			{
				preparedFlag = value;

				// Equipment and skills are both ready but the bag has not been checked yet, so the
				// bag query is the step that later sets 0x04.
				if (preparedFlag == 0x03)
				{
					LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, new DataQueryHandler(OnGetBagData), new LJDtPlayerMe.QPBag()));
				}
                else if (this.Prepared)
                {
                    // Reached only at 0x07, so CaculateAttributes runs before the handler and the
                    // caller sees finished stats.
                    CaculateAttributes();
                    if (handler != null)
                    {
                        handler();
                    }
                }
			}
		}

		public LJPDtHero()
		{
			attrs = new Dictionary<ushort, float>();
            curAddAttrs = new Dictionary<ushort, float>();

			// The foreach's explicit ushort conversion unboxes each boxed enum value, which works
			// only when AttrEnum's underlying type is ushort; every attribute key exists from
			// construction, so later += lookups do not throw.
			Array enumValues = Enum.GetValues(typeof(AttrEnum));
			foreach (ushort enumValue in enumValues)
			{
				attrs[enumValue] = 0;
			}
		}

		public void Prepare(LJHeroInfo info, DataPreparedHandler handler)
		{
			this.info  = info;
			this.handler = handler;
			// The narrowing casts keep only the low bits, so server values outside each target
			// range would be truncated.
			Id = (ushort)info.HeroId;
			Quality = (QualityEnum)(byte)info.Quality;
			Star = (StarEnum)(byte)info.Star;
			Level = (ushort)info.Level;
			FightPower = 0;
			FightPowerWithoutFumo = 0;
			Exp = (uint)info.Exp;
            StarPiece = info.StarPiece;
			// A missing exclusive block means no exclusive equipment quality and engrave level 0,
			// which keeps the exclusive bonus in CaculateAttributes at zero percent.
			if (info.ExclusiveInfo != null)
			{
				EquipmentQuality = info.ExclusiveInfo.EquipEnum;
				EngraveLevel = info.ExclusiveInfo.StrengthRank;
			}
			else
			{
				EquipmentQuality = LJEquipmentEnum.None;
				EngraveLevel = 0;
			}

			// send message to query hero cfg
			LJGame.Instance.SendMessage(this,
			                            MsgTarget.Data,
										new LJMsgDtQuery(LJDataGlobal.IdDtCfgHero, new DataQueryHandler(OnHeroCfgQueried), new LJData.QPAll()));

			// send message to query hero level cfg
			LJGame.Instance.SendMessage(this,
			                            MsgTarget.Data,
										new LJMsgDtQuery(LJDataGlobal.IdDtCfgHeroLevel, new DataQueryHandler(OnHeroCfgQueried), new LJData.QPAll()));

			// send message to query equip cfg
			LJGame.Instance.SendMessage(this,
			                            MsgTarget.Data,
										new LJMsgDtQuery(LJDataGlobal.IdDtCfgEquipment, new DataQueryHandler(OnHeroCfgQueried), new LJData.QPAll()));

			// send message to query skill cfg
			LJGame.Instance.SendMessage(this,
			                            MsgTarget.Data,
										new LJMsgDtQuery(LJDataGlobal.IdDtCfgSkill, new DataQueryHandler(OnHeroCfgQueried), new LJData.QPAll()));

			// send message to query number setting cfg
			LJGame.Instance.SendMessage(this,
			                            MsgTarget.Data,
										new LJMsgDtQuery(LJDataGlobal.IdDtCfgNumber, new DataQueryHandler(OnHeroCfgQueried), new LJData.QPAll()));

			// send message to query item cfg
			LJGame.Instance.SendMessage(this,
			                            MsgTarget.Data,
										new LJMsgDtQuery(LJDataGlobal.IdDtCfgItem, new DataQueryHandler(OnHeroCfgQueried), new LJData.QPAll()));
			// send message to query calculate cfg
			LJGame.Instance.SendMessage(this,
				MsgTarget.Data,
				new LJMsgDtQuery(LJDataGlobal.IdDtCfgCalculate, new DataQueryHandler(OnHeroCfgQueried), new LJData.QPAll()));
			// send message to query gamemaster cfg
			LJGame.Instance.SendMessage(this,
				MsgTarget.Data,
				new LJMsgDtQuery(LJDataGlobal.IdDtCfgGameMaster, new DataQueryHandler(OnHeroCfgQueried), new LJData.QPAll()));

			LJGame.Instance.SendMessage(this,
			                            MsgTarget.Data,
										new LJMsgDtQuery(LJDataGlobal.IdDtCfgFunctionOpen, new DataQueryHandler(OnHeroCfgQueried), new LJData.QPAll()));

			LJGame.Instance.SendMessage(this,
			                            MsgTarget.Data,
										new LJMsgDtQuery(LJDataGlobal.IdDtCfgEquipment, new DataQueryHandler(OnHeroCfgQueried), new LJData.QPAll()));

			LJGame.Instance.SendMessage(this,
										MsgTarget.Data,
										new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe,new DataQueryHandler(OnHeroCfgQueried),new LJDtPlayer.QPBase()));
		}

        /// <summary>
        /// Returns true only when the player's level reaches the exclusive-equipment open level and
        /// the hero's quality reaches the master table's EffectQuality. It reads funCfg and
        /// _playerMe, so it is usable only after both have arrived; ClearCfgCache leaves those two
        /// in place.
        /// </summary>
        private bool OpenPlunderFunction()   //根据红颜达到的级别开启功能
        {
            LJDtFunctionOpenTab tab = funCfg.GetTab((int)LJFunTypeEnum.ExclusiveEquipment) as LJDtFunctionOpenTab;
            if (_playerMe.Level < tab.OpenLevel || (byte)Quality < LJUIUtils.Instance.GetGameMasterTab().EffectQuality)
            {
                return false;
            }
            return true;
        }

		protected void OnHeroCfgQueried(LJData data)
		{
			// Each reply fills one field by type; replies for other types change nothing and fall
			// through to the completeness check.
			if (data is LJDtHeroCfg)
			{
				heroCfg = data as LJDtHeroCfg;
			}
			else if (data is LJDtHeroLevelCfg)
			{
				heroLevelCfg = data as LJDtHeroLevelCfg;
			}
			else if (data is LJDtSkillCfg)
			{
				skillCfg = data as LJDtSkillCfg;
			}
			else if (data is LJDtEquipCfg)
			{
				equipCfg = data as LJDtEquipCfg;
			}
			else if (data is LJDtPNumberSettingCfg)
			{
				numberCfg = data as LJDtPNumberSettingCfg;
			}
			else if (data is LJDtPItemCfg)
			{
				itemCfg = data as LJDtPItemCfg;
			}
			else if (data is LJDtCalculateCfg)
			{
				calculateCfg = data as LJDtCalculateCfg;
			}
			else if (data is LJDtGameMasterCfg)
			{
				gameMasterCfg = data as LJDtGameMasterCfg;
			}
			else if (data is LJDtFunctionOpenCfg)
			{
				funCfg = data as LJDtFunctionOpenCfg;
			}
			else if (data is LJDtPlayerMe)
			{
				_playerMe = data as LJDtPlayerMe;
			}

			// The build step below runs only once the last of the ten references arrives, no
			// matter the order of the replies.
			if (heroCfg == null || heroLevelCfg == null || skillCfg == null || equipCfg == null || numberCfg == null || itemCfg == null || calculateCfg == null || gameMasterCfg == null || funCfg == null || _playerMe == null)
			{
				return;
			}

			Tab = heroCfg.GetTab(Id) as LJDtHeroTab;
			// With no hero row the build stops here, no slot or skill is prepared, and Prepared
			// never becomes true.
			if (Tab == null)
			{
				return;
			}

			//专属装备(当品阶满足和专属装备类型吻合时，武将的id就追加这个专属装备id，这个专属装备id就显示在装备框中，代表成功追加专属装备，)
			if(Tab.ExclusiveEquipment != null)
			{
				// Each entry maps an exclusive equipment quality to [minimum hero quality,
				// equipment id]. With no break, the last matching entry wins. For example, key 2
				// with [3, 5001], EquipmentQuality 2 and hero quality 4 sets the id to 5001.
				foreach(KeyValuePair<int, List<int>> pair in Tab.ExclusiveEquipment)
				{
					if(pair.Value != null && pair.Value.Count>1 && pair.Key == (int)EquipmentQuality && (byte)Quality >= pair.Value[0])
					{
						this.ExclusiveEquipID = pair.Value[1];
					}
				}
			}			
			AttackRange = Tab.AttackRange;
            // The row for the next star gives the fragment count needed to advance; with no such
            // row the previous TotalFragmentCount stays.
            LJDtPNumberSettingTab tab2 = numberCfg.GetTab((byte)Star + 1) as LJDtPNumberSettingTab;
            if (tab2 != null)
            {
                TotalFragmentCount = tab2.StarLevelUpMerge;
            }

			LJDtHeroLevelTab tab1 = heroLevelCfg.GetTab(Level) as LJDtHeroLevelTab;
			if(tab1 != null)
			{
				LevelMaxExp = tab1.Exp;
			}
			// All six slots are created before any is prepared, so OnEquipPrepared, which scans
			// the whole dictionary, cannot see a partly built set and set 0x01 early if a slot's
			// callback fires right away.
			eqipments = new Dictionary<EquipPosEnum, LJPDtEquipment>();
			for (EquipPosEnum pos = EquipPosEnum.Pos1; pos <= EquipPosEnum.Pos6; pos++)
			{
				LJPDtEquipment eqipment = new LJPDtEquipment();
				eqipments[pos] = eqipment;
			}

			for (EquipPosEnum pos = EquipPosEnum.Pos1; pos <= EquipPosEnum.Pos6; pos++)
			{
				// Slot keys are the position's numeric value as a string, the same form ToHeroInfo
				// writes back.
				string posKey = ((byte)pos).ToString();
				// 如果数据中有就使用，如果没有就使用配置表中的，这样外部就可以缺损一些位置的数据
				if (info.EquipInfos != null && info.EquipInfos.ContainsKey(posKey))
				{
					eqipments[pos].Prepare(info.EquipInfos[posKey], OnEquipPrepared);
				}
				else
				{
					// A slot missing from the record is filled from the hero row's equipment for
					// that position and the current quality.
					eqipments[pos].Prepare(Tab.GetEquipByPosQuality((byte)pos, (byte)Quality), pos, OnEquipPrepared);
				}
			}

			if (info.SkillInfos == null)
			{
				info.SkillInfos = new Dictionary<string, LJHeroSkillInfo>();
			}
            //补全技能数量 
            if (!IsRobot)
            {
                // Robots skip this step. For other heroes, each skill type from Active to Skill3
                // reads its quality threshold from QualityOpenSkill at the type's value minus 2,
                // and the Count > 3 check guards those reads. A skill whose threshold is met but
                // that is missing from the record is added at level 1 with the row's level-1 skill
                // id.
                LJDtGameMasterTab mstab = gameMasterCfg.GetTab(0) as LJDtGameMasterTab;
                if (mstab != null && mstab.QualityOpenSkill != null && mstab.QualityOpenSkill.Count > 3)
                {
                    for (SkillTypeEnum i = SkillTypeEnum.Active; i <= SkillTypeEnum.Skill3; i++)
                    {
                        byte qual = mstab.QualityOpenSkill[(int)i - 2];
                        string key = ((byte)i).ToString();
                        if ((byte)Quality >= qual && !info.SkillInfos.ContainsKey(key))
                        {
                            LJHeroSkillInfo skillInfo = new LJHeroSkillInfo();
                            skillInfo.Level = 1;
                            skillInfo.ConfigId = Tab.GetSkillByType((byte)i, skillInfo.Level);
                            info.SkillInfos[key] = skillInfo;
                        }
                    }
                }
            }
			// As with the slots, the whole dictionary is filled before any skill is prepared, so
			// OnSkillPrepared only passes once all of them are ready.
			skills = new Dictionary<SkillTypeEnum, LJPDtSkill>();
			if (info.SkillInfos.Count > 0)
			{
				foreach (KeyValuePair<string, LJHeroSkillInfo> pair in info.SkillInfos)
				{
					LJPDtSkill skill = new LJPDtSkill();
					// Enum.Parse accepts the numeric key strings written above, so "2" parses to
					// the enum member whose value is 2.
					skills[(SkillTypeEnum)Enum.Parse(typeof(SkillTypeEnum), pair.Key)] = skill;
				}

				// 生成好了可能的技能数据数据，准备这些技能数据
				foreach (KeyValuePair<SkillTypeEnum, LJPDtSkill> pair in skills)
				{
					pair.Value.Prepare(info.SkillInfos[((byte)pair.Key).ToString()], OnSkillPrepared);
				}
			}
			else
			{
				// With no skills the empty dictionary passes OnSkillPrepared's scan at once, so
				// 0x02 is still set and preparation can finish.
				OnSkillPrepared();
			}
		}
		protected void OnEquipPrepared()
		{
			// Called once per slot; only the call that finds every slot prepared sets the bit.
			foreach (KeyValuePair<EquipPosEnum, LJPDtEquipment> pair in eqipments)
			{
				if (!pair.Value.Prepared)
				{
					return;
				}
			}

			PreparedFlag |= 0x01;
		}

		protected void OnSkillPrepared()
		{
			foreach (KeyValuePair<SkillTypeEnum, LJPDtSkill> pair in skills)
			{
				if (!pair.Value.Prepared)
				{
					return;
				}
			}

			PreparedFlag |= 0x02;
		}

		/// <summary>
		/// Refetches the equipment and item tables because ClearCfgCache nulls them after the
		/// attribute calculation, and OnCheckBagData's helpers need both.
		/// </summary>
		public void ReCheckEquips()
		{
			// send message to query equip cfg
			LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgEquipment,
				new DataQueryHandler(ReCheckQuryDataOk), new LJData.QPAll()));

			// send message to query item cfg
			LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgItem,
				new DataQueryHandler(ReCheckQuryDataOk), new LJData.QPAll()));
		}

		public void ReCheckQuryDataOk(LJData data)
		{
			if (data is LJDtEquipCfg)
			{
				equipCfg = data as LJDtEquipCfg;
			}
			else if (data is LJDtPItemCfg)
			{
				itemCfg = data as LJDtPItemCfg;
			}

			// Waits for both replies, since the cleared references are filled one per callback.
			if (equipCfg == null || itemCfg == null)
			{
				return;
			}
			LJGame.Instance.SendMessage(this,MsgTarget.Data,new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe,new DataQueryHandler(OnCheckBagData),new LJDtPlayerMe.QPBag()));
		}

		private void OnCheckBagData(LJData data)
		{
			LJDtPlayerMe playerMe = data as LJDtPlayerMe;
			
			// Nothing to classify before the slots exist, for example when ReCheckEquips is called
			// on a hero that was never built.
			if (eqipments == null)
			{
				return;
			}
			foreach (KeyValuePair<EquipPosEnum, LJPDtEquipment> pair in eqipments)
			{
				LJPDtEquipment equipment = pair.Value;
				// Only empty slots get a state. A bag copy that meets the level requirement gives
				// CanEquip, a copy the hero is too low for gives ShouldEquip, a recipe that the
				// bag covers gives CanCreate, and anything else gives NoEquip.
				if (equipment.Equiped)
				{
					continue;
				}
				if (CheckExistEquipInBagUnderQuality(playerMe.BagItems, equipment))
				{
					if (CheckEquipCanEquipUnderLevel(playerMe.BagItems, equipment))
					{
						equipment.EquipState = EquipStateEnum.CanEquip;
					}
					else
					{
						equipment.EquipState = EquipStateEnum.ShouldEquip;
					}
				}
				else if (CheckEquipCanCreateFromBag(playerMe.BagItems, equipment.Id))
				{
					equipment.EquipState = EquipStateEnum.CanCreate;
				}
				else
				{
					equipment.EquipState = EquipStateEnum.NoEquip;
				}
			}

			// Refreshes the held fragment count from the same bag, so the slot states and the
			// fragment count come from one snapshot.
			OnUpdateHeroInfo(playerMe);
			
		}
		private void OnGetBagData(LJData data)
		{
			OnCheckBagData(data);
			
			// Classification runs before the bit is set, because reaching 0x07 starts
			// CaculateAttributes, which clears the equipment and item tables the helpers read.
			PreparedFlag |= 0x04;
		}

		private void OnUpdateHeroInfo(LJDtPlayerMe playerMe)
		{
			CurFragmentCount = GetItemCount(playerMe.BagItems, Tab.FragId);			
		}

		private ushort GetItemCount(List<LJDtBagItem> bag,int itemId)
		{
			ushort count = 0;
			// Sums every stack with the id. The total is kept in a ushort, so in an unchecked
			// context anything past 65535 wraps around.
			List<LJDtBagItem> items = bag.FindAll(item => item.ItemId == itemId);
			foreach (LJDtBagItem item in items)
			{
				count += (ushort)item.Number;
			}
			return count;
		}

		/// <summary>
		/// Recursive craftability check. The recipe comes from the equipment row, or else from the
		/// item row, and maps ingredient ids to counts. An ingredient found in the bag must meet
		/// its count outright, while one that is absent entirely must itself be craftable. For
		/// example, {A:2, B:1} with 3 A held and no B, where B's recipe is {C:5} and 5 C are held,
		/// returns true. Counts are checked per ingredient and are not deducted from the bag.
		/// </summary>
		private bool CheckEquipCanCreateFromBag(List<LJDtBagItem> bagItems, int formulaId)
		{
			bool ret = false;
			if (equipCfg != null && itemCfg != null)
			{
				LJDtEquipTab equipCfgTab = equipCfg.GetTab(formulaId) as LJDtEquipTab;
				LJDtPItemTab itemTab = itemCfg.GetTab(formulaId)as LJDtPItemTab;
				Dictionary<int, ushort> mergeFormulaCfg = null;
				if (equipCfgTab != null)
				{
					mergeFormulaCfg = equipCfgTab.MergeFormula;    //formula公式
				}
				else if(itemTab != null)
				{
					mergeFormulaCfg = itemTab.MergeFormula;
				}
				if (mergeFormulaCfg != null)	//如果formula存在，说明这个装备是可以由别的装备合成的。
				{
					// An empty recipe counts as not craftable rather than as craftable from
					// nothing.
					if (mergeFormulaCfg.Count == 0)
					{
						return false;
					}
					foreach (KeyValuePair<int, ushort> pair in mergeFormulaCfg)
					{
						int id = pair.Key;
						int count = pair.Value;
						int haveCount = GetItemCount(bagItems, id);
						if (haveCount != 0)
						{
							if(haveCount < count)
							{
								return false;     //这种需要的碎片已东西装备数量还不够
							}
						}
						else
						{
							// Held but too few fails at once above; only a count of zero falls
							// through to crafting the ingredient.
							ret = CheckEquipCanCreateFromBag(bagItems, id);
							if (!ret)
							{
								return false;  //这种需要的碎片东西装备数量已经不足，其表现为递归遍历父节点
							}
						}
					}
					return true;
				}
			}
			// No recipe in either table, or a table missing, means it cannot be crafted.
			return false;
		}

        //检测装备等级是否满足要求
		private bool CheckEquipCanEquipUnderLevel(List<LJDtBagItem> bagItems, LJPDtEquipment equipment)
		{
            LJDtEquipTab equipTab = equipCfg.GetTab(equipment.Id) as LJDtEquipTab;
            if (equipTab != null)
            {
                ushort equipLevel = equipTab.EquipLevel;
                // The equipment's required level must not exceed the hero's level, and an id with
                // no equipment row fails.
                if (equipLevel <= Level)
                {
                    return true;
                }
            }
			return false;
		}

        //检测背包中是否存在这件装备
		private bool CheckExistEquipInBagUnderQuality(List<LJDtBagItem> bagItems, LJPDtEquipment equipment)
		{
			// Only the item type and the id are matched; any number of copies counts.
			LJDtBagItem ret = bagItems.Find(equipItem => equipItem.ResType == LJItemTypeEnum.Equip
														 && equipItem.ItemId == equipment.Id);
			if (ret != null)
			{
				return true;
			}

			return false;
		}

		private void OnGetItemData(LJData data)
		{
			itemCfg = data as LJPDtPItemCfg;
		}
		#region 属性计算方法

		protected void CaculateAttributes()
		{
			// Without a hero row there is nothing to compute, but the cached tables are still
			// released.
			if (Tab == null)
			{
				ClearCfgCache();
				return;
			}
			
			Array enumValues = Enum.GetValues(typeof(AttrEnum));
			// Every attribute and per-attribute addition is reset first, so each run builds the
			// totals from scratch rather than adding to the previous result.
			foreach (ushort enumValue in enumValues)
			{
				attrs[enumValue] = 0;
                curAddAttrs[enumValue] = 0;
			}
			//武将基础八围
			attrs[(ushort)AttrEnum.StrengthTotal] += Tab.Strength;
			attrs[(ushort)AttrEnum.AgilityTotal] += Tab.Agility;
			attrs[(ushort)AttrEnum.IntelligenceTotal] += Tab.Intelligence;

			//人类、仙类、妖类
			List<float> starAdd = null;
			// Star growth applies only when the multiplier list for the current star has at least
			// three entries, one each for strength, agility and intelligence.
			if (Tab.StarAdds != null && Tab.StarAdds.TryGetValue((byte)Star, out starAdd))
			{
				if (starAdd.Count > 2)
				{
					// The growth is per level. For example, StrengthAdd 2 at level 10 with a
					// multiplier of 1.5 adds 30 to StrengthTotal.
					attrs[(ushort)AttrEnum.StrengthTotal] += Tab.StrengthAdd * Level * starAdd[0];
					attrs[(ushort)AttrEnum.AgilityTotal] += Tab.AgilityAdd * Level * starAdd[1];
					attrs[(ushort)AttrEnum.IntelligenceTotal] += Tab.IntelligenceAdd * Level * starAdd[2];
					
					attrs[(ushort)AttrEnum.StrengthGrow] += Tab.StrengthAdd * starAdd[0];
					attrs[(ushort)AttrEnum.AgilityGrow] += Tab.AgilityAdd * starAdd[1];
					attrs[(ushort)AttrEnum.IntelligenceGrow] += Tab.IntelligenceAdd * starAdd[2];
				}
			}
			//妖术技能  [1]=全属性的值  [2]=全属性成长
            foreach (KeyValuePair<SkillTypeEnum, LJPDtSkill> pair in skills)
            {
                if (pair.Value.Tab == null || pair.Value.Tab.Attribute == null)
                {
                    continue;
                }
                foreach (KeyValuePair<byte, List<float>> valuePair in pair.Value.Tab.Attribute)
                {
                    if (attrs.ContainsKey(valuePair.Key) && valuePair.Value != null && valuePair.Value.Count > 1)
                    {
                        attrs[valuePair.Key] += valuePair.Value[0] + pair.Value.Level * valuePair.Value[1];
                    }
                }
            }
			//武将品阶加成
			List<float> reward = null;
			// The quality bonus needs three values, in strength, agility, intelligence order;
			// shorter lists add nothing.
			if (Tab.QualityReward != null && Tab.QualityReward.TryGetValue((byte)Quality, out reward) && reward.Count > 2)
			{
				attrs[(ushort)AttrEnum.StrengthTotal] += reward[0];
				attrs[(ushort)AttrEnum.AgilityTotal] += reward[1];
				attrs[(ushort)AttrEnum.IntelligenceTotal] += reward[2];
			}
			//初始化属性计算
			FightPower = 0;
			FightPowerWithoutFumo = 0;
			//武将共鸣阶
			Dictionary<byte, List<float>> numRes = null;
			// Passes 1 to 4 read StarValue2 to StarValue5. Stars below the current one apply every
			// entry and add StarCapacity × 10 to fight power, while the current star applies only
			// its first StarPiece entries (keys 1, 2, …) and adds StarCapacity × StarPiece. For
			// example, Star 3 with StarPiece 4 applies StarValue2 and StarValue3 in full and the
			// first four entries of StarValue4. Star 0 stops at once.
			for (int i = 1; i < 5; i++)
			{
				if (i == 1)
				{
					numRes = Tab.StarValue2;
				}
				if (i == 2)
				{
					numRes = Tab.StarValue3;
				}
				if (i == 3)
				{
					numRes = Tab.StarValue4;
				}
				if (i == 4)
				{
					numRes = Tab.StarValue5;
				}
				
				if ((byte)Star == i)
				{
					if (numRes != null)
					{
						List<float> addInfo = null;
						for (int j = 0; j < numRes.Count; j++)
						{
							if (StarPiece > j)
							{
								numRes.TryGetValue((byte)(j + 1), out addInfo);

								// Entry lists hold pairs of [attribute id, amount].
								for (int z = 0; z < addInfo.Count; z += 2)
								{
									attrs[(ushort)addInfo[z]] += addInfo[z + 1];
								}
							}
							else
							{
								break;
							}
						}

					}

					//初始化武将星级加成战斗力(跟星级强相关)
					LJDtPNumberSettingTab numberTab = LJUIUtils.Instance.GetNumberSettingTab(i);
					FightPower += (numberTab.StarCapacity * StarPiece);
					FightPowerWithoutFumo += (numberTab.StarCapacity * StarPiece);
				}
				else if ((byte)Star > i)
				{
					List<float> addInfo = null;
					for(int j = 0; numRes != null && j < numRes.Count; j++)
					{
						numRes.TryGetValue((byte)(j + 1), out addInfo);
						
						for (int z = 0; z < addInfo.Count; z += 2)
						{
							attrs[(ushort)addInfo[z]] += addInfo[z + 1];
						}
					}

					//初始化武将星级加成战斗力
					LJDtPNumberSettingTab numberTab = LJUIUtils.Instance.GetNumberSettingTab(i);
					FightPower += (numberTab.StarCapacity * 10);
					FightPowerWithoutFumo += (numberTab.StarCapacity * 10);
				}
				else
				{
					break;
				}
			}

			//装备基础属性(数值配置表以及计算变量)
			//基础属性不跟随装备位置	

			List<ushort> eqipsTemp = Tab.GetEquipsByKeyRange(1, (byte)Quality);//非强化
			// The first list holds the base equipment for qualities 1 up to the current one, which
			// adds stats whether or not a slot holds it. The second holds the current quality's
			// set, which counts only when actually equipped in a slot.
			List<ushort> enhanceEqips = Tab.GetEquipsByKeyRange((byte)Quality, (byte)(Quality + 1));	
			for(int i = 0,len = eqipsTemp.Count; i < len;i++)
			{
				ushort id = eqipsTemp[i];
				LJDtEquipTab equip = equipCfg.GetTab(id) as LJDtEquipTab;
				if (equip == null || equip.AttrTypes == null)
				{
					continue;
				}
				//基础一级属性(上阵装备都给加,非强化装备，不影响战斗力)
				foreach(KeyValuePair<byte, float> kvPair in equip.AttrTypes)
				{
					if (attrs.ContainsKey(kvPair.Key))
					{
						attrs[kvPair.Key] += kvPair.Value; 
					}
				}
			}

			//临时存放装备的计算值，用于强化属性计算"人类->基础智力"
			Dictionary<ushort, float> tempAttr = new Dictionary<ushort, float>();
			foreach (KeyValuePair<ushort, float> kvPair in attrs)
			{
				tempAttr[kvPair.Key] = kvPair.Value;
			}
			// CalculateExpressProperty always reads its inputs from attrs, which at this point
			// equal the copy's values.
			CalculateExpressProperty(ref tempAttr);
			foreach (ushort kvPair in enumValues)
			{
				if (kvPair >= (ushort)AttrEnum.Strength && kvPair <= (ushort)AttrEnum.EnergyExtra)
				{
					// The battle attributes mirror the totals 2000 below them: Strength (2001)
					// copies id 1, Health (2011) copies id 11, and so on.
					attrs[kvPair] = tempAttr[(ushort)(kvPair - (ushort)AttrEnum.Strength +1)];
				}
			}
			//强化装备属性(数值配置表以及计算变量)  
			//基础属性不跟随装备位置
			foreach (KeyValuePair<EquipPosEnum, LJPDtEquipment> pair in eqipments)
			{
				// Skips slots that are empty or whose equipment is outside the current quality's
				// set.
				if (!enhanceEqips.Contains(pair.Value.Id) || !pair.Value.Equiped)
				{
					continue;
				}
				if (pair.Value.Tab == null || pair.Value.Tab.AttrTypes == null|| pair.Value.Tab.EnhanceAttr == null)
				{
					continue;
				}

				//基础一级属性(上阵装备都给加,强化装备，影响战斗力)
				foreach (KeyValuePair<byte, float> kvPair in pair.Value.Tab.AttrTypes)
				{
					if (attrs.ContainsKey(kvPair.Key))
					{
						attrs[kvPair.Key] += kvPair.Value;
					}
					if (pair.Value.Tab.EnhanceAttr.ContainsKey(kvPair.Key)&& pair.Value.Tab.Quality > 1)
					{
						// The enhancement bonus applies only to attributes listed in EnhanceAttr
						// and only when the equipment quality is above 1.
						attrs[kvPair.Key] += LJUIUtils.Instance.CalculateMagicAttrAdd(pair.Value.Tab.Quality, pair.Value.CurMagicExp, pair.Value.Tab.EnhanceAttr[kvPair.Key]);
					}
				}
			}		

			//在武将 和 装备基础属性的基础上计算强化值;
			CalculateExpressProperty(ref attrs);

			//生命值加成
			Hp = attrs[(ushort)AttrEnum.HealthTotal];
			//灵力加成
			Ep = 0;

			//星级属性数值
			LJDtPNumberSettingTab numSett = numberCfg.GetTab((byte)Star) as LJDtPNumberSettingTab;
            LJDtGameMasterTab gameTab = gameMasterCfg.GetTab(0) as LJDtGameMasterTab;
            if (numSett != null && gameTab != null)
            {
                // Base power plus level × 5 × the star coefficient: an initial value of 100 at
                // level 10 with coefficient 2 gives 100 + 10 × 5 × 2 = 200.
                FightPower += (gameTab.HeroInitFighteValue + Level * 5 * numSett.StarCoefficient);   //计算武将的战斗力
                FightPowerWithoutFumo += (gameTab.HeroInitFighteValue + Level * 5 * numSett.StarCoefficient);   //计算武将的战斗力
            }
            //品阶战力
            numSett = numberCfg.GetTab((byte)Quality) as LJDtPNumberSettingTab;
			if(numSett != null)
			{
				FightPower += numSett.QualityCapacity;
                FightPowerWithoutFumo += numSett.QualityCapacity;
			}
			//装备战斗力
			for(int i = 0,len = eqipsTemp.Count; i < len;i++)
			{
				ushort id = eqipsTemp[i];
				LJDtEquipTab equip = equipCfg.GetTab(id) as LJDtEquipTab;

				if (equip == null)
				{
					continue;
				}
				FightPower += equip.FightCapacity;
                FightPowerWithoutFumo += equip.FightCapacity;
			}

			// Enhanced equipment adds its fight capacity to both totals, but the enhancement bonus
			// goes only into FightPower, which is the one place the two totals differ in this
			// loop.
			foreach (KeyValuePair<EquipPosEnum, LJPDtEquipment> pair in eqipments)
			{
				if (!pair.Value.Equiped) //防止没装备时检查强化值会有残留
				{
					continue;
				}

				if (!enhanceEqips.Contains(pair.Value.Id))
				{
					continue;
				}
				if (pair.Value.Tab == null)
				{
					continue;
				}
				FightPower += pair.Value.Tab.FightCapacity;
				FightPowerWithoutFumo += pair.Value.Tab.FightCapacity;
				if (pair.Value.Tab.Quality > 1)//目前紫色以上才计算战力加成，紫色以下不加。紫色以下貌似强化进度都是零
                    FightPower += (int)LJUIUtils.Instance.CalculateMagicAttrAdd(pair.Value.Tab.Quality, pair.Value.CurMagicExp, pair.Value.Tab.EnhanceFightCapacity);

			}
            //妖术技能战斗力
            foreach (KeyValuePair<SkillTypeEnum, LJPDtSkill> pair in skills)
            {
                if (pair.Value.Tab == null)
                {
                    continue;
                }
                // Skill power grows linearly with level, and both totals receive it.
                FightPower += (pair.Value.Tab.SkillCapacity * pair.Value.Level);
                FightPowerWithoutFumo += (pair.Value.Tab.SkillCapacity * pair.Value.Level);
            }
			// The exclusive equipment's stats and power apply only from EffectQuality up, and they
			// affect FightPower but never FightPowerWithoutFumo.
			if ((byte)Quality >= LJUIUtils.Instance.GetGameMasterTab().EffectQuality)
			{
				//专属武器属性(数值配置表以及计算变量)
				int numberSettingIndex = 0;
				if(Tab.ExclusiveEquipment != null)
				{
					foreach(KeyValuePair<int, List<int>> pair in Tab.ExclusiveEquipment)
					{
						if(pair.Value != null && pair.Value.Count>1 && pair.Key == (int)EquipmentQuality && (byte)Quality >= pair.Value[0])
						{
							ExclusiveEquipID = pair.Value[1];
							numberSettingIndex++;
							break;
						}
						numberSettingIndex++;
					}
				}
				LJDtEquipTab exEquip = equipCfg.GetTab(ExclusiveEquipID) as LJDtEquipTab;
				if (exEquip != null)
				{
					//专属装备的属性
					if (exEquip.AttrTypes != null)
					{
						foreach (KeyValuePair<byte, float> kvPair in exEquip.AttrTypes)
						{
							attrs[kvPair.Key] += kvPair.Value;
						}
					}
					//专属装备境界的战斗力
					FightPower += exEquip.FightCapacity;
					LJDtPNumberSettingTab numset = numberCfg.GetTab(numberSettingIndex) as LJDtPNumberSettingTab;
					if (numset != null)
					{
						float addPercent = 0;
						// Sums the percentage at index 1 of each engrave level's cost from 1 up to
						// EngraveLevel. With levels 1 and 2 giving 5 and 10, the total is 15%, and
						// an EnhanceAttr value of 200 adds 30.
						for (int i = 0; i < EngraveLevel; i++)
						{
							List<float> temp = numset.EngraveCost[(byte)(i + 1)];
							if (temp.Count > 1) //0级时效果为0
							{
								addPercent += temp[1];
							}
						}
						//铭刻百分比后的属性值
						if (exEquip.EnhanceAttr != null && addPercent != 0)
						{
							foreach (KeyValuePair<byte, float> kvPair in exEquip.EnhanceAttr)
							{
								float equipAttrVlue = kvPair.Value * addPercent / 100f;
								attrs[kvPair.Key] += equipAttrVlue;
							}
						}
						//专属装备境界的战斗力
						FightPower += exEquip.EnhanceFightCapacity * addPercent / 100;
					}
				}
			}
			//计算完成，删除无用的数据
			ClearCfgCache();
		}

		private void ClearCfgCache()
		{
			heroCfg = null;
			heroLevelCfg = null;
			skillCfg = null;
			equipCfg = null;
			numberCfg = null;
			// Dropping the record leaves ToHeroInfo to rebuild one from the hero's own fields.
			info = null;
			itemCfg = null;
            calculateCfg = null;
            gameMasterCfg = null;
			info = null;
		}

		/// <summary>
		/// 计算膨胀属性
		/// </summary>
		protected void CalculateExpressProperty(ref Dictionary<ushort, float> dic)
		{
			//武将生命上限
			dic[(ushort)AttrEnum.HealthTotal] += CalculateByExpress(10001, "StrengthM",attrs[(ushort)AttrEnum.StrengthTotal]);
			//武将职业物理攻击,人类才有攻击力

			if (Tab.Profession == 1)
			{
				dic[(ushort)AttrEnum.PhyAttactTotal] += CalculateByExpress(10002, "StrengthM", attrs[(ushort)AttrEnum.StrengthTotal]);
			}
			else if (Tab.Profession == 2)
			{
				dic[(ushort)AttrEnum.PhyAttactTotal] += CalculateByExpress(10003, "AgilityM", attrs[(ushort)AttrEnum.AgilityTotal]);;
			}
			else if (Tab.Profession == 3)
			{
				dic[(ushort)AttrEnum.PhyAttactTotal] += CalculateByExpress(10004, "IntelligenceM", attrs[(ushort)AttrEnum.IntelligenceTotal]);;
			}

			//武将物理防御
			dic[(ushort)AttrEnum.PhyArmorTotal] += CalculateByExpress(10012, new string[]{"StrengthM", "AgilityM"}, attrs[(ushort)AttrEnum.StrengthTotal],attrs[(ushort)AttrEnum.AgilityTotal]);
			//武将物理穿甲
			dic[(ushort)AttrEnum.DecPhyArmorTotal] += CalculateByExpress(10005, "AgilityM", attrs[(ushort)AttrEnum.AgilityTotal]);
			//武将魔法穿透
			dic[(ushort)AttrEnum.DecManaResistancesTotal] += CalculateByExpress(10006, "IntelligenceM", attrs[(ushort)AttrEnum.IntelligenceTotal]);
			//武将魔法抗性
			dic[(ushort)AttrEnum.ManaResistancesTotal] += CalculateByExpress(10007, new string[]{"StrengthM", "IntelligenceM"}, attrs[(ushort)AttrEnum.StrengthTotal],attrs[(ushort)AttrEnum.IntelligenceTotal]);
			//武将法术攻击
			dic[(ushort)AttrEnum.ManaAttactTotal] += CalculateByExpress(10008, "IntelligenceM", attrs[(ushort)AttrEnum.IntelligenceTotal]);
			//武将法术暴击
			dic[(ushort)AttrEnum.ManaCriticalTotal] += CalculateByExpress(10009, "IntelligenceM", attrs[(ushort)AttrEnum.IntelligenceTotal]);
			//武将生命恢复
			dic[(ushort)AttrEnum.HealthRecoveryTotal] += CalculateByExpress(10010, "StrengthM", attrs[(ushort)AttrEnum.StrengthTotal]);
			//武将MP
			dic[(ushort)AttrEnum.EnergyExtraTotal] += CalculateByExpress(10011, "AgilityM", attrs[(ushort)AttrEnum.AgilityTotal]);
		}

		/// <summary>
		/// 根据公式计算物品的某个属性值
		/// </summary>
		/// <param name="expressId"></param>
		/// <param name="variableName"></param>
		/// <param name="variableValue"></param>
		protected float CalculateByExpress(ushort expressId, string variableName, float variableValue)
		{
			// Wraps the single variable in an array so both overloads share one evaluation path.
			return CalculateByExpress(expressId, new string[]{variableName}, variableValue);
		}

		/// <summary>
		/// 根据公式计算物品的某个属性值
		/// </summary>
		/// <param name="expressId"></param>
		/// <param name="variableName"></param>
		/// <param name="variableValues"></param>
		protected float CalculateByExpress(ushort expressId, string[] variableName, params float[] variableValues)
		{
			// Needs calculateCfg, so it works only before ClearCfgCache. A missing row or an empty
			// expression yields 0.
			LJDtCalculateTab tab = calculateCfg.GetTab(expressId) as LJDtCalculateTab;
			if (tab != null && !string.IsNullOrEmpty(tab.Expression))
			{
				CalcEngine.CalculationContext ctx = new CalcEngine.CalculationContext();
				
				using (ctx)
				{
					// The expression row's text is passed to the calculation context with "="
					// appended.
					ctx.Analyze(string.Format("{0}=",tab.Expression));
					CalcEngine.CalculationEngine cal = new CalcEngine.CalculationEngine(ctx);
					// Names and values bind by position, so there must be at least as many values
					// as names.
					for (int i = 0; i < variableName.Length; i++)
					{
						ctx.SetVariable(variableName[i], variableValues[i]);
					}
					cal.Run();
					return (float)ctx.ANS;
				}
			}
			return 0f;
		}

		#endregion

		#region 转成HeroInfo时数据转换

		/// <summary>
		/// Builds a new record from the hero's current fields instead of reusing the one passed to
		/// Prepare, which ClearCfgCache has already dropped.
		/// </summary>
		public LJHeroInfo ToHeroInfo()
		{
			LJHeroInfo info = new LJHeroInfo();
			info.HeroId = Id;
			info.Quality = (LJQualityEnum)Quality;
			info.Star = (LJStarEnum)Star;
			info.Level = Level;
			info.Exp = (int)Exp;
            info.StarPiece = StarPiece;
			if (info.ExclusiveInfo == null)
			{
				info.ExclusiveInfo = new LJHeroExclusiveInfo();
			}
			info.ExclusiveInfo.EquipEnum = EquipmentQuality;
			info.ExclusiveInfo.StrengthRank = EngraveLevel;

			info.EquipInfos = new Dictionary<string, LJHeroEquipInfo>();
			// Only equipped slots are written, keyed by position string as Prepare expects; empty
			// slots are left out so a later Prepare fills them from the hero row.
			foreach (KeyValuePair<EquipPosEnum, LJPDtEquipment> pair in eqipments)
			{
				if (pair.Value.Equiped)
				{
					LJHeroEquipInfo equipInfo = new LJHeroEquipInfo();
                    equipInfo.Config = pair.Value.Id;
					equipInfo.EnhanceExp = pair.Value.CurMagicExp;
					equipInfo.Position = (LJEquipmentPositionEnum)pair.Value.Position;
					info.EquipInfos[((byte)equipInfo.Position).ToString()] = equipInfo;
				}
			}

			info.SkillInfos = new Dictionary<string, LJHeroSkillInfo>();
			// Every skill is written, including those that Prepare added at level 1.
			foreach (var kvPair in skills)
			{
				LJHeroSkillInfo skillInfo = new LJHeroSkillInfo();
                skillInfo.ConfigId = kvPair.Value.Id;
				skillInfo.Level = (short)kvPair.Value.Level;
				info.SkillInfos[((byte)kvPair.Key).ToString()] = skillInfo;
			}
			
			return info;
		}

		#endregion
	}
}
