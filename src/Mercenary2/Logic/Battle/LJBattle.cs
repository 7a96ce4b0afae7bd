/*
 * Sets up, runs and tears down one battle, reachable through a static Instance. Load starts level
 * loading and sends ten table queries; each answer comes back through OnTabDataQueried, which
 * stores the table, sets its flag and, once all flags are set, calls the virtual OnLoadTabData for
 * subclasses. The Get lookups return null until their table has arrived. LoadFighter turns a
 * player hero into a LogicFighter and walks its skill, buff and action entries through the PreLoad
 * methods to load and release the effects, sounds and models they name. Unload restores the time
 * scale, destroys fighters and scene objects, releases the screenshot texture and clears Instance.
 */
using UnityEngine;
using System.Collections.Generic;
using Cymevel.Mercenary2.Logic;
using Cymevel.Mercenary2.Logic.Battle;
using LogicBattleTool.Math;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.Scene;
using Cymevel.Mercenary2.Character;
using Cymevel.Mercenary2.Character.Mercenary;
using Cymevel.Mercenary2.Character.Mercenary.Fighter;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Load;
using Cymevel.Mercenary2.Sound;
using Cymevel.Mercenary2.Effect;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.Logic.Battle
{
    public class LJBattle
    {
        /// <summary>
        /// Holds the most recently constructed battle. A subclass constructor runs after this one,
        /// so Instance has the subclass's runtime type, which LoadFighter relies on when it tests
        /// for LJExpeditionBattle.
        /// </summary>
        public static LJBattle Instance { get; private set; }


        public LJBattle()
        {
            // A second construction replaces the earlier instance here. Only Unload sets it back
            // to null.
            Instance = this;

            isOpenAutoCombat = false;

            scene = new LJSceneBattle();
            levelLoading = new LJLevelLoading();
        }

        //这只随机数
        protected LogicBattleTool.Math.Random random;

        // 场景
        protected LJSceneBattle scene;

        /// <summary>
        /// Keyed by hero Id and filled from the player data answer. Dictionary.Add throws on a
        /// repeated key, so each hero id in that answer must be distinct.
        /// </summary>
        protected Dictionary<ushort, LJDtHero> allHeros = new Dictionary<ushort, LJDtHero>();
        protected string PlayerMeCharId;
        // 主角已经带出来的英雄,summon = 召唤出来的战斗伙伴
        protected List<LJFighter> summonFighters = new List<LJFighter>();

        /// <summary>
        /// AddFighter adds to both this list and summonFighters. DestroyResource empties only
        /// summonFighters.
        /// </summary>
        public List<LJFighter> AllFighter = new List<LJFighter>();



        // 地形数据
        protected string DataId { get; set; }

        // 剧情配置表
        public LJDtMissionCfg missionCfg { get; protected set; }
        /// <summary>
        /// Each table field below has a matching flag that is set only when that table's answer
        /// arrives. The Get methods test the flag, not the field.
        /// </summary>
        private bool missionLoad = false;

        // 怪物小队配置表
        public LJDtMonsterTeamCfg monsterTeamCfg { get; protected set; }
        private bool monsterTeamLoad = false;

        // 怪物配置表
        protected LJDtMonsterCfg monsterCfg = null;
        private bool monsterLoad = false;

        // 技能配置表
        protected LJDtSkillCfg skillCfg = null;
        private bool skillLoad = false;

        // 战斗技能配置表
        protected LJDtBattleSkillCfg battleSkillCfg = null;
        private bool battleSkillLoad = false;

        // buff配置表
        protected LJDtBuffCfg buffCfg = null;
        private bool buffLoad = false;

        // 技能动作效果配置
        protected LJDtSkillActionCfg skillActionCfg = null;
        private bool actionLoad = false;

        // 英雄信息配置
        protected LJDtHeroCfg heroCfg = null;
        private bool heroLoad = false;
        /// <summary>
        /// heroLoad is set when the player data arrives, and heroTabLoad is set when the hero
        /// config table arrives. Both must be true before OnLoadTabData runs.
        /// </summary>
        private bool heroTabLoad = false;

        // 战斗物品配置
        protected LJDtPItemCfg battleItemCfg = null;
        private bool battleItemLoad = false;

        // 战斗系统
        protected int Item1 = 0;
        protected int Item2 = 0;
        protected int StartItem1 = 0;
        protected int StartItem2 = 0;
        protected bool Item1Used = false;
        protected bool Item2Used = false;

        // 人物输入数据
        protected List<Dictionary<ushort, byte>> playerSkillInput = new List<Dictionary<ushort, byte>>();

        protected List<List<ushort>> autoBattleInput = new List<List<ushort>>();

        protected List<Dictionary<ushort, int>> playerClickItemInput = new List<Dictionary<ushort, int>>();

        protected List<Dictionary<ushort, int>> playerClickDropItemInput = new List<Dictionary<ushort, int>>();

        protected List<Dictionary<ushort, int>> playerClickChangeFighterOut = new List<Dictionary<ushort, int>>();

        protected List<Dictionary<ushort, int>> playerClickChangeFighterIn = new List<Dictionary<ushort, int>>();

        // 加载项
        protected bool sceneLoad = false;
        public bool SceneLoad
        {
            get
            {
                return sceneLoad;
            }
        }

        // 自动战斗是否已开启
        protected bool isOpenAutoCombat = false;

        //静态数据
        protected LogicBattleTool.BattleResult clientResult;

        //攻击前截图
        public RenderTexture ScreenPicture = null;

        //战斗场景加载完毕
        public void Load()
        {
            // OnLevelLoadingEnd is the completion callback here, so ShadowMgr stays null, and
            // Update skips it, until level loading finishes.
            levelLoading.Begin(OnLevelLoadingEnd);

            //时间恢复
            Time.timeScale = 1;

            // All ten queries share one handler, which tells the answers apart by their runtime
            // type rather than by query id. No branch there other than the LJDtPlayerMe branch
            // sets heroLoad, so readiness depends on that answer arriving.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(9, OnTabDataQueried, new LJData.QPAll()));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(15, OnTabDataQueried, new LJData.QPAll()));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(14, OnTabDataQueried, new LJData.QPAll()));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(4, OnTabDataQueried, new LJData.QPAll()));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(5, OnTabDataQueried, new LJData.QPAll()));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(6, OnTabDataQueried, new LJData.QPAll()));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(7, OnTabDataQueried, new LJData.QPAll()));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(10, OnTabDataQueried, new LJData.QPAll()));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(16, OnTabDataQueried, new LJData.QPAll()));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(184, OnTabDataQueried, new LJDtPlayer.QPHero()));
        }

        protected LJLevelLoading levelLoading = null;
        
        private LJShadow ShadowMgr = null;
        /// <summary>
        /// Creates the shadow manager only after level loading ends. From then on Update drives it
        /// every frame, until Unload disposes of it.
        /// </summary>
        public void OnLevelLoadingEnd()
        {
            //加载阴影管理
            ShadowMgr = new LJShadow();
            ShadowMgr.Load(159807, null);
        }

        //数据加载完格斗监视器预加载技能
        protected void OnTabDataQueried(LJData data)
        {
            // An `as` cast that follows a passing `is` test cannot yield null, so the null checks
            // in each branch below always succeed, and each branch sets its flag.
            if (data is LJDtPlayerMe)
            {
                LJDtPlayerMe playerMe = data as LJDtPlayerMe;
                PlayerMeCharId = playerMe.CharId;
                if (playerMe != null)
                {
                    heroLoad = true;
                    // Every hero in the player's list is indexed by Id, so LoadFighter's callers
                    // can look one up from allHeros.
                    for (int i = 0; i < playerMe.Heros.Count; i++)
                    {
                        allHeros.Add(playerMe.Heros[i].Id, playerMe.Heros[i]);
                    }

                    // 自动战斗是否已解锁
                    LJDtVipTab vipTab = LJUIUtils.Instance.GetVipTab((int)playerMe.VipLevel);
                    // Auto combat is only ever switched on here. It stays false, as set in the
                    // constructor, when the VIP table entry is missing or does not allow it.
                    if (vipTab != null && vipTab.AutoFight == true)
                    {
                        isOpenAutoCombat = true;
                    }
                }

                // These are read at the moment the player data arrives. The StartItem copies
                // preserve that selection alongside Item1 and Item2.
                Item1 = LJUIDataProps.Instance.CurSelectProp1ItemId;
                Item2 = LJUIDataProps.Instance.CurSelectProp2ItemId;
                StartItem1 = LJUIDataProps.Instance.CurSelectProp1ItemId;
                StartItem2 = LJUIDataProps.Instance.CurSelectProp2ItemId;

            }
            else if (data is LJDtMissionCfg)
            {
                missionCfg = data as LJDtMissionCfg;
                if (missionCfg != null)
                {
                    missionLoad = true;
                }
            }
            else if (data is LJDtMonsterTeamCfg)
            {
                monsterTeamCfg = data as LJDtMonsterTeamCfg;
                if (monsterTeamCfg != null)
                {
                    monsterTeamLoad = true;
                }
            }
            else if (data is LJDtMonsterCfg)
            {
                monsterCfg = data as LJDtMonsterCfg;
                if (monsterCfg != null)
                {
                    monsterLoad = true;
                }
            }
            else if (data is LJDtSkillCfg)
            {
                skillCfg = data as LJDtSkillCfg;
                if (skillCfg != null)
                {
                    skillLoad = true;
                }
            }
            else if (data is LJDtBattleSkillCfg)
            {
                battleSkillCfg = data as LJDtBattleSkillCfg;
                if (battleSkillCfg != null)
                {
                    battleSkillLoad = true;
                }
            }
            else if (data is LJDtSkillActionCfg)
            {
                skillActionCfg = data as LJDtSkillActionCfg;
                if (skillActionCfg != null)
                {
                    actionLoad = true;
                }
            }
            else if (data is LJDtBuffCfg)
            {
                buffCfg = data as LJDtBuffCfg;
                if (buffCfg != null)
                {
                    buffLoad = true;
                }
            }
            else if (data is LJDtHeroCfg)
            {
                heroCfg = data as LJDtHeroCfg;
                if (heroCfg != null)
                {
                    heroTabLoad = true;
                }
            }
            else if (data is LJDtPItemCfg)
            {
                battleItemCfg = data as LJDtPItemCfg;
                if (battleItemCfg != null)
                {
                    battleItemLoad = true;
                }
            }

            // This check runs after every answer, whichever table it carried. The battle item
            // table is part of the condition, so OnLoadTabData runs once, after all ten tables arrive.
            if (missionLoad &&
                monsterTeamLoad &&
                monsterLoad &&
                skillLoad &&
                battleSkillLoad &&
                buffLoad &&
                actionLoad &&
                heroTabLoad &&
                battleItemLoad &&
                heroLoad)
            {
                // Subclasses do their logic setup here. They can assume every config table field
                // is assigned and every Get lookup is live.
                OnLoadTabData();
            }
        }

        // 数据加载完 完成逻辑初始化
        protected virtual void OnLoadTabData()
        {
        }

        // 销毁所有战斗中的对象
        public virtual void DestroyResource()
        {
            // Clears the per-battle item-used state so a following battle starts with both items
            // unused.
            Item1Used = false;
            Item2Used = false;


            // Each summoned fighter is destroyed before the list is cleared, so no reference
            // survives to a destroyed fighter.
            for (int i = 0; i < summonFighters.Count; i++)
            {
                summonFighters[i].Destroy();
            }
            summonFighters.Clear();



            // The damage display, time-stop manager and single-battle singletons may be absent.
            // Each is touched only when its Instance exists.
            if (LJDemageShower.Instance != null)
            {
                LJDemageShower.Instance.DestroyResource();
            }

            // 卸载摄影机目标selected
            if (LJTimeStopManager.Instance != null)
            {
                LJTimeStopManager.Instance.DestroyResource();
            }

            if (LJSingleBattle.Instance != null)
            {
                LJSingleBattle.Instance.OnBattleEnd();
            }
        }

        // 游戏更新
        public virtual void Update()
        {
            // 场景
            if (scene != null)
            {
                // Runs the scene, the level loading and the shadow manager each frame. All three
                // are null-checked, because Unload sets them to null and ShadowMgr is not created
                // until level loading ends.
                scene.Update();
            }

            if (levelLoading != null)
            {
                levelLoading.Update();
            }

            if (ShadowMgr != null)
            {
                ShadowMgr.Update();
            }
        }




        // 获得技能配置表信息
        public LJDtSkillTab GetSkill(int id)
        {
            // Returns null until the skill table has arrived. After that it returns the entry for
            // id, or null if that entry is not an LJDtSkillTab. The other lookups below follow the
            // same pattern with their own table and flag.
            if (!skillLoad)
            {
                return null;
            }

            return skillCfg.GetTab(id) as LJDtSkillTab;
        }
        // 获得战斗技能配置表信息
        public LJDtBattleSkillTab GetBattleSkill(int id)
        {
            if (!battleSkillLoad)
            {
                return null;
            }

            return battleSkillCfg.GetTab(id) as LJDtBattleSkillTab;
        }

        // 获得buff配置表信息
        public LJDtBuffTab GetBuff(int id)
        {
            if (!buffLoad)
            {
                return null;
            }

            return buffCfg.GetTab(id) as LJDtBuffTab;
        }

        // 获得动作配置
        public LJDtSkillActionTab GetSkillAction(int id)
        {
            if (!actionLoad)
            {
                return null;
            }

            return skillActionCfg.GetTab(id) as LJDtSkillActionTab;
        }

        // 获取怪物配置数据
        public LJDtMonsterTab GetMonster(int id)
        {
            if (!monsterLoad)
            {
                return null;
            }

            return monsterCfg.GetTab(id) as LJDtMonsterTab;
        }
        // 获取英雄配置数据
        public LJDtHeroTab GetHeroTab(int id)
        {
            if (!heroTabLoad)
            {
                return null;
            }

            return heroCfg.GetTab(id) as LJDtHeroTab;
        }
        
        // 获取战斗物品配置数据
        public LJDtPItemTab GetBattleItemTab(int id)
        {
            if (!battleItemLoad)
            {
                return null;
            }

            return battleItemCfg.GetTab(id) as LJDtPItemTab;
        }

        // 创建逻辑英雄
        public LogicFighter LoadFighter(LJDtHero hero)
        {
            // Builds a LogicFighter from a hero's totals. It zeroes four ranges of the attribute
            // array, copies each stat total into its slot, sets Hp and Ep, fills the skill slots
            // and preloads every skill and buff it finds.
            LogicFighter logicFighter = new LogicFighter(hero.Tab.Profession, hero.Tab.AttackRange);

            // Each loop clears AttributeBase from the named first attribute up to, but not
            // including, the numeric bound. Slots outside these four ranges keep whatever
            // LogicFighter's constructor left.
            for (LogicBattleTool.FighterAttribute att = LogicBattleTool.FighterAttribute.Strength; (int)att < 4; ++att)
            {
                logicFighter.AttributeBase[(int)att] = 0;
            }
            for (LogicBattleTool.FighterAttribute att = LogicBattleTool.FighterAttribute.MaxHp; (int)att < 21; ++att)
            {
                logicFighter.AttributeBase[(int)att] = 0;
            }
            for (LogicBattleTool.FighterAttribute att = LogicBattleTool.FighterAttribute.HitRatePhysical; (int)att < 115; ++att)
            {
                logicFighter.AttributeBase[(int)att] = 0;
            }
            for (LogicBattleTool.FighterAttribute att = LogicBattleTool.FighterAttribute.DemageConnectRatio; (int)att < 214; ++att)
            {
                logicFighter.AttributeBase[(int)att] = 0;
            }

            logicFighter.AttributeBase[(int)LogicBattleTool.FighterAttribute.Strength] = hero.StrengthTotal;
            logicFighter.AttributeBase[(int)LogicBattleTool.FighterAttribute.Agility] = hero.AgilityTotal;
            logicFighter.AttributeBase[(int)LogicBattleTool.FighterAttribute.Intelligence] = hero.IntelligenceTotal;

            logicFighter.AttributeBase[(int)LogicBattleTool.FighterAttribute.MaxHp] = hero.HealthTotal;
            logicFighter.AttributeBase[(int)LogicBattleTool.FighterAttribute.Attack] = hero.PhyAttactTotal;
            logicFighter.AttributeBase[(int)LogicBattleTool.FighterAttribute.Armor] = hero.PhyArmorTotal;
            logicFighter.AttributeBase[(int)LogicBattleTool.FighterAttribute.Critical] = hero.PhyCriticalTotal;

            logicFighter.AttributeBase[(int)LogicBattleTool.FighterAttribute.MagicPower] = hero.ManaAttactTotal;
            logicFighter.AttributeBase[(int)LogicBattleTool.FighterAttribute.MagicResistance] = hero.ManaResistancesTotal;
            logicFighter.AttributeBase[(int)LogicBattleTool.FighterAttribute.MagicCritical] = hero.ManaCriticalTotal;
            logicFighter.AttributeBase[(int)LogicBattleTool.FighterAttribute.HpHealth] = hero.HealthRecoveryTotal;
            logicFighter.AttributeBase[(int)LogicBattleTool.FighterAttribute.EpHealth] = hero.EnergyRecoveryTotal;
            logicFighter.AttributeBase[(int)LogicBattleTool.FighterAttribute.ActionSpeed] = hero.AttachSpeedTotal;

            logicFighter.AttributeBase[(int)LogicBattleTool.FighterAttribute.HitRatePhysical] = hero.PhyHitTotal;
            logicFighter.AttributeBase[(int)LogicBattleTool.FighterAttribute.DodgePhysical] = hero.PhyDodgeTotal;
            logicFighter.AttributeBase[(int)LogicBattleTool.FighterAttribute.HitRateMagic] = hero.ManaHitTotal;
            logicFighter.AttributeBase[(int)LogicBattleTool.FighterAttribute.DodgeMagic] = hero.ManaDodgeTotal;

            logicFighter.AttributeBase[(int)LogicBattleTool.FighterAttribute.ArmorIgnored] = hero.DecPhyArmorTotal;
            
            logicFighter.AttributeBase[(int)LogicBattleTool.FighterAttribute.MagicResistanceIgnored] = hero.DecManaResistancesTotal;
            logicFighter.AttributeBase[(int)LogicBattleTool.FighterAttribute.SuckBloodRatio] = hero.SuckBloodRatioTotal;
            logicFighter.AttributeBase[(int)LogicBattleTool.FighterAttribute.SuckBloodCount] =   hero.SuckBloodNumberTotal;
            logicFighter.AttributeBase[(int)LogicBattleTool.FighterAttribute.CriticalDemage] = hero.CriticalDamageTotal;
            logicFighter.AttributeBase[(int)LogicBattleTool.FighterAttribute.CureEffect] = hero.HealEffectTotal;

            logicFighter.AttributeBase[(int)LogicBattleTool.FighterAttribute.SputteringRatio] = hero.SputteringRatioTotal;
            logicFighter.AttributeBase[(int)LogicBattleTool.FighterAttribute.SputteringRange] = hero.SputteringRangeTotal;
            logicFighter.AttributeBase[(int)LogicBattleTool.FighterAttribute.MoveSpeed] = hero.MoveSpeedTotal;
            logicFighter.AttributeBase[(int)LogicBattleTool.FighterAttribute.EnergyExtra] = hero.EnergyExtraTotal;

            // The test uses the static Instance, not this. In an LJExpeditionBattle the fighter
            // keeps the hero's current Hp and Ep, rounded. Otherwise it starts at full health and
            // zero Ep; for example, a HealthTotal of 1520.6 gives Hp 1521 if LJMath.Round rounds
            // to nearest.
            if (Instance is LJExpeditionBattle)
            {
                logicFighter.Hp = LJMath.Round(hero.Hp);
                logicFighter.Ep = LJMath.Round(hero.Ep);
            }
            else
            {
                logicFighter.Hp = LJMath.Round(hero.HealthTotal);
                logicFighter.Ep = 0;
            }
            logicFighter.Level = hero.Level;

            // Each slot starts as a freshly constructed SkillDate. A slot whose skill is missing
            // or unknown keeps those defaults, yet it is still assigned to the fighter and
            // preloaded.
            LogicBattleTool.SkillDate finalSkill = new LogicBattleTool.SkillDate();

            LogicBattleTool.SkillDate normalSkill = new LogicBattleTool.SkillDate();
            LogicBattleTool.SkillDate otherSkill = new LogicBattleTool.SkillDate();
            LogicBattleTool.SkillDate otherSkill2 = new LogicBattleTool.SkillDate();
            LogicBattleTool.SkillDate otherSkill3 = new LogicBattleTool.SkillDate();

            // Unlike the three Skill slots, the Active slot is not filtered on Id > 0. Its lookup
            // simply returns null for an id with no table entry.
            if (hero.Skills.ContainsKey(SkillTypeEnum.Active))
            {
                LJDtSkillTab skill = GetSkill(hero.Skills[SkillTypeEnum.Active].Id);
                if (skill != null)
                {
                    finalSkill.battleSkillId = skill.BattleSkillId;
                    finalSkill.skillLevel = hero.Skills[SkillTypeEnum.Active].Level;
                    // Buff ids and their levels go into two parallel lists, so index i in buffIds
                    // pairs with index i in buffLevels. For example, a level 3 skill with BuffId
                    // [0, 301, 302] adds 301 and 302, each with level 3, and skips the 0.
                    if (skill.BuffId != null && skill.BuffId.Count > 0)
                    {
                        for (int i = 0; i < skill.BuffId.Count; i++)
                        {
                            if (skill.BuffId[i] > 0)
                            {
                                logicFighter.buffIds.Add((int)skill.BuffId[i]);
                                logicFighter.buffLevels.Add((int)hero.Skills[SkillTypeEnum.Active].Level);
                                
                                PreLoadBuff(skill.BuffId[i]);
                            }
                        }
                    }
                }
            }
            // Skill1 to Skill3 follow the same steps as the Active slot, but they also copy
            // bReplace and ignore slots whose Id is not positive.
            if (hero.Skills.ContainsKey(SkillTypeEnum.Skill1) && hero.Skills[SkillTypeEnum.Skill1].Id > 0)
            {
                LJDtSkillTab skill = GetSkill(hero.Skills[SkillTypeEnum.Skill1].Id);
                if (skill != null)
                {
                    otherSkill.battleSkillId = skill.BattleSkillId;
                    otherSkill.skillLevel = hero.Skills[SkillTypeEnum.Skill1].Level;
                    otherSkill.bReplace = skill.bReplace;
                    if (skill.BuffId != null  && skill.BuffId.Count > 0)
                    {
                        for (int i = 0; i < skill.BuffId.Count; i++)
                        {
                            if (skill.BuffId[i] > 0)
                            {
                                logicFighter.buffIds.Add((int)skill.BuffId[i]);
                                logicFighter.buffLevels.Add((int)hero.Skills[SkillTypeEnum.Skill1].Level);
                                
                                PreLoadBuff(skill.BuffId[i]);
                            }
                        }
                    }
                }
            }
            if (hero.Skills.ContainsKey(SkillTypeEnum.Skill2) && hero.Skills[SkillTypeEnum.Skill2].Id > 0)
            {
                LJDtSkillTab skill = GetSkill(hero.Skills[SkillTypeEnum.Skill2].Id);
                if (skill != null)
                {
                    otherSkill2.battleSkillId = skill.BattleSkillId;
                    otherSkill2.skillLevel = hero.Skills[SkillTypeEnum.Skill2].Level;
                    otherSkill2.bReplace = skill.bReplace;
                    if (skill.BuffId != null  && skill.BuffId.Count > 0)
                    {
                        for (int i = 0; i < skill.BuffId.Count; i++)
                        {
                            if (skill.BuffId[i] > 0)
                            {
                                logicFighter.buffIds.Add((int)skill.BuffId[i]);
                                logicFighter.buffLevels.Add((int)hero.Skills[SkillTypeEnum.Skill2].Level);
                                
                                PreLoadBuff(skill.BuffId[i]);
                            }
                        }
                    }
                }
            }
            if (hero.Skills.ContainsKey(SkillTypeEnum.Skill3) && hero.Skills[SkillTypeEnum.Skill3].Id > 0)
            {
                LJDtSkillTab skill = GetSkill(hero.Skills[SkillTypeEnum.Skill3].Id);
                if (skill != null)
                {
                    otherSkill3.battleSkillId = skill.BattleSkillId;

                    otherSkill3.skillLevel = hero.Skills[SkillTypeEnum.Skill3].Level;
                    otherSkill3.bReplace = skill.bReplace;
                    if (skill.BuffId != null  && skill.BuffId.Count > 0)
                    {
                        for (int i = 0; i < skill.BuffId.Count; i++)
                        {
                            if (skill.BuffId[i] > 0)
                            {
                                logicFighter.buffIds.Add((int)skill.BuffId[i]);
                                logicFighter.buffLevels.Add((int)hero.Skills[SkillTypeEnum.Skill3].Level);
                                
                                PreLoadBuff(skill.BuffId[i]);
                            }
                        }
                    }
                }
            }

            // The normal attack comes from the hero config entry, looked up by hero Id rather than
            // by the hero's skill map, and it is always given level 0.
            LJDtHeroTab heroTab = GetHeroTab(hero.Id);
            if (heroTab != null)
            {
                LJDtSkillTab skill = GetSkill(heroTab.NormalSkill);
                if (skill != null)
                {
                    normalSkill.battleSkillId = skill.BattleSkillId;

                    normalSkill.skillLevel = 0;
                }
                logicFighter.Sex = (LogicBattleTool.ESex)heroTab.Camp;
            }

            logicFighter.NormalAttack = normalSkill;
            logicFighter.FinalSkill = finalSkill;
            // The three extra skills are appended in slot order Skill1, Skill2, Skill3, which the
            // preload calls below index as 0, 1 and 2.
            logicFighter.OtherSkills.Add(otherSkill);
            logicFighter.OtherSkills.Add(otherSkill2);
            logicFighter.OtherSkills.Add(otherSkill3);

            PreLoadSkill(logicFighter.NormalAttack.battleSkillId);
            PreLoadSkill(logicFighter.FinalSkill.battleSkillId);
            PreLoadSkill(logicFighter.OtherSkills[0].battleSkillId);
            PreLoadSkill(logicFighter.OtherSkills[1].battleSkillId);
            PreLoadSkill(logicFighter.OtherSkills[2].battleSkillId);

            return logicFighter;
        }

        // 技能管理 预加载
        public void PreLoadSkill(int id)
        {
            // Unlike GetBattleSkill, this reads battleSkillCfg directly without checking its flag,
            // so the battle skill table must already be loaded. An id with no entry returns at
            // once.
            LJDtBattleSkillTab skill = battleSkillCfg.GetTab(id) as LJDtBattleSkillTab;
            if (skill == null)
            {
                return;
            }

            PreLoadAction(skill.ActionId);

            // 读取效果数据
            if (skill.SpecialEvent != null)
            {
                // SpecialEvent and SpecialEventArgument are read at the same index, so each event
                // code uses the argument string at its own position.
                for (int i = 0; i < skill.SpecialEvent.Count; i++)
                {
                    if (skill.SpecialEvent[i] == 5)
                    {
                        // 创建角色
                        string[] argumentSplit = skill.SpecialEventArgument[i].Split(new char[] { '|' });

                        // For event 5, the argument is split on '|' and its first field is parsed
                        // as a monster id. For example, "2001|3" preloads monster 2001. int.Parse
                        // throws on a non-numeric first field.
                        PreLoadMonster(int.Parse(argumentSplit[0]));
                    }

                    if (skill.SpecialEvent[i] == 11)
                    {
                        // 召唤战士
                        string[] argumentSplit = skill.SpecialEventArgument[i].Split(new char[] { ';' });
                        // For event 11, the argument is split on ';' and the ninth field, at index
                        // 8, is an action id. It is used only when at least nine fields exist and
                        // that field is non-empty.
                        if (argumentSplit.Length > 8 && !string.IsNullOrEmpty(argumentSplit[8]))
                        {
                            PreLoadAction(int.Parse(argumentSplit[8]));
                        }
                    }

                    if (skill.SpecialEvent[i] == 2)
                    {
                        // For event 2, every ';'-separated field is parsed as a buff id, so
                        // "301;302" preloads buffs 301 and 302. int.Parse throws on any empty
                        // field.
                        string[] buffids = skill.SpecialEventArgument[i].Split(new char[] { ';' });
                        for (int j = 0; j < buffids.Length; j++)
                        {
                            PreLoadBuff(int.Parse(buffids[j]));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Preloads a buff's action and then follows its Effect string according to Type. Some
        /// types lead to models, another buff or a skill, so this method and PreLoadSkill can call
        /// each other.
        /// </summary>
        public void PreLoadBuff(int id)
        {
            LJDtBuffTab buff = buffCfg.GetTab(id) as LJDtBuffTab;
            if (buff != null)
            {
                PreLoadAction(buff.ActionId);

                if (buff.Type == 5)
                {
                    // For type 5, the whole Effect string must parse as a model id.
                    PreLoadModel(int.Parse(buff.Effect));
                }

                if (buff.Type == 2)
                {
                    string[] temp = buff.Effect.Split(new char[] { '|' });
                    // For type 2, a model is loaded only when the first '|' field parses to 9; the
                    // second field is then the model id. For example, "9|1200" loads model 1200.
                    if (int.Parse(temp[0]) == 9)
                    {
                        PreLoadModel(int.Parse(temp[1]));
                    }
                }

                if (buff.Type == 6)
                {
                    string[] temp = buff.Effect.Split(new char[] { '|' });
                    // For type 6, the first '|' field names another buff, which is preloaded
                    // recursively.
                    PreLoadBuff(int.Parse(temp[0]));
                }

                if (buff.Type == 8 || buff.Type == 7)
                {
                    // Types 7 and 8 split on both '|' and ','. The first field is a battle skill
                    // id, so "3001,2" preloads skill 3001.
                    string[] temp = buff.Effect.Split(new char[] { '|', ',' });
                    if (temp.Length > 0 && !string.IsNullOrEmpty(temp[0]))
                    {
                        PreLoadSkill(int.Parse(temp[0]));
                    }
                }

                if (buff.Type == 4)
                {
                    // Type 4 uses the second field instead. For example, "5|3002" preloads skill
                    // 3002, and a single-field Effect preloads nothing.
                    string[] temp = buff.Effect.Split(new char[] { '|', ',' });
                    if (temp.Length > 1 && !string.IsNullOrEmpty(temp[1]))
                    {
                        PreLoadSkill(int.Parse(temp[1]));
                    }
                }
            }
        }

        /// <summary>
        /// Action id 0 means no action and returns at once. Otherwise every numeric effect id and
        /// audio id listed by the action is loaded and then unloaded inside its own completion
        /// callback.
        /// </summary>
        private void PreLoadAction(int id)
        {
            if (id == 0)
            {
                return;
            }

            LJDtSkillActionTab action = skillActionCfg.GetTab(id) as LJDtSkillActionTab;

            if (action == null)
            {
                return;
            }

            List<string> effects = new List<string>();
            action.GetPreLoadEffect(ref effects);
            for (int i = 0; i < effects.Count; i++)
            {
                // Because effect is declared inside the loop body, each callback captures its own
                // object and unloads only that one. Entries that fail int.TryParse are skipped.
                LJEffect effect = new LJEffect();
                int effectId = 0;
                if (int.TryParse(effects[i], out effectId))
                {
                    effect.Load(effectId, () =>
                        {
                            effect.Unload(false);
                            effect = null;
                        }, true);
                }
            }
            // The same list is reused for the audio pass. Clearing it keeps effect ids out of the
            // sound loop.
            effects.Clear();

            action.GetPreLoadAudio(ref effects);
            for (int i = 0; i < effects.Count; i++)
            {
                // Sounds follow the same pattern as the effects above: load, then unload in the
                // completion callback.
                LJSound sound = new LJSound();
                int audioId = 0;
                if (int.TryParse(effects[i], out audioId))
                {
                    sound.Load(audioId, () =>
                    {
                        sound.Unload(false);
                        sound = null;
                    });
                }
            }
        }

        /// <summary>
        /// Looks the id up in the monster table but casts the entry to LJDtModelTab. If the entry
        /// is not of that type, `as` yields null and nothing is loaded.
        /// </summary>
        private void PreLoadMonster(int id)
        {
            LJDtModelTab monster = monsterCfg.GetTab(id) as LJDtModelTab;

            if (monster != null)
            {
                PreLoadModel(monster.ModelResId);
            }
        }

        /// <summary>
        /// Loads the model into a temporary LJMercenary and unloads it again from the load
        /// callback. The closure captures the local, so the callback releases the same object it
        /// loaded.
        /// </summary>
        private void PreLoadModel(int id)
        {
            LJMercenary Mercenary = new LJMercenary();
            Mercenary.Load(id, () =>
                {
                    Mercenary.Unload();
                    Mercenary = null;
                });
        }

        /// <summary>
        /// Registers a fighter in both lists before starting it, so it is already tracked when
        /// OnFightBegin runs. Subclasses can override this to add their own bookkeeping.
        /// </summary>
        public virtual void AddFighter(LJFighter fighter)
        {
            summonFighters.Add(fighter);

            AllFighter.Add(fighter);

            fighter.OnFightBegin();
        }

        /// <summary>
        /// Resets the time scale first, then runs the virtual DestroyResource while the scene and
        /// shadow manager still exist, and only afterwards disposes of them.
        /// </summary>
        public void Unload()
        {
            Time.timeScale = 1;

            DestroyResource();

            //卸载阴影管理
            if (ShadowMgr != null)
            {
                ShadowMgr.Unload();
                ShadowMgr = null;
            }

            if (scene != null)
            {
                scene.Unload();
                scene = null;
            }

            //PrintScreen销毁
            if (ScreenPicture != null)
            {
                // The screenshot came from RenderTexture.GetTemporary, so it is handed back with
                // ReleaseTemporary rather than destroyed.
                RenderTexture.ReleaseTemporary(ScreenPicture);
                ScreenPicture = null;
            }

            levelLoading = null;

            // The hide and dispose messages are sent while Instance still points at this battle.
            // Instance is cleared right after.
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide(21));
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIDispose(LJUIGlobal.FightPanels));

            Instance = null;

            // Load tasks are torn down last, after every owned object has been unloaded.
            LJLoadTaskManager.Instance.Destroy();
        }

        /// <summary>
        /// Captures the main camera once into a 1024x768 texture. Later calls return early until
        /// Unload releases ScreenPicture.
        /// </summary>
        public void PrintScreen()
        {
            if (ScreenPicture != null)
            {
                return;
            }

            Camera c = Camera.main;

            float temp_aspect = c.aspect;
            float temp_fieldOfView = c.fieldOfView;
            int temp_cullingMask = c.cullingMask;

            // 1.3333 matches the 1024/768 texture ratio, so the render is not stretched. The
            // original aspect, field of view and culling mask were saved above and are restored
            // after the render.
            c.aspect = 1.3333f;
            c.fieldOfView = 45;
            // The third argument gives the temporary texture a 16-bit depth buffer, which a 3D
            // camera render needs.
            ScreenPicture = RenderTexture.GetTemporary(1024, 768, 16, RenderTextureFormat.ARGB32);

            c.targetTexture = ScreenPicture;
            // Clears bit 15 of the mask so that layer is left out of this render. For example, a
            // mask of all ones becomes all ones except bit 15.
            c.cullingMask = c.cullingMask & ~(1 << 15);
            c.Render();

            c.aspect = temp_aspect;
            c.fieldOfView = temp_fieldOfView;
            c.cullingMask = temp_cullingMask;

            // Setting the target texture back to null returns the camera to rendering on screen.
            c.targetTexture = null;
        }

        /// <summary>
        /// Copies ScreenPicture to a PNG at persistentDataPath/share.png. It does nothing if
        /// PrintScreen has not captured anything yet.
        /// </summary>
        protected void GetScreenPicture()
        {
            if (ScreenPicture != null)
            {
                Texture2D shot = new Texture2D(1024, 768, TextureFormat.ARGB32, false);
                RenderTexture temp = RenderTexture.active;
                // ReadPixels reads from the active render texture, so the screenshot is made
                // active for the read and the previous active texture is restored straight after.
                RenderTexture.active = ScreenPicture;
                shot.ReadPixels(new Rect(0, 0, 1024, 768), 0, 0);
                byte[] bytes = shot.EncodeToPNG();
                RenderTexture.active = temp;
                // The CPU-side Texture2D is needed only to encode the PNG, so it is destroyed as
                // soon as the bytes exist.
                GameObject.Destroy(shot);

                string path = Application.persistentDataPath + "/share.png";

                // OpenOrCreate with ReadWrite opens an existing file at offset 0, so the new bytes
                // are written from the start of the file.
                System.IO.FileStream file = System.IO.File.Open(path, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite);
                if (file == null)
                {
                    return;
                }
                file.Write(bytes, 0, bytes.Length);
                file.Close();
            }
        }

        /// <summary>
        /// Converts drop records into the battle tool's DropItemDate list, keeping their order and
        /// copying ConfigId, Index, Num and Percentage. A null input gives an empty list rather
        /// than null.
        /// </summary>
        protected List<LogicBattleTool.DropItemDate> GetBattleDropData(List<LJFightDropItem> drops)
        {
            if (drops == null)
            {
                return new List<LogicBattleTool.DropItemDate>();
            }

            List<LogicBattleTool.DropItemDate> battleDrop = new List<LogicBattleTool.DropItemDate>();

            for (int i = 0; i < drops.Count; ++i)
            {
                battleDrop.Add(new LogicBattleTool.DropItemDate(drops[i].ConfigId, drops[i].Index, drops[i].Num, drops[i].Percentage));
            }

            return battleDrop;
        }
    }
}
