using System.Collections.Generic;
using LogicBattleTool;

/// <summary>
/// Parameters of a SPECIAL_SKILL buff, from its effect text "skill|probability|useType": the
/// battle skill cast when the event happens and its chance (for ON_HPCHANGE the HP fraction).
/// </summary>
public class LogicSpecialSkillBuffPara
{
    public int SkillId;
    public float Probability;
    public SpecialSkillUseType UseType;

    public LogicSpecialSkillBuffPara(List<float> args)
    {
        SkillId = args.Count > 0 ? (int)args[0] : 0;
        Probability = args.Count > 1 ? args[1] : 0f;
        UseType = args.Count > 2 ? (SpecialSkillUseType)(int)args[2] : SpecialSkillUseType.ON_DEMAGE;
    }
}
