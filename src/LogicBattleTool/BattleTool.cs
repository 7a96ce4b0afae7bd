/*
 * Builds battle-logic skills, buffs, monsters and items from rows of the data layer's tables. Each
 * public loader calls QueryTables, which sends one query per table the first time it sees the
 * running game instance; OnTabDataQueried stores each answer in its field by runtime type. A
 * loader then looks its row up by id and returns null while that table field is unset or the row
 * is absent. Battle skill rows are flattened into the skill's parallel per-step lists. Monster
 * rows fill attributes and skill slots, with each slot resolved through the skill table to a
 * battle skill id and buffs.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;

namespace LogicBattleTool
{
    /// <summary>
    /// The game's battle tool: loads skills, buffs, monsters and items from the skill, battle
    /// skill, buff, monster and item tables, which it asks the data layer for on first use.
    /// </summary>
    public class BattleTool : BattleToolBase
    {
        /// <summary>
        /// Created lazily by Instance on first read and kept for the process.
        /// </summary>
        private static BattleTool instance;

        /// <summary>
        /// The game instance the tables were last asked of; a different LJGame.Instance makes
        /// QueryTables ask again.
        /// </summary>
        private LJGame queriedGame;
        private LJDtSkillCfg skillCfg;
        private LJDtBattleSkillCfg battleSkillCfg;
        private LJDtBuffCfg buffCfg;
        private LJDtMonsterCfg monsterCfg;
        private LJDtPItemCfg itemCfg;

        public static BattleTool Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new BattleTool();
                }
                return instance;
            }
        }

        /// <summary>
        /// Asks the data layer of the running game once for the five tables; each answer is kept
        /// by its type.
        /// </summary>
        private void QueryTables()
        {
            // Returns early when there is no game or this game was already asked, so repeated
            // loader calls send no repeated queries.
            if (LJGame.Instance == null || queriedGame == LJGame.Instance)
            {
                return;
            }
            // Recorded before sending, so the queries go out once per game instance whether or not
            // answers have arrived.
            queriedGame = LJGame.Instance;
            byte[] ids = { LJDataGlobal.IdDtCfgSkill, LJDataGlobal.IdDtCfgBattleSkill, LJDataGlobal.IdDtCfgBuff, LJDataGlobal.IdDtCfgMonster, LJDataGlobal.IdDtCfgItem };
            for (int i = 0; i < ids.Length; i++)
            {
                // One query per table id, each answered through OnTabDataQueried; until an answer
                // is stored, the matching field stays as it was and GetTab reads from that.
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(ids[i], OnTabDataQueried, new LJData.QPAll()));
            }
        }

        private void OnTabDataQueried(LJData data)
        {
            // Answers are matched by runtime type, so their order does not matter; data of any
            // other type is ignored.
            if (data is LJDtSkillCfg)
            {
                skillCfg = data as LJDtSkillCfg;
            }
            else if (data is LJDtBattleSkillCfg)
            {
                battleSkillCfg = data as LJDtBattleSkillCfg;
            }
            else if (data is LJDtBuffCfg)
            {
                buffCfg = data as LJDtBuffCfg;
            }
            else if (data is LJDtMonsterCfg)
            {
                monsterCfg = data as LJDtMonsterCfg;
            }
            else if (data is LJDtPItemCfg)
            {
                itemCfg = data as LJDtPItemCfg;
            }
        }

        /// <summary>
        /// Null when the table is not loaded or the row found is not of type T, which lets callers
        /// treat both as a missing row.
        /// </summary>
        private static T GetTab<T>(LJDtConfig cfg, int id) where T : LJDtConfigTab
        {
            return cfg != null ? cfg.GetTab(id) as T : null;
        }

        public override LogicSkill LoadSkill(int id, int level, SkillDate date)
        {
            if (id <= 0)
            {
                return null;
            }
            // Non-positive ids return before this, so they never trigger a query.
            QueryTables();
            LJDtBattleSkillTab tab = GetTab<LJDtBattleSkillTab>(battleSkillCfg, id);
            if (tab == null)
            {
                return null;
            }
            // The date is stored on the skill when given, and the level is always applied from the
            // caller.
            return ToLogicSkill(tab, level, date);
        }

        /// <summary>
        /// A skill from its battle skill row. Each damage time i of the row gives a damage step
        /// for the enemy columns at i and one for the friend columns at i, each where its target
        /// is not 0 (enemy first), with that column's range, area, formula and arguments.
        /// </summary>
        private static LogicSkill ToLogicSkill(LJDtBattleSkillTab tab, int level, SkillDate date)
        {
            LogicSkill skill = new LogicSkill();
            skill.Id = tab.Id;
            skill.ActionId = tab.ActionId;
            skill.Ep = tab.Ep;
            skill.CoolDown = tab.CoolDown;
            skill.BattleBeginCoolDown = tab.BattleBeginCoolDown;
            skill.Range = tab.Range;
            skill.StandRange = tab.StandRange;
            skill.WaitTime = tab.WaitTime;
            skill.StopTime = tab.StopTime;
            skill.EndTime = tab.EndTime;
            skill.SkillHitRateLevel = tab.SkillHitRateLevel;
            skill.IsInterrupt = tab.IsInterrupt;
            skill.IsInterrupted = tab.IsInterrupted;
            skill.IsDemageInterrupted = tab.IsDemageInterrupted;
            skill.IsTargetSame = tab.IsTargetSame;
            skill.SkillUseType = (SkillType)tab.SkillUseType;
            skill.SkillDemageType = (DemageType)tab.SkillDemageType;
            skill.SpecialEventProbability = tab.SpecialEventProbability;
            // A zero main target leaves whatever LogicSkill already holds.
            if (tab.SkillMainTarget != 0)
            {
                skill.SkillMainTarget = (SkillDemageTargetEnum)tab.SkillMainTarget;
            }

            // Damage steps follow the length of DemageTime; missing target bytes read as 0 through
            // At, so that step side is skipped.
            int steps = tab.DemageTime != null ? tab.DemageTime.Count : 0;
            for (int i = 0; i < steps; i++)
            {
                // Example: DemageTime has 2 entries, enemy targets [3,0] and friend targets [0,5];
                // this gives step 0 from the enemy columns at time 0 and step 1 from the friend
                // columns at time 1. If both were non-zero at i, the same time list would yield
                // two steps.
                if (At(tab.DemageEnemyTarget, i) != 0)
                {
                    // All six lists are appended together so one step index reads matching time,
                    // target, range, area, formula and arguments; the damage manager bounds its
                    // index by DemageTime.Count and indexes the others with it.
                    skill.DemageTime.Add(ListAt(tab.DemageTime, i));
                    skill.DemageTarget.Add((SkillDemageTargetEnum)At(tab.DemageEnemyTarget, i));
                    skill.DemageTargetRangeType.Add((SkillDemageTargetRangeEnum)At(tab.DemageEnemyTargetRangeType, i));
                    skill.DemageArea.Add(ListAt(tab.DemageEnemyArea, i));
                    skill.DemageFormulaIndex.Add(At(tab.DemageEnemyFormulaIndex, i));
                    skill.DemageArgument.Add(ListAt(tab.DemageEnemyArgument, i));
                }
                // Friend columns are added after the enemy ones for the same i, so the enemy step
                // gets the lower index.
                if (At(tab.DemageFriendTarget, i) != 0)
                {
                    skill.DemageTime.Add(ListAt(tab.DemageTime, i));
                    skill.DemageTarget.Add((SkillDemageTargetEnum)At(tab.DemageFriendTarget, i));
                    skill.DemageTargetRangeType.Add((SkillDemageTargetRangeEnum)At(tab.DemageFriendTargetRangeType, i));
                    skill.DemageArea.Add(ListAt(tab.DemageFriendArea, i));
                    skill.DemageFormulaIndex.Add(At(tab.DemageFriendFormulaIndex, i));
                    skill.DemageArgument.Add(ListAt(tab.DemageFriendArgument, i));
                }
            }

            if (tab.SpecialEvent != null)
            {
                for (int i = 0; i < tab.SpecialEvent.Count; i++)
                {
                    skill.SpecialEvent.Add((SkillSpecialEventType)tab.SpecialEvent[i]);
                    // Missing arguments become empty strings and missing friend flags become
                    // false, so the three special-event lists keep equal lengths.
                    skill.SpecialEventArgument.Add(tab.SpecialEventArgument != null && i < tab.SpecialEventArgument.Count ? tab.SpecialEventArgument[i] : string.Empty);
                    skill.SpecialEventIsFriend.Add(tab.SpecialEventIsFriend != null && i < tab.SpecialEventIsFriend.Count && tab.SpecialEventIsFriend[i]);
                }
            }

            if (date != null)
            {
                skill.skilldate = date;
            }
            skill.Level = level;
            // The skill's current cooldown starts at its battle-begin cooldown.
            skill.CoolDownNow = skill.BattleBeginCoolDown;
            return skill;
        }

        /// <summary>
        /// Out-of-range or null lists read as 0, which the caller treats as no step.
        /// </summary>
        private static byte At(List<byte> list, int i)
        {
            return list != null && i < list.Count ? list[i] : (byte)0;
        }

        /// <summary>
        /// Returns a fresh copy (or an empty list), so edits to the skill's lists never reach the
        /// table row.
        /// </summary>
        private static List<float> ListAt(List<List<float>> list, int i)
        {
            return list != null && i < list.Count && list[i] != null ? new List<float>(list[i]) : new List<float>();
        }

        public override LogicBuff LoadBuff(int id, int level)
        {
            if (id <= 0)
            {
                return null;
            }
            QueryTables();
            LJDtBuffTab tab = GetTab<LJDtBuffTab>(buffCfg, id);
            if (tab == null)
            {
                return null;
            }
            return new LogicBuff(tab.Id, tab.SubId, tab.ActionId, tab.AllTime, tab.CanDisperse, tab.IsFriend, (BuffType)tab.Type, (DemageType)tab.DemageType, tab.Effect, level);
        }

        public override LogicFighter LoadMonster(int id, int skillLevel)
        {
            QueryTables();
            LJDtMonsterTab tab = GetTab<LJDtMonsterTab>(monsterCfg, id);
            if (tab == null)
            {
                return null;
            }

            // Unlike the other loaders, there is no id check here; an id without a row still
            // returns null through GetTab.
            LogicFighter fighter = new LogicFighter(tab.Type, tab.AttackRange);
            // These four loops zero the base attributes in the enum ranges from each named start
            // up to the listed bound before the row's values are written.
            for (FighterAttribute att = FighterAttribute.Strength; (int)att < 4; ++att)
            {
                fighter.AttributeBase[(int)att] = 0;
            }
            for (FighterAttribute att = FighterAttribute.MaxHp; (int)att < 21; ++att)
            {
                fighter.AttributeBase[(int)att] = 0;
            }
            for (FighterAttribute att = FighterAttribute.HitRatePhysical; (int)att < 115; ++att)
            {
                fighter.AttributeBase[(int)att] = 0;
            }
            for (FighterAttribute att = FighterAttribute.DemageConnectRatio; (int)att < 214; ++att)
            {
                fighter.AttributeBase[(int)att] = 0;
            }

            // Only these attributes come from the row; all others set to 0 above stay 0.
            fighter.AttributeBase[(int)FighterAttribute.Strength] = tab.Strength;
            fighter.AttributeBase[(int)FighterAttribute.Agility] = tab.Agility;
            fighter.AttributeBase[(int)FighterAttribute.Intelligence] = tab.Intelligence;
            fighter.AttributeBase[(int)FighterAttribute.MaxHp] = tab.Health;
            fighter.AttributeBase[(int)FighterAttribute.Attack] = tab.PhyAttact;
            fighter.AttributeBase[(int)FighterAttribute.Armor] = tab.PhyArmor;
            fighter.AttributeBase[(int)FighterAttribute.Critical] = tab.PhyCritical;
            fighter.AttributeBase[(int)FighterAttribute.MagicPower] = tab.ManaAttact;
            fighter.AttributeBase[(int)FighterAttribute.MagicResistance] = tab.ManaResistances;
            fighter.AttributeBase[(int)FighterAttribute.MagicCritical] = tab.ManaCritical;
            fighter.AttributeBase[(int)FighterAttribute.EpHealth] = tab.EnergyRecovery;
            fighter.AttributeBase[(int)FighterAttribute.HpHealth] = tab.HealthRecovery;
            fighter.AttributeBase[(int)FighterAttribute.ActionSpeed] = tab.AttachSpeed;
            fighter.AttributeBase[(int)FighterAttribute.HitRatePhysical] = tab.PhyHit;
            fighter.AttributeBase[(int)FighterAttribute.DodgePhysical] = tab.PhyDodge;
            fighter.AttributeBase[(int)FighterAttribute.HitRateMagic] = tab.ManaHit;
            fighter.AttributeBase[(int)FighterAttribute.DodgeMagic] = tab.ManaDodge;
            fighter.AttributeBase[(int)FighterAttribute.ArmorIgnored] = tab.DecPhyArmor;
            fighter.AttributeBase[(int)FighterAttribute.MagicResistanceIgnored] = tab.DecManaResistances;
            fighter.AttributeBase[(int)FighterAttribute.SuckBloodRatio] = tab.SuckBloodRatio;
            fighter.AttributeBase[(int)FighterAttribute.SuckBloodCount] = tab.SuckBloodNumber;
            fighter.AttributeBase[(int)FighterAttribute.CriticalDemage] = tab.CriticalDamage;
            fighter.AttributeBase[(int)FighterAttribute.CureEffect] = tab.HealEffect;
            fighter.AttributeBase[(int)FighterAttribute.SputteringRatio] = tab.SpurtRatio;
            fighter.AttributeBase[(int)FighterAttribute.SputteringRange] = tab.SpurtRange;
            fighter.AttributeBase[(int)FighterAttribute.MoveSpeed] = tab.MoveSpeed;

            // The fighter starts with the row's health rounded to a whole number, while base MaxHp
            // keeps the unrounded value.
            fighter.Hp = LogicBattleTool.Math.LJMath.Round(tab.Health);
            fighter.Ep = tab.InitEp;
            fighter.Level = tab.Level;
            fighter.IsBoss = tab.Boss;
            fighter.bodyRadius = tab.BodyRadius;
            fighter.dropAtCenter = (EDropCenter)tab.DropAtCenter;
            fighter.bekillEpType = (EBekillEnergyType)tab.BekillEpType;

            // A positive skillLevel overrides every slot's table level; e.g. skillLevel 3 gives
            // all five slots, and their buffs, level 3, while 0 uses each slot's own level.
            fighter.NormalAttack = MonsterSkill(fighter, tab.NormalSkill, skillLevel > 0 ? skillLevel : tab.NormalSkillLevel);
            fighter.FinalSkill = MonsterSkill(fighter, tab.ActiveSkill, skillLevel > 0 ? skillLevel : tab.ActiveSkillLevel);
            // Three entries are always added, even for empty slots, which get a default SkillDate.
            fighter.OtherSkills.Add(MonsterSkill(fighter, tab.Skill1, skillLevel > 0 ? skillLevel : tab.Skill1Level));
            fighter.OtherSkills.Add(MonsterSkill(fighter, tab.Skill2, skillLevel > 0 ? skillLevel : tab.Skill2Level));
            fighter.OtherSkills.Add(MonsterSkill(fighter, tab.Skill3, skillLevel > 0 ? skillLevel : tab.Skill3Level));
            return fighter;
        }

        /// <summary>
        /// A monster's skill slot from its skill table id, as a hero's slots are filled: the slot
        /// takes the battle skill of the row and the row's buffs become the fighter's own.
        /// </summary>
        private SkillDate MonsterSkill(LogicFighter fighter, int skillId, int level)
        {
            // Returned with default fields when the id is non-positive or has no skill row, so the
            // slot is never null.
            SkillDate date = new SkillDate();
            if (skillId <= 0)
            {
                return date;
            }
            LJDtSkillTab skill = GetTab<LJDtSkillTab>(skillCfg, skillId);
            if (skill == null)
            {
                return date;
            }
            date.battleSkillId = skill.BattleSkillId;
            // The slot level is stored on the date; the battle skill itself is built from this
            // date elsewhere.
            date.skillLevel = level;
            date.bReplace = skill.bReplace;
            if (skill.BuffId != null)
            {
                for (int i = 0; i < skill.BuffId.Count; i++)
                {
                    // Non-positive buff ids are skipped so buffIds and buffLevels grow together,
                    // pair by pair.
                    if (skill.BuffId[i] > 0)
                    {
                        // Buffs are appended to the fighter's lists, so each filled slot adds its
                        // buffs after those of earlier slots.
                        fighter.buffIds.Add((int)skill.BuffId[i]);
                        fighter.buffLevels.Add(level);
                    }
                }
            }
            return date;
        }

        public override LogicItem LoadBattleItem(int id)
        {
            if (id <= 0)
            {
                return null;
            }
            QueryTables();
            LJDtPItemTab tab = GetTab<LJDtPItemTab>(itemCfg, id);
            if (tab == null)
            {
                return null;
            }
            // Only the id, the battle skill id and the use-immediately flag are taken from the
            // item row.
            LogicItem item = new LogicItem();
            item.Id = tab.Id;
            item.BattleSkillId = tab.BattleSkillId;
            item.UseImmediately = tab.BattleItemImmediatelyUse;
            return item;
        }
    }
}
