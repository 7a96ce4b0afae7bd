/*
 * Panel listing plunder records. Each row shows the robber and victim names, a time of day, the
 * material chip's icon and quality frame, and a replay button. IntialValues sends three data
 * queries: plunder records, the local player's data, and the full item config. Each answer comes
 * back through OnDataQuery, which stores it and calls FillData only once all three are held. A
 * replay click copies the chosen record into shared fight data and starts a PlunderAutoFight.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Data.ProtectedData;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Domain;
using Cymevel.MercenarySoldier2.Protocols;
using System.Collections.Generic;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelSnatchTakeNotes : LJUIPanel
    {
        /// <summary>
        /// Row widgets are found by this string plus a row index, e.g. "LJUISnatchPickMan0" for the
        /// top row.
        /// </summary>
        string Item = "LJUISnatchPickMan";

        LJUIScrollist scrollist;

        LJDtPItemCfg itemCfg;

        LJDtPlayerMe playerMe;

        LJPDtPlunder plunder;

        /// <summary>
        /// Only cleared and nulled in Destroy; rows are built from plunder.RobRecodes instead.
        /// </summary>
        public List<LJRobRecodeInfo> RobRecodes;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="id"></param>
        public LJUIPanelSnatchTakeNotes(int id)
            : base(id)
        {
        }

        public override void IntialValues()
        {
            scrollist = FindWidget<LJUIScrollist>("LJUIPanelScrollTake");
            LJDtPlunder.QPExclusiveGetRobRecode getRobRecodeQP = new LJDtPlunder.QPExclusiveGetRobRecode();
            getRobRecodeQP.Refresh = true;
            // Because OnDataQuery waits until all three results are stored, the order in which
            // these answers arrive does not matter.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtPlunder, OnDataQuery, new LJDtQueryParam[] { getRobRecodeQP }));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnDataQuery, new LJDtQueryParam[] { new LJDtPlayer.QPBase() }));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgItem, OnDataQuery, new LJDtQueryParam[] { new LJData.QPAll() }));
        }

        public override void OnPanelShow()
        {
            // Scroll position and layout are reset on every show, whether or not data has arrived.
            scrollist.ResetPosition();
            scrollist.RefreshLayout();
        }

        private void FillData()
        {
            // With no record list, existing rows from an earlier fill are left as they were.
            if (plunder.RobRecodes == null)
            {
                return;
            }
            // index counts rows from the top while i walks the records backwards. After the
            // ascending sort, the newest record lands in row 0. For example, records at 9:00,
            // 10:00 and 11:00 give i=2 (11:00) in row 0.
            int index = 0;
            scrollist.ClearItem();
            scrollist.ResetPosition();
            scrollist.SetVisible(true);
            // One row is created per record, including null ones. Null records are skipped without
            // advancing index, so their rows stay unfilled at the bottom.
            scrollist.CreateItems(plunder.RobRecodes.Count, Item);
            // The sort rearranges plunder.RobRecodes in place. The indices stored on the buttons
            // therefore refer to sorted positions, and OnPlunderFightClick reads the same list.
            plunder.RobRecodes.Sort(CompareRobRecodes);
            for (int i = plunder.RobRecodes.Count - 1; i >= 0; i--)
            {
                LJRobRecodeInfo robRecode = plunder.RobRecodes[i];
                if (robRecode == null)
                {
                    continue;
                }

                LJUILabel robberNameLabel = scrollist.FindWidget<LJUILabel>(Item + index, "LJUILabelDrivingRobName");
                LJUILabel victimNameLabel = scrollist.FindWidget<LJUILabel>(Item + index, "LJUILabelQuiltRobName");
                LJUILabel timeLabel = scrollist.FindWidget<LJUILabel>(Item + index, "LJUILabelSnatchTime");
                //设置掠夺卡
                LJUIImage materialImage = scrollist.FindWidget<LJUIImage>(Item + index, "LJUISnatchPatchIcon");
                LJUIImage materialSide = scrollist.FindWidget<LJUIImage>(Item + index, "LJUIImagePatchSide");

                //跳转战斗界面
                LJUIButton playbackRed = scrollist.FindWidget<LJUIButton>(Item + index, "LJUIButtonRankPlayback");
                playbackRed.AddMsgHandler(OnPlunderFightClick);
                // The record's index in the sorted list is stored as a string and parsed back on
                // click.
                playbackRed.userData = i.ToString();
                LJUIButton playbackGreen = scrollist.FindWidget<LJUIButton>(Item + index, "LJUIButtonPlaybackGreen");
                playbackGreen.AddMsgHandler(OnPlunderFightClick);
                playbackGreen.userData = i.ToString();
                // Both buttons start hidden. Then exactly one is shown: green when the robber's
                // char id matches the local player, red otherwise.
                playbackRed.Visible = false;
                playbackGreen.Visible = false;
                LJParsePlayer infoPlayer = LJStringConvertPlayer.Parse(robRecode.RobberWarInfo) as LJParsePlayer;
                if (playerMe.CharId == infoPlayer.Player.CharId)
                {
                    playbackGreen.Visible = true;
                }
                else
                {
                    playbackRed.Visible = true;
                }

                //设置掠夺卡
                LJDtPItemTab itemTab = itemCfg.GetTab(robRecode.MaterialChipId) as LJDtPItemTab;
                if (itemTab != null)
                {
                    materialImage.SetIcon(itemTab.IconResId);
                    // The frame is chosen with the Equip item type constant, whatever the chip's
                    // own item type is.
                    string qualityIconPath = LJUIUtils.Instance.GetItemBIconByQuality(LJItemTypeEnum.Equip, itemTab.Quality);
                    materialSide.SetSpriteByName(qualityIconPath);
                }


                robberNameLabel.SetText(robRecode.RobberName);
                victimNameLabel.SetText(robRecode.TargetName);
                // Only the time of day is shown; the date part of RecodeTime is dropped, so
                // records from different days can display the same time.
                System.TimeSpan timeSpan = robRecode.RecodeTime.TimeOfDay;
                timeLabel.SetText(LJUIUtils.Instance.GetCountDownTimeWithoutSeconds(timeSpan));
                // Advances only for non-null records, keeping rows contiguous.
                index++;
            }
        }

        /// <summary>
        /// 排序方法
        /// </summary>
        /// <param name="recodeInfo1"></param>
        /// <param name="recodeInfo2"></param>
        /// <returns></returns>
        private int CompareRobRecodes(LJRobRecodeInfo recodeInfo1, LJRobRecodeInfo recodeInfo2)
        {
            // Orders by ascending RecodeTime: negative when the first record is earlier.
            return recodeInfo1.RecodeTime.CompareTo(recodeInfo2.RecodeTime);
        }

        /// <summary>
        /// 接收数据
        /// </summary>
        /// <param name="data"></param>
        void OnDataQuery(LJData data)
        {
            // These are separate ifs, so each answer sets only the field whose type it matches.
            if (data is LJDtPItemCfg)
            {
                itemCfg = data as LJDtPItemCfg;
            }
            if (data is LJDtPlayerMe)
            {
                playerMe = data as LJDtPlayerMe;
            }
            if (data is LJDtPlunder)
            {
                // The type test is for LJDtPlunder, but the value is stored with an as cast to
                // LJPDtPlunder, which yields null if data is not that type.
                plunder = data as LJPDtPlunder;
            }
            // Once all three are held, every later answer triggers a full refill of the list.
            if (itemCfg != null && playerMe != null && plunder != null)
            {
                FillData();
            }

        }

        /// <summary>
        /// 重写父类Show
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (!base.Show(arg))
                return false;
            return true;
        }



        /// <summary>
        /// 挑战按钮
        /// </summary>
        /// <param name="obj"></param>
        void OnPlunderFightClick(object obj)
        {
            LJUIButton btn = (LJUIButton)obj;
            // int.Parse throws if userData is not numeric. The parsed index stays on the shared
            // LJUIDataExclusiveEquip instance.
            LJUIDataExclusiveEquip.Instance.RePlayFightIndex = int.Parse(btn.userData);
            // An index at or past the current record count does nothing, which covers a list that
            // shrank after the rows were built.
            if (LJUIDataExclusiveEquip.Instance.RePlayFightIndex < plunder.RobRecodes.Count)
            {
                // The PanelGainTake panel is hidden before the fight data is set up.
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((int)LJUIDefine.PanelId.PanelGainTake));
                LJRobRecodeInfo plunderInfo = plunder.RobRecodes[LJUIDataExclusiveEquip.Instance.RePlayFightIndex];
                LJUIHelperFight.Instance.FighteEndBase = plunderInfo.OperateMsg;
                LJUIDataExclusiveEquip.Instance.IsAutoWar = plunderInfo.IsAuto;
                LJUIDataExclusiveEquip.Instance.CharRank = plunderInfo.RandomSpeed;
                LJParsePlayer infoPlayer = LJStringConvertPlayer.Parse(plunderInfo.RobberWarInfo) as LJParsePlayer;
                LJParsePlayer infoVictim = LJStringConvertPlayer.Parse(plunderInfo.VictimWarInfo) as LJParsePlayer;
                LJUIDataExclusiveEquip.Instance.CharId = infoPlayer.Player.CharId;
                // PlunderMyInfo is created on first use and reused on later clicks.
                if (LJUIDataExclusiveEquip.Instance.PlunderMyInfo == null)
                {
                    LJUIDataExclusiveEquip.Instance.PlunderMyInfo = new LJPlunderInfo();
                }
                LJUIDataExclusiveEquip.Instance.PlunderMyInfo.ChallengerHeroInfo = infoPlayer;
                LJUIDataExclusiveEquip.Instance.PlunderMyInfo.DefendHeroInfo = infoVictim;
                // The old hero lists are cleared before being replaced. Because the lists are
                // reference objects, the clear is visible to any other holder of the old list.
                if (LJUIDataExclusiveEquip.Instance.PlunderMyInfo.ChallengerHeros != null) LJUIDataExclusiveEquip.Instance.PlunderMyInfo.ChallengerHeros.Clear();
                LJUIDataExclusiveEquip.Instance.PlunderMyInfo.ChallengerHeros = plunder.ConvertRecordHero(infoPlayer);
                if (LJUIDataExclusiveEquip.Instance.PlunderMyInfo.DefendHeros != null) LJUIDataExclusiveEquip.Instance.PlunderMyInfo.DefendHeros.Clear();
                LJUIDataExclusiveEquip.Instance.PlunderMyInfo.DefendHeros = plunder.ConvertRecordHero(infoVictim);
                // The fight starts only after every shared field above has been set.
                LJUIHelperFight.Instance.GoToFight(LJFightType.PlunderAutoFight);
            }
        }

        /// <summary>
        /// 销毁Destroy
        /// </summary>
        public override void Destroy()
        {
            Debug.Log("Delete!!!!!!!!!!!");
            // While scaling is not done, only delayDestroy is set. The return skips all cleanup,
            // including base.Destroy.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }
            // This null check and the null assignments below let a repeated Destroy run without
            // errors.
            if (scrollist != null)
            {
                scrollist.ClearItem();
            }
            scrollist = null;
            itemCfg = null;
            playerMe = null;
            plunder = null;
            if (RobRecodes != null)
            {
                RobRecodes.Clear();
                RobRecodes = null;
            }
            base.Destroy();
        }
    }
}
