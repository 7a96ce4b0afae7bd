/*
 * Drives the fight-lost panel: IntialValues finds its buttons and lose sound by widget name and
 * attaches click handlers, Show plays the lose sound, and Destroy releases references. Data and
 * Quit clicks become string events sent through SendMessage. Again calls the fight helper to
 * repeat the PvE fight, and the four guide buttons all set a shared fight-data value and then
 * raise the quit event.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelFightLose : LJUIPanel
    {
        /// <summary>
        /// Event names this panel passes to SendMessage for the Data and Quit buttons.
        /// </summary>
        public const string DataBtnEvent = "DataBtnEvent";
        public const string QuitBtnEvent = "QuitBtnEvent";

        private LJUIButton _btnData;
        private LJUIButton _btnQuit;
        private LJUIButton _btnAgain;
        private LJUISound _loseSound;

        //目标引导step7
        private LJUIButton _buttonGuideSkill;
        private LJUIButton _buttonGuideStar;
        private LJUIButton _buttonGuideSumUp;
        private LJUIButton _buttonGuideUpgrade;

        public LJUIPanelFightLose(int id)
            : base(id)
        {
        }

        public override void IntialValues()
        {
            _btnData = FindWidget<LJUIButton>("LJUIButtonData");
            _btnQuit = FindWidget<LJUIButton>("LJUIButtonQuit");
            _btnAgain = FindWidget<LJUIButton>("LJUIButtonAgain");
            _loseSound = FindWidget<LJUISound>("LJUILoseSound");
            _buttonGuideSkill = this.FindWidget<LJUIButton>("1LJUIButtonGuideSkill");
            _buttonGuideStar = this.FindWidget<LJUIButton>("2LJUIButtonGuideStar");
            _buttonGuideSumUp = this.FindWidget<LJUIButton>("4LJUIButtonGuideSumUp");
            _buttonGuideUpgrade = this.FindWidget<LJUIButton>("3LJUIButtonGuideUpgrade");

            _btnData.AddMsgHandler(OnClickBtnData);
            _btnQuit.AddMsgHandler(OnClickBtnQuit);
            _btnAgain.AddMsgHandler(OnClickBtnAgain);
            // 引导锁定step7
            _buttonGuideSkill.AddMsgHandler(OnClickGuideSkillBtn);
            _buttonGuideStar.AddMsgHandler(OnClickGuideSkillBtn);
            _buttonGuideSumUp.AddMsgHandler(OnClickGuideSkillBtn);
            _buttonGuideUpgrade.AddMsgHandler(OnClickGuideSkillBtn);

            if (!LJHelperCheckOpen.Instance.CheckIsOpenJustRet(Cymevel.MercenarySoldier2.Protocols.LJFunTypeEnum.EquipMagic))
            {
            }
        }

        /// <summary>
        /// 可以有参数的显示函数
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            // The lose sound plays only when the base panel actually showed and the sound widget
            // was found; a failed base show returns false silently.
            if (base.Show(arg))
            {
                if (_loseSound != null)
                {
                    _loseSound.Play();
                }
                return true;
            }
            return false;
        }

        public override void Destroy()
        {
            // While the scale animation is unfinished, this only sets delayDestroy and releases
            // nothing; references are cleared and base.Destroy runs only when isScaleDone is
            // already true.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }
            else
            {
                _btnData = null;
                _btnQuit = null;
                _btnAgain = null;
                _loseSound = null;
                base.Destroy();
            }
        }

        private void OnClickBtnData(object obj)
        {
            SendMessage(DataBtnEvent);
        }

        private void OnClickBtnQuit(object obj)
        {
            SendMessage(QuitBtnEvent);
        }

        private void OnClickBtnAgain(object obj)
        {
			// Unlike Data and Quit, Again sends no event string and calls the fight helper
			// directly with the repeat action.
			LJUIHelperFight.Instance.OnFightEnd(LJFightEndAction.PveFightRepeat);
        }

        //点击了引导按钮step7
        private void OnClickGuideSkillBtn(object obj)
        {
            // All four guide buttons land here, so each stores the same value 7 in the shared
            // fight data and then raises the QuitBtnEvent the Quit button sends.
            LJUIDataFight.Instance.fightLoseSkipToPanel = 7;
            SendMessage(QuitBtnEvent);
        }
    }

}
