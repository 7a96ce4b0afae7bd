/*
 * Displays a ranked damage list in a scroll view. FillData creates one scroll item per
 * LJFighterDamageInfo and wraps its widgets in a MemberWrapper with five LJFightHeroWrapper hero
 * slots. Each row is filled with rank i + 1, and hero lineups are shown only for the first three
 * rows. Every row's playback button carries its row index as userData. A click stores that index
 * in LJUIDataAllianceTuituData and sends CheckRecordBtnEvent to the panel's listeners. Destroy
 * releases every wrapper's widgets, deferring while the panel's scale is not done.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Logic;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.UI.Show;
using UnityEngine;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Data;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelAllStar : LJUIPanel
    {
        /// <summary>
        /// Widgets for one lineup hero slot inside a row. HeroId is -1 while the slot holds no
        /// hero.
        /// </summary>
        public class LJFightHeroWrapper
        {
            public GameObject Go;

            public LJUILabel LabelLevel;
            public LJUIImage IconPhoto;
            public LJUIImage IconQuality;
            public UITable starTab;
            /// <summary>
            /// Name of the star table re-laid out after star visibility changes, e.g.
            /// "LJUISmallStar3" for the third slot.
            /// </summary>
            public string TableName;

            public int HeroId = -1;
            /// <summary>
            /// Five star widgets indexed from 0, filled from star names numbered 1 to 5.
            /// </summary>
            public LJUIImage[] IconStar = new LJUIImage[5];

            public LJFightHeroWrapper()
            {

            }
            /// <summary>
            /// Shows the slot and fills level, icon and quality. The quality sprite name is built
            /// by suffixing the number, so quality 3 gives "UINewIconHeroQuality3". Missing widgets
            /// are skipped.
            /// </summary>
            public void FillData(LJUIPanel panel, int heroId, int heroIconId, int heroQuality, int heroLevel, int starCount)
            {
                HeroId = heroId;
                UIUtils.SetActive(Go, true);
                if (LabelLevel != null)
                    LabelLevel.SetText(heroLevel.ToString());
                if (IconPhoto != null)
                    IconPhoto.SetIcon(heroIconId);
                if (IconQuality != null)
                    IconQuality.SetSpriteByName("UINewIconHeroQuality" + heroQuality);
                // Shows the first starCount stars and hides the rest. A starCount of 3 shows
                // indexes 0 to 2 and hides 3 and 4; a count of 5 or more shows all five.
                for (int starIndex = 0; starIndex < 5; starIndex++)
                {
                    LJUIImage sprite = IconStar[starIndex];
                    if (sprite != null)
                    {
                        if (starIndex < starCount)
                        {
                            sprite.SetVisible(true);
                        }
                        else
                        {
                            sprite.SetVisible(false);
                        }
                    }
                }
                // The table is reset after the stars change visibility so the visible stars are
                // laid out again.
                panel.ResetNGUITable(TableName);
            }
            public void Clear()
            {
                HeroId = -1;
                UIUtils.SetActive(Go, false);
            }
            /// <summary>
            /// Destroys owned image widgets and drops references; the level label is only dropped.
            /// IconStar becomes null, so FillData cannot be called after this.
            /// </summary>
            public void Release()
            {
                Go = null;
                LabelLevel = null;
                if (IconPhoto != null)
                {
                    IconPhoto.Destroy();
                    IconPhoto = null;
                }
                if (IconQuality != null)
                {
                    IconQuality.Destroy();
                    IconQuality = null;
                }
                for (int i = 0; i < IconStar.Length; ++i)
                {
                    if (IconStar[i] != null)
                    {
                        IconStar[i].Destroy();
                    }
                    IconStar[i] = null;
                }
                IconStar = null;
            }

            public void SetVisible(bool visible)
            {
                UIUtils.SetActive(Go, visible);
            }
        }

        /// <summary>
        /// Widgets for one ranked row plus its five lineup hero slots and playback button.
        /// </summary>
        public class MemberWrapper
        {
            public GameObject Go;
            public LJUIImage ImgPhoto;
            public LJUILabel LabelLevel;
            public LJUILabel LabelName;
            public LJUILabel LabelDamage;
            public LJUIImage rankLeft;
            public LJUIImage rankRight;
            public LJUIImage rankCenter;
            public LJUILabel LabelGongHuiName;
            public LJUIImage vipImage;
            public LJUIButton RecordBtn;
            public LJFightHeroWrapper[] fightHeroWrapperList;

            public MemberWrapper()
            {
            }
            /// <summary>
            /// Fills one row. The rank picks the rank sprites, the fighter info fills text and
            /// icons, and showHero decides whether the lineup is drawn.
            /// </summary>
            public void FillData(LJUIPanel panel, LJDtHeroCfg heroCfg, int rank, LJFighterDamageInfo info, bool showHero)
            {
                UIUtils.SetActive(Go, true);
                ImgPhoto.SetIcon(info.FighterInfo.CharIconId);
                vipImage.Visible = (info.FighterInfo.VipRank == LJVipRankEnum.None) ? false : true;
                // Ranks below 10 use the single centre sprite, with dedicated sprites for 1 to 3
                // and "UINewIcon" plus the digit otherwise.
                if (rank < 10)
                {
                    rankLeft.SetVisible(false);
                    rankRight.SetVisible(false);
                    rankCenter.SetVisible(true);
                    switch (rank)
                    {
                        case 1:
                            rankCenter.SetSpriteByName("UINewIcon1st");
                            break;
                        case 2:
                            rankCenter.SetSpriteByName("UINewIcon2nd");
                            break;
                        case 3:
                            rankCenter.SetSpriteByName("UINewIcon3rd");
                            break;
                        default:
                            rankCenter.SetSpriteByName("UINewIcon" + rank.ToString());

                            break;
                    }
                    rankCenter.MakePixelPerfect();
                }
                else
                {
                    rankLeft.SetVisible(true);
                    rankRight.SetVisible(true);
                    rankCenter.SetVisible(false);
                    rankLeft.SetSpriteByName("UINewIcon" + rank / 10);
                    rankRight.SetSpriteByName("UINewIcon" + rank % 10);
                    rankLeft.MakePixelPerfect();
                    rankRight.MakePixelPerfect();
                }

                LabelGongHuiName.SetText(info.FighterInfo.AllianceName);
                LabelLevel.SetText("LV" + info.FighterInfo.CharLevel.ToString());
                LabelName.SetText(info.FighterInfo.CharName);
                LabelDamage.SetText(info.DamageValue.ToString());

                // All five hero slots are hidden first. Rows without heroes, or with lineups
                // shorter than five, therefore keep the unused slots hidden.
                for (int i = 0; i < 5; i++)
                    fightHeroWrapperList[i].Go.SetActive(false);
                if (showHero)
                {
                    // The lineup is parsed from the fighter's hero data. A hero's slot index
                    // follows its position in the parsed list.
                    LJParsePlayer lineupPlayer = LJParsePlayerTools.ParsePlayer(info.LineupHeros);
                    for (int heroIndex = 0; heroIndex < lineupPlayer.Heroes.Count; ++heroIndex)
                    {
                        LJParseHero hero = lineupPlayer.Heroes[heroIndex];
                        LJDtHeroTab heroTab = heroCfg.GetTab(hero.Id) as LJDtHeroTab;
                        // Heroes with no config tab are skipped, so their slot stays hidden.
                        if (heroTab != null)
                            fightHeroWrapperList[heroIndex].FillData(panel, hero.Id, heroTab.IconResId,
                                (int)hero.Quality, hero.Level, (int)hero.Star);

                    }
                }
            }

            public void ClearData()
            {
                UIUtils.SetActive(Go, false);
            }
            /// <summary>
            /// Destroys image widgets and each hero slot wrapper. Label references are only set to
            /// null, not destroyed.
            /// </summary>
            public void Release()
            {
                Go = null;
                if (ImgPhoto != null)
                {
                    ImgPhoto.Destroy();
                    ImgPhoto = null;
                }
                if (rankLeft != null)
                {
                    rankLeft.Destroy();
                    rankLeft = null;
                }
                if (rankCenter != null)
                {
                    rankCenter.Destroy();
                    rankCenter = null;
                }
                if (rankRight != null)
                {
                    rankRight.Destroy();
                    rankRight = null;
                }
                if (vipImage != null)
                {
                    vipImage.Destroy();
                    vipImage = null;
                }
                for (int i = 0; i < fightHeroWrapperList.Length; ++i)
                    fightHeroWrapperList[i].Release();
                fightHeroWrapperList = null;
                LabelLevel = null;
                LabelName = null;
                LabelGongHuiName = null;
            }
        }

        /// <summary>
        /// Item widgets are looked up by this base name plus the row index, e.g.
        /// "LJUIButtonRecordList0" for the first row.
        /// </summary>
        private const string UITabName = "LJHeroList";
        private const string ItemName = "LJUIButtonRecordList";

        /// <summary>
        /// Event string sent to the panel's listeners when a row's playback button is clicked.
        /// </summary>
        public const string CheckRecordBtnEvent = "CheckRecordBtnEvent";

        LJUIScrollist _scrollMember;

        List<LJUIPanelAllStar.MemberWrapper> _members = new List<LJUIPanelAllStar.MemberWrapper>();

        LJUILabel _missionLabelName;

        public LJUIPanelAllStar(int id)
            : base(id)
        {
        }

        public override void IntialValues()
        {
            // Both widgets are found by name once and reused by every FillData call.
            _scrollMember = FindWidget<LJUIScrollist>("ScrollPanel");
            _missionLabelName = FindWidget<LJUILabel>("LJUILabelPlanName");

        }

        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (!base.Show(arg))
                return false;
            return true;
        }

        /// <summary>
        /// While the scale is not done, only delayDestroy is set and nothing is released. The
        /// teardown below runs only when isScaleDone is true.
        /// </summary>
        public override void Destroy()
        {
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }
            _scrollMember = null;
            if (_members != null)
            {
                for (int i = 0; i < _members.Count; ++i)
                {
                    _members[i].Release();
                    _members[i] = null;
                }
                _members.Clear();
                _members = null;
            }
            _missionLabelName = null;
            base.Destroy();
        }

        /// <summary>
        /// Rebuilds the whole list on every call. Old items and wrappers are cleared first, so a
        /// null infos or heroCfg leaves an empty list with only the mission name set.
        /// </summary>
        public void FillData(string Chapters, string missionName, List<LJFighterDamageInfo> infos, LJDtHeroCfg heroCfg)
        {
            _scrollMember.ClearItem();
            _members.Clear();
            // missionName goes through SetTextByKeyWord with empty extra arguments rather than
            // being set as plain text.
            _missionLabelName.SetTextByKeyWord(missionName, string.Empty, string.Empty);
            if (infos == null)
                return;

            if (heroCfg == null)
                return;

            int num = infos.Count;
            if (num > 0)
            {
                // All items are created in one batch, then each is located under this panel's
                // transform by ItemName plus its index.
                _scrollMember.CreateItems(num, ItemName);
                for (int i = 0; i < num; ++i)
                {
                    string itemUIName = ItemName + i;
                    MemberWrapper memberInfo = new MemberWrapper();
                    memberInfo.Go = FindChild(itemUIName, cachedTransform, false).gameObject;

                    memberInfo.ImgPhoto = _scrollMember.FindWidget<LJUIImage>(itemUIName, "LJUIImageHeroIcon");
                    memberInfo.rankLeft = _scrollMember.FindWidget<LJUIImage>(itemUIName, "LJUIImageRankBig3");
                    memberInfo.rankRight = _scrollMember.FindWidget<LJUIImage>(itemUIName, "LJUIImageRankBig2");
                    memberInfo.rankCenter = _scrollMember.FindWidget<LJUIImage>(itemUIName, "LJUIImageRankBig4");
                    memberInfo.LabelLevel = _scrollMember.FindWidget<LJUILabel>(itemUIName, "LJUILabelLevelInfo");
                    memberInfo.LabelName = _scrollMember.FindWidget<LJUILabel>(itemUIName, "LJUILabelName");
                    memberInfo.LabelDamage = _scrollMember.FindWidget<LJUILabel>(itemUIName, "LJUILabelChange");
                    memberInfo.LabelGongHuiName = _scrollMember.FindWidget<LJUILabel>(itemUIName, "LJUILabelHead");
                    memberInfo.RecordBtn = _scrollMember.FindWidget<LJUIButton>(itemUIName, "LJUIButtonPlayback");
                    memberInfo.vipImage = _scrollMember.FindWidget<LJUIImage>(itemUIName, "LJUIImageVip");
                    // The row index is stored as a string on the button; OnRecordBtnClick parses
                    // it back.
                    memberInfo.RecordBtn.userData = i.ToString();
                    memberInfo.RecordBtn.AddMsgHandler(OnRecordBtnClick);

                    LJFightHeroWrapper[] fightHeroWrapperList = new LJFightHeroWrapper[5];
                    // Hero slot widgets are numbered 1 to 5 in their names but stored at index j -
                    // 1.
                    for (int j = 1; j <= 5; ++j)
                    {
                        LJFightHeroWrapper wrapper = new LJFightHeroWrapper();
                        wrapper.Go = FindChild("LJUIButtonFightHero" + j, memberInfo.Go.transform, false).gameObject;
                        wrapper.LabelLevel = FindWidget<LJUILabel>("LJUILabelHeroLevel" + j, wrapper.Go.transform, false);
                        wrapper.IconPhoto = FindWidget<LJUIImage>("LJUIImageHeroIcon" + j, wrapper.Go.transform, false);
                        wrapper.IconQuality = FindWidget<LJUIImage>("LJUIImageHeroSide" + j, wrapper.Go.transform, false);
                        wrapper.TableName = "LJUISmallStar" + j;
                        for (int starIndex = 1; starIndex <= 5; ++starIndex)
                        {
                            // Star names put the star number first and the slot number last, e.g.
                            // star 2 of slot 3 is "2LJUIImageEnemyStar3". Each star starts hidden
                            // until FillData sets it.
                            string starName = starIndex + "LJUIImageEnemyStar" + j;
                            wrapper.IconStar[starIndex - 1] = FindWidget<LJUIImage>(starName, wrapper.Go.transform, false);
                            wrapper.IconStar[starIndex - 1].SetVisible(false);
                        }
                        fightHeroWrapperList[j - 1] = wrapper;
                    }
                    memberInfo.fightHeroWrapperList = fightHeroWrapperList;

                    _members.Add(memberInfo);
                }
                // Rows are filled only after every wrapper exists. Rank is i + 1, and only the
                // first three rows (i < 3) show their lineups.
                for (int i = 0; i < num; ++i)
                {
                    LJFighterDamageInfo damageInfo = infos[i];
                    _members[i].FillData(this, heroCfg, i + 1, damageInfo, i < 3);
                }
                // Lays out the new items immediately rather than waiting.
                _scrollMember.RefreshLayoutNoDelay();
            }
        }

        private void OnRecordBtnClick(object obj)
        {
            LJUIButton btn = (LJUIButton)obj;
            int index = -1;
            // A non-numeric userData is ignored. Otherwise the index is stored in the shared
            // singleton before the event is sent, so listeners read it from there.
            if (int.TryParse(btn.userData, out index))
            {
                LJUIDataAllianceTuituData.Instance.CheckRecordIndex = index;
                SendMessage(CheckRecordBtnEvent);
            }
        }
    }



}
