/// <summary>
/// Plain record of an item Id, a battle skill id and an immediate-use flag.
/// </summary>
public class LogicItem
{
    public int Id;
    public ushort BattleSkillId;
    public bool UseImmediately;
}
