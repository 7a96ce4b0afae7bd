using System.Collections.Generic;

/// <summary>
/// Parameters of an ATTRIBUTE buff, from its effect text "attr|percent|percentPerLevel|value|valuePerLevel":
/// the attribute it changes, a share added to the attribute's factor and a flat amount, each
/// growing with the buff's level.
/// </summary>
public class LogicAttrBuffPara
{
    public int AttrType;
    public float Percent;
    public float PercentPerLevel;
    public float Value;
    public float ValuePerLevel;

    public LogicAttrBuffPara(List<float> args)
    {
        AttrType = args.Count > 0 ? (int)args[0] : 0;
        Percent = args.Count > 1 ? args[1] : 0f;
        PercentPerLevel = args.Count > 2 ? args[2] : 0f;
        Value = args.Count > 3 ? args[3] : 0f;
        ValuePerLevel = args.Count > 4 ? args[4] : 0f;
    }

    /// <summary>
    /// The share (percent true, e.g. 0.2 for +20%) or the flat amount at a level.
    /// </summary>
    public float GetValue(int level, bool percent)
    {
        if (percent)
        {
            return Percent + PercentPerLevel * level;
        }
        return Value + ValuePerLevel * level;
    }
}
