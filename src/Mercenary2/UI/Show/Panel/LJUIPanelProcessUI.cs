namespace Cymevel.Mercenary2.UI.Show.Panel
{
    /// <summary>
    /// 等待遮罩. The cover shown modal while an order is sent (LJUIPanelActivityMain) or a
    /// claimed order is checked (LJRechargeManager), hidden at its end; nothing on it to touch.
    /// </summary>
    public class LJUIPanelProcessUI : LJUIPanel
    {
        public LJUIPanelProcessUI(int id)
            : base(id)
        {
        }
    }
}
