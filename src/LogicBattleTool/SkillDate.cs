namespace LogicBattleTool
{
    /// <summary>
    /// One skill slot of a fighter: the battle skill id and level, and for a replacing skill
    /// (bReplace) the two skills it took over with their levels.
    /// </summary>
    public class SkillDate
    {
        public int battleSkillId;
        public int skillLevel;
        public bool bReplace;

        public int skillid1;
        public int skilllevel1;
        public int skillid2;
        public int skilllevel2;
    }
}
