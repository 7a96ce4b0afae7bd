/*
 * Shows the result of raising a hero's star rank as before and after hero cards with stars. It
 * also shows three growth values (Str, Agi, Int), each as a before value, a change and an after
 * value. On show it plays a sound and sends a data query. OnDataQuery stores the LJDtPlayerMe and
 * calls FillData, which reveals both card roots, looks up the hero named by LJUIDataHero.Instance
 * and draws the before card with one star fewer. The growth figures come from
 * LJUIDataUpgrade.Instance.UpgradeStarProperty and are printed with one decimal. Destroy waits,
 * through delayDestroy, until isScaleDone is set.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
	public class LJUIPanelHeroUpgradeStar : LJUIPanel
	{
		/// <summary>
		/// Widgets of one side of the comparison; the stars are shown by count.
		/// </summary>
		class UpgradeHero
		{
			public int HeroId = 0;

			public LJUIImage IconPhoto = null;
			public LJUIImage IconQuality = null;
			public LJUIImage[] IconStar = new LJUIImage[5];
			public string TableName;

			public UpgradeHero()
			{

			}

			/// <summary>
			/// Star image i (0-based) is visible when i &lt; starCount. So starCount 4 shows four
			/// of the five images, and starCount 0 or below hides all of them.
			/// </summary>
			public void FillData(LJUIPanel panel, int heroId, int heroIconId, int heroQuality, int heroLevel, int starCount)
			{
				HeroId = heroId;
				if (IconPhoto != null)
				{
					IconPhoto.SetIcon(heroIconId);
				}

				if (IconQuality != null)
				{
					IconQuality.SetSpriteByName("UINewIconHeroQuality" + heroQuality);
				}

				for (int i = 0; i < 5; i++)
				{
					LJUIImage image = IconStar[i];
					if (image != null)
					{
						if (i < starCount)
						{
							image.SetVisible(true);
						}
						else
						{
							image.SetVisible(false);
						}

					}
				}

				panel.ResetNGUITable(TableName);
			}

			/// <summary>
			/// Destroys the photo and quality images and clears the star array reference, so
			/// FillData must not be called afterwards.
			/// </summary>
			public void Release()
			{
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

				IconStar = null;
			}
		}

		/// <summary>
		/// Rows 1 to 3 hold the Str, Agi and Int growth in that order. Each row has a before label,
		/// an add label and an after label.
		/// </summary>
		private LJUILabel _labelBefore1;
		private LJUILabel _labelAdd1;
		private LJUILabel _labelAfter1;
		private LJUILabel _labelBefore2;
		private LJUILabel _labelAdd2;
		private LJUILabel _labelAfter2;
		private LJUILabel _labelBefore3;
		private LJUILabel _labelAdd3;
		private LJUILabel _labelAfter3;
		private LJUISound _showSound;

		/// <summary>
		/// Roots of the two cards, hidden in IntialValues and shown at the start of FillData.
		/// </summary>
		private GameObject _go1;
		private GameObject _go2;

		private LJDtPlayerMe _playerMe = null;

		private UpgradeHero _beforeHero = null;
		private UpgradeHero _afterHero = null;

		public LJUIPanelHeroUpgradeStar(int id)
            : base(id)
		{

		}

		public override void IntialValues()
		{
			_labelBefore1 = FindWidget<LJUILabel>("LJUILabelBefore1");
			_labelAdd1 = FindWidget<LJUILabel>("LJUILabelAdd1");
			_labelAfter1 = FindWidget<LJUILabel>("LJUILabelAfter1");
			_labelBefore2 = FindWidget<LJUILabel>("LJUILabelBefore2");
			_labelAdd2 = FindWidget<LJUILabel>("LJUILabelAdd2");
			_labelAfter2 = FindWidget<LJUILabel>("LJUILabelAfter2");
			_labelBefore3 = FindWidget<LJUILabel>("LJUILabelBefore3");
			_labelAdd3 = FindWidget<LJUILabel>("LJUILabelAdd3");
			_labelAfter3 = FindWidget<LJUILabel>("LJUILabelAfter3");
			_showSound = FindWidget<LJUISound>("LJUISoundEvolve");

			_go1 = FindChild("LJUIHeroIcon1", cachedTransform).gameObject;
			_go2 = FindChild("LJUIHeroIcon2", cachedTransform).gameObject;
			NGUITools.SetActive(_go1, false);
			NGUITools.SetActive(_go2, false);

			// Before
			_beforeHero = new UpgradeHero();
			_beforeHero.IconPhoto = FindWidget<LJUIImage>("LJUIImageHeroIcon1");
			_beforeHero.IconQuality = FindWidget<LJUIImage>("LJUIImageQuality1");
			_beforeHero.TableName = "LJUIStar1";
			for (int i = 1; i <= 5; ++i)
			{
				// Names put the number first, "1LJUIImageStar1" to "5LJUIImageStar1", so slot i-1
				// holds star i.
				string name = i + "LJUIImageStar1";
				_beforeHero.IconStar[i - 1] = FindWidget<LJUIImage>(name);
			}

			// After
			_afterHero = new UpgradeHero();
			_afterHero.IconPhoto = FindWidget<LJUIImage>("LJUIImageHeroIcon2");
			_afterHero.IconQuality = FindWidget<LJUIImage>("LJUIImageQuality2");
			_afterHero.TableName = "LJUIStar2";
			for (int i = 1; i <= 5; ++i)
			{
				string name = i + "LJUIImageStar2";
				_afterHero.IconStar[i - 1] = FindWidget<LJUIImage>(name);
			}
		}

		public override void OnPanelShow()
		{
			// Requests the player's hero data; the reply arrives in OnDataQuery, which triggers
			// FillData.
			LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(
			184,
			OnDataQuery
			, new LJDtPlayer.QPHero()));

			if (_showSound != null)
			{
				_showSound.Play();
			}
		}

		public override void Destroy()
		{
			// While the scale animation is still running, only delayDestroy is set and nothing is
			// released.
			if (!isScaleDone)
			{
				delayDestroy = true;
				return;
			}

			_labelBefore1 = null;
			_labelAdd1 = null;
			_labelAfter1 = null;
			_labelBefore2 = null;
			_labelAdd2 = null;
			_labelAfter2 = null;
			_labelBefore3 = null;
			_labelAdd3 = null;
			_labelAfter3 = null;

			_showSound = null;

			_go1 = null;
			_go2 = null;

			_playerMe = null;

			if (_beforeHero != null)
			{
				_beforeHero.Release();
				_beforeHero = null;
			}

			if (_afterHero != null)
			{
				_afterHero.Release();
				_afterHero = null;
			}

			base.Destroy();
		}

		private void OnDataQuery(LJData data)
		{
			if (data is LJDtPlayerMe)
			{
				_playerMe = data as LJDtPlayerMe;
			}

			// Refills whenever player data is held, even when this callback's data was of another
			// type.
			if (_playerMe != null)
			{
				FillData();
			}
		}

		private void FillData()
		{
			// The cards are revealed before the hero lookup. If the hero is not found, they stay
			// visible but unfilled, and the growth labels are not updated.
			NGUITools.SetActive(_go1, true);
			NGUITools.SetActive(_go2, true);
			int heroId = LJUIDataHero.Instance.heroInfo.Id;
			LJDtHero hero = null;
			for (int i = 0; i < _playerMe.Heros.Count; ++i)
			{
				if (heroId == _playerMe.Heros[i].Id)
				{
					hero = _playerMe.Heros[i];
					break;
				}
			}
			if (hero == null)
			{
				return;
			}

			int id = hero.Id;
			int iconId = hero.Tab.IconResId;
			int quality = (int)hero.Quality;
			int level = hero.Level;
			int star = (int)hero.Star;

			// The before card gets star - 1. For example, a hero now at 3 stars shows 2 stars
			// before and 3 after.
			_beforeHero.FillData(this, id, iconId, quality, level, star - 1);
			_afterHero.FillData(this, id, iconId, quality, level, star);

			UpdateInfo();
		}

		private void UpdateInfo()
		{
			float beforeGrowStr = LJUIDataUpgrade.Instance.UpgradeStarProperty.BeforeGrowStr;
			float afterGrowStr = LJUIDataUpgrade.Instance.UpgradeStarProperty.AfterGrowStr;
			float growStr = LJUIDataUpgrade.Instance.UpgradeStarProperty.ChangeStr;
			float beforeGrowAgi = LJUIDataUpgrade.Instance.UpgradeStarProperty.BeforeGrowAgi;
			float afterGrowAgi = LJUIDataUpgrade.Instance.UpgradeStarProperty.AfterGrowAgi;
			float growAgi = LJUIDataUpgrade.Instance.UpgradeStarProperty.ChangeAgi;
			float beforeGrowInt = LJUIDataUpgrade.Instance.UpgradeStarProperty.BeforeGrowInt;
			float afterGrowInt = LJUIDataUpgrade.Instance.UpgradeStarProperty.AfterGrowInt;
			float growInt = LJUIDataUpgrade.Instance.UpgradeStarProperty.ChangeInt;



			// F1 prints one decimal. Before values get four leading spaces and changes get a "+"
			// sign, so a BeforeGrowStr of 2.5 and a ChangeStr of 0.5 print as "    2.5" and
			// "+0.5".
			_labelBefore1.SetText("    " + beforeGrowStr.ToString("F1"), 0);
			_labelAfter1.SetText(afterGrowStr.ToString("F1"), 0);
			_labelAdd1.SetText("+" + growStr.ToString("F1"), 0);
			_labelBefore2.SetText("    " + beforeGrowAgi.ToString("F1"), 0);
			_labelAfter2.SetText(afterGrowAgi.ToString("F1"), 0);
			_labelAdd2.SetText("+" + growAgi.ToString("F1"), 0);
			_labelBefore3.SetText("    " + beforeGrowInt.ToString("F1"), 0);
			_labelAfter3.SetText(afterGrowInt.ToString("F1"), 0);
			_labelAdd3.SetText("+" + growInt.ToString("F1"), 0);
		}
	}
}
