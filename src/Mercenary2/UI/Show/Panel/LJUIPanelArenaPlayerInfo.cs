/*
 * Shows one arena player's summary and up to five of that player's heroes. IntialValues caches the
 * labels, the images and five hero slot wrappers, and hides the info section. OnPanelShow sends a
 * data query whose callback, OnDataQuery, keeps the returned LJDtArena and calls FillData.
 * FillData looks for the player whose CharId equals LJUIDataArena.Instance.CurShowPlayerId, first
 * in ArenaDefenders and then in RankingData, and writes that player's fields and heroes into the
 * cached widgets. Destroy only sets delayDestroy until isScaleDone is true; once it is, it
 * destroys the images and drops all references.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelArenaPlayerInfo : LJUIPanel
    {
        private LJUILabel _labelPlayerLevel;
        private LJUILabel _labelPlayerName;
        private LJUILabel _labelRankNum;
        private LJUILabel _labelWinNum;
        private LJUILabel _labelFightPower;
        private LJUILabel _labelAllianceName;
        private LJUIImage _imgPhoto;
        private LJUIImage _imgSide;

        /// <summary>
        /// Root of the info section; it stays hidden from IntialValues until FillData activates it.
        /// </summary>
        private GameObject _go;

        /// <summary>
        /// Latest arena data from a query callback; it stays null until an LJDtArena arrives.
        /// </summary>
        private LJDtArena _dtArena;

        /// <summary>
        /// Five hero slots in screen order: index 0 is "LJUIHero1". Entry j of the shown player's
        /// Heroes list is drawn into slot j.
        /// </summary>
        private List<HeroWrapper> _heros = new List<HeroWrapper>();

        public LJUIPanelArenaPlayerInfo(int id)
            : base(id)
        {
        }

        public override void IntialValues()
        {
            _labelPlayerLevel = FindWidget<LJUILabel>("LJUILabelLevelInfo");
            _labelPlayerName = FindWidget<LJUILabel>("LJUILabelArmyName");
            _labelRankNum = FindWidget<LJUILabel>("LJUILabelRankInfo");
            _labelWinNum = FindWidget<LJUILabel>("LJUILabelWinTimesInfo");
            _labelFightPower = FindWidget<LJUILabel>("LJUILabelPowerInfo");
            _labelAllianceName = FindWidget<LJUILabel>("LJUILabelAllianceName");

            _imgPhoto = FindWidget<LJUIImage>("LJUIImageHeroIcon");
            _imgSide = FindWidget<LJUIImage>("LJUIImageQualityGray");

            _go = FindChild("LJUIArenaInfo", cachedTransform).gameObject;

            NGUITools.SetActive(_go, false);

            // Builds the slots from 1 to 5, adding the slot number to each widget name; slot 2,
            // for example, uses "LJUIHero2" and "LJUILabelLevelInfo2".
            for (int i = 1; i <= 5; i++)
            {
                HeroWrapper hw = new HeroWrapper();

                hw.Go = FindChild("LJUIHero" + i, cachedTransform).gameObject;

                hw.LabelLevel = FindWidget<LJUILabel>("LJUILabelLevelInfo" + i);
                hw.IconPhoto = FindWidget<LJUIImage>("LJUIImageHeroIcon" + i);
                hw.IconQuality = FindWidget<LJUIImage>("LJUIImageQualityGray" + i);
                for (int j = 1; j <= 5; j++)
                {
                    // The star index comes before the slot number: star 3 of slot 2 is
                    // "3LJUIImageStar2" and is stored at IconStar[2].
                    var imgPath = j + "LJUIImageStar" + i;
                    hw.IconStar[j - 1] = FindWidget<LJUIImage>(imgPath);
                }
                // Kept so that HeroWrapper.FillData can pass it to ResetNGUITable after it changes
                // star visibility.
                hw.TableName = "LJUIStar" + i;
                _heros.Add(hw);
            }
        }

        public override void OnPanelShow()
        {
            // Queries both the arena base part and the ranking part, so that FillData can search
            // ArenaDefenders and RankingData. OnDataQuery receives the result.
            LJGame.Instance.SendMessage(
                this, MsgTarget.Data,
                new LJMsgDtQuery(
                    188,
                    OnDataQuery,
                    new LJDtArena.QPArenaBase(), new LJDtArena.QPArenaRanking()
                ));
        }

        public override void Destroy()
        {
            // While isScaleDone is false, this call only marks delayDestroy and returns, and
            // nothing is released yet.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }

            // Labels are only dropped, while the images below also have Destroy called on them.
            _labelPlayerLevel = null;
            _labelPlayerName = null;
            _labelRankNum = null;
            _labelWinNum = null;
            _labelFightPower = null;
            _labelAllianceName = null;
            if (_imgPhoto != null)
            {
                _imgPhoto.Destroy();
                _imgPhoto = null;
            }
            if (_imgSide != null)
            {
                _imgSide.Destroy();
                _imgSide = null;
            }
            // Each slot releases its own images before the list itself is cleared and set to null.
            if (_heros != null)
            {
                for (int i = 0; i < _heros.Count; i++)
                {
                    _heros[i].Release();
                    _heros[i] = null;
                }
                _heros.Clear();
                _heros = null;
            }
            _dtArena = null;
            base.Destroy();
        }

        /// <summary>
        /// A reply that is not an LJDtArena leaves _dtArena unchanged, so FillData still runs on
        /// earlier arena data if any was stored, and does nothing if none was.
        /// </summary>
        private void OnDataQuery(LJData data)
        {
            if (data is LJDtArena)
            {
                _dtArena = data as LJDtArena;
            }
            if (_dtArena != null)
            {
                FillData();
            }
        }

        private void FillData()
        {
            // The section is shown before the search, so it becomes visible even when no entry
            // matches CurShowPlayerId.
            NGUITools.SetActive(_go, true);
            // Defenders are searched first, and a match here fills the view and returns, so
            // RankingData is searched only when no defender matches.
            for (int i = 0; i < _dtArena.ArenaDefenders.Count; i++)
			{
				LJArenaPlayerInfo arenaPlayer = _dtArena.ArenaDefenders[i];
                if (arenaPlayer == null) continue;
                var charId = arenaPlayer.HeroInfo.Player.CharId;

                // Any VipRank other than None counts as VIP and only selects the side frame sprite
                // below.
                var isVip = !(arenaPlayer.VipRank == LJVipRankEnum.None);
                var photoId =arenaPlayer.Icon;
                var playerLevel = arenaPlayer.HeroInfo.Player.Level;
                var playerName =arenaPlayer.HeroInfo.Player.CharName;

                var fightPower = arenaPlayer.HeroInfo.Player.FighteValue;
                var rankNum = arenaPlayer.Rank;
                var winNum = arenaPlayer.WinTimes;
                var allianceName = arenaPlayer.Alliance;

                // CurShowPlayerId is set by LJUIPanelArenaRanking when a ranking row is tapped.
                if (LJUIDataArena.Instance.CurShowPlayerId == charId)
                {
                    if (_labelPlayerLevel != null)
                    {
                        _labelPlayerLevel.SetText(playerLevel.ToString());
                    }
                    if (_labelPlayerName != null)
                    {
                        _labelPlayerName.SetText(playerName);
                    }
                    if (_labelRankNum != null)
                    {
                        _labelRankNum.SetText(rankNum.ToString());
                    }
                    if (_labelWinNum != null)
                    {
                        _labelWinNum.SetText(winNum.ToString());
                    }
                    if (_labelFightPower != null)
                    {
                        _labelFightPower.SetText(fightPower.ToString());
                    }
                    if (_labelAllianceName != null)
                    {
                        _labelAllianceName.SetText(allianceName);
                    }
                    if (_imgPhoto != null)
                    {
                        _imgPhoto.SetIcon(photoId);
                    }
                    if (_imgSide != null)
                    {
                        if (isVip)
                        {
                            _imgSide.SetSpriteByName("UINewIconVipSide");
                        }
                        else
                        {
                            _imgSide.SetSpriteByName("UINewIconHeroQuality1");
                        }
                    }
                    // Hides all five slots before filling, so slots past the player's hero count
                    // stay hidden. With 3 heroes, slots 1 to 3 are shown and slots 4 and 5 stay
                    // hidden.
                    ClearHero();

                    if (arenaPlayer.HeroInfo.Heroes != null)
                    {
                        for (int j = 0; j < arenaPlayer.HeroInfo.Heroes.Count; j++)
                        {
                            // heroes
                            LJParseHero lj=arenaPlayer.HeroInfo.Heroes[j];
                            var heroId = lj.Id;
                            // Maps the hero id to the id of its icon image; the hero id itself is
                            // only stored in the slot.
                            var heroIconId = LJUIUtils.Instance.GetHeroIconId(heroId);

                            var heroLevel = lj.Level;
                            // The quality enum becomes the numeric suffix of the quality frame
                            // sprite in HeroWrapper.FillData.
                            var heroQuality = (int)lj.Quality;
                            var star = (int)(lj.Star);

                            _heros[j].FillData(this, heroId, heroIconId, heroQuality, heroLevel, star);
                        }
                    }
                    // Stops after the first matching defender, so the ranking search below does
                    // not overwrite the view.
                    return;
                }
            }

            // Fallback search through the ranking list, with the same fill steps as above; it
            // stops at the first match.
            for (int i = 0; i < _dtArena.RankingData.Count; i++)
            {
                LJArenaPlayerInfo rankPlayer = _dtArena.RankingData[i];
                var charId = rankPlayer.HeroInfo.Player.CharId;

                if (LJUIDataArena.Instance.CurShowPlayerId == charId)
                {
                    var isVip = !(rankPlayer.VipRank == LJVipRankEnum.None);
                    var photoId =rankPlayer.Icon;
                    var playerLevel = rankPlayer.HeroInfo.Player.Level;
                    var playerName = rankPlayer.HeroInfo.Player.CharName;

                    var rankNum = rankPlayer.Rank;
                    var winTimes = rankPlayer.WinTimes;
                    var value = rankPlayer.HeroInfo.Player.FighteValue;
                    var alliance = rankPlayer.Alliance;

                    if (_labelPlayerLevel != null)
                    {
                        _labelPlayerLevel.SetText(playerLevel.ToString());
                    }
                    if (_labelPlayerName != null)
                    {
                        _labelPlayerName.SetText(playerName);
                    }
                    if (_labelRankNum != null)
                    {
                        _labelRankNum.SetText(rankNum.ToString());
                    }
                    if (_labelWinNum != null)
                    {
                        _labelWinNum.SetText(winTimes.ToString());
                    }
                    if (_labelFightPower != null)
                    {
                        _labelFightPower.SetText(value.ToString());
                    }
                    if (_labelAllianceName != null)
                    {
                        _labelAllianceName.SetText(alliance);
                    }
                    if (_imgPhoto != null)
                    {
                        _imgPhoto.SetIcon(photoId);
                    }
                    if (_imgSide != null)
                    {
                        if (isVip)
                        {
                            _imgSide.SetSpriteByName("UINewIconVipSide");
                        }
                        else
                        {
                            _imgSide.SetSpriteByName("UINewIconHeroQuality1");
                        }
                    }
                    ClearHero();

                    if (rankPlayer.HeroInfo.Heroes != null)
                    {
                        for (int j = 0; j < rankPlayer.HeroInfo.Heroes.Count; j++)
                        {
                            // heroes
                            LJParseHero lj=rankPlayer.HeroInfo.Heroes[j];
                            var heroId = lj.Id;
                            var heroIconId = LJUIUtils.Instance.GetHeroIconId(heroId);

                            var heroLevel = lj.Level;
                            var heroQuality = (int)lj.Quality;
                            var star = (int)lj.Star;

                            _heros[j].FillData(this, heroId, heroIconId, heroQuality, heroLevel, star);
                        }
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Hides every slot and resets its HeroId to -1, skipping null entries.
        /// </summary>
        private void ClearHero()
        {
            for (int i = 0; i < _heros.Count; i++)
            {
                if (_heros[i] != null)
                {
                    _heros[i].Clear();
                }
            }
        }

        #region Model

        /// <summary>
        /// Caches the widgets of one hero slot and fills, hides or releases them as a unit.
        /// </summary>
        private class HeroWrapper
        {
            /// <summary>
            /// Id of the hero currently drawn in this slot; Clear sets it to -1.
            /// </summary>
            public int HeroId;
            public GameObject Go;
            public LJUILabel LabelLevel;
            public LJUIImage IconPhoto;
            public LJUIImage IconQuality;
            /// <summary>
            /// Star images for stars 1 to 5, stored at indices 0 to 4.
            /// </summary>
            public LJUIImage[] IconStar = new LJUIImage[5];
            public string TableName; //"LJUIStar" + i

            public HeroWrapper()
            {
            }

            /// <summary>
            /// Activates the slot, then sets level, icon, quality frame and star count, and finally
            /// re-lays the slot's table on the panel.
            /// </summary>
            public void FillData(LJUIPanel panel, int heroId,
                int heroIconId, int heroQuality,
                int heroLevel, int starCount)
            {
                HeroId = heroId;

                UIUtils.SetActive(Go, true);

                if (LabelLevel != null)
                {
                    LabelLevel.SetText(heroLevel.ToString());
                }
                if (IconPhoto != null)
                {
                    IconPhoto.SetIcon(heroIconId);
                }
                if (IconQuality != null)
                {
                    // The quality number is appended to the sprite name; quality 3 gives
                    // "UINewIconHeroQuality3".
                    IconQuality.SetSpriteByName("UINewIconHeroQuality" + heroQuality);
                }

                // Shows the first starCount stars and hides the rest. With starCount 2, indices 0
                // and 1 are visible and 2 to 4 are hidden; any value of 5 or more shows all five.
                for (int i = 0; i < 5; i++)
                {
                    var star = IconStar[i];
                    if (star != null)
                    {
                        if (i < starCount)
                        {
                            star.SetVisible(true);
                        }
                        else
                        {
                            star.SetVisible(false);
                        }
                    }
                }

                // Re-positions the table's children after the star visibility has changed.
                panel.ResetNGUITable(TableName);
            }

            /// <summary>
            /// Only hides the slot and resets HeroId; the label and image contents stay as they
            /// were.
            /// </summary>
            public void Clear()
            {
                HeroId = -1;
                UIUtils.SetActive(Go, false);
            }

            /// <summary>
            /// Destroys the image widgets; Go and the level label are only dropped.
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
                for (int i = 0; i < IconStar.Length; i++)
                {
                    IconStar[i].Destroy();
                    IconStar[i] = null;
                }
                IconStar = null;
            }
        }

        #endregion
    }
}
