namespace Cymevel.Mercenary2.UI.Data
{
    /// <summary>
    /// 图鉴装备品质 of the equipment book tabs.
    /// </summary>
    public enum LJHeroBookEnum
    {
        Normal = 2,
        Rare = 3,
        Epic = 4,
        Lengend = 5,
        Soon = 6,
    }
}
