/*
 * Three panel logic classes share one wiring pattern: after a successful base Initial each
 * registers OnPanelMsgHandler on its Panel. The handler sends boxed PanelBaseMessage values to a
 * switch on the lifecycle event and sends string payloads to ProcessPanelMessage. In the shown
 * code only two lifecycle cases do work. LJUILogicLotteryGainSingle hides a panel by id through
 * LJUIUtils on an automatic hide. LJUILogicLotteryGainMulti, on a normal hide, clears a flag in
 * the sign data and broadcasts a UI hide message.
 */
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Logic
{
    /// <summary>
    /// 抽奖逻辑
    /// </summary>
    public class LJUILogicLotteryMain : LJUILogic
    {
        public LJUILogicLotteryMain(byte id, LJUIPanel panel)
            : base(id, panel)
        {
        }

        /// <summary>
        /// The handler is attached only when base.Initial returns true; on false this logic stays
        /// detached and never sees panel messages.
        /// </summary>
        protected override bool Initial()
        {
            if (base.Initial())
            {
                Panel.AddMsgHandler(OnPanelMsgHandler);
                return true;
            }
            return false;
        }

        private void OnPanelMsgHandler(object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                // The value is unboxed to int and then cast to the enum. This works because a
                // boxed enum can be unboxed to its underlying type, so it depends on
                // PanelBaseMessage having int as that type.
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)(int)obj);
            }
            else if (obj is string)
            {
                string data = (string)obj;
                ProcessPanelMessage(data);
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
                case LJUIDefine.PanelBaseMessage.PanelDestory:
                    break;
                case LJUIDefine.PanelBaseMessage.PanelAutoHide:
                    break;
                default:
                    break;
            }
        }

        private void ProcessPanelMessage(string message)
        {
        }
    }

    /// <summary>
    /// 奖励逻辑抽奖1
    /// </summary>
    public class LJUILogicLotteryGainSingle : LJUILogic
    {
        public LJUILogicLotteryGainSingle(byte id, LJUIPanel panel)
            : base(id, panel)
        {
        }

        /// <summary>
        /// Same registration rule as the main logic: no handler is attached unless base.Initial
        /// succeeds.
        /// </summary>
        protected override bool Initial()
        {
            if (base.Initial())
            {
                Panel.AddMsgHandler(OnPanelMsgHandler);
                return true;
            }
            return false;
        }

        private void OnPanelMsgHandler(object obj)
        {
            // Same unboxing route as in LJUILogicLotteryMain; it relies on the enum being
            // int-based.
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)(int)obj);
            }
            else if (obj is string)
            {
                string data = (string)obj;
                ProcessPanelMessage(data);
            }
        }

        /// <summary>
        /// Only an automatic hide does anything here: it hides this panel (119).
        /// </summary>
        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            switch (message)
            {
                case LJUIDefine.PanelBaseMessage.PanelShow:
                    break;
                case LJUIDefine.PanelBaseMessage.PanelHide:
                    break;
                case LJUIDefine.PanelBaseMessage.PanelDestory:
                    break;
                case LJUIDefine.PanelBaseMessage.PanelAutoHide:
                    LJUIUtils.Instance.HidePanel(119);
                    break;
                default:
                    break;
            }
        }

        private void ProcessPanelMessage(string message)
        {
        }
    }

    /// <summary>
    /// Logic for the multi-gain view. Unlike the single variant it reacts to a normal hide, not an
    /// automatic one, and it hides the other UI by message rather than by a direct LJUIUtils call.
    /// </summary>
    public class LJUILogicLotteryGainMulti : LJUILogic
    {
        public LJUILogicLotteryGainMulti(byte id, LJUIPanel panel)
            : base(id, panel)
        {
        }

        /// <summary>
        /// Registration follows the same rule: the handler is added only if base.Initial returns
        /// true.
        /// </summary>
        protected override bool Initial()
        {
            if (base.Initial())
            {
                Panel.AddMsgHandler(OnPanelMsgHandler);
                return true;
            }
            return false;
        }

        private void OnPanelMsgHandler(object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)(int)obj);
            }
            else if (obj is string)
            {
                string data = (string)obj;
                ProcessPanelMessage(data);
            }
        }

        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            switch (message)
            {
                case LJUIDefine.PanelBaseMessage.PanelShow:
                    break;
                case LJUIDefine.PanelBaseMessage.PanelHide:
                    // The flag is reset before the hide message is sent, so it already reads false
                    // when the message for UI id 54 goes out.
                    LJUIDataSign.Instance.TipsShow = false;
                    // The hide goes through the game message system with this logic as sender and
                    // MsgTarget.UI as target, instead of a direct HidePanel call.
                    LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide(54));
                    break;
                case LJUIDefine.PanelBaseMessage.PanelDestory:
                    break;
                case LJUIDefine.PanelBaseMessage.PanelAutoHide:
                    break;
                default:
                    break;
            }
        }

        private void ProcessPanelMessage(string message)
        {
        }
    }
}
