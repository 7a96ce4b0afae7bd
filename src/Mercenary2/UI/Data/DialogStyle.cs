/*
 * Dialog button layouts: OK 0, CLOSE 1, OK_CLOSE 2.
 */
namespace Cymevel.Mercenary2.UI.Data
{
    public enum DialogStyle
    {
        OK = 0,
        CLOSE = 1,
        OK_CLOSE = 2,
    }
}
