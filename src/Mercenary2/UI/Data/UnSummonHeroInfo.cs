using Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2.UI.Data
{
    /// <summary>
    /// 未召唤的英雄: a hero of the hero table that the player does not own yet, with the
    /// fragments the player has and those the summon needs.
    /// </summary>
    public class UnSummonHeroInfo
    {
        public int Id;
        public string Name;
        public LJDtHeroTab Tab;
        public ProfessionTypeEnum Pro;
        public int GreyIoncId;
        public int CurFragCount;
        public int FragCount;
    }
}
