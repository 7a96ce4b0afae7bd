/*
 * Holds one skill's configured values, such as energy cost, cooldowns, ranges, timing, interrupt
 * flags and its damage target, area and special event settings. It also carries CoolDownNow,
 * Level, the current SkillTarget list and IsDemage flags.
 */
using System;
using System.Collections.Generic;
using LogicBattleTool;

public class LogicSkill
{
    public ushort Id;
    public ushort ActionId;
    public short Ep;
    public float CoolDown;
    public float BattleBeginCoolDown;
    public float Range;
    public float StandRange;

    public float WaitTime;
    public float StopTime;
    public float EndTime;
    
    public int SkillHitRateLevel;
    public bool IsInterrupt;
    public bool IsInterrupted;
    public bool IsDemageInterrupted;
    public bool IsTargetSame = false;

    public SkillType SkillUseType;
    public DemageType SkillDemageType; 

    public float SpecialEventProbability;
    /// <summary>
    /// Defaults to the nearest enemy when nothing else sets the main target.
    /// </summary>
    public SkillDemageTargetEnum SkillMainTarget = SkillDemageTargetEnum.NEAREST_ENEMY;

    /// <summary>
    /// The lists start empty rather than null, so code can add to them or count them before any are
    /// filled.
    /// </summary>
    public List<SkillDemageTargetEnum> DemageTarget = new List<SkillDemageTargetEnum>();
    public List<SkillDemageTargetRangeEnum> DemageTargetRangeType = new List<SkillDemageTargetRangeEnum>();
    public List<List<float>> DemageArea = new List<List<float>>();
    public List<List<float>> DemageArgument = new List<List<float>>();
    public List<List<float>> DemageTime = new List<List<float>>();
    public List<byte> DemageFormulaIndex = new List<byte>();

    public List<SkillSpecialEventType> SpecialEvent = new List<SkillSpecialEventType>();
    public List<string> SpecialEventArgument = new List<string>();
    public List<bool> SpecialEventIsFriend = new List<bool>();

    public List<LogicFighter> SkillTarget = new List<LogicFighter>();
    public List<bool> IsDemage = new List<bool>();
    public SkillDate skilldate = new SkillDate(); 
    public float CoolDownNow;
    public int Level;
    public float CostEnergyLevel;

    /// <summary>
    /// Always returns true; no field is checked.
    /// </summary>
    public bool IsSkillTabCorrect()
    {
        return true;
    }

    /// <summary>
    /// Builds a one-line bracketed summary of Id, SkillHitRateLevel, Level, CostEnergyLevel and
    /// StandRange for logging.
    /// </summary>
    public string GetLog()
    {
        return string.Format("[ID:{0} SkillHitRateLevel:{1} Level:{2} CostEnergyLevel:{3} StandRange:{4}]", Id, SkillHitRateLevel, Level, CostEnergyLevel, StandRange);
    }
}
