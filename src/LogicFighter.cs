/*
 * Models one combatant in a real-time battle: its attributes, hit points (Hp), energy (Ep), state
 * flags, skills and position, and the hit, damage and death rules that act on it. The owning
 * battle drives it each frame through Update, or UpdateItemUser or UpdateEditor. Incoming hits
 * come in through AddDemage, which rolls hit, crit and defensive effects and then settles the
 * result in AddDemageDirectly, which may call Dead. Skill side effects are run by SpecialEvent,
 * SingleSpecialEvent and SecondSpecialEvent, and these can change this fighter, the attacking
 * fighter or every fighter the skill hit. Results go out only through the public events, so views
 * subscribe to them and never poll.
 */
using System;
using System.Collections.Generic;
using LogicBattleTool;
using LogicBattleTool.Math;

public class LogicFighter
{
    public event FighterTeleportDelegate OnFighterTeleport;

    public event FighterSkillBeginDelegate OnFighterSkillBegin;

    public event FighterSkillEndDelegate OnFighterSkillEnd;

    public event FighterSkillMapDelegate OnFighterSkillMap;

    public event FighterSkillAoeHit OnFighterSkillAoeHit;

    public event FighterBuffDelegate OnFighterBuff;

    /// <summary>
    /// Receives the signed Hp change: negative values are damage, positive values are healing, and
    /// revival reports the restored Hp as a positive value.
    /// </summary>
    public event FighterDemageDelegate OnFighterDemage;

    /// <summary>
    /// Raised instead of damage when an immunity flag blocks a hit: true for physical, false for
    /// magic.
    /// </summary>
    public event FighterDemageImmDelegate OnFighterDemageImm;

    public event FighterMissDelegate OnFighterMiss;

    /// <summary>
    /// Gets the skill id that caused the death and whether the fighter died for good (SELFKILL or
    /// BEKILL) or is waiting to be revived (WAITREVIVAL).
    /// </summary>
    public event FighterDeadDelegate OnFighterDead;

    public event FighterSufferDelegate OnFighterSuffer;

    public event FighterEnergyChangeDelegate OnFighterEnergyChange;

    public event FighterEnergyChangeValueDelegate OnFighterEnergyChangeValue;

    public event FighterKillDelegate OnFighterKill;

    public event FighterChangeModel OnFighterChangeModel;

    public event FighterReChangeModel OnFighterRechangeModel;

    public event FighterSpecialDemageDelegate OnFighterSpecialDemageEvent;

    public event FighterReboundShootDelegate OnFighterReboundShoot;

    public event FighterIndexChangeDelegate OnFighterIndexChange;

    public event WaiterEnergyChangeDelegate OnWaiterEnergyChange;

    public event FighterSuckDemageDelegate OnFighterSuckDamage;

    //////////////////////Some fighter info ////////////////////////
    public SkillDate FinalSkill;
    public SkillDate NormalAttack;

    //Fighter Info
    public FighterType fighterType;

    public FighterStandType fighterStandType;

    /// <summary>
    /// Attributes keyed by int. AttributeBase holds the values set up at build time, and
    /// AttributeFinal holds the values the combat code reads. Every key read elsewhere must have
    /// been created by InitItemUser, or the dictionary lookup throws.
    /// </summary>
    public Dictionary<int, float> AttributeBase = new Dictionary<int, float>();

    public Dictionary<int, float> AttributeFinal = new Dictionary<int, float>();

    public int Hp;

    public int Ep;

    public int Level;

    /// <summary>
    /// Boolean flags keyed by int. InitItemUser, Init and ReInit create keys 1-10 and 101-112, and
    /// CanSelect, CanAction, Update and AddDemageDirectly index them directly, so one of those
    /// three methods must run before the first frame.
    /// </summary>
    public Dictionary<int, bool> State = new Dictionary<int, bool>();

    public List<int> fighterSkillLevels = new List<int>();

    public List<SkillDate> OtherSkills = new List<SkillDate>();

    public List<int> buffIds = new List<int>();

    public List<int> buffLevels = new List<int>();

    public ESex Sex = ESex.MONSTER;

    /// <summary>
    /// Fighters that share a hit through damage connect. SingleSpecialEvent fills this list on
    /// every target of the event, including this fighter, and ReInit clears it.
    /// </summary>
    private List<LogicFighter> demageConnectList = new List<LogicFighter>();

    /// <summary>
    /// Fighters that split a hit evenly through soul connect. It is built like demageConnectList,
    /// but ReInit does not clear it.
    /// </summary>
    private List<LogicFighter> soulConnectList = new List<LogicFighter>();

    public List<LogicItem> deadDropItem = new List<LogicItem>();

    /// <summary>
    /// Items dropped when Hp falls past a fraction of max Hp. Each entry is removed once it drops,
    /// so it fires only one time.
    /// </summary>
    public List<HpDropItem> hpDropItems = new List<HpDropItem>();

    /// <summary>
    /// Stack of model ids from ChangeModel. The last entry is the model shown, and when the stack
    /// is empty the fighter shows its own model.
    /// </summary>
    public List<int> changeModelIds = new List<int>();

    public EBekillEnergyType bekillEpType;

    public EDropCenter dropAtCenter;

    public LogicBattle BattleInstance; //Battle Instance

    public LogicFighterBuffController BuffController;

    public LogicFighterAIController AiController;

    public bool IsBornLeft; //Is left of camp

    public int Index; //Index on the battle field `

    public int OrgIndex; //Original index on the battle field

    public int OrgIndexForAlliance;

    public bool IsDead { get; private set; } //Is Dead ?

    /// <summary>
    /// State flag 8 flips the side the fighter fights for without changing IsBornLeft. Example: a
    /// right-born fighter (IsBornLeft false) with State[8] true counts as left.
    /// </summary>
    public bool IsLeft
    {
        get
        {
            if (State.ContainsKey(8) && State[8])
            {
                return !IsBornLeft;
            }
            return IsBornLeft;
        }
    }

    public Vector2 LastPosition;

    public Vector2 Position;

    public Vector2 SkillStartPosition; //Position when sbegan a skill

    /// <summary>
    /// Target and speed of a forced move. Other fighters set these through SingleSpecialEvent
    /// (charge, knockback, hook), and Update consumes them while IfBeMoved is true.
    /// </summary>
    private Vector2 movedTargetPos;

    private float beMovedSpeed;

    public LogicFighter TauntTarget;

    //special
    private LogicSkill onDemageSkill;

    private float onDemageSkillProbability;

    private bool isOnHpchangeSkill;

    private LogicSkill onDeadSpecialEventSkill;

    private float onDeadSkillProbability;

    private LogicSkill onRevivalSpecialEventSkill;

    private float onRevivalSkillProbability;

    /// <summary>
    /// Set to Dead when the revival trigger fires in Dead. OnRevival acts only while it holds that
    /// value.
    /// </summary>
    public DeadState RevivalState;

    private LogicSkill OnBeKill;

    private float OnBeKillProbability;

    private LogicSkill OnHpChangeSkill;

    private float onHpchangeSkillHp;

    /// <summary>
    /// Seconds accumulated by WaiterUpdate since the last energy tick.
    /// </summary>
    private float waiterMpUpdateDateTime = 0;

    /// <summary>
    /// Total damage this fighter has dealt, counted as a positive number: AddDemageDirectly
    /// subtracts each negative damage value from it.
    /// </summary>
    public int AttackDemage { get; private set; } //Total Demage in attack

    /// <summary>
    /// Non-null for a summoned fighter. A summon gives its killer no kill energy and is killed at
    /// the end of a battle.
    /// </summary>
    public LogicFighter SummonMaster;

    public bool IsBoss;

    public float bodyRadius;

    public bool IsRebirth { get; private set; }

    public bool IfBeMoved { get; private set; }

    /// <summary>
    /// A fighter with State[4] set (used while waiting for revival), or one that is dead, cannot be
    /// selected.
    /// </summary>
    public bool CanSelect
    {
      get { return !State[4] && !IsDead; }
    }

    /// <summary>
    /// The fighter may act only when none of the flags 1, 2, 4, 9 or 10 is set and it is alive.
    /// </summary>
    public bool CanAction
    {
        get { return (!State[1] && !State[9] && !State[2] && !State[4] && !State[10] && !IsDead); }
    }

    public float ActionTime { get; private set; }

    public float DeltaTime { get; private set; }

    /// <summary>
    /// Flags 2 and 10 freeze this fighter, and the battle can also freeze it through
    /// IsFighterTimeStop.
    /// </summary>
    public bool IsTimeStop
    {
        get { return (State[2] || State[10] || BattleInstance.IsFighterTimeStop(this)); }
    }

    /// <summary>
    /// Despite its name, this is a time divisor: Update divides the frame time by it. It is built
    /// from attribute 20 as round(100 / value, 4). Example: 200 gives 0.5, so a 0.1 s frame adds
    /// 0.2 to ActionTime, and 50 gives 2, which adds 0.05. A result below 0.01, or a missing key,
    /// becomes 1.
    /// </summary>
    public float ActionSpeed
    {
        get
        {
            float speed = 1;
            if (AttributeFinal.TryGetValue(20, out speed))
            {
                float ret = LJMath.Round(100 / speed, 4);
                if (ret < 0.01f)
                    ret = 1;
                return ret;
            }
            else
            {
                return 1;
            }
        }
    }

    /// <summary>
    /// State[7] roots the fighter. Otherwise attribute 113 is added to a base of 4 and the result
    /// is floored at 0; for example, -1.5 gives 2.5. If the key is missing, the speed is 5.
    /// </summary>
    public float MoveSpeed
    {
        get
        {
            if (State[7])
                return 0;
            float speed = 0F;
            if (AttributeFinal.TryGetValue(113, out speed))
            {
                float ret = LJMath.Round(4.0F + speed, 4);
                if (ret < 0.0f)
                    ret = 0.0F;
                return ret;
            }
            else
            {
                return 5;
            }
        }
    }

    //整理技能
    public void ReplaceSkill()
    {
        for (int i = OtherSkills.Count - 1; i >= 0; i--)
        {
            if (OtherSkills[i].bReplace)
            {
                SkillDate sD = OtherSkills[i];
                sD.skillid1 = OtherSkills[0].battleSkillId;
                sD.skilllevel1 = OtherSkills[0].skillLevel;
                if (OtherSkills.Count > 2)
                {
                    sD.skillid2 = OtherSkills[1].battleSkillId;
                    sD.skilllevel2 = OtherSkills[1].skillLevel;
                }
                OtherSkills.Clear();
                OtherSkills.Add(sD);
                break;
            }
        }
    }

    /// <summary>
    /// The only constructor that links the battle and creates the state and attribute keys, through
    /// InitItemUser. Fighters built with the other constructors need BattleInstance and the
    /// dictionaries filled in before Init runs.
    /// </summary>
    public LogicFighter(LogicBattle battle)
    {
        InitItemUser(battle);
        IsBornLeft = true;
   }

    public LogicFighter(bool isleft, int index)
   {
        IsBornLeft = isleft;
        Index = index;
        IsDead = false;
        IfBeMoved = false;
   }

   public LogicFighter(byte type, byte standtype)
   {
      IsDead = false;
        IfBeMoved = false;
      fighterType = (FighterType) type;
      fighterStandType = (FighterStandType) standtype;
   }

   /// <summary>
   /// Copies only the type fields from copy and takes its side from the attacker's current IsLeft,
   /// so the new fighter fights for the attacker.
   /// </summary>
   public LogicFighter(LogicFighter copy, LogicFighter attacker)
   {
      IsDead = false;
        IfBeMoved = false;
      IsBornLeft = attacker.IsLeft;
      fighterType = copy.fighterType;
      fighterStandType = copy.fighterStandType;
   }

    /// <summary>
    /// Prepares a fully configured fighter for battle. It needs BattleInstance set and
    /// AttributeBase to hold keys 1, 2, 3 and 11-20.
    /// </summary>
    public void Init()
    {

        // Collapses replacement skills before the AI controller is created below and reads the
        // skill lists.
        ReplaceSkill();
        // Copies the incoming max Hp into AttributeFinal before the step below reduces the base
        // value.
        AttributeFinal[11] = AttributeBase[11];

        // For left-side fighters, and for both sides in PVP, the secondary values that derive from
        // level, strength and agility are taken out of the base values. Example: a base max Hp of
        // 1500 with a derived part of 500 leaves 1000 in AttributeBase[11].
        if (IsBornLeft || BattleInstance.BattleType == BattleType.PVP)
        {
            float level = AttributeBase[1];
            float strength = AttributeBase[3];
            float agile = AttributeBase[2];

            AttributeBase[11] = AttributeBase[11] - LJMath.Round(LogicBattle.BattleTool.SecondAttribute(fighterType, level, strength, agile, FighterAttribute.MaxHp, false), 2);
            AttributeBase[12] = AttributeBase[12] - LJMath.Round(LogicBattle.BattleTool.SecondAttribute(fighterType, level, strength, agile, FighterAttribute.Attack, false), 2);
            AttributeBase[13] = AttributeBase[13] - LJMath.Round(LogicBattle.BattleTool.SecondAttribute(fighterType, level, strength, agile, FighterAttribute.Armor, false), 2);
            AttributeBase[14] = AttributeBase[14] - LJMath.Round(LogicBattle.BattleTool.SecondAttribute(fighterType, level, strength, agile, FighterAttribute.Critical, false), 2);
            AttributeBase[15] = AttributeBase[15] - LJMath.Round(LogicBattle.BattleTool.SecondAttribute(fighterType, level, strength, agile, FighterAttribute.MagicPower, false), 2);
            AttributeBase[16] = AttributeBase[16] - LJMath.Round(LogicBattle.BattleTool.SecondAttribute(fighterType, level, strength, agile, FighterAttribute.MagicResistance, false), 2);
            AttributeBase[17] = AttributeBase[17] - LJMath.Round(LogicBattle.BattleTool.SecondAttribute(fighterType, level, strength, agile, FighterAttribute.MagicCritical, false), 2);
            AttributeBase[19] = AttributeBase[19] - LJMath.Round(LogicBattle.BattleTool.SecondAttribute(fighterType, level, strength, agile, FighterAttribute.HpHealth, false), 2);
            AttributeBase[18] = AttributeBase[18] - LJMath.Round(LogicBattle.BattleTool.SecondAttribute(fighterType, level, strength, agile, FighterAttribute.EpHealth, false), 2);
            AttributeBase[20] = AttributeBase[20] - LJMath.Round(LogicBattle.BattleTool.SecondAttribute(fighterType, level, strength, agile, FighterAttribute.ActionSpeed, false), 2);
        }

        // The keys are copied into a list first so the dictionary is not written while it is being
        // enumerated.
        List<int> keys = new List<int>();
        foreach (KeyValuePair<int, float> pair in AttributeBase)
        {
            keys.Add(pair.Key);
        }
        for (int i = 0; i < keys.Count; i++)
        {
            AttributeBase[keys[i]] = LJMath.Round(AttributeBase[keys[i]], 2);
        }


        // The controllers are created only after the base values are final. RefreshBuffAttribute
        // is called after the state flags exist.
        AiController = new LogicFighterAIController(this, true);
        BuffController = new LogicFighterBuffController(this);

        for (int i = 1; i < 11; i++)
        {
            State[i] = false;
        }
        for (int i = 101; i < 113; i++)
        {
            State[i] = false;
        }

        BuffController.RefreshBuffAttribute();

        ActionTime = 0;

        waiterMpUpdateDateTime = 0;

        AttackDemage = 0;
    }

    /// <summary>
    /// Links the battle, clears the state flags and sets every attribute in four enum ranges to 0.
    /// The loops step through FighterAttribute values and stop at the numeric bounds 4, 21, 115 and
    /// 214.
    /// </summary>
    public void InitItemUser(LogicBattle battle)
    {

        BattleInstance = battle;

        for (int i = 1; i < 11; i++)
        {
            State[i] = false;
        }
        for (int i = 101; i < 113; i++)
        {
            State[i] = false;
        }

        for (FighterAttribute i = FighterAttribute.Strength; (int)i < 4; i++)
        {
            AttributeBase[(int)i] = 0;
            AttributeFinal[(int)i] = 0;
        }
        for (FighterAttribute i = FighterAttribute.MaxHp; (int)i < 21; i++)
        {
            AttributeBase[(int)i] = 0;
            AttributeFinal[(int)i] = 0;
        }
        for (FighterAttribute i = FighterAttribute.HitRatePhysical; (int)i < 115; i++)
        {
            AttributeBase[(int)i] = 0;
            AttributeFinal[(int)i] = 0;
        }
        for (FighterAttribute i = FighterAttribute.DemageConnectRatio; (int)i < 214; i++)
        {
            AttributeBase[(int)i] = 0;
            AttributeFinal[(int)i] = 0;
        }
        // Attribute 20 is then set from the formula for level 0, strength 0 and agility 0, so
        // ActionSpeed has a value to read right after construction.
        AttributeBase[20] = LJMath.Round(LogicBattle.BattleTool.SecondAttribute(fighterType, 0, 0, 0, FighterAttribute.ActionSpeed, false), 2);
        AttributeFinal[20] = AttributeBase[20];

    }

    /// <summary>
    /// Resets per-battle state. bChangeFighter skips the AI reset.
    /// </summary>
    public void ReInit(bool fullhp, bool bChangeFighter = false)
    {
        ActionTime = 0;

        for (int i = 1; i < 11; i++)
        {
            State[i] = false;
        }
        for (int i = 101; i < 113; i++)
        {
            State[i] = false;
        }

        // Buffs are cleared and re-applied from the fighter's own setup before the attributes are
        // recalculated, so AttributeFinal reflects the reset buffs.
        if (BuffController != null)
        {
            BuffController.RemoveAllBuff();
            BuffController.ReInitFighterBuff();
            BuffController.RefreshBuffAttribute();
        }

        demageConnectList.Clear();


        changeModelIds.Clear();

        // With fullhp the fighter comes back alive at full Hp and with 0 Ep. Without it, Hp, Ep
        // and IsDead keep their current values.
        if (fullhp)
        {
            Ep = 0;
            Hp = LJMath.Round(AttributeFinal[11]);
            IsDead = false;
            waiterMpUpdateDateTime = 0;
        }
        if (!bChangeFighter && AiController != null)
        {
            AiController.ReInit();
        }

    }

    /// <summary>
    /// Completes a revival that Dead left pending. It does nothing unless RevivalState is Dead, so
    /// calling it again, or calling it on a fighter that is not waiting, has no effect.
    /// </summary>
    public void OnRevival()
    {
        if (RevivalState == DeadState.Dead)
        {
            RevivalState = DeadState.Revival;
            Hp = LJMath.Round(AttributeFinal[11]);
            AiController.SetFighterRevival();

            // Clears the two flags Dead set while the fighter waits for revival, which makes it
            // selectable and able to act again.
            State[4] = false;
            State[1] = false;

            if (OnFighterDemage != null)
                OnFighterDemage(Hp, false, DemageShowType.NONE);
        }

    }

    /// <summary>
    /// End-of-battle step. It finishes any pending revival, then regenerates a living fighter by
    /// attribute 19 for Hp and attribute 18 for Ep, capped at max Hp and MaxEnergy. Example: Hp 800
    /// of 1000 with a regen of 300 is capped at 1000, and listeners get +200.
    /// </summary>
    public void OnBattleEnd()
    {
        OnRevival();
        if (!IsDead)
        {
            int hp = Hp;
            int ep = Ep;

            Hp += LJMath.Round(AttributeFinal[19]);
            Ep += LJMath.Round(AttributeFinal[18]);

            if (Hp > (int)AttributeFinal[11])
            {
                Hp = LJMath.Round(AttributeFinal[11]);
            }
            if (Ep > LogicBattle.BattleTool.MaxEnergy)
            {
                Ep = LogicBattle.BattleTool.MaxEnergy;
            }
            AiController.ReChangeSkill();
            // A summoned fighter is killed here with no attacker and skill id 0. Its Hp change is
            // then not reported, because of the SummonMaster check below.
            if (SummonMaster != null)
            {
                Dead(null, 0);
            }
            if (hp != Hp && OnFighterDemage != null && SummonMaster == null)
                OnFighterDemage(Hp - hp, false, DemageShowType.NONE);
            if (ep != Ep)
                FighterEnergyChangeValue(Ep - ep);
            RechangeModel();
        }


    }

    /// <summary>
    /// Per-frame step for a battle fighter. It runs any forced move, otherwise the AI, then the
    /// buffs, then advances ActionTime scaled by ActionSpeed.
    /// </summary>
    public void Update(float deltaTime)
    {

        if (!State[2] || !State[10])
        {
            if (CanSelect)
            {
                if (IfBeMoved)
                {
                    // Moves the fighter by speed × time toward movedTargetPos and snaps onto it
                    // once the remaining distance is no longer than one step. Example: a remaining
                    // offset of (3,4) has a squared length of 25; at speed 10 and a 0.1 s frame
                    // the step is 1, so the fighter moves 1 unit toward the target.
                    Vector2 delta = movedTargetPos - Position;
                    float move_dis = LJMath.Round(beMovedSpeed * deltaTime, 4);
                    LastPosition = Position;
                    if (LJMath.Round(delta.SqrLength(), 4) - LJMath.Round(move_dis * move_dis, 4) > 0.00001f)
                    {
                        Position = Position + delta.NormalizedVector() * move_dis;
                    }
                    else
                    {
                        IfBeMoved = false;
                        Position = movedTargetPos;
                        LastPosition = Position;
                    }
                }
                else if (!State[1] && !State[9] && !State[10])
                {
                    // The AI only runs when no forced move is in progress and flags 1, 9 and 10
                    // are clear. State[3] is passed to the AI.
                    AiController.UpDate(deltaTime, State[3]);
                }
            }
        }


        if (!IsDead)
        {
            BuffController.UpDate(deltaTime);
        }

        // A frozen fighter still gets its buff update above but gains no ActionTime this frame,
        // because the time is zeroed before it is scaled.
        if (State[2] || State[10])
        {
            deltaTime = 0;
        }
        float  delta_time = LJMath.Round(deltaTime / ActionSpeed, 4);
        ActionTime = LJMath.Round(ActionTime + delta_time, 4);
        DeltaTime = delta_time;
    }

    /// <summary>
    /// Energy tick for a fighter that is waiting. Once more than 1 unit of frame time has
    /// accumulated, the counter resets to 0, dropping any remainder, and WaiterAddMp is added to
    /// Ep.
    /// </summary>
    public void WaiterUpdate()
    {
        waiterMpUpdateDateTime += LogicBattle.BattleTool.FrameTime;
        if (waiterMpUpdateDateTime > 1)
        {
            waiterMpUpdateDateTime = 0;
            Ep += (int)LogicBattle.BattleTool.WaiterAddMp;
            if (OnWaiterEnergyChange != null)
                OnWaiterEnergyChange();
        }
    }

    /// <summary>
    /// Time-only update, with no movement, AI or buffs, scaled the same way as Update.
    /// </summary>
    public void UpdateItemUser(float deltaTime)
    {
        float  delta_time = LJMath.Round(deltaTime / ActionSpeed, 4);
        ActionTime = LJMath.Round(ActionTime + delta_time, 4);
        DeltaTime = delta_time;
    }

    /// <summary>
    /// Editor update: adds the raw frame time without dividing by ActionSpeed.
    /// </summary>
    public void UpdateEditor(float deltaTime)
    {
        ActionTime += deltaTime;
        DeltaTime = deltaTime;
    }


    /// <summary>
    /// Resolves one skill hit from user on this fighter. Negative values are damage and positive
    /// values are healing. The order is: hit roll, skill special events, crit, then the reactions
    /// to damage, and finally AddDemageDirectly.
    /// </summary>
    public void AddDemage(int demage, LogicBattleDemageManager.DemageEvent demageEvent, LogicFighter user)
    {
        LogicSkill skill = demageEvent.skill;

        float rational = 1;

        bool bmiss = true;

        float levelratio = 0;

        // Each level the target has above the skill's combined level (skill level plus energy
        // level) takes 3% off the hit chance. Example: target level 30 against a combined 25 gives
        // a penalty of 0.15.
        if (skill.SkillHitRateLevel >= 0)
        {
            levelratio = (Level - (skill.Level + skill.CostEnergyLevel)) * 0.03f;
        }

        // A skill whose SkillHitRateLevel plus its combined level reaches the target's level
        // always hits. A negative SkillHitRateLevel turns off both this check and the level
        // penalty.
        if (skill.SkillHitRateLevel >= 0 && skill.SkillHitRateLevel + skill.Level + skill.CostEnergyLevel >= Level)
        {
            bmiss = false;
        }
        else if (skill.SkillDemageType == DemageType.PHYSICAL)
        {
            //攻方命中
            float atkrational = 0;
            //防方闪避
            float defrational = 0;

            // Hit and dodge ratings follow the curve x·0.3 / (250 + x·0.3). Example: a dodge of
            // 250 gives 75/325 ≈ 0.2308, so with no hit rating and no level penalty the chance is
            // 77 and the hit lands when the roll is below 77.
            atkrational = user.AttributeFinal[101] * 0.3f / (250f + user.AttributeFinal[101] * 0.3f);
            defrational = AttributeFinal[102] * 0.3f / (250f + AttributeFinal[102] * 0.3f);
            rational = 1 + LJMath.Round(atkrational, 4) - LJMath.Round(defrational, 4) - levelratio;
            if (BattleInstance.RandomInstance.GetRandom100() < LJMath.Round(rational * 100))
            {
                bmiss = false;
            }
        }
        else if (skill.SkillDemageType == DemageType.MAGIC)
        {
            //攻方魔法命中
            float atkrational = 0;
            //防方魔法闪避
            float defrational = 0;
            atkrational = user.AttributeFinal[103] * 0.3f / (250f + user.AttributeFinal[103] * 0.3f);
            defrational = AttributeFinal[104] * 0.3f / (250f + AttributeFinal[104] * 0.3f);
            rational = 1 + LJMath.Round(atkrational, 4) - LJMath.Round(defrational, 4) - levelratio;
            if (BattleInstance.RandomInstance.GetRandom100() < LJMath.Round(rational * 100))
            {
                bmiss = false;
            }
        }
        else if (skill.SkillDemageType == DemageType.HOLY)
        {
            // Holy damage never misses. Any damage type other than physical, magic or holy misses
            // whenever the level check above fails.
            bmiss = false;
        }
        // Misses only count between opposite sides, so a same-side skill, such as a heal or buff,
        // always goes through even when its roll failed.
        if (bmiss && user.IsLeft != IsLeft)
        {
            if (OnFighterMiss != null)
                OnFighterMiss();
            return;
        }

        // Special events run before the zero check, so a skill that deals 0 still applies its
        // buffs, moves and other effects.
        SpecialEvent(demageEvent);

        if (demage == 0) return;

        bool isbaoji = false;
        if (skill.SkillDemageType == DemageType.PHYSICAL)
        {
            // Crit chance is 5% plus the curve c·0.03 / (100 + c·0.03). Example: a crit rating of
            // 1000 gives 0.05 + 30/130 ≈ 0.28, which is compared as 28. A crit multiplies the
            // value by 1.5 + attribute 109 × 0.005, whatever its sign.
            float chanceratiobj = 0.05f + (user.AttributeFinal[14] * 0.03f / (100f + user.AttributeFinal[14] * 0.03f));
            if (BattleInstance.RandomInstance.GetRandom100() < LJMath.Round(chanceratiobj * 100))
            {
                demage = (int)(demage * (1.5f + user.AttributeFinal[109] * 0.005f));
                isbaoji = true;
            }
        }
        else if (skill.SkillDemageType == DemageType.MAGIC)
        {
            float chanceratiobj = 0.05f + (user.AttributeFinal[17] * 0.03f / (100f + user.AttributeFinal[17] * 0.03f));
            if (BattleInstance.RandomInstance.GetRandom100() < LJMath.Round(chanceratiobj * 100))
            {
                demage = (int)(demage * (1.5f + user.AttributeFinal[109] * 0.005f));
                isbaoji = true;
            }
        }

        // Everything in this block applies only to damage, not to healing.
        if (demage < 0)
        {
            if (skill.SkillDemageType == DemageType.PHYSICAL)
            {
                // Life steal for physical hits: the attacker heals by damage × attribute 107 ×
                // 0.0025. Example: a 200 damage hit with 40 in attribute 107 heals the attacker by
                // 20.
                if (user.AttributeFinal[107] > 0.001f)
                {
                    user.AddDemageDirectly((int)((-demage) * user.AttributeFinal[107] * 0.0025f), skill.SkillDemageType, null, isbaoji, DemageShowType.NONE);
                    FighterSpecialDemageEvent(user, SpecialDemageEventType.SUCK_BLOOD);
                }
            }
            if (skill.SkillUseType == SkillType.NORMAL_ATTACK)
            {
                //溅射伤害
                if (user.AttributeFinal[111] > 0.001f)
                {
                    // Normal attacks pass the scaled damage and attribute 112 to the damage
                    // manager, which spreads it to other fighters.
                    BattleInstance.DemageManager.SputteringDemage((int)(demage * user.AttributeFinal[111]),
                        this, user.AttributeFinal[112], skill.SkillDemageType, isbaoji, user);
                    FighterSpecialDemageEvent(null, SpecialDemageEventType.SPUTTERING);
                }
            }


            //反弹伤害
            if (AttributeFinal[211] > 0.001f &&
                BattleInstance.RandomInstance.GetRandom100() < LJMath.Round(AttributeFinal[211] * 100))
            {
                // Rebound, reflection and both kinds of link below all use the damage before block
                // (refraction) and parry reduce it.
                user.AddDemageDirectly((int)(demage * AttributeFinal[212]), skill.SkillDemageType, null, isbaoji, DemageShowType.REBOUND);
                FighterSpecialDemageEvent(null, SpecialDemageEventType.REBOUND);
             }
            //伤害连接
            if (AttributeFinal[201] > 0.001f && demageConnectList != null && demageConnectList.Count > 0)
            {
                for (int i = 0; i < demageConnectList.Count; i++)
                {
                    float d = AttributeFinal[201];
                    if (demageConnectList[i] == this || d < 0.01f || demageConnectList[i].IsDead)
                        continue;
                    demageConnectList[i].AddDemageDirectly((int)(demage * d), skill.SkillDemageType, user, isbaoji, DemageShowType.CONNECT);
                    FighterSpecialDemageEvent(demageConnectList[i], SpecialDemageEventType.DEMAGE_CONNECT);
                }
            }

            // Soul connect splits the hit evenly across the linked list, which holds this fighter
            // too when it was one of the linking skill's targets. Example: 300 damage over 2
            // linked fighters deals 150 to each. This fighter's own direct hit is then skipped
            // further down.
            if (AttributeFinal[213] > 0.001f)
            {
                for (int i = 0; soulConnectList != null && i < soulConnectList.Count; i++)
                {
                    float r = AttributeFinal[213];
                    if (r < 0.01f || soulConnectList[i].IsDead)
                        continue;
                    soulConnectList[i].AddDemageDirectly((int)(demage * (1.0f / soulConnectList.Count)), skill.SkillDemageType, user, isbaoji, DemageShowType.SOULCONNECT);

                    if (i < soulConnectList.Count - 1)
                        soulConnectList[i].FighterSpecialDemageEvent(soulConnectList[i + 1], SpecialDemageEventType.SOUL_CONNECT);
                }
            }

            //伤害隔挡
            if (AttributeFinal[202] > 0.001f &&
                BattleInstance.RandomInstance.GetRandom100() < LJMath.Round(AttributeFinal[202] * 100))
            {
                BattleInstance.DemageManager.RefractionDemage((int)(demage * AttributeFinal[203]),
                    this, skill.SkillDemageType, isbaoji);
                demage = (int)(demage * (1 - AttributeFinal[203]));
            }



            //格挡伤害
            if ((int)AttributeFinal[204] > 0)
            {
                if (skill.SkillDemageType == DemageType.PHYSICAL)
                {
                    if (BattleInstance.RandomInstance.GetRandom100() < LJMath.Round(AttributeFinal[205] * 100))
                    {
                        demage = (int)(demage + AttributeFinal[209]);

                        if (demage > 0)
                        {
                            demage = 0;
                        }

                        demage = (int)(demage * (1 - AttributeFinal[207]));

                        AttributeFinal[204] -= 1;
                        if (AttributeFinal[204] < 0)
                        {
                            AttributeFinal[204] = 0;
                        }
                        if (demage > -0.01)
                        {
                            FighterSpecialDemageEvent(null, SpecialDemageEventType.PARRY_PHYSICAL);
                        }
                    }
                }
                else if (skill.SkillDemageType == DemageType.MAGIC)
                {
                    if (BattleInstance.RandomInstance.GetRandom100() < LJMath.Round(AttributeFinal[206] * 100))
                    {
                        demage = (int)(demage + AttributeFinal[210]);

                        if (demage > 0)
                        {
                            demage = 0;
                        }

                        demage = (int)(demage * (1 - AttributeFinal[208]));

                        AttributeFinal[204] -= 1;
                        if (AttributeFinal[204] < 0)
                        {
                            AttributeFinal[204] = 0;
                        }
                        if (demage > -0.01)
                        {
                            FighterSpecialDemageEvent(null, SpecialDemageEventType.PARRY_MAGIC);
                        }
                    }
                }
            }

            //触发特殊技能
            if (onDemageSkillProbability > 0.01f && onDemageSkill != null)
            {
                if (BattleInstance.RandomInstance.GetRandom100() < LJMath.Round(onDemageSkillProbability * 100))
                {
                    AiController.AddSpecialSkill(onDemageSkill);
                }
            }
        }

        // With soul connect active, this fighter's share has already come through the connect loop
        // above.
        if (AttributeFinal[213] <= 0.001f)
        {
            AddDemageDirectly(demage, skill.SkillDemageType, user, (int)skill.Id, isbaoji, DemageShowType.SKILL);
        }

       
        // The AI and the suffer event are notified with the final damage, after block and parry.
        if (demage < 0)
        {
            AiController.OnDemage(skill, demage);
            if (OnFighterSuffer != null)
            {
                OnFighterSuffer();
            }
        }
    }

    /// <summary>
    /// Convenience form that reports skill id 0 if this damage kills the fighter.
    /// </summary>
    public void AddDemageDirectly(int demage, DemageType type, LogicFighter attacker, bool critical, DemageShowType showtype)
    {
        AddDemageDirectly(demage, type, attacker, 0, critical, showtype);
    }

    /// <summary>
    /// Applies a settled Hp change and its side effects: immunities, buff changes, energy gain,
    /// credit to the attacker, death, Hp-threshold drops and triggers, and the damage event.
    /// </summary>
    public void AddDemageDirectly(int demage, DemageType type, LogicFighter attacker, int skill, bool critical, DemageShowType showtype)
    {
        // While State[4] is set, damage and healing are both ignored.
        if (State[4])
            return;
        // Flags 106 and 107 block physical and magic damage respectively. Healing of either type
        // still passes.
        if (demage < 0)
        {
            if (State[106] &&
                type == DemageType.PHYSICAL)
            {
                if (OnFighterDemageImm != null)
                    OnFighterDemageImm(true);
                return;
            }
            else if (State[107] &&
                    type == DemageType.MAGIC)
            {
                if (OnFighterDemageImm != null)
                    OnFighterDemageImm(false);
                return;
            }

        }

        // Hp is stored as a fraction of max Hp before and after the change so the threshold checks
        // below can detect a crossing.
        float barold = Hp / AttributeFinal[11];

        if (demage < 0)
        {
            demage = BuffController.OnDemage(demage, type);
        }

        if (demage < 0 && !IsDead)
        {

            float ratio = 1;

            if (BattleInstance.BattleType == BattleType.NORMAL || BattleInstance.BattleType == BattleType.EliteFuben)
            {
                ratio = LogicBattle.BattleTool.DemageEnergyRatioPve;
            }
            else if (BattleInstance.BattleType == BattleType.PVP)
            {
                ratio = LogicBattle.BattleTool.DemageEnergyRatioPvp;
            }
            else if (BattleInstance.BattleType == BattleType.DUNGEON)
            {
                ratio = LogicBattle.BattleTool.DemageEnergyRatioDungeons;
            }
            else if (BattleInstance.BattleType == BattleType.VIRTURL)
            {
                ratio = LogicBattle.BattleTool.DemageEnergyRatioVirtual;
            }

            // Damage taken builds energy in proportion to the share of max Hp lost, scaled by the
            // ratio for the battle type; other battle types keep a ratio of 1. Example: 100 damage
            // on 1000 max Hp, with a FinalSkillEnergy of 1000 and a ratio of 1, gives -100, so Ep
            // rises by 100.
            int energy = LJMath.Round((((demage * 1.0f) / AttributeFinal[11]) * LogicBattle.BattleTool.FinalSkillEnergy * ratio));

            Ep -= energy;

            if (Ep > LogicBattle.BattleTool.MaxEnergy)
            {
                Ep = LogicBattle.BattleTool.MaxEnergy;
            }

            if (attacker != null)
            {
                // The attacker's AttackDemage rises by the damage dealt. When the attacker is a
                // summon, its master is credited as well.
                attacker.AttackDemage -= demage;
                if (attacker.SummonMaster != null)
                {
                    attacker.SummonMaster.AttackDemage -= demage;
                    attacker.AttackDemage -= demage;
                }
            }

            FighterEnergyChange();

        }
        if (!IsDead)
        {
            Hp += demage;

            if (Hp > LJMath.Round(AttributeFinal[11]))
            {
                Hp = LJMath.Round(AttributeFinal[11]);
            }
            else if (Hp <= 0)
            {
                // State[6] stops the fighter at 1 Hp instead of killing it. Dead is only reached
                // while the fighter is still alive.
                if (State[6])
                {
                    Hp = 1;
                }
                else
                {
                    Dead(attacker, skill);
                }
            }
        }

        float barnew = Hp / AttributeFinal[11];
        if (hpDropItems != null && hpDropItems.Count > 0)
        {
            // Drops each item whose Hp fraction lies strictly between the old and new fraction, on
            // the way down only, then removes it; the loop runs backwards so RemoveAt does not
            // skip entries. Example: a threshold of 0.5 with Hp going from 600 to 400 of 1000
            // drops the item.
            for (int i = hpDropItems.Count - 1; i >= 0; i--)
            {
                if (LJMath.Round(barold - hpDropItems[i].Hp, 4) > 0.00001f && LJMath.Round(barnew - hpDropItems[i].Hp, 4) < -0.00001f)
                {
                    Vector2 dorppos = Position;
                    if (dropAtCenter == EDropCenter.RIGHT_CENTER)
                    {
                        dorppos = new Vector2(BattleTool.Instance.RightCenter.x, BattleTool.Instance.RightCenter.y);
                    }
                    else if (dropAtCenter == EDropCenter.LEFT_CENTER)
                    {
                        dorppos = new Vector2(BattleTool.Instance.LeftCenter.x, BattleTool.Instance.LeftCenter.y);
                    }
                    else if (dropAtCenter == EDropCenter.CENTER)
                    {
                        dorppos = new Vector2((BattleTool.Instance.RightCenter.x + BattleTool.Instance.LeftCenter.x) * 0.5f, (BattleTool.Instance.RightCenter.y + BattleTool.Instance.LeftCenter.y) * 0.5f);

                    }
                    BattleInstance.DropItem(hpDropItems[i].Item, dorppos);
                    hpDropItems.RemoveAt(i);
                }
            }
        }

        // The Hp-change skill fires on each downward crossing of its threshold and is not
        // consumed, so healing back above the threshold lets it fire again.
        if (isOnHpchangeSkill && OnHpChangeSkill != null && LJMath.Round(barold - onHpchangeSkillHp, 4) > 0.00001f &&
            LJMath.Round(barnew - onHpchangeSkillHp, 4) < -0.00001f)
        {
            AiController.AddSpecialSkill(OnHpChangeSkill);
        }

        // Listeners get the amount after buffs changed it but before the max-Hp cap.
        if (OnFighterDemage != null)
            OnFighterDemage(demage, critical, showtype);
    }

    /// <summary>
    /// Kills the fighter, unless its revival trigger fires first. id is the skill that dealt the
    /// killing blow, and it is passed on to OnFighterDead.
    /// </summary>
    public void Dead(LogicFighter attacker, int id)
    {
        // Revival: the fighter stays at its current Hp and is not marked dead. It becomes
        // unselectable and unable to act until OnRevival. The chance is set to 0, so it fires at
        // most once until AddSpecialSkillEvent sets it again.
        if (onRevivalSkillProbability > 0.01f && onRevivalSpecialEventSkill != null)
        {
            if (BattleInstance.RandomInstance.GetRandom100() < LJMath.Round(onRevivalSkillProbability * 100))
            {
                State[4] = true;
                State[1] = true;
                RevivalState = DeadState.Dead;
                onRevivalSkillProbability = 0;
                AiController.AddSpecialSkill(onRevivalSpecialEventSkill);
                AiController.UseSpecialSkill();
                AiController.SetFighterDead();
                if (OnFighterDead != null)
                    OnFighterDead(id, DeadType.WAITREVIVAL);
                return;
            }
        }

        Hp = 0;

        Ep = 0;

        if (OnFighterEnergyChange != null)
        {
            OnFighterEnergyChange();
        }

        IsDead = true;

        // Kill energy goes to the attacker only when this fighter is not a summon and bekillEpType
        // is EP300, and it is capped at MaxEnergy.
        if (attacker != null && SummonMaster == null && bekillEpType == EBekillEnergyType.EP300)
        {
            attacker.Ep += LogicBattle.BattleTool.KillEnergy;
            if (attacker.Ep > LogicBattle.BattleTool.MaxEnergy)
                attacker.Ep = LogicBattle.BattleTool.MaxEnergy;
            if (attacker.OnFighterEnergyChange != null)
                attacker.OnFighterEnergyChange();
            if (attacker.OnFighterKill != null)
                attacker.OnFighterKill();
        }

        // Death drops go to the fighter's position or to the side or battlefield centre named by
        // dropAtCenter. Unlike hpDropItems, the list is not emptied.
        if (deadDropItem != null && deadDropItem.Count > 0)
        {
            for (int i = 0; i < deadDropItem.Count; i++)
            {
                Vector2 dorppos = Position;
                if (dropAtCenter == EDropCenter.RIGHT_CENTER)
                {
                    dorppos = new Vector2(BattleTool.Instance.RightCenter.x, BattleTool.Instance.RightCenter.y);
                }
                else if (dropAtCenter == EDropCenter.LEFT_CENTER)
                {
                    dorppos = new Vector2(BattleTool.Instance.LeftCenter.x, BattleTool.Instance.LeftCenter.y);
                }
                else if (dropAtCenter == EDropCenter.CENTER)
                {
                    dorppos = new Vector2((BattleTool.Instance.RightCenter.x + BattleTool.Instance.LeftCenter.x) * 0.5f, (BattleTool.Instance.RightCenter.y + BattleTool.Instance.LeftCenter.y) * 0.5f);

                }

                BattleInstance.DropItem(deadDropItem[i], dorppos);
            }
        }
        bool isonbekill = false;
        // If an on-be-killed skill is set, the on-dead skill is never tried. A killer on the
        // fighter's own side skips the roll and reports the death as BEKILL; otherwise the death
        // is reported as SELFKILL. Either triggered skill, once it fires, has its chance set to 0.
        if (OnBeKillProbability > 0.01f && OnBeKill != null)
        {
            if (attacker != null && attacker.IsLeft == IsLeft)
            {
                isonbekill = true;
            }
            else if (BattleInstance.RandomInstance.GetRandom100() < LJMath.Round(OnBeKillProbability * 100))
            {
                OnBeKillProbability = 0;
                AiController.AddSpecialSkill(OnBeKill);
                AiController.UseSpecialSkill();
            }
        }
        else if (onDeadSkillProbability > 0.01f && onDeadSpecialEventSkill != null)
        {
            if (BattleInstance.RandomInstance.GetRandom100() < LJMath.Round(onDeadSkillProbability * 100))
            {
                onDeadSkillProbability = 0;
                AiController.AddSpecialSkill(onDeadSpecialEventSkill);
                AiController.UseSpecialSkill();
            }
        }

        if (OnFighterDead != null)
            OnFighterDead(id, isonbekill ? DeadType.BEKILL : DeadType.SELFKILL);

        // When the AI has a replacement fighter lined up, the battle swaps it in after the death
        // has been reported.
        if (AiController.CurChangeFighter != null)
        {
            BattleInstance.ChangeFighter(this, AiController.CurChangeFighter);

        }
    }


    /// <summary>
    /// Loads the buff definition at the given level and hands it to the buff controller, with the
    /// attacker as its source.
    /// </summary>
    public void AddBuff(int id, LogicFighter attacker, int level)
    {
        BuffController.AddBuff(LogicBattle.BattleTool.LoadBuff(id, level), attacker);
    }

    public void ChangeSkill(int skill1, int skill2)
    {
        AiController.ChangeSkill(skill1, skill2);
    }

    public void ChangeSkill(int skill1, int skill2, int index)
    {
        AiController.ChangeSkill(skill1, skill2, index);
    }


    /// <summary>
    /// Pushes a model id onto the stack and shows it.
    /// </summary>
    public void ChangeModel(int model)
    {
        changeModelIds.Add(model);
        if (OnFighterChangeModel != null)
            OnFighterChangeModel(model);
    }

    /// <summary>
    /// Removes one occurrence of id from the stack. If the stack is now empty the fighter reverts
    /// to its own model; otherwise it shows the newest remaining model. Example: [5, 7] without 7
    /// shows 5.
    /// </summary>
    public void RechangeModel(int id)
    {
        if (changeModelIds.Count == 0)
            return;
        else
            changeModelIds.Remove(id);
        if (changeModelIds.Count == 0)
        {
            if (OnFighterRechangeModel != null)
                OnFighterRechangeModel();
        }
        else
        {
            if (OnFighterChangeModel != null)
                OnFighterChangeModel(changeModelIds[changeModelIds.Count - 1]);
        }
    }

    /// <summary>
    /// Fires the revert event when any model change is active, but leaves changeModelIds as it is.
    /// ReInit and CHANGE_ALLSKILL are what clear it.
    /// </summary>
    public void RechangeModel()
    {
        if (changeModelIds.Count == 0)
            return;
        else
        {
            if (OnFighterRechangeModel != null)
                OnFighterRechangeModel();
        }
    }

    /// <summary>
    /// Clears the on-damage, on-HP-change, on-dead and on-be-killed triggers. The revival trigger
    /// is left in place.
    /// </summary>
    public void RechangeSpecialSkill()
    {
        OnBeKill = null;
        OnBeKillProbability = 0;
        onDeadSpecialEventSkill = null;
        onDemageSkill = null;
        onDemageSkillProbability = 0;
        onDeadSkillProbability = 0;
        isOnHpchangeSkill = false;
        OnHpChangeSkill = null;
        onHpchangeSkillHp = 0;
    }

    /// <summary>
    /// Loads the skill for one trigger kind and replaces whatever was set before. For ON_HPCHANGE,
    /// p is the Hp fraction threshold; for every other kind it is a 0-1 chance.
    /// </summary>
    public void AddSpecialSkillEvent(int id, float p, SpecialSkillUseType type, int level)
    {
        if (type == SpecialSkillUseType.ON_DEMAGE)
        {
            onDemageSkill = LogicBattle.BattleTool.LoadSkill(id, level ,null);
            onDemageSkillProbability = p;
        }
        else if (type == SpecialSkillUseType.ON_HPCHANGE)
        {
            OnHpChangeSkill = LogicBattle.BattleTool.LoadSkill(id, level, null);
            isOnHpchangeSkill = true;
            onHpchangeSkillHp = p;
        }
        else if (type == SpecialSkillUseType.ON_DEAD)
        {
            onDeadSpecialEventSkill = LogicBattle.BattleTool.LoadSkill(id, level, null);
            onDeadSkillProbability = p;
        }
        else if (type == SpecialSkillUseType.ON_BEKILL)
        {
            OnBeKill = LogicBattle.BattleTool.LoadSkill(id, level, null);
            OnBeKillProbability = p;
        }
        else if (type == SpecialSkillUseType.ON_REVIVAL)
        {
            onRevivalSpecialEventSkill = LogicBattle.BattleTool.LoadSkill(id, level, null);
            onRevivalSkillProbability = p;
        }

    }

    /// <summary>
    /// Rolls the skill's special-event chance once per hit, then runs each event whose friend flag
    /// matches whether the user and this fighter were born on the same side.
    /// </summary>
    private void SpecialEvent(LogicBattleDemageManager.DemageEvent demageEvent)
    {
        LogicSkill skill = demageEvent.skill;

        if (BattleInstance.RandomInstance.GetRandom100() < LJMath.Round(skill.SpecialEventProbability * 100))
        {
            // Adds one empty argument to the skill itself when it has none, so a single event can
            // read index 0. SpecialEventArgument and SpecialEventIsFriend need at least as many
            // entries as SpecialEvent.
            if (skill.SpecialEventArgument.Count == 0)
            {
                skill.SpecialEventArgument.Add(string.Empty);
            }
            for (int i = 0; i < skill.SpecialEvent.Count; i++)
            {
                if (skill.SpecialEventIsFriend[i] != (demageEvent.user.IsBornLeft == IsBornLeft))
                    continue;
                SingleSpecialEvent(demageEvent,skill.SpecialEvent[i], skill.SpecialEventArgument[i]);
            }
        }
    }

    /// <summary>
    /// Runs one special event. Its fields are separated by ';', and sub-fields within a field by
    /// '|'. Levels come from the skill level plus the energy level. Some cases change this fighter,
    /// some the user, and some every target of the event.
    /// </summary>
    private void SingleSpecialEvent(LogicBattleDemageManager.DemageEvent demageEvent, SkillSpecialEventType type, string argu)
    {
        string[] args = argu.Split(';');
        LogicSkill skill = demageEvent.skill;
        switch (type)
        {
            case SkillSpecialEventType.DEMAGE:
                {
                    // Extra damage from the damage formula: field 0 is an int, and field 1 is a
                    // '|' list handed to StringToConvert.
                    int demage = BattleInstance.DemageManager.DemageFormula(demageEvent.user, this, int.Parse(args[0]), LogicBattle.BattleTool.StringToConvert(args[1], '|'), skill.Level + skill.CostEnergyLevel);
                    AddDemageDirectly(demage, skill.SkillDemageType, demageEvent.user, false, DemageShowType.SKILL);
                }
                break;
            case SkillSpecialEventType.BUFF:
                for (int i = 0; i < args.Length; i++)
                {
                    AddBuff(int.Parse(args[i]), demageEvent.user, skill.Level + (int)skill.CostEnergyLevel);
                }
                break;
            case SkillSpecialEventType.MOVE:
                // The teleports move the user, not this fighter. Forward puts the user 1 unit from
                // this fighter on the user's side, Back puts it 1 unit past this fighter on the
                // far side, and Body puts it on the first target's position.
                if (argu == "Teleport_Forward")
                {
                    Vector2 backdir = Position - demageEvent.user.Position;
                    demageEvent.user.Position = Position - backdir.NormalizedVector();
                    demageEvent.user.LastPosition = demageEvent.user.Position;
                    if (OnFighterTeleport != null)
                    {
                        OnFighterTeleport();
                    }
                }
                else if (argu == "Teleport_Back")
                {
                    Vector2 backdir = Position - demageEvent.user.Position;
                    demageEvent.user.Position = Position + backdir.NormalizedVector();
                    demageEvent.user.LastPosition = demageEvent.user.Position;
                    if (OnFighterTeleport != null)
                    {
                        OnFighterTeleport();
                    }
                }
                else if (argu == "Body")
                {
                    demageEvent.user.Position = demageEvent.targets[0].Position;
                    demageEvent.user.LastPosition = demageEvent.user.Position;

                    if (OnFighterTeleport != null)
                    {
                        OnFighterTeleport();
                    }
                }
                else if (args[0] == "Charge")
                {
                    Vector2 dir = demageEvent.user.Position - demageEvent.targets[0].Position;
                    string[] param = args[1].Split('|');
                    float speed = float.Parse(param[0]);
                    float dis = float.Parse(param[1]);
                    if (LJMath.Round(dir.SqrLength() - dis * dis, 4) > 0.00001f)
                    {
                        demageEvent.user.movedTargetPos = demageEvent.targets[0].Position + dir.NormalizedVector() * dis;
                        demageEvent.user.LastPosition = demageEvent.user.Position;
                        demageEvent.user.beMovedSpeed = speed;
                        demageEvent.user.IfBeMoved = true;
                    }
                }
                else if (args[0] == "Back")
                {
                    // Back ("Back;time"): returns the user to where its skill began. The time is
                    // multiplied by this fighter's ActionSpeed, and the speed is set to distance /
                    // time.
                    Vector2 dir = demageEvent.user.Position - demageEvent.user.SkillStartPosition;
                    float time = LJMath.Round(float.Parse(args[1]) * ActionSpeed, 4);
                    demageEvent.user.movedTargetPos = demageEvent.user.SkillStartPosition;
                    demageEvent.user.LastPosition = demageEvent.user.Position;
                    demageEvent.user.beMovedSpeed = dir.Length() / time;
                    demageEvent.user.IfBeMoved = true;
                }
                else if (args[0] == "DistanceJump")
                {
                    // DistanceJump moves the user the given distance toward the first target,
                    // however far away it is.
                    Vector2 dir = demageEvent.targets[0].Position - demageEvent.user.Position;
                    string[] param = args[1].Split('|');
                    float speed = float.Parse(param[0]);
                    float dis = float.Parse(param[1]);
                    demageEvent.user.movedTargetPos = demageEvent.user.Position + dir.NormalizedVector() * dis;
                    demageEvent.user.LastPosition = demageEvent.user.Position;
                    demageEvent.user.beMovedSpeed = speed;
                    demageEvent.user.IfBeMoved = true;
                }


                break;
            case SkillSpecialEventType.BEMOVED:
                // State[105] makes this fighter immune to forced moves. A missing key counts as
                // not immune.
                if (!State.ContainsKey(105) || !State[105])
                {
                    if (args[0] == "Back")
                    {
                        IfBeMoved = true;
                        Vector2 dir = Position - demageEvent.user.Position;
                        string[] param = args[1].Split('|');
                        float speed = float.Parse(param[0]);
                        float dis = float.Parse(param[1]);
                        // Knockback pushes this fighter away from the user, keeps x within [0, 21]
                        // and cancels its current skill display.
                        movedTargetPos = Position + dir.NormalizedVector() * dis;

                        if (movedTargetPos.x < 0)
                            movedTargetPos.x = 0;
                        else if (movedTargetPos.x > 21f)
                            movedTargetPos.x = 21f;


                        LastPosition = Position;
                        beMovedSpeed = speed;
                        FighterSkillEnd();
                    }
                    else if (args[0] == "Hook")
                    {
                        IfBeMoved = true;
                        Vector2 dir = Position - demageEvent.user.Position;
                        float speed = float.Parse(args[1]);
                        // Hook pulls this fighter to 1 unit from the user, on the side where it
                        // stood.
                        movedTargetPos = demageEvent.user.Position + dir.NormalizedVector();
                        LastPosition = Position;
                        beMovedSpeed = speed;
                    }
                }
                break;
            case SkillSpecialEventType.SOMMON:
                // The first field is "id|dx|dy|checkid". The offsets are added to this fighter's
                // position, with dx mirrored by the user's side, and only when at least 3 parts
                // are given.
                Vector2 sommondpos = Position;
                string[] pos = args[0].Split('|');
                if (pos.Length > 2)
                {
                    if (demageEvent.user.IsLeft)
                    {
                        sommondpos.x += float.Parse(pos[1]);
                    }
                    else
                    {
                        sommondpos.x -= float.Parse(pos[1]);
                    }
                    sommondpos.y += float.Parse(pos[2]);
                }
                // With a checkid, the summon uses the level of whichever replaced skill slot
                // matches it and has a positive id and level; if neither slot matches, nothing is
                // summoned.
                if (pos.Length > 3)
                {
                    int checkid = int.Parse(pos[3]);
                    //使用技能替换招式
                    if (skill.skilldate.skillid1 == checkid
                        && skill.skilldate.skillid1 > 0
                        && skill.skilldate.skilllevel1 > 0
                        && skill.skilldate.bReplace)
                    {
                        BattleInstance.Sommon(int.Parse(pos[0]), demageEvent.user, skill.skilldate.skilllevel1, sommondpos);
                    }
                    else if (skill.skilldate.skillid2 == checkid
                      && skill.skilldate.skillid2 > 0
                      && skill.skilldate.skilllevel2 > 0
                      && skill.skilldate.bReplace)
                    {
                        BattleInstance.Sommon(int.Parse(pos[0]), demageEvent.user, skill.skilldate.skilllevel2, sommondpos);
                    }
                }
                else
                {
                    BattleInstance.Sommon(int.Parse(pos[0]), demageEvent.user, skill.Level + (int)skill.CostEnergyLevel, sommondpos);
                }
                break;
            case SkillSpecialEventType.COPY:
                BattleInstance.Copy(this, demageEvent.user);
                break;
            case SkillSpecialEventType.REFRESH_CD:
                for (int i = 0; i < args.Length; i++)
                {
                    AiController.RefreshSkillCd(int.Parse(args[i]));
                }
                break;
            case SkillSpecialEventType.DISPERSE:
                if (args[0] == "One")
                {
                    BuffController.DisperseBuffOne(args[1] == "Friend");
                }
                else if (args[0] == "All")
                {
                    BuffController.DisperseBuffAll(args[1] == "Friend");
                }
                break;
            case SkillSpecialEventType.DEMAGE_CONNECT:
                // Every non-null target's list becomes the full target list, itself included;
                // AddDemage skips self and dead entries when it shares damage. The events then
                // link the first target to each of the others.
                for (int i = 0; i < demageEvent.targets.Count; i++)
                {
                    if (demageEvent.targets[i] != null)
                    {
                        demageEvent.targets[i].demageConnectList.Clear();
                        for (int j = 0; j < demageEvent.targets.Count; j++)
                        {
                            demageEvent.targets[i].demageConnectList.Add(demageEvent.targets[j]);
                        }
                    }
                }

                if (demageEvent.targets.Count > 0 && demageEvent.targets[0] != null)
                {
                    for (int i = 1; i < demageEvent.targets.Count; i++)
                    {
                        if (demageEvent.targets[i] != null)
                            demageEvent.targets[0].FighterSpecialDemageEvent(demageEvent.targets[i],
                                SpecialDemageEventType.DEMAGE_CONNECT);
                    }
                }

                break;
            case SkillSpecialEventType.SOUL_CONNECT:

                // Built the same way as the damage links. The events chain each fighter to the
                // next in order, and the first target must not be null.
                for (int i = 0; i < demageEvent.targets.Count; i++)
                {
                    if (demageEvent.targets[i] != null)
                    {
                        demageEvent.targets[i].soulConnectList.Clear();
                        for (int j = 0; j < demageEvent.targets.Count; j++)
                        {
                            demageEvent.targets[i].soulConnectList.Add(demageEvent.targets[j]);
                        }
                    }
                }

                for (int i = 0; i < demageEvent.targets[0].soulConnectList.Count; i++)
                {
                    if (demageEvent.targets[0].soulConnectList[i] != null)
                        if (i < demageEvent.targets[0].soulConnectList.Count - 1)
                            demageEvent.targets[0].soulConnectList[i].FighterSpecialDemageEvent(demageEvent.targets[0].soulConnectList[i + 1],
                                SpecialDemageEventType.SOUL_CONNECT);
                }
                break;
            case SkillSpecialEventType.SUCK_ENERGY:
                // Takes a × level + b energy from this fighter, but no more than it has, and gives
                // it to the user, capped at MaxEnergy. Example: "2|10" at level 5 moves 20 energy.
                string[] se_params = args[0].Split('|');
                int energy = (int)(float.Parse(se_params[0]) * (skill.Level + (int)skill.CostEnergyLevel) + float.Parse(se_params[1]));
                if (energy > Ep)
                {
                    energy = Ep;
                }
                Ep -= energy;
                demageEvent.user.Ep += energy;
                if (demageEvent.user.Ep > LogicBattle.BattleTool.MaxEnergy)
                    demageEvent.user.Ep = (int)LogicBattle.BattleTool.MaxEnergy;
                demageEvent.user.FighterEnergyChange();
                FighterEnergyChange();
                break;
            case SkillSpecialEventType.ENERGY:
                string[] e_params = args[0].Split('|');
                // Adds a × level + b energy with int fields; the result may be negative, and no
                // cap is applied here.
                int delta = int.Parse(e_params[0]) * (skill.Level + (int)skill.CostEnergyLevel) + int.Parse(e_params[1]);
                Ep += delta;
                FighterEnergyChangeValue(delta);
                break;
            case SkillSpecialEventType.REBOUND_SHOOT:
                for (int i = 0; i < demageEvent.targets.Count; i++)
                {
                    // The optional ninth field defaults to 0. One shot is started for each target.
                    int sub = args.Length > 8 ? int.Parse(args[8]) : 0;
                    BattleInstance.DemageManager.ReboundShootDemage(byte.Parse(args[0]), LogicBattle.BattleTool.StringToConvert(args[1], '|'),
                        demageEvent.user, demageEvent.targets[i], byte.Parse(args[2]), float.Parse(args[3]), float.Parse(args[4]), float.Parse(args[5]),
                        (SkillSpecialEventType)byte.Parse(args[6]), args[7], demageEvent.skill.SkillDemageType, skill.Level + (int)skill.CostEnergyLevel, sub);
                }
            
                break;
            case SkillSpecialEventType.CHANGE_ALLSKILL:
                // Replaces the whole skill set when at least two fields are given: field 0 is the
                // final skill, field 1 the normal attack, and the rest are other skills, each as
                // "id|level". The AI controller is rebuilt, and buffs and model changes are
                // cleared, even when no skills were given.
                AiController.StopSkill();
                if (args.Length > 1)
                {
                    string[] skilldata = args[0].Split('|');
                    SkillDate date = new SkillDate();
                    date.battleSkillId = int.Parse(skilldata[0]);
                    date.skillLevel = int.Parse(skilldata[1]);
                    FinalSkill = date;

                    skilldata = args[1].Split('|');
                    date = new SkillDate();
                    date.battleSkillId = int.Parse(skilldata[0]);
                    date.skillLevel = int.Parse(skilldata[1]);
                    NormalAttack = date;

                    OtherSkills.Clear();
                    for (int i = 2; i < args.Length; i++)
                    {
                        skilldata = args[i].Split('|');
                        date = new SkillDate();
                        date.battleSkillId = int.Parse(skilldata[0]);
                        date.skillLevel = int.Parse(skilldata[1]);
                        OtherSkills.Add(date);
                    }
                }
                AiController = new LogicFighterAIController(this, false);
                BuffController.RemoveAllBuff();
                changeModelIds.Clear();
                break;
            case SkillSpecialEventType.REVIVAL:
                for (int i = 0; i < demageEvent.targets.Count; i++)
                {
                    // Each target finishes a revival only if it is waiting in DeadState.Dead.
                    demageEvent.targets[i].OnRevival();
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Smaller event runner with '~' as the field separator and the level passed in by the caller.
    /// Only BUFF, SUCK_ENERGY and ENERGY do anything, and SUCK_ENERGY and ENERGY follow the same
    /// formulas as above.
    /// </summary>
    public void SecondSpecialEvent(LogicFighter attacker, SkillSpecialEventType type, string argu, int level)
    {
        string[] args = argu.Split('~');
        switch (type)
        {
            case SkillSpecialEventType.BUFF:
                for (int i = 0; i < args.Length; i++)
                {
                    AddBuff(int.Parse(args[i]), attacker, level);
                }
                break;
            case SkillSpecialEventType.SUCK_ENERGY:
                string[] params1 = args[0].Split('|');
                int energy = (int)(float.Parse(params1[0]) * level + float.Parse(params1[1]));
                if (energy > Ep)
                {
                    energy = Ep;
                }
                Ep -= energy;
                attacker.Ep += energy;
                if (attacker.Ep > LogicBattle.BattleTool.MaxEnergy)
                    attacker.Ep = (int)LogicBattle.BattleTool.MaxEnergy;
                attacker.FighterEnergyChange();
                FighterEnergyChange();
                break;
            case SkillSpecialEventType.ENERGY:
                string[] params2 = args[0].Split('|');
                int ep = int.Parse(params2[0]) * level + int.Parse(params2[1]);
                Ep += ep;
                FighterEnergyChangeValue(ep);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Skill start and end notifications are suppressed for a dead fighter.
    /// </summary>
    public void FighterSkillBegin(LogicSkill skill)
    {
        if (OnFighterSkillBegin != null && !IsDead)
        {
            OnFighterSkillBegin(skill);
        }
    }

    public void FighterSkillEnd()
    {
        if (OnFighterSkillEnd != null && !IsDead)
        {
            OnFighterSkillEnd();
        }
    }

    public void FighterBuff(LogicBuff buff, bool isbegin)
    {
        if (OnFighterBuff != null)
        {
            OnFighterBuff(buff, isbegin);
        }
    }

    public void FighterSkillMap(Vector2 pos, Vector2 forward, LogicSkill skill)
    {
        if (OnFighterSkillMap != null)
        {
            OnFighterSkillMap(pos, forward, skill);
        }
    }

    public void FighterAoeHit(LogicSkill skill, LogicFighter attacker)
    {
        if (OnFighterSkillAoeHit != null)
        {
            OnFighterSkillAoeHit(skill, attacker);
        }
    }

    public void FighterEnergyChange()
    {
        if (OnFighterEnergyChange != null)
        {
            OnFighterEnergyChange();
        }
    }

    public void FighterEnergyChangeValue(int Energy)
    {
        if (OnFighterEnergyChangeValue != null)
            OnFighterEnergyChangeValue(Energy);
    }

    public void FighterSpecialDemageEvent(LogicFighter target, SpecialDemageEventType type)
    {
        if (OnFighterSpecialDemageEvent != null)
        {
            OnFighterSpecialDemageEvent(target, type);
        }
    }

    public void FighterReboundShoot(LogicFighter target, int id)
    {
        if (OnFighterReboundShoot != null)
        {
            OnFighterReboundShoot(target, id );
        }
    }

    public void FighterIndexChange()
    {
        if (OnFighterIndexChange != null)
            OnFighterIndexChange();
    }

    public void FighterSuckDamage(string strKey)
    {
        if (OnFighterSuckDamage != null)
            OnFighterSuckDamage(strKey);
    }

    /// <summary>
    /// One-line summary of camp, index, Hp, Ep, ActionTime, level, position and body radius.
    /// </summary>
    public string GetLog()
    {
        return string.Format("[camp:{0},index:{1},hp:{2},ep:{3},action time:{4} Level:{5} Pos:{6} bodyRadius:{7}]",
                                         IsBornLeft ? "left" : "right",
                                          Index,
                                          Hp,
                                          Ep,
                                          ActionTime,
                                          Level,
                                          Position.GetLog(),
                                          bodyRadius);
    }
}
