namespace Cymevel.Mercenary2.UI.Data
{
    /// <summary>
    /// 关卡类型 (the MissionType column of the mission table).
    /// </summary>
    public enum TermMissionType
    {
        Comon = 1,
        NewComon = 2,
        Elite = 3,
        Fumo = 4,
    }
}
