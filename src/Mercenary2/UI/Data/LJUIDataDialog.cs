/*
 * Holds the state of a single shared dialog: button captions, style, auto-close flag and text, the
 * callback run when a button is pressed, the pressed button in operate, and OnDialgShow, which is
 * called with true or false as the dialog shows or hides.
 */
namespace Cymevel.Mercenary2.UI.Data
{
    public class LJUIDataDialog : LJUIData
    {

        private static LJUIDataDialog handler = null;
        public static LJUIDataDialog Instance
        {
            // Creates the instance on first use and again once the previous one reports IsDispose,
            // so a caller may get a new object with every field reset.
            get
            {
                if (handler != null && handler.IsDispose)
                {
                    handler = null;
                }

                if (handler == null)
                {
                    handler = new LJUIDataDialog();
                }

                return handler;
            }
        }
        #region 数据域
        public string OKStr { get; set; }
        public string CancelStr { get; set; }
        public DialogStyle Style { get; set; }
        public bool IsAutoClose { get; set; }
        public LJUIData.UICallBack callBack;
        public OperateType operate;
        public string info = string.Empty;
        public UICallBack OnDialgShow;
#endregion
    }
}
