/*
 * Shows the result of raising a hero's quality as a before and after pair of hero cards (icon,
 * quality frame, level, stars). It also shows HP and fight-power numbers and the skill that came
 * with the upgrade or comes next. On show it plays a sound and sends a data query. The callback,
 * OnDataQuery, stores the LJDtPlayerMe and calls FillData, which finds the hero named by
 * LJUIDataHero.Instance in the player's hero list. FillData draws the before card at quality minus
 * one and the after card at the current quality. The numbers and skill come from
 * LJUIDataUpgrade.Instance.UpgradeQualityProperty, and its NewSkill or NextSkill entry is cleared
 * once displayed.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
	public class LJUIPanelHeroUpgradeQuality : LJUIPanel
	{
		/// <summary>
		/// Widgets of one hero card. The panel builds a before instance and an after instance in
		/// IntialValues and fills both from the same hero.
		/// </summary>
		class UpgradeHero
		{
			public int HeroId = 0;

			public LJUIImage IconPhoto = null;
			public LJUIImage IconQuality = null;
			public LJUIImage[] IconStar = new LJUIImage[5];
			public LJUILabel LabelLevel;
			/// <summary>
			/// Name passed to the panel's ResetNGUITable after the stars change visibility.
			/// </summary>
			public string TableName;

			public UpgradeHero()
			{
				
			}

			/// <summary>
			/// Sets the level text, the icon and a quality sprite name; quality 3, for example,
			/// gives "UINewIconHeroQuality3". Star images 1 through star are shown and the rest
			/// hidden, so star 2 shows the first two of five. A missing photo, quality or star
			/// widget is skipped, but LabelLevel is used without a check.
			/// </summary>
			public void FillData(LJUIPanel panel, int heroId, int heroIconId, int heroQuality, int heroLevel, int star)
			{
				HeroId = heroId;
				LabelLevel.SetText(heroLevel.ToString(), 0);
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
						if (i + 1 <= star)
						{
							image.SetVisible(true);
						}
						else
						{
							image.SetVisible(false);
						}
						
					}
				}

				// Lays the star table out again after the visibility changes above.
				panel.ResetNGUITable(TableName);
			}

			/// <summary>
			/// Destroys the card's photo, quality and star widgets and drops the references.
			/// IconStar becomes null, so FillData must not be called after Release.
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

				for (int i = 0; i < IconStar.Length; ++i)
				{
					IconStar[i].Destroy();
					IconStar[i] = null;
				}
				IconStar = null;
			}
		}

		/// <summary>
		/// _go is the attribute block, hidden until FillData finds the hero. _goNewSkill is the
		/// skill block, which UpdateInfo shows when there is a skill to display.
		/// </summary>
		private GameObject _go;
		private GameObject _goNewSkill;
		private LJUILabel _labelBefore1;
		private LJUILabel _labelAfter1;
		private LJUILabel _labelBefore2;
		private LJUILabel _labelAfter2;
		private LJUILabel _labelSkillName;
		private LJUILabel _labelSkillInfo;
		private LJUILabel _labelWillOpenSkill;
		private LJUILabel _labelAllGainSkill;
		private LJUILabel _labelNewSkill;
		private LJUIImage _imgSkill;
		private LJUISound _showSound;

		/// <summary>
		/// Latest player data from the query, kept across callbacks by OnDataQuery.
		/// </summary>
		private LJDtPlayerMe _playerMe = null;

		private UpgradeHero _beforeHero = null;
		private UpgradeHero _afterHero = null;
		
		
		public LJUIPanelHeroUpgradeQuality(int id)
            : base(id)
		{

		}

		public override void IntialValues()
		{
			_go = FindChild("LJUIImageAttriBute", cachedTransform).gameObject;
			_goNewSkill = FindChild("LJUIItem2", cachedTransform).gameObject;
			_labelBefore1 = FindWidget<LJUILabel>("LJUILabelBefore1");
			_labelAfter1 = FindWidget<LJUILabel>("LJUILabelAfter1");
			_labelBefore2 = FindWidget<LJUILabel>("LJUILabelBefore2");
			_labelAfter2 = FindWidget<LJUILabel>("LJUILabelAfter2");
			_labelSkillName = FindWidget<LJUILabel>("LJUILabelSkillName");
			_labelWillOpenSkill = FindWidget<LJUILabel>("LJUILabelWillNewSkill");
			_labelNewSkill = FindWidget<LJUILabel>("LJUILabelNewSkill");
			_labelSkillInfo = FindWidget<LJUILabel>("LJUILabelSkillInfo");
			_labelAllGainSkill = FindWidget<LJUILabel>("LJUIImageGainAllSkill");
			_imgSkill = FindWidget<LJUIImage>("LJUIImageNewSkillIcon");
			_showSound = FindWidget<LJUISound>("LJUISoundGrade");
			
			// Starting state until data arrives: both blocks hidden, and only the skill name and
			// info labels visible.
			NGUITools.SetActive(_goNewSkill, false);
			NGUITools.SetActive(_go, false);
			_labelWillOpenSkill.SetVisible(false);
			_labelAllGainSkill.SetVisible(false);
			_labelSkillName.SetVisible(true);
			_labelSkillInfo.SetVisible(true);

			// Before
			_beforeHero = new UpgradeHero();
			_beforeHero.IconPhoto = FindWidget<LJUIImage>("LJUIImageHeroIcon1");
			_beforeHero.IconQuality = FindWidget<LJUIImage>("LJUIImageQuality1");
			_beforeHero.LabelLevel = FindWidget<LJUILabel>("LJUILabelHeroLevel1");
			_beforeHero.TableName = "LJUIStar1";

			for (int i = 1; i <= 5; ++i)
			{
				// Names put the number first, "1LJUIImageStar1" to "5LJUIImageStar1", so slot i-1
				// holds star i.
				string name = i + "LJUIImageStar1";
				_beforeHero.IconStar[i-1] = FindWidget<LJUIImage>(name);
			}

			// After
			_afterHero = new UpgradeHero();
			_afterHero.IconPhoto = FindWidget<LJUIImage>("LJUIImageHeroIcon2");
			_afterHero.IconQuality = FindWidget<LJUIImage>("LJUIImageQuality2");
			_afterHero.TableName = "LJUIStar2";
			_afterHero.LabelLevel = FindWidget<LJUILabel>("LJUILabelHeroLevel2");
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

			_goNewSkill = null;
			_labelBefore1 = null;
			_labelAfter1 = null;
			_labelBefore2 = null;
			_labelAfter2 = null;
			_labelSkillName = null;
			_labelSkillInfo = null;
			_labelNewSkill = null;
			_labelWillOpenSkill = null;
			_labelAllGainSkill = null;

			if (_imgSkill != null)
			{
				_imgSkill.Destroy();
				_imgSkill = null;
			}
			_showSound = null;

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
			// Requires LJUIDataHero.Instance.heroInfo to be set. If the hero is not in the
			// player's list, the method returns and _go stays hidden.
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

			// The before card shows one quality lower with the same level and stars. For example,
			// a current quality of 5 gives quality sprites 4 and 5.
			_beforeHero.FillData(this, id, iconId, quality - 1, level, star);
			_afterHero.FillData(this, id, iconId, quality, level, star);

			int beforeHp = LJUIDataUpgrade.Instance.UpgradeQualityProperty.BeforeHp;
			int afterHp = LJUIDataUpgrade.Instance.UpgradeQualityProperty.AfterHp;
			int beforeFightPower = LJUIDataUpgrade.Instance.UpgradeQualityProperty.BeforeFightPower;
			int afterFightPower = LJUIDataUpgrade.Instance.UpgradeQualityProperty.AfterFightPower;

			UpdateInfo(beforeHp, afterHp, beforeFightPower, afterFightPower);
			NGUITools.SetActive(_go, true);
		}

		private void UpdateInfo(int beforeHp, int afterHp, int beforeFightPower, int afterFightPower)
		{
			_labelBefore1.SetText(beforeHp.ToString(), 0);
			_labelAfter1.SetText(afterHp.ToString(), 0);
			_labelBefore2.SetText(beforeFightPower.ToString(), 0);
			_labelAfter2.SetText(afterFightPower.ToString(), 0);

			// At quality 8 or above, the skill labels are hidden and only the all-skills label
			// shows. NewSkill and NextSkill are neither read nor cleared in this case.
			if (LJUIDataUpgrade.Instance.UpgradeQualityProperty.Quality >= 8)
			{
				_labelNewSkill.SetVisible(false);
				_labelWillOpenSkill.SetVisible(false);
				_labelSkillName.SetVisible(false);
				_labelSkillInfo.SetVisible(false);
				_labelAllGainSkill.SetVisible(true);
				return;
			}

			// NewSkill takes priority over NextSkill. When neither is set, the skill block and
			// labels keep whatever state they had.
			if (LJUIDataUpgrade.Instance.UpgradeQualityProperty.NewSkill != null)
			{
				int iconId = LJUIDataUpgrade.Instance.UpgradeQualityProperty.NewSkill.IconResId;
				string name = LJUIDataUpgrade.Instance.UpgradeQualityProperty.NewSkill.Name;
				string desc = LJUIDataUpgrade.Instance.UpgradeQualityProperty.NewSkill.Desc;

				UIUtils.SetActive(_goNewSkill, true);
				// UpdatePanelSize follows the activation of _goNewSkill. The panel's UIAnchor, if
				// present, is then enabled again.
				UpdatePanelSize(cachedTransform, Size);
				_imgSkill.SetIcon(iconId);
				_labelSkillName.SetTextByKeyWord(name, string.Empty, string.Empty);
				_labelSkillInfo.SetTextByKeyWord(desc, string.Empty, string.Empty);

				UIAnchor anchor = cachedTransform.GetComponent<UIAnchor>();
				if (anchor != null)
				{
					anchor.enabled = true;
				}

				// Cleared once shown, so a later UpdateInfo will not present the same skill again.
				LJUIDataUpgrade.Instance.UpgradeQualityProperty.NewSkill = null;

				_labelNewSkill.SetVisible(true);
				_labelWillOpenSkill.SetVisible(false);
				_labelAllGainSkill.SetVisible(false);
			}
			else if (LJUIDataUpgrade.Instance.UpgradeQualityProperty.NextSkill != null)
			{
				int iconId = LJUIDataUpgrade.Instance.UpgradeQualityProperty.NextSkill.IconResId;
				string name = LJUIDataUpgrade.Instance.UpgradeQualityProperty.NextSkill.Name;
				string desc = LJUIDataUpgrade.Instance.UpgradeQualityProperty.NextSkill.Desc;

				UIUtils.SetActive(_goNewSkill, true);
				UpdatePanelSize(cachedTransform, Size);
				_imgSkill.SetIcon(iconId);
				_labelSkillName.SetTextByKeyWord(name, string.Empty, string.Empty);
				_labelSkillInfo.SetTextByKeyWord(desc, string.Empty, string.Empty);
				UIAnchor anchor = cachedTransform.GetComponent<UIAnchor>();
				if (anchor != null)
				{
					anchor.enabled = true;
				}

				// Cleared in the same way as NewSkill. In this branch the label says the skill
				// will open, rather than that it was gained.
				LJUIDataUpgrade.Instance.UpgradeQualityProperty.NextSkill = null;

				_labelNewSkill.SetVisible(false);
				_labelWillOpenSkill.SetVisible(true);
				_labelAllGainSkill.SetVisible(false);
			}
		}

	}


}
