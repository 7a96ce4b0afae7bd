using System.Collections.Generic;
using LogicBattleTool;
using LogicBattleTool.Math;

/// <summary>
/// Queues the hits of skills and bouncing shots and deals them when their time comes, and holds
/// the damage formulas. Damage is signed: negative hurts, positive heals.
/// </summary>
public class LogicBattleDemageManager
{
    /// <summary>
    /// One damage step of a skill cast: its hits fall at the step's DemageTime points (taken
    /// relative to the first one), each on the targets its range type picks at that moment.
    /// </summary>
    public class DemageEvent
    {
        public LogicSkill skill;
        public LogicFighter user;
        public LogicFighter mainTarget;
        public int index;
        public List<LogicFighter> targets = new List<LogicFighter>();

        /// <summary>
        /// Where the main target stood, or the middle of a map area, when the step was queued.
        /// </summary>
        public Vector2 mapPosition;

        public List<float> hitTimes = new List<float>();
        public float time;
    }

    /// <summary>
    /// A shot bouncing from fighter to fighter.
    /// </summary>
    private class ReboundShoot
    {
        public byte formula;
        public List<float> args;
        public LogicFighter user;
        public LogicFighter current;
        public List<LogicFighter> hit = new List<LogicFighter>();
        public int countLeft;
        public float range;
        public float interval;
        public float ratio;
        public float factor;
        public SkillSpecialEventType secondEvent;
        public string secondArgument;
        public DemageType type;
        public int level;
        public int actionId;
        public float time;
    }

    private LogicBattle battle;
    private List<DemageEvent> events = new List<DemageEvent>();
    private List<ReboundShoot> shoots = new List<ReboundShoot>();

    public LogicBattleDemageManager(LogicBattle battle)
    {
        this.battle = battle;
    }

    #region Events

    /// <summary>
    /// Queues damage step index of skill, cast by user on target. Map range types report their
    /// area through the user's skill-map event.
    /// </summary>
    public void AddDemageEvent(LogicSkill skill, LogicFighter user, LogicFighter target, int index)
    {
        if (skill == null || user == null || index < 0 || index >= skill.DemageTime.Count)
        {
            return;
        }
        SkillDemageTargetRangeEnum range = RangeType(skill, index);
        if (target == null && (range == SkillDemageTargetRangeEnum.NONE || range == SkillDemageTargetRangeEnum.SINGLE ||
            range == SkillDemageTargetRangeEnum.ROUND_TARGET || range == SkillDemageTargetRangeEnum.ROUND_TARGET_MAP))
        {
            return;
        }

        DemageEvent e = new DemageEvent();
        e.skill = skill;
        e.user = user;
        e.mainTarget = target;
        e.index = index;
        e.mapPosition = target != null ? target.Position : user.Position;

        if (range == SkillDemageTargetRangeEnum.ROUND_MAP_ENEMY || range == SkillDemageTargetRangeEnum.ROUND_MAP_FRIEND)
        {
            Vector2 forward = new Vector2(user.IsLeft ? 1f : -1f, 0f);
            e.mapPosition = user.Position + forward * Area(skill, index, 1);
            user.FighterSkillMap(e.mapPosition, forward, skill);
        }

        List<float> times = skill.DemageTime[index];
        float first = times.Count > 0 ? times[0] : 0f;
        for (int i = 0; i < times.Count; i++)
        {
            e.hitTimes.Add(LJMath.Round(times[i] - first, 4));
        }
        if (e.hitTimes.Count == 0)
        {
            e.hitTimes.Add(0f);
        }
        events.Add(e);
    }

    /// <summary>
    /// Advances the queued hits by deltaTime. While the battle is paused, leftStop and rightStop
    /// hold the bits (by Index) of the fighters still running; -1 lets every hit run.
    /// </summary>
    public void Update(float deltaTime, int leftStop, int rightStop)
    {
        int count = events.Count;
        for (int i = 0; i < count; i++)
        {
            DemageEvent e = events[i];
            if (IsStopped(e.user, leftStop, rightStop))
            {
                continue;
            }
            e.time = LJMath.Round(e.time + deltaTime, 4);
            while (e.hitTimes.Count > 0 && e.hitTimes[0] - e.time < LJMath.Epsilon)
            {
                e.hitTimes.RemoveAt(0);
                Hit(e);
            }
        }
        events.RemoveAll(e => e.hitTimes.Count == 0);

        count = shoots.Count;
        for (int i = 0; i < count; i++)
        {
            ReboundShoot s = shoots[i];
            if (IsStopped(s.user, leftStop, rightStop))
            {
                continue;
            }
            s.time = LJMath.Round(s.time + deltaTime, 4);
            while (s.countLeft > 0 && s.interval - s.time < LJMath.Epsilon)
            {
                s.time = LJMath.Round(s.time - s.interval, 4);
                Bounce(s);
            }
        }
        shoots.RemoveAll(s => s.countLeft <= 0);
    }

    private static bool IsStopped(LogicFighter user, int leftStop, int rightStop)
    {
        int mask = user.IsBornLeft ? leftStop : rightStop;
        return mask != -1 && (mask & (1 << (user.Index & 31))) == 0;
    }

    /// <summary>
    /// Deals one hit of a step to the targets its range type picks now.
    /// </summary>
    private void Hit(DemageEvent e)
    {
        SkillDemageTargetRangeEnum range = RangeType(e.skill, e.index);
        e.targets = FindTargets(e, range);
        List<float> args = e.index < e.skill.DemageArgument.Count ? e.skill.DemageArgument[e.index] : new List<float>();
        int formula = e.index < e.skill.DemageFormulaIndex.Count ? e.skill.DemageFormulaIndex[e.index] : 0;
        bool area = range != SkillDemageTargetRangeEnum.NONE && range != SkillDemageTargetRangeEnum.SINGLE;

        List<LogicFighter> targets = new List<LogicFighter>(e.targets);
        for (int i = 0; i < targets.Count; i++)
        {
            LogicFighter target = targets[i];
            if (target == null || target.IsDead)
            {
                continue;
            }
            int demage = DemageFormula(e.user, target, formula, args, e.skill.Level + e.skill.CostEnergyLevel);
            target.AddDemage(demage, e, e.user);
            if (area)
            {
                target.FighterAoeHit(e.skill, e.user);
            }
        }
    }

    /// <summary>
    /// The fighters a hit reaches. SINGLE: the main target. ROUND_TARGET: the main target's side
    /// within Area[0] of it; ROUND_TARGET_MAP: the same around where it stood when queued.
    /// ROUND_MAP_ENEMY / ROUND_MAP_FRIEND: that side within Area[0] of the point Area[1] ahead of
    /// the user. RECT_ENEMY: enemies ahead of the user, up to Area[0] far and Area[1] wide.
    /// ALL_SUMMON: the user's summons. ALL_ATTACK_RANGE: the main target's side within the skill's
    /// range of the user. Body radii count toward every distance.
    /// </summary>
    private List<LogicFighter> FindTargets(DemageEvent e, SkillDemageTargetRangeEnum range)
    {
        List<LogicFighter> targets = new List<LogicFighter>();
        LogicFighter user = e.user;
        bool enemySide = !user.IsLeft;
        bool side = e.mainTarget != null ? e.mainTarget.IsLeft : enemySide;
        float radius = Area(e.skill, e.index, 0);

        switch (range)
        {
            case SkillDemageTargetRangeEnum.ROUND_TARGET:
                AddInRound(targets, side, e.mainTarget.Position, radius);
                break;
            case SkillDemageTargetRangeEnum.ROUND_TARGET_MAP:
                AddInRound(targets, side, e.mapPosition, radius);
                break;
            case SkillDemageTargetRangeEnum.ROUND_MAP_ENEMY:
                AddInRound(targets, enemySide, e.mapPosition, radius);
                break;
            case SkillDemageTargetRangeEnum.ROUND_MAP_FRIEND:
                AddInRound(targets, user.IsLeft, e.mapPosition, radius);
                break;
            case SkillDemageTargetRangeEnum.RECT_ENEMY:
                {
                    float dir = user.IsLeft ? 1f : -1f;
                    float length = radius;
                    float half = Area(e.skill, e.index, 1) * 0.5f;
                    List<LogicFighter> all = Side(enemySide);
                    for (int i = 0; i < all.Count; i++)
                    {
                        Vector2 d = all[i].Position - user.Position;
                        float ahead = d.x * dir;
                        float across = d.y < 0 ? -d.y : d.y;
                        if (ahead > -all[i].bodyRadius - LJMath.Epsilon && ahead - (length + all[i].bodyRadius) < LJMath.Epsilon &&
                            across - (half + all[i].bodyRadius) < LJMath.Epsilon)
                        {
                            targets.Add(all[i]);
                        }
                    }
                }
                break;
            case SkillDemageTargetRangeEnum.ALL_SUMMON:
                {
                    List<LogicFighter> all = Side(user.IsLeft);
                    for (int i = 0; i < all.Count; i++)
                    {
                        if (all[i].SummonMaster == user)
                        {
                            targets.Add(all[i]);
                        }
                    }
                }
                break;
            case SkillDemageTargetRangeEnum.ALL_ATTACK_RANGE:
                AddInRound(targets, side, user.Position, e.skill.Range);
                break;
            default:
                targets.Add(e.mainTarget);
                break;
        }
        return targets;
    }

    private void AddInRound(List<LogicFighter> targets, bool isLeft, Vector2 center, float radius)
    {
        List<LogicFighter> all = Side(isLeft);
        for (int i = 0; i < all.Count; i++)
        {
            float r = radius + all[i].bodyRadius;
            if (!LJMath.IsAGreatThanB((all[i].Position - center).SqrLength(), r * r))
            {
                targets.Add(all[i]);
            }
        }
    }

    /// <summary>
    /// The selectable fighters counting as left (isLeft) or right this frame.
    /// </summary>
    private List<LogicFighter> Side(bool isLeft)
    {
        List<LogicFighter> side = new List<LogicFighter>();
        for (int i = 0; i < battle.LeftActiveFighters.Count; i++)
        {
            if (battle.LeftActiveFighters[i].IsLeft == isLeft)
            {
                side.Add(battle.LeftActiveFighters[i]);
            }
        }
        for (int i = 0; i < battle.RightActiveFighters.Count; i++)
        {
            if (battle.RightActiveFighters[i].IsLeft == isLeft)
            {
                side.Add(battle.RightActiveFighters[i]);
            }
        }
        return side;
    }

    private static SkillDemageTargetRangeEnum RangeType(LogicSkill skill, int index)
    {
        return index < skill.DemageTargetRangeType.Count ? skill.DemageTargetRangeType[index] : SkillDemageTargetRangeEnum.SINGLE;
    }

    private static float Area(LogicSkill skill, int index, int i)
    {
        if (index < skill.DemageArea.Count && skill.DemageArea[index] != null && i < skill.DemageArea[index].Count)
        {
            return skill.DemageArea[index][i];
        }
        return 0f;
    }

    #endregion

    #region Formulas

    /// <summary>
    /// The damage (negative) or healing (positive) formula number formula gives user against
    /// target, with args a0, a1, a2 and level L (skill level plus energy level):
    /// 1 physical: -(a0 + a1*L + a2*Attack) * 100 / (100 + max(0, target Armor - user ArmorIgnored));
    /// 2 magic: -(a0 + a1*L + a2*MagicPower) * 100 / (100 + max(0, target MagicResistance - user MagicResistanceIgnored));
    /// 3 holy: -(a0 + a1*L + a2*Attack), no reduction;
    /// 4 healing: (a0 + a1*L + a2*MagicPower) * (1 + user CureEffect / 100);
    /// 5 share of the target's max HP as damage: -(a0 + a1*L) * target MaxHp;
    /// 6 share of the target's max HP as healing: (a0 + a1*L) * target MaxHp.
    /// Each result is rounded to a whole number; any other number gives 0.
    /// </summary>
    public int DemageFormula(LogicFighter user, LogicFighter target, int formula, List<float> args, float level)
    {
        float a0 = args != null && args.Count > 0 ? args[0] : 0f;
        float a1 = args != null && args.Count > 1 ? args[1] : 0f;
        float a2 = args != null && args.Count > 2 ? args[2] : 0f;
        float value;
        switch (formula)
        {
            case 1:
                {
                    float raw = a0 + a1 * level + a2 * user.AttributeFinal[(int)FighterAttribute.Attack];
                    float armor = target.AttributeFinal[(int)FighterAttribute.Armor] - user.AttributeFinal[(int)FighterAttribute.ArmorIgnored];
                    if (armor < 0)
                    {
                        armor = 0;
                    }
                    value = -(raw * 100f / (100f + armor));
                }
                break;
            case 2:
                {
                    float raw = a0 + a1 * level + a2 * user.AttributeFinal[(int)FighterAttribute.MagicPower];
                    float resistance = target.AttributeFinal[(int)FighterAttribute.MagicResistance] - user.AttributeFinal[(int)FighterAttribute.MagicResistanceIgnored];
                    if (resistance < 0)
                    {
                        resistance = 0;
                    }
                    value = -(raw * 100f / (100f + resistance));
                }
                break;
            case 3:
                value = -(a0 + a1 * level + a2 * user.AttributeFinal[(int)FighterAttribute.Attack]);
                break;
            case 4:
                value = (a0 + a1 * level + a2 * user.AttributeFinal[(int)FighterAttribute.MagicPower]) * (1f + user.AttributeFinal[(int)FighterAttribute.CureEffect] / 100f);
                break;
            case 5:
                value = -(a0 + a1 * level) * target.AttributeFinal[(int)FighterAttribute.MaxHp];
                break;
            case 6:
                value = (a0 + a1 * level) * target.AttributeFinal[(int)FighterAttribute.MaxHp];
                break;
            default:
                return 0;
        }
        return LJMath.Round(LJMath.Round(value, 2));
    }

    #endregion

    #region Special damage

    /// <summary>
    /// Splash: demage hits every other fighter of center's side within range of it.
    /// </summary>
    public void SputteringDemage(int demage, LogicFighter center, float range, DemageType type, bool critical, LogicFighter user)
    {
        List<LogicFighter> all = Side(center.IsLeft);
        for (int i = 0; i < all.Count; i++)
        {
            if (all[i] == center || all[i].IsDead)
            {
                continue;
            }
            float r = range + all[i].bodyRadius;
            if (!LJMath.IsAGreatThanB((all[i].Position - center.Position).SqrLength(), r * r))
            {
                all[i].AddDemageDirectly(demage, type, user, critical, DemageShowType.SPUTTERING);
            }
        }
    }

    /// <summary>
    /// Refraction: the part fighter turned away lands on the nearest other fighter of its side.
    /// </summary>
    public void RefractionDemage(int demage, LogicFighter fighter, DemageType type, bool critical)
    {
        List<LogicFighter> all = Side(fighter.IsLeft);
        LogicFighter nearest = null;
        float nearestLength = float.MaxValue;
        for (int i = 0; i < all.Count; i++)
        {
            if (all[i] == fighter || all[i].IsDead)
            {
                continue;
            }
            float length = (all[i].Position - fighter.Position).SqrLength();
            if (length < nearestLength)
            {
                nearest = all[i];
                nearestLength = length;
            }
        }
        if (nearest != null)
        {
            nearest.AddDemageDirectly(demage, type, null, critical, DemageShowType.REFRACTION);
            fighter.FighterSpecialDemageEvent(nearest, SpecialDemageEventType.REFRACTION);
        }
    }

    /// <summary>
    /// A shot that bounces count times from target, every interval seconds, to the nearest fighter
    /// of target's side within range that it has not hit yet. Each bounce deals the formula's
    /// damage times ratio to the power of the bounce number, then applies the second event
    /// (BUFF, SUCK_ENERGY or ENERGY with its '~'-separated argument) to the fighter hit.
    /// </summary>
    public void ReboundShootDemage(byte formula, List<float> args, LogicFighter user, LogicFighter target, byte count, float range, float interval, float ratio,
        SkillSpecialEventType secondEvent, string secondArgument, DemageType type, int level, int actionId)
    {
        if (target == null || count == 0)
        {
            return;
        }
        ReboundShoot s = new ReboundShoot();
        s.formula = formula;
        s.args = args;
        s.user = user;
        s.current = target;
        s.hit.Add(target);
        s.countLeft = count;
        s.range = range;
        s.interval = interval;
        s.ratio = ratio;
        s.factor = 1f;
        s.secondEvent = secondEvent;
        s.secondArgument = secondArgument;
        s.type = type;
        s.level = level;
        s.actionId = actionId;
        shoots.Add(s);
    }

    private void Bounce(ReboundShoot s)
    {
        List<LogicFighter> all = Side(s.current.IsLeft);
        LogicFighter next = null;
        float nearestLength = float.MaxValue;
        for (int i = 0; i < all.Count; i++)
        {
            if (s.hit.Contains(all[i]) || all[i].IsDead)
            {
                continue;
            }
            float length = (all[i].Position - s.current.Position).SqrLength();
            float r = s.range + all[i].bodyRadius;
            if (length < nearestLength && !LJMath.IsAGreatThanB(length, r * r))
            {
                next = all[i];
                nearestLength = length;
            }
        }
        if (next == null)
        {
            s.countLeft = 0;
            return;
        }

        s.countLeft--;
        s.factor = LJMath.Round(s.factor * s.ratio, 4);
        s.hit.Add(next);
        s.user.FighterReboundShoot(next, s.actionId);
        s.current.FighterSpecialDemageEvent(next, SpecialDemageEventType.REBOUND_SHOOT);
        int demage = LJMath.Round(DemageFormula(s.user, next, s.formula, s.args, s.level) * s.factor);
        next.AddDemageDirectly(demage, s.type, s.user, false, DemageShowType.SHOOT);
        if (s.secondEvent != SkillSpecialEventType.NONE && !string.IsNullOrEmpty(s.secondArgument))
        {
            next.SecondSpecialEvent(s.user, s.secondEvent, s.secondArgument, s.level);
        }
        s.current = next;
    }

    #endregion
}
