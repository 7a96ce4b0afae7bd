using System.Collections.Generic;
using LogicBattleTool;
using LogicBattleTool.Math;

/// <summary>
/// One timed effect on a fighter, made from a buff table row. Its Effect text holds numbers
/// separated by '|' (or ','), read by type:
/// ATTRIBUTE "attr|percent|percentPerLevel|value|valuePerLevel", STATE "state" or "9|model",
/// DEMAGE "interval|formula|arg..." (damage or healing each interval by the damage formulas),
/// CHANGE_SKILL "oldSkill|newSkill", CHANGE_MODEL "model", HALO "buff|range" (gives the buff each
/// second to its side's fighters in range), SPECIAL_SKILL "skill|probability|useType",
/// ADD_SKILL "skill", SHELL "shellType|value" (value in percent of max HP, a hit count for
/// DEFENCENUM). AllTime 0 or less lasts until removed.
/// </summary>
public class LogicBuff
{
    public int Id;
    public int SubId;
    public int ActionId;
    public float AllTime;
    public bool CanDisperse;
    public bool IsFriend;
    public BuffType Type;
    public DemageType DemageType;
    public string Effect;
    public int Level;

    public object BuffPara;

    public LogicFighter Attacker;
    public LogicFighter Fighter;

    public float timeNow;

    private List<float> args;
    private float tickTime;
    private float shellLeft;

    public LogicBuff(int id, int subId, int actionId, float allTime, bool canDisperse, bool isFriend, BuffType type, DemageType demageType, string effect, int level)
    {
        Id = id;
        SubId = subId;
        ActionId = actionId;
        AllTime = allTime;
        CanDisperse = canDisperse;
        IsFriend = isFriend;
        Type = type;
        DemageType = demageType;
        Effect = effect;
        Level = level;
        timeNow = allTime;

        args = LogicBattle.BattleTool.StringToConvert(effect == null ? string.Empty : effect.Replace(',', '|'), '|');
        if (Type == BuffType.ATTRIBUTE)
        {
            BuffPara = new LogicAttrBuffPara(args);
        }
        else if (Type == BuffType.STATE)
        {
            BuffPara = new LogicStateBuffPara(args);
        }
        else if (Type == BuffType.SPECIAL_SKILL)
        {
            BuffPara = new LogicSpecialSkillBuffPara(args);
        }
    }

    private float Arg(int i)
    {
        return i < args.Count ? args[i] : 0f;
    }

    /// <summary>
    /// Starts what the buff does beyond attributes and states.
    /// </summary>
    public void OnAddBuff()
    {
        tickTime = 0;
        switch (Type)
        {
            case BuffType.STATE:
                LogicStateBuffPara state = (LogicStateBuffPara)BuffPara;
                if (state.StateType == BuffStateType.SHEEP && state.ModelId > 0)
                {
                    Fighter.ChangeModel(state.ModelId);
                }
                break;
            case BuffType.CHANGE_SKILL:
                Fighter.ChangeSkill((int)Arg(0), (int)Arg(1));
                break;
            case BuffType.CHANGE_MODEL:
                Fighter.ChangeModel((int)Arg(0));
                break;
            case BuffType.SPECIAL_SKILL:
                LogicSpecialSkillBuffPara special = (LogicSpecialSkillBuffPara)BuffPara;
                Fighter.AddSpecialSkillEvent(special.SkillId, special.Probability, special.UseType, Level);
                break;
            case BuffType.ADD_SKILL:
                Fighter.AiController.AddSkill((int)Arg(0), Level);
                break;
            case BuffType.SHELL:
                if ((ShellType)(int)Arg(0) == ShellType.DEFENCENUM)
                {
                    shellLeft = Arg(1);
                }
                else
                {
                    shellLeft = LJMath.Round(Fighter.AttributeFinal[(int)FighterAttribute.MaxHp] * Arg(1) / 100f, 2);
                }
                break;
        }
    }

    /// <summary>
    /// Runs the buff for deltaTime; true once its time is up.
    /// </summary>
    public bool OnUpdate(float deltaTime)
    {
        if (Type == BuffType.DEMAGE || Type == BuffType.HALO)
        {
            float interval = Type == BuffType.DEMAGE ? Arg(0) : 1f;
            if (interval < 0.01f)
            {
                interval = 1f;
            }
            tickTime = LJMath.Round(tickTime + deltaTime, 4);
            while (tickTime - interval > -LJMath.Epsilon && !Fighter.IsDead)
            {
                tickTime = LJMath.Round(tickTime - interval, 4);
                if (Type == BuffType.DEMAGE)
                {
                    Tick();
                }
                else
                {
                    Halo();
                }
            }
        }

        if (AllTime <= 0)
        {
            return false;
        }
        timeNow = LJMath.Round(timeNow - deltaTime, 4);
        return timeNow < LJMath.Epsilon;
    }

    /// <summary>
    /// Ends what OnAddBuff started.
    /// </summary>
    public void OnRemoveBuff()
    {
        switch (Type)
        {
            case BuffType.STATE:
                LogicStateBuffPara state = (LogicStateBuffPara)BuffPara;
                if (state.StateType == BuffStateType.SHEEP && state.ModelId > 0)
                {
                    Fighter.RechangeModel(state.ModelId);
                }
                break;
            case BuffType.CHANGE_SKILL:
                Fighter.AiController.ReChangeSkill((int)Arg(0));
                break;
            case BuffType.CHANGE_MODEL:
                Fighter.RechangeModel((int)Arg(0));
                break;
            case BuffType.SPECIAL_SKILL:
                Fighter.RechangeSpecialSkill();
                break;
            case BuffType.ADD_SKILL:
                Fighter.AiController.RemoveSkill((int)Arg(0));
                break;
        }
    }

    /// <summary>
    /// One interval of a DEMAGE buff: the formula's damage (negative) or healing (positive).
    /// </summary>
    private void Tick()
    {
        List<float> formulaArgs = new List<float>();
        for (int i = 2; i < args.Count; i++)
        {
            formulaArgs.Add(args[i]);
        }
        LogicFighter user = Attacker != null ? Attacker : Fighter;
        int demage = Fighter.BattleInstance.DemageManager.DemageFormula(user, Fighter, (int)Arg(1), formulaArgs, Level);
        if (demage != 0)
        {
            Fighter.AddDemageDirectly(demage, DemageType, Attacker, false, DemageShowType.BUFF);
        }
    }

    /// <summary>
    /// One second of a HALO buff: its buff goes to every fighter of its side (or of the other
    /// side, when the halo is not IsFriend) within range, except those immune to halos.
    /// </summary>
    private void Halo()
    {
        LogicBattle battle = Fighter.BattleInstance;
        bool side = IsFriend ? Fighter.IsLeft : !Fighter.IsLeft;
        float range = Arg(1);
        List<LogicFighter> all = new List<LogicFighter>(battle.LeftActiveFighters);
        all.AddRange(battle.RightActiveFighters);
        for (int i = 0; i < all.Count; i++)
        {
            LogicFighter f = all[i];
            if (f.IsLeft != side || f.IsDead)
            {
                continue;
            }
            if (f.State.ContainsKey((int)FighterState.IMMUNITY_HALO) && f.State[(int)FighterState.IMMUNITY_HALO])
            {
                continue;
            }
            if (LJMath.IsAGreatThanB((f.Position - Fighter.Position).SqrLength(), range * range))
            {
                continue;
            }
            f.AddBuff((int)Arg(0), Attacker != null ? Attacker : Fighter, Level);
        }
    }

    /// <summary>
    /// For a SHELL buff, its shell type and value; false for other buffs.
    /// </summary>
    public bool GetShell(out int type, out int valuePercent)
    {
        if (Type != BuffType.SHELL)
        {
            type = 0;
            valuePercent = 0;
            return false;
        }
        type = (int)Arg(0);
        valuePercent = (int)Arg(1);
        return true;
    }

    /// <summary>
    /// A shell takes a hit (demage negative). It absorbs up to what it has left and returns the
    /// rest (still negative), or 0 when it took all; a CURE shell turns what it absorbs into
    /// healing of the same size. DEFENCENUM takes whole hits, one from its count each. over is set
    /// once the shell is used up.
    /// </summary>
    public int OnDemage(int demage, out bool over)
    {
        over = false;
        if (demage >= 0)
        {
            return demage;
        }
        ShellType type = (ShellType)(int)Arg(0);
        if (type == ShellType.DEFENCENUM)
        {
            shellLeft -= 1;
            over = shellLeft < 0.5f;
            return 0;
        }

        int absorb = -demage;
        if (absorb > shellLeft)
        {
            absorb = (int)shellLeft;
        }
        shellLeft -= absorb;
        over = shellLeft < 1f;
        demage += absorb;
        if (type == ShellType.CURE && demage == 0)
        {
            return absorb;
        }
        return demage;
    }
}
