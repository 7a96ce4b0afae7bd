/*
 * Displays the notification-permission prompt and sends btnOKMessage or btnCloseMessage when its
 * buttons are clicked. LJUILogicNoticePush handles those messages and the show and hide counting.
 */
using Cymevel.Mercenary2.UI.Show.Widget;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelNoticePush:LJUIPanel
    {
        /// <summary>
        /// LJUILogicNoticePush matches these values with CompareTo, so changing them here changes
        /// which branch it takes.
        /// </summary>
        public const string btnCloseMessage = "btnCloseMessage";
        public const string btnOKMessage = "btnOKMessage";

        LJUIButton btnClose;
        LJUIButton btnOk;
        public LJUIPanelNoticePush(int id)
            : base(id)
        {
        }

        public override void IntialValues()
        {
            btnClose = FindWidget<LJUIButton>("LJUIButtonClose");
            btnOk = FindWidget<LJUIButton>("LJUIButtonOk");
            btnOk.AddMsgHandler(OnBtnOKClick);
            btnClose.AddMsgHandler(OnBtnCloseClick);       
        }

        /// <summary>
        /// Adds nothing to the base behavior and returns the base result unchanged.
        /// </summary>
        public override bool Show(Message.LJMsgUIShow.MsgArg arg)
         {
             if (!base.Show(arg))
             {
                 return false;
             }
             return true;
         }

        private void OnBtnCloseClick(object obj)
        {
            SendMessage(btnCloseMessage);
        }
        private void OnBtnOKClick(object obj)
        {
            SendMessage(btnOKMessage);
        }
    }
}
