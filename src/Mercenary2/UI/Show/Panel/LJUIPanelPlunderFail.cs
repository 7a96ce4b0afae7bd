/*
 * Shows the defeat panel after a plunder battle. Initialization looks up the buttons and the lose
 * sound and attaches click handlers, with all four guide buttons sharing one handler. Show plays
 * the lose sound once the base panel accepts the show. The data, continue and guide buttons report
 * to listeners through SendMessage with the event name constants. The replay button restarts the
 * fight through LJUIHelperFight according to the current fight type. Destroy is deferred until the
 * scale animation has finished.
 */
using UnityEngine;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.Main;
using Cymevel.Mercenary2.Main.Internal;
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelPlunderFail : LJUIPanel
    {
        /// <summary>
        /// Message names sent through SendMessage; the guide buttons also send QuitBtnEvent, so
        /// listeners treat them like the continue button.
        /// </summary>
        public const string DataBtnEvent = "DataBtnEvent";
        public const string QuitBtnEvent = "QuitBtnEvent";

        LJUIButton _btnData;

        LJUIButton _btnQuit;

        LJUIButton _btnAgain;

        LJUISound _loseSound;

        private LJUIButton _buttonGuideSkill;

        private LJUIButton _buttonGuideStar;

        private LJUIButton _buttonGuideSumUp;

        private LJUIButton _buttonGuideUpgrade;

        public LJUIPanelPlunderFail(int id)
            : base(id)
        {

        }

        public override void IntialValues()
        {
            _btnData = FindWidget<LJUIButton>("LJUIButtonData");
            _btnQuit = FindWidget<LJUIButton>("LJUIButtonContinue");
            _btnAgain = FindWidget<LJUIButton>("LJUIButtonVideo");
            _loseSound = FindWidget<LJUISound>("LJUILoseSound");

            // Widget names carry a numeric prefix, and all four buttons are routed to
            // OnClickGuideSkillBtn below.
            _buttonGuideSkill = FindWidget<LJUIButton>("1LJUIButtonGuideSkill");
            _buttonGuideStar = FindWidget<LJUIButton>("2LJUIButtonGuideStar");
            _buttonGuideSumUp = FindWidget<LJUIButton>("4LJUIButtonGuideSumUp");
            _buttonGuideUpgrade = FindWidget<LJUIButton>("3LJUIButtonGuideUpgrade");

            _btnData.AddMsgHandler(OnClickBtnData);
            _btnQuit.AddMsgHandler(OnClickBtnQuit);
            _btnAgain.AddMsgHandler(OnClickBtnAgain);

            _buttonGuideSkill.AddMsgHandler(OnClickGuideSkillBtn);
            _buttonGuideStar.AddMsgHandler(OnClickGuideSkillBtn);
            _buttonGuideSumUp.AddMsgHandler(OnClickGuideSkillBtn);
            _buttonGuideUpgrade.AddMsgHandler(OnClickGuideSkillBtn);

            //如果没开功能
            if (!LJHelperCheckOpen.Instance.CheckIsOpenJustRet((LJFunTypeEnum.EquipMagic)))
            {
            }

            // During auto war in a normal plunder fight the data button is hidden, leaving
            // continue and replay.
            if (LJUIDataExclusiveEquip.Instance.IsAutoWar && LJUIHelperFight.Instance.FightType == LJFightType.PlunderFight)
            {
                _btnData.Visible = false;
            }


        }

        // 面板进入完成时，播放声音
        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            // The sound plays only when base Show succeeds, and a missing sound widget is simply
            // skipped.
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
            // While the scale animation is unfinished, destruction is postponed: delayDestroy is
            // set and nothing is cleared yet.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }
            _btnData = null;
            _btnQuit = null;
            _btnAgain = null;
            _loseSound = null;
            base.Destroy();

        }

        void OnClickBtnData(object obj)
        {
            SendMessage(DataBtnEvent);
        }

        void OnClickBtnQuit(object obj)
        {
            SendMessage(QuitBtnEvent);

        }

        /// <summary>
        /// 战斗再来一次
        /// </summary>
        /// <param name="obj"></param>
        void OnClickBtnAgain(object obj)
        {
            // Plunder and plunder replay fights share one path, auto plunder fights use their own
            // end action, and any other fight type leaves the button with no effect.
            if (LJUIHelperFight.Instance.FightType == LJFightType.PlunderFight || LJUIHelperFight.Instance.FightType == LJFightType.PlunderReplayFight)
            {
                //先判断是否在自动开启状态，其次是否为战斗状态中
                if (LJUIDataExclusiveEquip.Instance.IsAutoWar && LJGame.Instance.GetMain() !=null
                    && LJGame.Instance.GetMain().GetRunState().GetType() != typeof(LJMSPlunderBattle))
                {
                    LJUIHelperFight.Instance.GoToFight(LJFightType.PlunderReplayFight, string.Empty);
                    return;
                }
                LJUIHelperFight.Instance.OnFightEnd(LJFightEndAction.PlunderFightReplay);
            }
            else if (LJUIHelperFight.Instance.FightType == LJFightType.PlunderAutoFight)
            {
                LJUIHelperFight.Instance.OnFightEnd(LJFightEndAction.PlunderAutoFightReplay);
            }
        }

        void OnClickGuideSkillBtn(object obj)
        {
            // Stores 7 as the panel to jump to after the defeat, then leaves the panel the same
            // way the continue button does.
            LJUIDataFight.Instance.fightLoseSkipToPanel = 7;
            SendMessage(LJUIPanelPlunderFail.QuitBtnEvent);
        }
    }
}
