namespace Cymevel.Mercenary2.UI.Show.Panel
{
    /// <summary>
    /// Event names that several panels send to their logic.
    /// </summary>
    public static class LJUIPanelEventDefineTwo
    {
        public const string TipsBtnClickEvent = "TipsBtnClickEvent";
    }
}
