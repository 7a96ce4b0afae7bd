using System.Collections.Generic;
using LogicBattleTool;

/// <summary>
/// Parameters of a STATE buff, from its effect text "state" or "state|model": the state it sets,
/// and for SHEEP the model the fighter is shown as meanwhile.
/// </summary>
public class LogicStateBuffPara
{
    public BuffStateType StateType;
    public int ModelId;

    public LogicStateBuffPara(List<float> args)
    {
        StateType = args.Count > 0 ? (BuffStateType)(int)args[0] : BuffStateType.NORMAL_MIN;
        ModelId = args.Count > 1 ? (int)args[1] : 0;
    }
}
