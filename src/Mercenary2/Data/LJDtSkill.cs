namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// A hero's skill: its config id, level and table row. The row stays null until the skill
    /// config query finds Id.
    /// </summary>
    public class LJDtSkill
    {
        public LJDtSkill()
        {
        }

        public int Id { get; protected set; }
        public short Level { get; protected set; }

        public LJDtSkillTab Tab { get; protected set; }
    }
}
