/*
 * Handles the daily, main-line and reward task panels with one shared pattern. Initial attaches a
 * panel message handler once base setup succeeds, and that handler sends lifecycle enums to
 * ProcessPanelBaseMessage and strings to ProcessPanelMessage. Of these messages, only
 * PanelAutoHide does anything. The daily and main logics answer it with a UI hide message for
 * their own panel id, while the reward logic clears the city box reward list and hides the task
 * panel through LJUIUtils.
 */
using System;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Utils;


namespace Cymevel.Mercenary2.UI.Logic
{
    /*任务日常*/
    public class LJUILogicTaskDaily : LJUILogic
    {
        public LJUILogicTaskDaily( byte id, LJUIPanel panel ) : base( id, panel ) { }
        protected override bool Initial()
        {
            // The handler is added only after base setup succeeds. On failure, Initial returns
            // false and this logic receives no panel messages.
            if( base.Initial() )
            {
                this.Panel.AddMsgHandler( OnPanelMsgHandler );
                return true;
            }
            return false;
        }

        private void OnPanelMsgHandler( System.Object obj )
        {
            // Objects that are neither a PanelBaseMessage nor a string are dropped.
            if( obj is LJUIDefine.PanelBaseMessage )
            {
                this.ProcessPanelBaseMessage(
                        (LJUIDefine.PanelBaseMessage)obj );
            }
            else if( obj is string )
            {
                string message = (string)obj;
                ProcessPanelMessage( message );
            }
        }
        private void ProcessPanelBaseMessage( LJUIDefine.PanelBaseMessage message )
        {
            switch( message )
            {
                // Show and hide need no work here; these cases only keep those events out of
                // default.
                case LJUIDefine.PanelBaseMessage.PanelShow:
                
                    break;
                case LJUIDefine.PanelBaseMessage.PanelHide:
                    
                    break;
                case LJUIDefine.PanelBaseMessage.PanelAutoHide:
                    // Closing is requested by sending an LJMsgUIHide for TaskDailyPanel to the UI
                    // target rather than being done in this class.
                    this.HidePanel();
                    break;
                default:
                    break;
            }
        }
        private void ProcessPanelMessage( string message )
        {
            switch( message )
            {
                default:
                    break;
            }
        }

        private void HidePanel()
        {
            Cymevel.Mercenary2.LJGame.Instance.SendMessage(
            this, MsgTarget.UI,
            new LJMsgUIHide( (byte)LJUIDefine.PanelId.TaskDailyPanel ) );
        }
    }
    /*任务主线*/
    public class LJUILogicTaskMain : LJUILogic
    {
        public LJUILogicTaskMain(byte id, LJUIPanel panel) : base(id, panel) { }
        protected override bool Initial()
        {
            if(base.Initial())
            {
                this.Panel.AddMsgHandler(OnPanelMsgHandler);
                return true;
            }
            return false;
        }

        private void OnPanelMsgHandler(System.Object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                this.ProcessPanelBaseMessage(
                        (LJUIDefine.PanelBaseMessage)obj);
            }
            else if (obj is string)
            {
                string message = (string)obj;
                ProcessPanelMessage(message);
            }
        }
        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            switch (message)
            {
                case LJUIDefine.PanelBaseMessage.PanelShow:

                    break;
                case LJUIDefine.PanelBaseMessage.PanelHide:

                    break;
                case LJUIDefine.PanelBaseMessage.PanelAutoHide:
                    // Same flow as the daily logic, but the hide request names TaskMainPanel.
                    this.HidePanel();
                    break;
                default:
                    break;
            }
        }
        private void ProcessPanelMessage(string message)
        {
            switch (message)
            {
                default:
                    break;
            }
        }

        private void HidePanel()
        {
            Cymevel.Mercenary2.LJGame.Instance.SendMessage(
            this, MsgTarget.UI,
            new LJMsgUIHide((byte)LJUIDefine.PanelId.TaskMainPanel));
        }
    }

    /// <summary>
    /// Unlike the other two, this logic closes the task panel itself and resets shared reward data
    /// when auto-hidden.
    /// </summary>
    public class LJUILogicTaskReward : LJUILogic
    {
        public LJUILogicTaskReward(byte id, LJUIPanel panel) : base(id, panel) { }
        protected override bool Initial()
        {
            if (base.Initial())
            {
                this.Panel.AddMsgHandler(OnPanelMsgHandler);
                return true;
            }
            return false;
        }

        private void OnPanelMsgHandler(System.Object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                this.ProcessPanelBaseMessage(
                        (LJUIDefine.PanelBaseMessage)obj);
            }
            else if (obj is string)
            {
                string message = (string)obj;
                ProcessPanelMessage(message);
            }
        }
        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            switch (message)
            {
                case LJUIDefine.PanelBaseMessage.PanelShow:

                    break;
                case LJUIDefine.PanelBaseMessage.PanelHide:

                    break;
                case LJUIDefine.PanelBaseMessage.PanelAutoHide:
                    // The reward list is cleared before hiding, and only when it exists, so later
                    // readers of LJUIDataCityBox find no old rewards and a null list is skipped.
                    if (Cymevel.Mercenary2.UI.Data.LJUIDataCityBox.Instance.cityBoxRewards != null)
                        Cymevel.Mercenary2.UI.Data.LJUIDataCityBox.Instance.cityBoxRewards.Clear();
                    // Hides TaskPanel rather than a reward-specific id, and calls LJUIUtils
                    // directly instead of sending an LJMsgUIHide.
                    LJUIUtils.Instance.HidePanel((int)LJUIDefine.PanelId.TaskPanel);
                    break;
                default:
                    break;
            }
        }
        private void ProcessPanelMessage(string message)
        {
            switch (message)
            {
                default:
                    break;
            }
        }

    }
}
