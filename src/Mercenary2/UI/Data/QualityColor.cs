/*
 * Item quality colours, numbered from 1 for white to 5 for orange.
 */
namespace Cymevel.Mercenary2.UI.Data
{
    /// <summary>
    /// 物品品质颜色.
    /// </summary>
    public enum QualityColor
    {
        White = 1,
        Green = 2,
        Blue = 3,
        Purple = 4,
        Orange = 5,
    }
}
