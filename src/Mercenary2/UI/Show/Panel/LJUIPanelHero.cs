namespace Cymevel.Mercenary2.UI.Show.Panel
{
    using Cymevel.Mercenary2;
    using Cymevel.Mercenary2.Behaviour;
    using Cymevel.Mercenary2.Character.UI;
    using Cymevel.Mercenary2.Data;
    using Cymevel.Mercenary2.Logic.Guide;
    using Cymevel.Mercenary2.Message;
    using Cymevel.Mercenary2.UI;
    using Cymevel.Mercenary2.UI.Data;
    using Cymevel.Mercenary2.UI.Show.Widget;
    using Cymevel.Mercenary2.UI.Utils;
    using Cymevel.MercenarySoldier2.Protocols;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class LJUIPanelHero : LJUIPanel
    {
        /// <summary>
        /// Ten constellation dots; index i stands for star piece i + 1, and each dot's buttons
        /// carry that 1-based number as userData.
        /// </summary>
        private UIStarDotInfo[] starDots = new UIStarDotInfo[10];
        /// <summary>
        /// Six equipment slots, indexed by the EquipPosEnum value minus one in UpdateHeroEquip.
        /// </summary>
        private UIEquipItem[] equips = new UIEquipItem[6];
        /// <summary>
        /// Four skill rows, indexed by the SkillTypeEnum value minus two, as in UpdateHeroSkill and
        /// ShowOneSkillHint.
        /// </summary>
        private UISkillItem[] skills = new UISkillItem[4];
        /// <summary>
        /// Every model held here is unloaded in Destroy and hidden in ClearModel.
        /// </summary>
        private Dictionary<int, LJUICharacter> modelsCache = new Dictionary<int, LJUICharacter>();
        private ExclusiveEquipInfo exclusiveEquip = new ExclusiveEquipInfo();
        /// <summary>
        /// Id of the timer that releases queued skill hints; -1 while no timer is pending.
        /// </summary>
        private int skillTimer = -1;
        /// <summary>
        /// Skill hint texts waiting to be shown, consumed from the front by ShowOneSkillHint.
        /// </summary>
        private List<string> skillHints = new List<string>();
        /// <summary>
        /// Spawned skill hint copies kept until their fade tween finishes and OnSkillTweenFinish
        /// destroys them.
        /// </summary>
        private List<GameObject> goSkillHints = new List<GameObject>();
        /// <summary>
        /// Id of the timer that releases queued equipment hints; -1 while idle.
        /// </summary>
        private int equipTimer = -1;
        /// <summary>
        /// Attribute key and value pairs waiting to be shown as equipment hints, consumed from the
        /// front.
        /// </summary>
        private List<EquipHintsInfo> equipHints = new List<EquipHintsInfo>();
        private List<GameObject> goEquipHints = new List<GameObject>();
        /// <summary>
        /// Spawned star-piece hint copies, destroyed by OnStarPieceTweenFinish once their fade
        /// ends.
        /// </summary>
        private List<GameObject> goStarPieceHints = new List<GameObject>();
        /// <summary>
        /// Seconds between two equipment hints.
        /// </summary>
        public float hintShowTime = 0.4f;
        /// <summary>
        /// Local positions of the six equipment side frames, keyed 0 to 5, captured in initTx and
        /// restored by resetEquip after the upgrade effect.
        /// </summary>
        public Dictionary<int, Vector3> oldPositions = new Dictionary<int, Vector3>();
        /// <summary>
        /// Fade tweens of the six side frames, keyed 0 to 5; TweenAlphaResetToBeginning acts only
        /// when all six were found.
        /// </summary>
        private Dictionary<int, TweenAlpha> tweenAlphaMap = new Dictionary<int, TweenAlpha>();
        /// <summary>
        /// Id of the skill-point countdown timer; -1 means no countdown is running, which lets
        /// UpdateSkillPoint avoid starting a second one.
        /// </summary>
        private int timerId = -1;
        /// <summary>
        /// Id of the current upgrade-effect timer step; -1 means no effect chain is pending.
        /// </summary>
        public int timeId_tx = -1;
        /// <summary>
        /// True while the panel is on top; UpdateHeroBaseInfo lights the next-dot effect only then,
        /// and SwitchBack and SwitchTop flip it.
        /// </summary>
        private bool isTop = true;
        /// <summary>
        /// Delay before the first step after the hero-up or star-up effect; initTx replaces this
        /// default with the real clip length when the clip is found.
        /// </summary>
        private float upGradeAnimationLength = 1.8f;
        /// <summary>
        /// Delay between the two steps of the hero-up effect chain.
        /// </summary>
        private float upGradeParticleLength = 1.2f;

        /// <summary>
        /// Event names posted through SendMessage; listeners match on these exact strings.
        /// </summary>
        public const string SkillLevelUpEvent = "SkillLevelUpEvent";

        public const string CloseBtnClickEvent = "CloseBtnClickEvent";

        public const string AddStoneClickEvent = "AddStoneClickEvent";

        public const string UpgradeQualityClickEvent = "UpgradeQualityClickEvent";

        public const string UpgradeStarClickEvent = "UpgradeStarClickEvent";

        public const string LeftBtnClickEvent = "LeftBtnClickEvent";

        public const string RightBtnClickEvent = "RightBtnClickEvent";

        public const string ModelBtnClickEvent = "ModelBtnClickEvent";

        public const string EquipBtnClickEvent = "EquipBtnClickEvent";

        public const string SkillIconBtnClickEvent = "SkillIconBtnClickEvent";

        public const string SkillBuyBtnClickEvent = "SkillBuyBtnClickEvent";

        public const string EquipShortCutBtnClickEvent = "EquipShortCutBtnClickEvent";

        public const string ImproveStarPieceBtnClickEvent = "ImproveStarPieceBtnClickEvent";

        /// <summary>
        /// Name of the animation clip played on the animation object during the hero-up effect.
        /// </summary>
        public const string TXANIMATION = "UIAnimation_LJUIPanelHero_01";

        /// <summary>
        /// Name of the child object that holds the legacy Animation component.
        /// </summary>
        public const string ANIMATIONOBJ = "UIAnimation_01";

        /// <summary>
        /// Name of the particle child searched under each equipment icon by setTxActive.
        /// </summary>
        public const string TXPARTICLENAME = "TX_UI_ Shengjietuowei";

        /// <summary>
        /// Name of the upgrade effect object toggled by setTxActive and the effect steps.
        /// </summary>
        private const string TX_UI_HEROUPGRADE = "Tx_Ui_HeroUpgrade";

        private const string TX_UI_HEROUPGRADEE = "Tx_Ui_HeroUpgradeE";

        private LJUIImage strengthIcon;

        private LJUIImage brainIcon;

        private LJUIImage quickIcon;

        private LJUIImage imgBrainIconSide;

        private LJUIImage fakeIconSide;

        private LJUILabel heroNameLabel;

        private LJUIButton closeBtn;

        private LJUIButton cantOpenExclusiveBtn;

        private LJUILabel levelLabel;

        private LJUILabel fightLabel;

        private LJUILabel xpLabel;

        private LJUIProgressBar stoneBar;

        private LJUIImage[] stars = new LJUIImage[5];

        private LJUIButton addStoneBtn;

        private LJUIButton upgradeQualityBtn;

        private LJUIButton upgradeStarBtn;

        private LJUIButton canUpgradeQualityBtn;

        private LJUIButton canUpgradeStarBtn;

        private LJUIButton leftBtn;

        private LJUIButton rightBtn;

        private LJUIPanel attPanel;

        private LJUIPanel skillPanel;

        private LJUIPanel constellationPanel;

        private LJUIPanel exclusivePanel;

        private LJUITab leftTab;

        private LJUIButton modelBtn;

        private LJUIScrollist attScrollList;

        private LJUICharacter currentModelEntity;

        private LJUILabel descLabel;

        private LJUILabel heroLocationLabel;

        private LJBhvModelController modelController;

        private LJUIButton skillBuyBtn;

        private LJUILabel labelSkillPointInfo;

        private LJUIButton shortCutBtn;

        private LJUISound addSkillSound;

        private LJUILabel labelSkillPointInfo2;

        private LJUILabel labelUpgradeQualityLevel;

        private LJUIImage disasterImage;

        private LJUIImage guardImage;

        private LJUIButton heroDanceBtn;

        private LJUILabel labelHeroStarDot;

        private LJUILabel labelHeroStarProperty;

        private LJUILabel labelHeroStarProperty2;

        private LJUILabel labelHeroFragmentCount;

        private LJUIImage imgHeroIcon;

        private LJUIButton improveStarPieceBtn;

        private LJUIButton improveStarPieceGrayBtn;

        private LJUIButton panelUpgradeStar;

        private LJUILabel labelLevelStar;

        private LJUILabel labelPromote1;

        private LJUILabel labelPromote2;

        private GameObject objConsume;

        private LJUILabel labelStarPeak;

        private Transform equipEffect;

        private Transform propertyLineParent;

        private Transform trsLine;

        private LJUIImage heroNameBg;

        private Transform objProperty;

        private LJUILabel labelPrompt;

        private LJUILabel labelEngraveName;

        private Transform tx_ui_heroUpGrade;

        private Transform tx_ui_heroUpGradeE;

        private Transform modelCamera;

        /// <summary>
        /// Id of the hero whose model is loaded; the model is reloaded only when this changes.
        /// </summary>
        private int curModelHeroId;

        private bool skillTimerStart;

        private bool equipTimerStart;

        private GameObject goEquipHint;

        private GameObject goStarPieceHint;

        /// <summary>
        /// The last LJUIDataHero passed to SetData, reused by ShowUpgradeTx_Step1 to refresh
        /// equipment after the effect.
        /// </summary>
        private LJUIDataHero heroData;

        /// <summary>
        /// Star-piece bonus table for the hero's current star, keyed by piece number 1 to 10; each
        /// list holds attribute type and amount pairs, one or two pairs long.
        /// </summary>
        private Dictionary<byte, List<float>> starValue;

        private LJUILabel skillPointLabel;

        private LJUIImage imageTx3d;

        /// <summary>
        /// Depth of the 3D texture before the upgrade effect lowers it, restored by
        /// resetTexture3DDepth.
        /// </summary>
        private int image3OldDepth;

        /// <summary>
        /// Depth of the second equipment icon; the 3D texture is put one below it during the
        /// effect.
        /// </summary>
        private int equipDepth;

        /// <summary>
        /// Number of the next star piece, which is the hero's StarPiece plus one.
        /// </summary>
        private int starPiece;

        /// <summary>
        /// Hero quality required by the exclusive-equipment stage that matches the current
        /// equipment; it keeps its old value when no stage matches.
        /// </summary>
        private int nHeroQuality;

        /// <summary>
        /// Hero shown by the panel, set in UpdateHeroBaseInfo and read by SwitchTop, ShowStarPiece,
        /// OnOpenExclusiveEquip, CanEngraveOrNot and CanEvolveOrNot.
        /// </summary>
        private LJDtHero hero;

        /// <summary>
        /// This field and the four config fields below are filled by OnDataQuery from the queries
        /// sent in IntialValues.
        /// </summary>
        private LJDtPlayerMe _playerMe;

        private LJDtEquipCfg _equipCfg;

        private LJDtPNumberSettingCfg _numCfg;

        private LJDtPItemCfg _itemCfg;

        private LJDtFunctionOpenCfg _funCfg;

        /// <summary>
        /// Set from the show argument in Show; when it is set, the previous and next hero buttons
        /// are hidden.
        /// </summary>
        public long FromActivityID;

        /// <summary>
        /// One queued equipment hint: an attribute key and the amount it adds.
        /// </summary>
        private class EquipHintsInfo
        {
            public byte key { get; set; }

            public float value { get; set; }
        }

        /// <summary>
        /// Widgets of one constellation dot; the lit and gray buttons share a position, and the
        /// line joins this dot to the next one.
        /// </summary>
        private class UIStarDotInfo
        {
            public LJUIButton starDotLightBtn;

            public LJUIButton starDotGrayBtn;

            public LJUIImage starDotLineImg;

            public GameObject effect;
        }

        /// <summary>
        /// Widgets of the exclusive-equipment section: five engrave stars with gray backings and
        /// eight attribute rows, each with name, value and added value.
        /// </summary>
        private class ExclusiveEquipInfo
        {
            public LJUIImage imgExclusiveIcon;

            public LJUIImage imgExclusiveQuality;

            public LJUIImage[] stars;

            public LJUIImage[] starsGray;

            public LJUILabel labelEquipName;

            public LJUILabel labelCanEngrave;

            public LJUILabel labelCanEvolve;

            public LJUILabel[] propertyNames;

            public LJUILabel[] propertyValues;

            public LJUILabel[] propertyAddValues;

            public LJUIButton equipBtn;
            public LJUILabel labelUpgradeValid;
            public GameObject objPromoteNature;
        }

        /// <summary>
        /// Widgets of one equipment slot, including five full, half and empty star images per slot.
        /// </summary>
        private class UIEquipItem
        {
            public LJUIButton equipBtn;

            public LJUILabel euipLabel;

            public LJUIImage addImage;

            public LJUIImage iconImage;

            public LJUIImage starBack;

            public LJUILabel addLabel;

            public LJUIImage sideImage;
            public LJUIImage[] stars;

            public LJUIImage[] halfStars;

            public LJUIImage[] emptyStars;

            /// <summary>
            /// Converts the equipment's quality and magic experience into stars: the helper returns
            /// a star count and an attach count, a nonzero attach count takes half a star off, and
            /// the result never goes below zero. Example: starNum 3 with attachNum 2 gives 2.5,
            /// shown as two full stars and one half star.
            /// </summary>
            public void SetStar(byte quality, int curExp)
            {
                int lastExpValue = 0;
                int attachNum = 0;
                float attachValue = 0;
                byte starNum = 0;
                bool isHalsStar = LJUIUtils.Instance.GetAttachMagicInfoByCurExp(quality, curExp, out attachNum,
                                                                                out starNum, out attachValue, out lastExpValue);
                // The zero check comes after the helper call, so zero experience hides every star
                // whatever the helper returned.
                if (curExp == 0)
                {
                    HideAllStar();
                    return;
                }
                float star = starNum;
                if (attachNum != 0)
                    star -= 0.5f;
                star = star < 0 ? 0 : star;
                SetStar(star);
            }

            /// <summary>
            /// Draws a star count that is whole or ends in .5. Example 2.5: the floor 2 is below
            /// 2.5, so isHalf is set and star becomes 3, which shows stars 0 to 2 and then swaps
            /// star 2 for its half image; 3.0 shows three full stars.
            /// </summary>
            private void SetStar(float star)
            {
                bool isHalf = false;

                int temp = Mathf.FloorToInt(star);

                if (temp < star)
                {
                    isHalf = true;
                    star++;
                    star -= 0.5f;
                }

                // Loops over stars.Length and indexes halfStars with the same index, so both
                // arrays need the same length; IntialValues builds both with five entries.
                for (int i = 0; i < stars.Length; i++)
                {
                    halfStars[i].SetVisible(false);
                    if (i < star)
                    {
                        stars[i].SetVisible(true);
                    }
                    else
                    {
                        stars[i].SetVisible(false);
                    }
                    if (i == star - 1 && isHalf)
                    {
                        stars[i].SetVisible(false);
                        halfStars[i].SetVisible(true);
                    }
                }
            }

            public void HideAllStar()
            {
                for (int i = 0; i < stars.Length; i++)
                {
                    halfStars[i].SetVisible(false);
                    stars[i].SetVisible(false);
                }
            }

            /// <summary>
            /// Shows the first quality empty-star outlines and hides the rest; a quality of 0 hides
            /// all of them.
            /// </summary>
            public void SetMaxStar(byte quality)
            {
                for (int i = 0; i < emptyStars.Length; i++)
                {
                    if (i < quality)
                    {
                        emptyStars[i].SetVisible(true);
                    }
                    else
                    {
                        emptyStars[i].SetVisible(false);
                    }
                }
            }
        }


        /// <summary>
        /// Widgets of one skill row; addBtn and iconBtn carry the userData that the click handlers
        /// parse.
        /// </summary>
        private class UISkillItem
        {
            public LJUILabel skillNameLabel;

            public LJUILabel skillLevelLabel;

            public LJUILabel costLabel;

            public LJUIImage iconImage;

            public LJUIButton addBtn;

            public LJUIButton iconBtn;

            public Transform itemTrs;

            public Transform tipsLocationTrs;

            public LJUIImage imgCoin;

            public GameObject goSkillHint;
        }

        public LJUIPanelHero(int id) : base(id) { }

        /// <summary>
        /// Runs once to bind every widget by its fixed hierarchy name, build the dot, equipment and
        /// skill row arrays, bind the four tabs, attach the click handlers and send the data
        /// queries.
        /// </summary>
        public override void IntialValues()
        {
            this.strengthIcon = FindWidget_Quick<LJUIImage>("LJUIImageStrength");
            this.strengthIcon.SetVisible(false);
            this.brainIcon = FindWidget_Quick<LJUIImage>("LJUIImageBrains");
            this.brainIcon.SetVisible(false);
            this.quickIcon = FindWidget_Quick<LJUIImage>("LJUIImageQuick");
            this.quickIcon.SetVisible(false);
            this.heroNameLabel = FindWidget_Quick<LJUILabel>("LJUILabelHeroName");
            this.heroNameBg = FindWidget_Quick<LJUIImage>("UINewIconHeroName");


            this.imgBrainIconSide = FindWidget_Quick<LJUIImage>("LJUIImageHeroFrame");
            this.fakeIconSide = FindWidget_Quick<LJUIImage>("LJUIImageHeroFrameLevel");

            this.goEquipHint = FindChild_Quick("LJUILabelEquipHint", cachedTransform).gameObject;
            this.goStarPieceHint = FindChild_Quick("LJUILabelConstellationUP1", cachedTransform).gameObject;

            // Names are taken in reverse, so stars[0] is the widget named with 5 and stars[4] the
            // one named with 1.
            for (int i = 0; i < 5; i++)
            {
                this.stars[i] = FindWidget_Quick<LJUIImage>("LJUIImageQStar" + (5 - i));
                this.stars[i].Visible = false;
            }

            this.closeBtn = FindWidget_Quick<LJUIButton>("LJUIButtonClose");

            this.cantOpenExclusiveBtn = FindWidget_Quick<LJUIButton>("LJUIButtonEngraveOpen");

            this.levelLabel = FindWidget_Quick<LJUILabel>("LJUILabelHeroLevelInfo");

            this.fightLabel = FindWidget_Quick<LJUILabel>("LJUILabelHeroPowerInfo");

            this.xpLabel = FindWidget_Quick<LJUILabel>("LJUILabelHeroExpInfo");

            this.stoneBar = FindWidget_Quick<LJUIProgressBar>("LJUIProgressHeroStone");

            this.addStoneBtn = FindWidget_Quick<LJUIButton>("LJUIButtonAddStone");

            this.upgradeQualityBtn = FindWidget_Quick<LJUIButton>("LJUIButtonEvolve");
            this.upgradeStarBtn = FindWidget_Quick<LJUIButton>("LJUIButtonAddStar");

            this.canUpgradeQualityBtn = FindWidget_Quick<LJUIButton>("LJUIButtonEvolveOpen");
            this.canUpgradeStarBtn = FindWidget_Quick<LJUIButton>("LJUIButtonAddStarOpen");

            this.leftBtn = FindWidget_Quick<LJUIButton>("LJUIButtonLeft");

            this.rightBtn = FindWidget_Quick<LJUIButton>("LJUIButtonRight");

            this.attPanel = FindWidget_Quick<LJUIPanel>("LJUIPanelAttribute");

            this.skillPanel = FindWidget_Quick<LJUIPanel>("LJUIPanelSkill");

            this.constellationPanel = FindWidget_Quick<LJUIPanel>("LJUIPanelConstellation");

            this.exclusivePanel = FindWidget_Quick<LJUIPanel>("LJUIPanelEngrave");

            this.leftTab = FindWidget_Quick<LJUITab>("LJUITabGroup");
            this.attScrollList = FindWidget_Quick<LJUIScrollist>("LJUIScrollPanelAttribute");
            this.modelBtn = FindWidget_Quick<LJUIButton>("LJUIButtonLookup");
            this.descLabel = FindWidget_Quick<LJUILabel>("LJUILabelHeroInfo2");
            this.heroLocationLabel = FindWidget_Quick<LJUILabel>("LJUILabelHeroInfo1");
            this.modelController = FindChild_Quick("ModelScene", cachedTransform).GetComponent<LJBhvModelController>();

            this.skillBuyBtn = FindWidget_Quick<LJUIButton>("LJUIButtonBuySkill");

            this.shortCutBtn = FindWidget_Quick<LJUIButton>("LJUIButtonShortcut");

            this.addSkillSound = FindWidget_Quick<LJUISound>("LJUISkillUp");

            this.labelSkillPointInfo = FindWidget_Quick<LJUILabel>("LJUILabelSkillPointInfo");

            this.labelSkillPointInfo2 = FindWidget_Quick<LJUILabel>("LJUILabelSkillPointInfo2");

            this.labelUpgradeQualityLevel = FindWidget_Quick<LJUILabel>("LJUILabelLevelUp");

            this.disasterImage = FindWidget_Quick<LJUIImage>("LJUIImageDisaster");

            this.guardImage = FindWidget_Quick<LJUIImage>("LJUIImageGuard");

            this.heroDanceBtn = FindWidget_Quick<LJUIButton>("LJUIButtonDance");

            this.labelHeroStarDot = FindWidget_Quick<LJUILabel>("LJUILabelHeroCount");
            this.labelHeroStarProperty = FindWidget_Quick<LJUILabel>("LJUILabelHeroStar2");
            this.labelHeroStarProperty2 = FindWidget_Quick<LJUILabel>("LJUILabelHeroStar3");

            this.imgHeroIcon = FindWidget_Quick<LJUIImage>("LJUIImageheroIcon");

            this.improveStarPieceBtn = FindWidget_Quick<LJUIButton>("LJUIButtonHeroOpen");
            this.improveStarPieceGrayBtn = FindWidget_Quick<LJUIButton>("LJUIButtonHeroStarGray");
            this.labelHeroFragmentCount = FindWidget_Quick<LJUILabel>("LJUILabelCount");

            this.panelUpgradeStar = FindWidget_Quick<LJUIButton>("LJUIPanelUpgradeStar");
            // The star-up popup is itself a button, so a click anywhere on it closes it.
            this.panelUpgradeStar.AddMsgHandler(OnCloseUpgradeStarBtnClick);
            this.labelLevelStar = FindWidget_Quick<LJUILabel>("LJUILabelLevelStar");
            this.labelPromote1 = FindWidget_Quick<LJUILabel>("LJUILabelPromote1");
            this.labelPromote2 = FindWidget_Quick<LJUILabel>("LJUILabelPromote2");
            this.objConsume = FindChild_Quick("LJUIImageConsume", cachedTransform).gameObject;
            this.labelStarPeak = FindWidget_Quick<LJUILabel>("LJUILabelStarPeak");

            this.equipEffect = FindChild_Quick("zhuangbei", cachedTransform);
            this.trsLine = FindChild_Quick("6Item", cachedTransform);
            this.objProperty = FindChild_Quick("LJUIProperty", cachedTransform);
            this.labelPrompt = FindWidget_Quick<LJUILabel>("LJUILabelPrompt");

            exclusiveEquip.imgExclusiveIcon = FindWidget_Quick<LJUIImage>("LJUIImageIconEquip");
            exclusiveEquip.imgExclusiveQuality = FindWidget_Quick<LJUIImage>("LJUIImageEngraveEquip");
            exclusiveEquip.labelEquipName = FindWidget_Quick<LJUILabel>("LJUILabelEngraveName");
            exclusiveEquip.labelCanEngrave = FindWidget_Quick<LJUILabel>("LJUILabelCanEngrave");
            exclusiveEquip.labelCanEvolve = FindWidget_Quick<LJUILabel>("LJUILabelCanEvolve");
            exclusiveEquip.labelUpgradeValid = FindWidget_Quick<LJUILabel>("LJUILabelUpgradeValid");
            exclusiveEquip.objPromoteNature = FindChild_Quick("LJUIPromoteNature", cachedTransform).gameObject;
            exclusiveEquip.equipBtn = FindWidget_Quick<LJUIButton>("LJUIButtonEquip");
            exclusiveEquip.equipBtn.AddMsgHandler(OnOpenExclusiveEquip);

            exclusiveEquip.stars = new LJUIImage[5];
            exclusiveEquip.starsGray = new LJUIImage[5];
            for (int i = 0; i < 5; i++)
            {
                exclusiveEquip.stars[i] = FindWidget_Quick<LJUIImage>("LJUIImageEnemyStar" + (i + 1));
                exclusiveEquip.stars[i].Visible = false;
                exclusiveEquip.starsGray[i] = FindWidget_Quick<LJUIImage>("LJUIImageStarGray" + (i + 1));
                exclusiveEquip.starsGray[i].Visible = false;
            }

            exclusiveEquip.propertyNames = new LJUILabel[8];
            exclusiveEquip.propertyValues = new LJUILabel[8];
            exclusiveEquip.propertyAddValues = new LJUILabel[8];
            for (int i = 0; i < 8; i++)
            {
                exclusiveEquip.propertyNames[i] = FindWidget_Quick<LJUILabel>("LJUILabelEngrave" + (i + 1));
                exclusiveEquip.propertyValues[i] = FindWidget_Quick<LJUILabel>("LJUILabelCount" + (i + 1));
                exclusiveEquip.propertyAddValues[i] = FindWidget_Quick<LJUILabel>("LJUILabelUpgradeNature" + (i + 1));
                exclusiveEquip.propertyNames[i].Visible = false;
                exclusiveEquip.propertyValues[i].Visible = false;
                exclusiveEquip.propertyAddValues[i].Visible = false;
            }
            // The divider's original parent is saved so UpdateHeroProperty can move the divider
            // back before the list items are cleared.
            propertyLineParent = trsLine.parent;
            this.panelUpgradeStar.Visible = false;
            this.labelPromote2.Visible = false;
            this.labelStarPeak.Visible = false;
            UIUtils.SetActive(this.equipEffect.gameObject, false);
            int num;
            // Each dot stores its 1-based number in both buttons' userData, which
            // OnStarDotBtnClick uses as the key into starValue.
            for (int i = 0; i < 10; i++)
            {
                num = i + 1;
                this.starDots[i] = new UIStarDotInfo();
                this.starDots[i].starDotLightBtn = FindWidget_Quick<LJUIButton>("LJUIButtonStarSpot" + num);
                this.starDots[i].starDotLightBtn.Visible = false;
                this.starDots[i].starDotLightBtn.AddMsgHandler(OnStarDotBtnClick);
                this.starDots[i].starDotLightBtn.userData = num.ToString();
                starDots[i].starDotGrayBtn = FindWidget_Quick<LJUIButton>("LJUIButtonDotstar" + num);
                starDots[i].starDotGrayBtn.AddMsgHandler(OnStarDotBtnClick);
                starDots[i].starDotGrayBtn.userData = num.ToString();
                starDots[i].starDotLineImg = FindWidget_Quick<LJUIImage>("LJUImageDotStarLine" + num);
                starDots[i].effect = FindChild("Tx_Stars" + num, cachedTransform).gameObject;
                starDots[i].effect.SetActive(false);
            }

            // Star widget names join the slot number and the star number, so slot 2, star 3 looks
            // up names ending in 23; the inner bound is the five-element stars array, matching the
            // five-entry arrays built here.
            for (int i = 0; i < 6; i++)
            {
                num = i + 1;
                this.equips[i] = new UIEquipItem();
                this.equips[i].addImage = FindWidget_Quick<LJUIImage>("LJUIImageSkillAdd" + num);
                this.equips[i].equipBtn = FindWidget_Quick<LJUIButton>("LJUIButtonEquip" + num);
                this.equips[i].euipLabel = FindWidget_Quick<LJUILabel>("LJUILabelEquip" + num);
                this.equips[i].stars = new LJUIImage[5];
                this.equips[i].halfStars = new LJUIImage[5];
                this.equips[i].emptyStars = new LJUIImage[5];
                for (int j = 0; j < this.stars.Length; j++)
                {
                    this.equips[i].stars[j] = FindWidget_Quick<LJUIImage>("LJUIImageStar" + (i + 1).ToString() + (j + 1).ToString());
                    this.equips[i].halfStars[j] = FindWidget_Quick<LJUIImage>("LJUIImageHalfStars" + (i + 1).ToString() + (j + 1).ToString());
                    this.equips[i].emptyStars[j] = FindWidget_Quick<LJUIImage>("LJUIImageLittleStars" + (i + 1).ToString() + (j + 1).ToString());
                }
                this.equips[i].HideAllStar();
                this.equips[i].iconImage = FindWidget_Quick<LJUIImage>("LJUIImageEquipIcon" + num);
                this.equips[i].addLabel = FindWidget_Quick<LJUILabel>("LJUILabelEquipAdd" + num);
                this.equips[i].sideImage = FindWidget_Quick<LJUIImage>("LJUIImageSide" + num);
                this.equips[i].equipBtn.AddMsgHandler(OnEquipBtnClick);
                // The 1-based slot number becomes ClickEquipPos when the slot is clicked.
                this.equips[i].equipBtn.userData = num.ToString();
            }

            // Each skill row's addBtn userData is later set by UpdateHeroSkill to the skill type
            // or to -1 or -2; iconBtn starts with the row index and later becomes row|type|level.
            for (int i = 0; i < 4; i++)
            {
                num = i + 1;
                this.skills[i] = new UISkillItem();
                this.skills[i].addBtn = FindWidget_Quick<LJUIButton>("LJUIButtonAdd" + num);
                this.skills[i].costLabel = FindWidget_Quick<LJUILabel>("LJUILabelExpend" + num);
                this.skills[i].iconImage = FindWidget_Quick<LJUIImage>("LJUIImageSkillIcon" + num);
                this.skills[i].skillLevelLabel = FindWidget_Quick<LJUILabel>("LJUILabelLevel" + num);
                this.skills[i].skillNameLabel = FindWidget_Quick<LJUILabel>("LJUILabelSkillName" + num);
                this.skills[i].itemTrs = FindChild_Quick("LJUISkill" + num, cachedTransform);
                this.skills[i].tipsLocationTrs = FindChild_Quick("LJUIImageAnchor" + num, cachedTransform);
                this.skills[i].iconBtn = FindWidget_Quick<LJUIButton>("LJUIButtonTouch" + num);
                this.skills[i].addBtn.AddMsgHandler(OnSkillAddBtnClick);
                this.skills[i].iconBtn.AddMsgHandler(OnSkillIconBtnClick);
                // The row index is seeded here because UpdateHeroSkill keeps the first field of
                // this value when it rebuilds it.
                this.skills[i].iconBtn.userData = i.ToString();
                skills[i].imgCoin = FindWidget_Quick<LJUIImage>("LJUIImageCoin" + num);
                // The hint template is looked up under the row's own transform, so a copy appears
                // next to that skill.
                skills[i].goSkillHint = FindChild_Quick("LJUILabelLevelUpHint" + num, skills[i].itemTrs).gameObject;
            }
            this.skillPointLabel = FindWidget_Quick<LJUILabel>("LJUILabelSkillPoint");

            // Tab 0 is skills, 1 attributes, 2 constellation and 3 exclusive equipment;
            // OnLeftTabClick refreshes skills for tab 0 and properties for every other tab.
            leftTab.BindPanel(0, skillPanel);
            leftTab.BindPanel(1, attPanel);
            leftTab.BindPanel(2, constellationPanel);
            leftTab.BindPanel(3, exclusivePanel);
            leftTab.SelectTab(0);
            leftTab.AddMsgHandler(OnLeftTabClick);

            closeBtn.AddMsgHandler(OnCloseBtnClick);
            cantOpenExclusiveBtn.AddMsgHandler(OnCantOpenExclusive);
            addStoneBtn.AddMsgHandler(OnAddStoneBtnClick);
            leftBtn.AddMsgHandler(OnLeftBtnClick);
            rightBtn.AddMsgHandler(OnRightBtnClick);
            // The plain and the highlighted evolve buttons share one handler, as do the two
            // add-star buttons, since only one of each pair is visible at a time.
            canUpgradeQualityBtn.AddMsgHandler(OnUpgradeQualityBtnClick);
            upgradeQualityBtn.AddMsgHandler(OnUpgradeQualityBtnClick);
            canUpgradeStarBtn.AddMsgHandler(OnUpgradeStarBtnClick);
            upgradeStarBtn.AddMsgHandler(OnUpgradeStarBtnClick);
            modelBtn.AddMsgHandler(OnModelBtnClick);
            skillBuyBtn.AddMsgHandler(OnSkillBuyBtnClick);
            shortCutBtn.AddMsgHandler(OnShortCutBtnClick);
            heroDanceBtn.AddMsgHandler(OnHeroDanceBtnClick);

            improveStarPieceBtn.AddMsgHandler(OnImproveStarPieceBtnClick);

            isTop = true;

            // initTx runs after the equipment rows are filled because initTexture3DDepth reads the
            // second slot's icon.
            initTx();

            // Registers OnDataChange for data id 184; Destroy removes the same handler with the
            // same id. Each query below answers through OnDataQuery, which sorts the replies by
            // runtime type.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(184, OnDataChange));

            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(184, OnDataQuery, new LJDtPlayer.QPBase()));

            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(12, OnDataQuery, new LJData.QPAll()));

            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(18, OnDataQuery, new LJData.QPAll()));

            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(16, OnDataQuery, new LJData.QPAll()));

            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(37, OnDataQuery, new LJData.QPAll()));
        }

        /// <summary>
        /// Gives the model camera the inverse of the UIRoot scale on each axis, which cancels the
        /// root's scale. Example: a root scale of 0.0025 gives the camera a local scale of 400.
        /// </summary>
        private void resetCameraPosition()
        {
            modelCamera = FindChild_Quick("Camera", cachedTransform);

            UIRoot nguiManager = NGUITools.FindInParents<UIRoot>(this.cachedTransform.gameObject);
            Transform nguiTrans = nguiManager.transform;
            modelCamera.localScale = new Vector3(1 / nguiTrans.localScale.x, 1 / nguiTrans.localScale.y,
                                                 1 / nguiTrans.localScale.z);
        }

        /// <summary>
        /// For player changes, clears the hero-upgrade flag and plays the hero's configured action
        /// on the model once for each star or quality improvement notice in the batch; it expects a
        /// model to be loaded.
        /// </summary>
        private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            if (data is LJDtPlayerMe)
            {
                LJUIDataHero.Instance.isHeroUpGrade = false;
                for (int i = 0; i < changeParams.Count; i++)
                {
                    LJDtOperationParam param = changeParams[i];
                    if (param is LJDtPlayer.OPHeroImproveStarNotice || param is LJDtPlayer.OPHeroImproveQualityNotice)
                    {
                        string actionStr = LJUIDataHero.Instance.heroInfo.Tab.HeroAction;
                        currentModelEntity.entity.PlayAnim(actionStr, 1, 1, (int)FighterAnimationLayer.Skill);
                    }
                }
            }
        }

        /// <summary>
        /// Caches each queried store by its runtime type; replies of any other type are ignored.
        /// </summary>
        private void OnDataQuery(LJData data)
        {
            if (data is LJDtPlayerMe)
            {
                _playerMe = data as LJDtPlayerMe;
            }
            else if (data is LJDtEquipCfg)
            {
                _equipCfg = data as LJDtEquipCfg;
            }
            else if (data is LJDtPNumberSettingCfg)
            {
                _numCfg = data as LJDtPNumberSettingCfg;
            }
            else if (data is LJDtPItemCfg)
            {
                _itemCfg = data as LJDtPItemCfg;
            }
            else if (data is LJDtFunctionOpenCfg)
            {
                _funCfg = data as LJDtFunctionOpenCfg;
            }

        }

        /// <summary>
        /// Resets to the skill tab and the camera scale on each show. A non-null arg.obj must be a
        /// boxed long, since unboxing any other type throws, and it marks an opening for one fixed
        /// hero, so the paging arrows are hidden.
        /// </summary>
        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (base.Show(arg))
            {
                leftTab.SelectTab(0);

                resetCameraPosition();
                if (arg.obj != null)
                {
                    FromActivityID = (long)arg.obj;
                    rightBtn.Visible = false;
                    leftBtn.Visible = false;
                }
                else
                {
                    rightBtn.Visible = true;
                    leftBtn.Visible = true;
                }
                return true;
            }
            return false;
        }

        private void OnCloseBtnClick(object obj)
        {
            SendMessage(CloseBtnClickEvent);
        }

        /// <summary>
        /// Shows error message 153 and sends no event.
        /// </summary>
        private void OnCantOpenExclusive(object obj)
        {
            LJUIUtils.Instance.ShowUIErrorInfo(153, string.Empty);
        }

        private void OnAddStoneBtnClick(object obj)
        {
            SendMessage(AddStoneClickEvent);
        }

        private void OnUpgradeQualityBtnClick(object obj)
        {
            SendMessage(UpgradeQualityClickEvent);
        }

        private void OnUpgradeStarBtnClick(object obj)
        {
            SendMessage(UpgradeStarClickEvent);
        }

        private void OnLeftBtnClick(object obj)
        {
            SendMessage(LeftBtnClickEvent);
        }

        private void OnRightBtnClick(object obj)
        {
            SendMessage(RightBtnClickEvent);
        }

        /// <summary>
        /// userData comes from UpdateHeroSkill: -1 shows error 147, -2 shows error 148, and any
        /// other value is the skill type, stored in LevelUpSkillType for the receiver of
        /// SkillLevelUpEvent and for ShowSkillHint.
        /// </summary>
        private void OnSkillAddBtnClick(object obj)
        {
            LJUIButton btn = (LJUIButton)obj;
            int skillType = int.Parse(btn.userData);
            if (skillType == -1)
            {
                LJUIUtils.Instance.ShowUIErrorInfo(147, string.Empty);
                return;
            }
            if (skillType == -2)
            {
                LJUIUtils.Instance.ShowUIErrorInfo(148, string.Empty);
                return;
            }
            LJUIDataHero.Instance.LevelUpSkillType = (SkillTypeEnum)(byte)skillType;
            SendMessage(SkillLevelUpEvent);
        }

        /// <summary>
        /// Queues the level-up hint lines of the skill in LevelUpSkillType, which must be a key of
        /// heroInfo.Skills. The localized hint is split on '|' and empty parts are dropped, so A||B
        /// queues A and then B.
        /// </summary>
        public void ShowSkillHint()
        {
            Dictionary<SkillTypeEnum, LJDtSkill> skills = LJUIDataHero.Instance.heroInfo.Skills;
            LJDtSkill skill = null;
            skills.TryGetValue(LJUIDataHero.Instance.LevelUpSkillType, out skill);
            string hint = LJUIUtils.Instance.GetString(skill.Tab.LevelUpHint);
            List<string> levelHints = new List<string>();
            if (!string.IsNullOrEmpty(hint))
            {
                string[] hints = hint.Split(new char[] { '|' }) as string[];
                for (int i = 0; i < hints.Length; i++)
                {
                    if (!string.IsNullOrEmpty(hints[i]))
                        levelHints.Add(hints[i]);
                }
            }
            for (int i = 0; i < levelHints.Count; i++)
            {
                skillHints.Add(levelHints[i]);
            }
            // With no drip running, the first hint shows at once and a 0.4 second timer releases
            // the rest; while a drip runs, new lines only join the queue.
            if (!skillTimerStart)
            {
                skillTimerStart = true;
                skillTimer = -1;
                ShowOneSkillHint(null);
                skillTimer = SetTimer(0.4f, ShowOneSkillHint, false);
            }
        }

        /// <summary>
        /// Shows the next queued skill hint as a copy of the row template and lets the fade
        /// callback delete it. An empty queue stops the timer and clears the flag, so the next
        /// ShowSkillHint starts a new drip.
        /// </summary>
        private void ShowOneSkillHint(object obj)
        {
            if (this.skillHints.Count > 0)
            {
                // Same row mapping as UpdateHeroSkill: skill type 3 uses row 1.
                int type = (byte)LJUIDataHero.Instance.LevelUpSkillType - 2;
                GameObject hintGo = UIUtils.CopyObject(skills[type].goSkillHint);
                goSkillHints.Add(hintGo);
                hintGo.GetComponent<TweenAlpha>().SetOnFinished(OnSkillTweenFinish);
                hintGo.GetComponent<UILabel>().text = skillHints[0];
                skillHints.RemoveAt(0);
                hintGo.SetActive(true);
            }
            else
            {
                skillTimerStart = false;
                CancelTimer(skillTimer);
                skillTimer = -1;
            }
        }

        /// <summary>
        /// Destroys each hint copy whose TweenAlpha has switched itself off, meaning its fade has
        /// ended, and drops it from the list.
        /// </summary>
        private void OnSkillTweenFinish()
        {
            for (int i = 0; i < goSkillHints.Count; i++)
            {
                TweenAlpha tween = goSkillHints[i].GetComponent<TweenAlpha>();
                if (tween != null)
                {
                    if (tween.enabled == false)
                    {
                        GameObject.Destroy(goSkillHints[i]);
                        goSkillHints.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Expects userData in the form row|type|level written by UpdateHeroSkill; empty userData
        /// is ignored. Example 1|3|12 gives row 1, skill type 3 and level 12, then the row's anchor
        /// position and widget bounds size are stored so the tip panel can place itself to the
        /// right of the row.
        /// </summary>
        private void OnSkillIconBtnClick(object obj)
        {
            LJUIButton btn = (LJUIButton)obj;
            if (btn.userData.Length == 0)
                return;
            LJUIDataHero.Instance.skillTipType = (SkillTypeEnum)(byte)(int.Parse(btn.userData.Split(new char[] { '|' })[1]));
            int index = int.Parse(btn.userData.Split(new char[] { '|' })[0]);
            LJUIDataHero.Instance.isBuffTips = false;

            LJUIDataHero.Instance.nowSkillLevel = int.Parse(btn.userData.Split(new char[] { '|' })[2]);
            LJUIDataHero.Instance.skillTipsLocation = skills[index].tipsLocationTrs.position;
            LJUIDataHero.Instance.skillTipsOffset = NGUIMath.CalculateRelativeWidgetBounds(skills[index].itemTrs).size;
            LJUIDataHero.Instance.TipsOnRight = true;
            SendMessage(SkillIconBtnClickEvent);
        }

        private void OnCloseUpgradeStarBtnClick(object obj)
        {
            panelUpgradeStar.Visible = false;
        }

        /// <summary>
        /// Turns off every dot effect and marks the panel as covered, so UpdateHeroBaseInfo will
        /// not light an effect while another panel is on top.
        /// </summary>
        public override void SwitchBack()
        {
            base.SwitchBack();
            for (int i = 0; i < 10; i++)
            {
                starDots[i].effect.SetActive(false);
            }
            isTop = false;
        }

        /// <summary>
        /// Lights the effect on the dot at index StarPiece, the next piece to fill, unless the hero
        /// has five stars. Example: StarPiece 3 lights dot index 3, which is piece 4.
        /// </summary>
        public override void SwitchTop()
        {
            base.SwitchTop();
            if (hero != null)
            {
                for (int i = 0; i < 10; i++)
                {
                    if (hero.StarPiece == i && hero.Star != StarEnum.Five)
                    {
                        starDots[i].effect.SetActive(true);
                    }
                    else
                    {
                        starDots[i].effect.SetActive(false);
                    }
                }
            }
            isTop = true;
        }

        /// <summary>
        /// Shows the popup for the clicked piece number from the current star's table: the list
        /// alternates attribute type and amount, the second line appears only with four or more
        /// values, and a missing key or fewer than two values shows nothing.
        /// </summary>
        private void OnStarDotBtnClick(object obj)
        {
            LJUIButton btn = (LJUIButton)obj;
            int star = int.Parse(btn.userData);
            List<float> values = null;
            if (starValue != null && starValue.TryGetValue((byte)star, out values) && values.Count >= 2)
            {
                panelUpgradeStar.Visible = true;
                this.labelLevelStar.SetText(star.ToString());
                // The attribute type is stored as a float and cast to LJAttrTypeEnum; the enum
                // member's name is the localization key. Example values 5 and 120 give the
                // localized name of member 5 followed by +120.
                this.labelPromote1.SetText(LJUIUtils.Instance.GetString(((LJAttrTypeEnum)values[0]).ToString()) + "+" + values[1]);
                if (values.Count >= 4)
                {
                    this.labelPromote2.Visible = true;
                    this.labelPromote2.SetText(LJUIUtils.Instance.GetString(((LJAttrTypeEnum)values[2]).ToString()) + "+" + values[3]);
                }
                else
                {
                    this.labelPromote2.Visible = false;
                }
            }
        }

        /// <summary>
        /// Stores the 1-based slot number for the receiver of EquipBtnClickEvent.
        /// </summary>
        private void OnEquipBtnClick(object obj)
        {
            LJUIButton btn = (LJUIButton)obj;
            LJUIDataHero.Instance.ClickEquipPos = int.Parse(btn.userData);
            SendMessage(EquipBtnClickEvent);
        }

        /// <summary>
        /// Queues every attribute of the equipment in LJUIDataEquip.Instance and starts the hint
        /// drip if none runs; a null equipment queues nothing.
        /// </summary>
        public void ShowEquipHint()
        {
            if (LJUIDataEquip.Instance.equip == null)
                return;
            foreach (byte key in LJUIDataEquip.Instance.equip.Tab.AttrTypes.Keys)
            {
                float val = 0;
                // The lookup re-reads the value for the key being iterated.
                if (LJUIDataEquip.Instance.equip.Tab.AttrTypes.TryGetValue(key, out val))
                {
                    EquipHintsInfo info = new EquipHintsInfo();
                    info.key = key;
                    info.value = val;
                    equipHints.Add(info);
                }
            }
            if (!equipTimerStart)
            {
                equipTimerStart = true;
                equipTimer = -1;
                ShowOneEquipHint(null);
                equipTimer = SetTimer(hintShowTime, ShowOneEquipHint, false);
            }
        }

        /// <summary>
        /// Floats one hint with the bonus of the given piece. The table is the one for the next
        /// star, so star One reads StarValue2, and Five or any other star shows nothing; it reads
        /// this.hero, so UpdateHeroBaseInfo must have run.
        /// </summary>
        public void ShowStarPiece(StarEnum star, int starPiece)
        {
            Dictionary<byte, List<float>> values = null;
            if (star == StarEnum.One)
            {
                values = this.hero.Tab.StarValue2;
            }
            else if (star == StarEnum.Two)
            {
                values = this.hero.Tab.StarValue3;
            }
            else if (star == StarEnum.Three)
            {
                values = this.hero.Tab.StarValue4;
            }
            else if (star == StarEnum.Four)
            {
                values = this.hero.Tab.StarValue5;
            }
            List<float> value = null;
            if (values != null && values.TryGetValue((byte)starPiece, out value) && value.Count >= 2)
            {
                GameObject hintGo = UIUtils.CopyObject(goStarPieceHint);
                goStarPieceHints.Add(hintGo);
                hintGo.GetComponent<TweenAlpha>().SetOnFinished(OnStarPieceTweenFinish);
                string message = LJUIUtils.Instance.GetString(((LJAttrTypeEnum)value[0]).ToString());
				message = string.Format("{0}+{1}", message, value[1]);
                if (value.Count >= 4)
                {
                    string message2 = LJUIUtils.Instance.GetString(((LJAttrTypeEnum)value[2]).ToString());
					message2 = string.Format("{0}+{1}", message2, value[3]);
					message = message + "\n" + message2;
                }
                
                hintGo.GetComponent<UILabel>().text = message;
                hintGo.SetActive(true);
            }
        }

        /// <summary>
        /// Shows the front queued equipment hint, or stops the timer and clears the flag once the
        /// queue is empty.
        /// </summary>
        private void ShowOneEquipHint(object obj)
        {
            if (equipHints.Count > 0)
            {
                byte attr = equipHints[0].key;
                float val = equipHints[0].value;
                equipHints.RemoveAt(0);
                GameObject hintGo = UIUtils.CopyObject(goEquipHint);
                goEquipHints.Add(hintGo);
                hintGo.GetComponent<TweenAlpha>().SetOnFinished(OnEquipTweenFinish);
                // Attribute keys map to AttrEnum by adding 2000, the sum of 2001 and -1. Example
                // key 3 gives member 2003, whose name is the localization key.
                AttrEnum value = (AttrEnum)(ushort)((ushort)(attr + 2001) - 1);
                string message = LJUIUtils.Instance.GetString(value.ToString());
                message = string.Format("{0}+{1}", message, val.ToString());
                hintGo.GetComponent<UILabel>().text = message;
                hintGo.SetActive(true);
            }
            else
            {

                equipTimerStart = false;
                CancelTimer(equipTimer);
                equipTimer = -1;
            }
        }
        
        private void OnEquipTweenFinish()
        {
            for (int i = 0; i < goEquipHints.Count; i++)
            {
                TweenAlpha tween = goEquipHints[i].GetComponent<TweenAlpha>();
                if (tween != null)
                {
                    if (tween.enabled == false)
                    {
                        GameObject.Destroy(goEquipHints[i]);
                        goEquipHints.RemoveAt(i);
                    }
                }
            }
        }
        private void OnStarPieceTweenFinish()
        {
            for (int i = 0; i < goStarPieceHints.Count; i++)
            {
                TweenAlpha tween = goStarPieceHints[i].GetComponent<TweenAlpha>();
                if (tween != null)
                {
                    if (tween.enabled == false)
                    {
                        GameObject.Destroy(goStarPieceHints[i]);
                        goStarPieceHints.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Tab 0 refreshes skills; every other tab refreshes the attribute list.
        /// </summary>
        private void OnLeftTabClick(object obj)
        {
            LJUITab tab = (LJUITab)obj;
            if (tab.GetSelectedIndex() == 0)
            {
                UpdateHeroSkill(LJUIDataHero.Instance);
            }
            else
            {
                UpdateHeroProperty(LJUIDataHero.Instance);
            }
        }

        private void OnModelBtnClick(object obj)
        {
            SendMessage(ModelBtnClickEvent);
        }

        private void OnSkillBuyBtnClick(object obj)
        {
            SendMessage(SkillBuyBtnClickEvent);
        }

        /// <summary>
        /// Ignored while no model is loaded or an animation is playing; otherwise the random value
        /// picks one of five animations.
        /// </summary>
        private void OnHeroDanceBtnClick(object obj)
        {
            if (currentModelEntity == null || currentModelEntity.entity == null)
                return;

            if (!currentModelEntity.IsAnyAnimPlaying())
            {
                int rd = NGUITools.RandomRange(1, 5);

                if (rd == 1)
                {
                    currentModelEntity.PlayAnimVicotry();
                }
                if (rd == 2)
                {
                    currentModelEntity.PlayAnimFight1();
                }
                if (rd == 3)
                {
                    currentModelEntity.PlayAnimFight2();
                }
                if (rd == 4)
                {
                    currentModelEntity.PlayAnimFight3();
                }
                if (rd == 5)
                {
                    currentModelEntity.PlayAnimFight4();
                }

            }
        }

        private void OnImproveStarPieceBtnClick(object obj)
        {
            SendMessage(ImproveStarPieceBtnClickEvent);
        }

        /// <summary>
        /// Does nothing while the hero's quality is below the game master EffectQuality. Otherwise
        /// it clears the stored record, remembers the hero id and starts a PlunderFight with an
        /// empty argument.
        /// </summary>
        private void OnOpenExclusiveEquip(object obj)
        {
            if ((byte)hero.Quality < LJUIUtils.Instance.GetGameMasterTab().EffectQuality)
            {
                return;
            }

            if (LJUIDataExclusiveEquip.Instance.UIRecord != null)
            {
                LJUIDataExclusiveEquip.Instance.UIRecord.Clear();
            }
            LJUIDataExclusiveEquip.Instance.clickHeroId = hero.Id;

            LJUIHelperFight.Instance.GoToFight(LJFightType.PlunderFight, string.Empty);
        }

        /// <summary>
        /// The base call must accept the data first. For hero data the refresh order matters:
        /// UpdateHeroBaseInfo sets hero before the skill, property and skill-point refreshes run.
        /// Upgrade data only toggles the evolve and add-star buttons.
        /// </summary>
        public override bool SetData(LJUIData data)
        {
            if (base.SetData(data))
            {
                if (data is LJUIDataHero)
                {
                    attScrollList.ResetPosition();

                    LJUIDataHero model = data as LJUIDataHero;
                    heroData = model;
                    UpdateHeroBaseInfo(model);

                    UpdateHeroSkill(model);

                    UpdateHeroProperty(model);

                    UpdateSkillPoint(model);

                    // During a hero upgrade the equipment slots are refreshed by
                    // ShowUpgradeTx_Step1 once the effect reaches that step, not here.
                    if (heroData.isHeroUpGrade)
                    {
                        PlayTxAnimation_HeroUp();
                    }
                    else
                    {
                        UpdateHeroEquip(model);
                    }
                    if (heroData.isHeroStarUp)
                    {
                        PlayTxAnimation_StarUp();
                    }
                    if (heroData.isShowShortCut)
                    {
                        this.shortCutBtn.Visible = true;
                    }
                    else
                    {
                        this.shortCutBtn.Visible = false;
                    }
                    if (heroData.isPlayAddSkillSound)
                    {
                        if (this.addSkillSound != null)
                        {
                            addSkillSound.Play();
                        }
                    }
                    if (LJUIDataHero.Instance.isEquipChange)
                    {
                        // Switching the effect off and then on restarts it even when it is already
                        // active.
                        UIUtils.SetActive(equipEffect.gameObject, false);
                        UIUtils.SetActive(equipEffect.gameObject, true);
                    }
                }
                if (data is LJUIDataUpgrade)
                {
                    if (LJUIDataUpgrade.Instance.UpgradeQualityProperty.IsMaxQuality)
                    {
                        this.upgradeQualityBtn.Visible = false;
                        this.canUpgradeQualityBtn.Visible = false;
                        this.labelUpgradeQualityLevel.Visible = false;
                    }
                    else
                    {
                        // Exactly one of the two evolve buttons shows: the plain one when evolving
                        // is not possible and the highlighted one when it is, which also fires the
                        // guide event.
                        this.upgradeQualityBtn.Visible = !LJUIDataUpgrade.Instance.UpgradeQualityProperty.IsCanUpgradeQuality;
                        this.canUpgradeQualityBtn.Visible = LJUIDataUpgrade.Instance.UpgradeQualityProperty.IsCanUpgradeQuality;
                        if (canUpgradeQualityBtn.Visible == true)
                        {
                            LJGuideEventManager.GetSingleton.OnHeroAdd();
                        }
                        this.labelUpgradeQualityLevel.Visible = false;
                        // The level notice shows only when every slot is equipped but the hero is
                        // below the next quality's level. Example: limit 30 at level 25 shows 30.
                        if (CheckUpgradeQualityEquipCondition() && !CheckUpgradeQualityLevelCondition())
                        {
                            int limitLevel = GetUpgradeQualityLimitLevel();
                            this.labelUpgradeQualityLevel.Visible = true;
                            this.labelUpgradeQualityLevel.SetTextByKeyWord("HeroUpgrade", limitLevel.ToString(), string.Empty);
                        }
                    }

                    if (LJUIDataUpgrade.Instance.UpgradeStarProperty.IsMaxStar)
                    {
                        this.upgradeStarBtn.Visible = false;
                        this.canUpgradeStarBtn.Visible = false;
                    }
                    else
                    {
                        this.upgradeStarBtn.Visible = !LJUIDataUpgrade.Instance.UpgradeStarProperty.IsCanUpgradeStar;
                        this.canUpgradeStarBtn.Visible = LJUIDataUpgrade.Instance.UpgradeStarProperty.IsCanUpgradeStar;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Fills the top section, stars, constellation, fragment bar and exclusive-equipment
        /// section from data.heroInfo; with no hero it changes nothing.
        /// </summary>
        private void UpdateHeroBaseInfo(LJUIDataHero data)
        {
            hero = data.heroInfo;
            if (hero != null)
            {
                // A grade of 0 shows the plain name; otherwise the grade is passed as an extra
                // part, so grade 2 passes " +2".
                byte grade = LJUIDataHero.Instance.GetGradeByQuality(hero.Quality);
                if (grade == 0)
                {
                    this.heroNameLabel.SetTextByKeyWord(hero.Tab.Name, string.Empty, LJUIUtils.Instance.GetQualityColorByQuality(hero.Quality));
                }
                else
                {
                    this.heroNameLabel.SetTextByKeyWord(hero.Tab.Name, " +" + grade.ToString(), LJUIUtils.Instance.GetQualityColorByQuality(hero.Quality));
                }
                if (heroNameBg != null)
                {
                    // Qualities are grouped into five background sprites; a quality with no case
                    // keeps the previous sprite.
                    switch (hero.Quality)
                    {
                        case QualityEnum.White:
                            heroNameBg.SetSpriteByName("UINewBgWhite");
                            break;
                        case QualityEnum.Green:
                        case QualityEnum.Green1:
                            heroNameBg.SetSpriteByName("UINewBgYellow");
                            break;
                        case QualityEnum.Blue:
                        case QualityEnum.Blue1:
                        case QualityEnum.Blue2:
                            heroNameBg.SetSpriteByName("UINewBgBlue");
                            break;
                        case QualityEnum.Purple:
                        case QualityEnum.Purple1:
                        case QualityEnum.Purple2:
                        case QualityEnum.Purple3:
                            heroNameBg.SetSpriteByName("UINewBgPurple");
                            break;
                        case QualityEnum.Orange:
                        case QualityEnum.Orange1:
                        case QualityEnum.Orange2:
                        case QualityEnum.Orange3:
                        case QualityEnum.Orange4:
                        case QualityEnum.Max:
                            heroNameBg.SetSpriteByName("UINewBgOrange");
                            break;
                    }
                }

                // The model is reloaded only when the hero id changes, so refreshing the same hero
                // keeps its model and pose.
                if (curModelHeroId != hero.Id)
                {
                    curModelHeroId = hero.Id;
                    SetHeroModel(hero.Tab.ModelResId);
                }

                this.levelLabel.SetText(hero.Level.ToString());

                this.fightLabel.SetText(((int)hero.FightPower).ToString());
                string xpStr = string.Format("{0}/{1}", hero.Exp, hero.LevelMaxExp);
                this.xpLabel.SetText(xpStr);

                this.imgBrainIconSide.SetSpriteByName(LJUIUtils.Instance.GetHeroIconSideByQuality(hero.Quality));

                LJUIUtils.Instance.SetHeroIconFakeSideByQuality(this.fakeIconSide, hero.Quality);

                // Professions 1, 2 and 3 each show one icon; any other value leaves the icons as
                // they were.
                if (hero.Tab.Profession == 3)
                {
                    brainIcon.SetVisible(true);
                    quickIcon.SetVisible(false);
                    strengthIcon.SetVisible(false);
                }
                else if (hero.Tab.Profession == 2)
                {
                    brainIcon.SetVisible(false);
                    quickIcon.SetVisible(true);
                    strengthIcon.SetVisible(false);
                }
                else if (hero.Tab.Profession == 1)
                {
                    brainIcon.SetVisible(false);
                    quickIcon.SetVisible(false);
                    strengthIcon.SetVisible(true);
                }
                for (int i = 0; i < 5; i++)
                {
                    if (i < (byte)hero.Star)
                    {
                        stars[i].Visible = true;
                    }
                    else
                    {
                        stars[i].Visible = false;
                    }
                }
                // Dots for collected pieces are lit, and all ten are lit at five stars; the effect
                // marks the next piece only below five stars and only while the panel is on top.
                // Example: StarPiece 4 lights dots 0 to 3 and puts the effect on dot 4.
                for (int i = 0; i < 10; i++)
                {
                    if (i < hero.StarPiece || hero.Star == StarEnum.Five)
                    {
                        starDots[i].starDotLightBtn.Visible = true;
                    }
                    else
                    {
                        starDots[i].starDotLightBtn.Visible = false;
                    }
                    if (hero.StarPiece == i && hero.Star != StarEnum.Five && isTop)
                    {
                        starDots[i].effect.SetActive(true);
                    }
                    else
                    {
                        starDots[i].effect.SetActive(false);
                    }
                }
                // At five stars the bar is full with the StarFull text; otherwise it shows current
                // over total, so 30 of 60 gives 0.5. The division is in floats, so a total of 0
                // yields infinity or NaN and does not throw.
                if (hero.Star == StarEnum.Five)
                {
                    this.stoneBar.SetValue(1.0f);
                    this.stoneBar.SetTextByKeyWord("StarFull");
                }
                else
                {
                    float stoneBarValue = (float)hero.CurFragmentCount / (float)hero.TotalFragmentCount;
                    this.stoneBar.SetValue(stoneBarValue);
                    this.stoneBar.SetText(hero.CurFragmentCount + "/" + hero.TotalFragmentCount);
                }
                if (hero.Tab.Camp == 1)
                {
                    this.guardImage.SetVisible(true);
                    this.disasterImage.SetVisible(false);
                }
                else if (hero.Tab.Camp == 2)
                {
                    this.guardImage.SetVisible(false);
                    this.disasterImage.SetVisible(true);
                }
                starPiece = hero.StarPiece + 1;
                this.labelHeroStarDot.SetText((hero.StarPiece + 1).ToString());
                this.improveStarPieceBtn.Visible = true;
                this.improveStarPieceGrayBtn.Visible = false;
                this.objConsume.SetActive(true);
                this.labelStarPeak.Visible = false;
                // Each star uses the next star's table, so star One reads StarValue2; stars Four
                // and Five both read StarValue5, and Five also hides the cost and shows the peak
                // label. Any other star keeps the previous hero's table.
                if (hero.Star == StarEnum.One)
                {
                    this.starValue = hero.Tab.StarValue2;
                }
                else if (hero.Star == StarEnum.Two)
                {
                    this.starValue = hero.Tab.StarValue3;
                }
                else if (hero.Star == StarEnum.Three)
                {
                    this.starValue = hero.Tab.StarValue4;
                }
                else if (hero.Star == StarEnum.Four)
                {
                    this.starValue = hero.Tab.StarValue5;   
                }
                else if (hero.Star == StarEnum.Five)
                {
                    this.starValue = hero.Tab.StarValue5;
                    this.objConsume.SetActive(false);
                    this.labelStarPeak.Visible = true;
                }
                List<float> values = null;
                // Previews the bonus of the next piece: StarPiece 9 looks up key 10.
                if (starValue != null && starValue.TryGetValue((byte)(hero.StarPiece + 1), out values) && values.Count >= 2)
                {
                    this.labelHeroStarProperty.SetText(LJUIUtils.Instance.GetString(((LJAttrTypeEnum)values[0]).ToString()) + "+" + values[1]);
                    if (values.Count >= 4)
                    {
                        this.labelHeroStarProperty2.Visible = true;
                        this.labelHeroStarProperty2.SetText(LJUIUtils.Instance.GetString(((LJAttrTypeEnum)values[2]).ToString()) + "+" + values[3]);
                    }
                    else
                    {
                        this.labelHeroStarProperty2.Visible = false;
                    }
                }
                this.imgHeroIcon.SetIcon(hero.Tab.IconResId);
                // The fragment label divides by the star cost of the current star's number-setting
                // row, not by TotalFragmentCount used by the bar.
                LJDtPNumberSettingTab npnsTab = LJUIUtils.Instance.GetNumberSettingTab((byte)hero.Star);
                this.labelHeroFragmentCount.SetText(hero.CurFragmentCount + "/" + npnsTab.StarCost);
                // All ten dots are placed before CalculateStarLinePos runs, because each line is
                // computed from two neighbouring dots.
                LJDtHeroStarPieceTab heroStarPieceTab = LJUIUtils.Instance.GetHeroStarPiece(hero.Tab.StarPiecePosID);
                SetStarPiecePos(heroStarPieceTab.StarPiecePos1, 1);
                SetStarPiecePos(heroStarPieceTab.StarPiecePos2, 2);
                SetStarPiecePos(heroStarPieceTab.StarPiecePos3, 3);
                SetStarPiecePos(heroStarPieceTab.StarPiecePos4, 4);
                SetStarPiecePos(heroStarPieceTab.StarPiecePos5, 5);
                SetStarPiecePos(heroStarPieceTab.StarPiecePos6, 6);
                SetStarPiecePos(heroStarPieceTab.StarPiecePos7, 7);
                SetStarPiecePos(heroStarPieceTab.StarPiecePos8, 8);
                SetStarPiecePos(heroStarPieceTab.StarPiecePos9, 9);
                SetStarPiecePos(heroStarPieceTab.StarPiecePos10, 10);

                CalculateStarLinePos();

                // Reads the player level and function-open row 18, so _playerMe and _funCfg must
                // already be filled.
                int level = this._playerMe.Level;
                LJDtFunctionOpenTab funIndexTab = this._funCfg.GetTab(18) as LJDtFunctionOpenTab;
                if (funIndexTab != null && cantOpenExclusiveBtn != null)
                {
                    if (level >= funIndexTab.OpenLevel)
                    {
                        cantOpenExclusiveBtn.Visible = false;
                    }
                    else
                    {
                        cantOpenExclusiveBtn.Visible = false;
                    }
                }
                // Uses the hero's current exclusive equipment; when that id is 0, the first
                // configured stage's equipment, element 1 of its list, is shown instead.
                LJDtEquipTab eqTab = this._equipCfg.GetTab(hero.ExclusiveEquipID) as LJDtEquipTab;
                if (hero.ExclusiveEquipID == 0 && hero.Tab.ExclusiveEquipment != null)
                {
                    foreach (KeyValuePair<int, List<int>> kvp in hero.Tab.ExclusiveEquipment)
                    {
                        int equipmentID = kvp.Value[1];
                        eqTab = this._equipCfg.GetTab(equipmentID) as LJDtEquipTab;
                        break;
                    }
                }
                if (eqTab != null)
                {
                    this.exclusiveEquip.labelEquipName.SetTextByKeyWord(eqTab.Name);
                    this.exclusiveEquip.imgExclusiveIcon.SetIcon(eqTab.IconResId);
                    this.exclusiveEquip.imgExclusiveIcon.MakePixelPerfect();
                    string sideStr = LJUIUtils.Instance.GetItemBIconByQuality(LJItemTypeEnum.Equip, eqTab.Quality);
                    this.exclusiveEquip.imgExclusiveQuality.SetSpriteByName(sideStr);

                    // All ten star images are hidden first, then EngraveLevel full stars are lit.
                    for (int i = 0; i < 5; i++)
                    {
                        this.exclusiveEquip.stars[i].Visible = false;
                        this.exclusiveEquip.starsGray[i].Visible = false;
                    }
                    int curNum = hero.EngraveLevel;
                    for (int i = 0; i < curNum; i++)
                    {
                        this.exclusiveEquip.stars[i].Visible = true;
                    }
                    // Counts the stages before the one whose element 1 is the current equipment;
                    // element 0 of the matching stage is its quality requirement. Example: stages
                    // A, B, C with B equipped give 1, so the number-setting row is 2. With no
                    // match the count equals the number of stages.
                    int nEngraveCount = 0;
                    if (hero.Tab.ExclusiveEquipment != null)
                    {    
                        foreach (List<int> eqVal in hero.Tab.ExclusiveEquipment.Values)
                        {
                            if (eqVal.Count > 1 && eqVal[1] == hero.ExclusiveEquipID)
                            {
                                nHeroQuality = eqVal[0];
                                break;
                            }
                            nEngraveCount++;
                        }
                    }
                    // The row's EngraveCost count is the number of engrave stars at this stage,
                    // all shown gray. Element 1 of each cost, keyed from 1, is a percentage summed
                    // over the levels reached: levels with 10 and 15 give 25 at EngraveLevel 2.
                    LJDtPNumberSettingTab npnstab = this._numCfg.GetTab(nEngraveCount + 1) as LJDtPNumberSettingTab;
                    int nEngraveStarCount = npnstab.EngraveCost.Count;
                    for (int i = 0; i < nEngraveStarCount; i++)
                    {
                        this.exclusiveEquip.starsGray[i].Visible = true;
                    }
                    float nCurEleptValue = 0;

                    for (int i = 0; i < curNum; i++)
                    {
                        List<float> allEngraveCost = npnstab.EngraveCost[(byte)(i + 1)];
                        if (allEngraveCost.Count > 1)
                        {
                            nCurEleptValue += allEngraveCost[1];
                        }
                    }
                    for (int i = 0; i < 8; i++)
                    {
                        this.exclusiveEquip.propertyAddValues[i].Visible = false;
                        this.exclusiveEquip.propertyNames[i].Visible = false;
                        this.exclusiveEquip.propertyValues[i].Visible = false;
                    }   
                    int cnt = 0;
                    // Each enhance attribute is scaled by the summed percentage: 200 at 25 adds
                    // 50. A sum of 0 leaves every added value hidden.
                    foreach (KeyValuePair<byte, float> kv in eqTab.EnhanceAttr)
                    {
                        if (nCurEleptValue == 0)
                        {
                            break;
                        }
                        float temp = kv.Value * nCurEleptValue / 100f;

                        // Tests whether the first decimal is zero: 50 gives 500 % 10 = 0 and
                        // prints as is, while 12.5 gives 125 % 10 = 5 and prints with one decimal.
                        if (temp * 10 % 10 == 0)
                        {
                            exclusiveEquip.propertyAddValues[cnt].SetText("+ " + temp);
                        }
                        else
                        {
                            exclusiveEquip.propertyAddValues[cnt].SetText("+ " + temp.ToString("#0.0"));
                        }

                        exclusiveEquip.propertyAddValues[cnt].Visible = true;
                        cnt++;
                    }
                    // Running number of the next engraving across all stages: 1, plus the star
                    // count of every earlier stage, plus the current level. Example: an earlier
                    // stage with 5 stars and EngraveLevel 2 gives 8, the key CanEngraveOrNot uses
                    // for materials.
                    int eleptl = 1;
                    for (int i = 0; i < nEngraveCount + 1; i++)
                    {
                        if (i == nEngraveCount)
                        {
                            eleptl += curNum;
                        }
                        else
                        {
                            LJDtPNumberSettingTab animate = this._numCfg.GetTab(i + 1) as LJDtPNumberSettingTab;
                            eleptl += animate.EngraveCost.Count;
                        }
                    }

                    // The counter is reused as the row index for the base attributes; the section
                    // has eight rows.
                    nEngraveCount = 0;
                    foreach (KeyValuePair<byte, float> kv in eqTab.AttrTypes)
                    {
                        this.exclusiveEquip.propertyNames[nEngraveCount].SetText(LJUIUtils.Instance.GetString(((LJAttrTypeEnum)kv.Key).ToString()));
                        this.exclusiveEquip.propertyValues[nEngraveCount].SetText(kv.Value.ToString());

                        this.exclusiveEquip.propertyNames[nEngraveCount].Visible = true;
                        this.exclusiveEquip.propertyValues[nEngraveCount].Visible = true;
                        
                        nEngraveCount++;
                    }
                    
                    this.exclusiveEquip.labelCanEngrave.Visible = CanEngraveOrNot(nHeroQuality, eqTab, curNum, nEngraveStarCount, eleptl);

                    this.exclusiveEquip.labelCanEvolve.Visible = CanEvolveOrNot();

                    // Below the game master EffectQuality the notice shows and the bonus block
                    // hides, the same limit OnOpenExclusiveEquip checks.
                    if ((byte)hero.Quality < LJUIUtils.Instance.GetGameMasterTab().EffectQuality)
                    {
                        this.exclusiveEquip.labelUpgradeValid.Visible = true;
                        this.exclusiveEquip.objPromoteNature.SetActive(false);
                    }
                    else
                    {
                        this.exclusiveEquip.labelUpgradeValid.Visible = false;
                        this.exclusiveEquip.objPromoteNature.SetActive(true);
                    }
                }
            }
        }

        /// <summary>
        /// The last parameter receives the running engraving number, not a stage count. The result
        /// is false at the stage's star limit, below the quality requirement, or with no material
        /// entry for that number. The material list alternates item id and count, so 1001, 3, 1002,
        /// 5 needs 3 of item 1001 and 5 of item 1002; any shortfall gives false.
        /// </summary>
        private bool CanEngraveOrNot(int HeroQuality, LJDtEquipTab equipTab, int engraveLevel, int nEngraveStarCount, int nEngraveCount)
        { 
            bool isCan = true;
            if (engraveLevel == nEngraveStarCount)
                return false;
            
            if ((byte)hero.Quality >= HeroQuality)
            {
                List<int> allzuihCOne = null;
                if (equipTab.EngraveMaterial.ContainsKey(nEngraveCount))
                {
                    allzuihCOne = equipTab.EngraveMaterial[nEngraveCount];
                }
                if (allzuihCOne != null)
                {
                    int needItemID = 0;
                    int needItemTotal = 0;
                    for (int i = 0; i < allzuihCOne.Count;i++ )
                    {
                        if (i % 2 == 0)
                        {
                            needItemID = allzuihCOne[i];
                        }
                        if (i % 2 == 1)
                        {
                            needItemTotal = allzuihCOne[i];
                            int haveItemTotal = GetItemCount(_playerMe.MaterialDetails, needItemID);
                            if (needItemTotal > haveItemTotal)
                            {
                                isCan = false;
                                break;
                            }
                        }              
                    }
                }
                else
                {
                    isCan = false; 
                }
            }
            else
            {
                isCan = false;
            }
            return isCan;
        }

        /// <summary>
        /// Finds the stage after the current equipment's stage in enumeration order and checks it:
        /// every engrave star of the current stage must be reached, the hero must meet the next
        /// stage's quality, and the player must hold each merge-formula item in the required count.
        /// Items with no item config are skipped, and a missing next equipment gives false.
        /// </summary>
        private bool CanEvolveOrNot()
        {
            bool isCan = true;
            bool isBegin = false;
            int nEngraveCount = 0;
            int itemId = 0;
            int itemNeedAll = 0;

            int needHeroQuality = 0;
            int needEquipId = 0;

            if (hero.Tab.ExclusiveEquipment != null)
            {    
                foreach (List<int> eqVal in hero.Tab.ExclusiveEquipment.Values)
                {
                    // Stages before the match add to the count, the match starts the search, and
                    // the first later stage with two values gives the next requirement; so the
                    // count again means the stages before the current one.
                    if (eqVal.Count > 1 && eqVal[1] == hero.ExclusiveEquipID)
                    {
                        isBegin = true;
                    }
                    else
                    {
                        if (isBegin && eqVal.Count > 1)
                        {
                            needHeroQuality = eqVal[0];
                            needEquipId = eqVal[1];
                            break;
                        }
                        nEngraveCount++;
                    }
                }
            }

            int nEngraveStarCount = 0;
            LJDtPNumberSettingTab npnstab1 = this._numCfg.GetTab(nEngraveCount + 1) as LJDtPNumberSettingTab;
            if (npnstab1 != null)
            {
                nEngraveStarCount = npnstab1.EngraveCost.Count;
            }
            if (hero.EngraveLevel < nEngraveStarCount)
                return false;

            if ((byte)hero.Quality < needHeroQuality)
                return false;

            LJDtEquipTab equip = this._equipCfg.GetTab(needEquipId) as LJDtEquipTab;
            if (equip != null)
            {
                int needItemId = 0;
                int needItemCount = 0;
                nEngraveCount = 0;
                foreach (KeyValuePair<int, ushort> kv in equip.MergeFormula)
                {
                    needItemId = kv.Key;

                    LJDtPItemTab itemTab = this._itemCfg.GetTab(needItemId) as LJDtPItemTab;
                    if (itemTab == null)
                        continue;

                    needItemCount = kv.Value;
                    int haveItemCount = GetItemCount(_playerMe.MaterialDetails, needItemId);
                    if (needItemCount > haveItemCount)
                    {
                        isCan = false;
                        break;
                    }
                }
            }
            else
            {
                isCan = false;
            }
            return isCan;
        }

        /// <summary>
        /// Material keys are item ids stored as strings and parsed one by one; a null map or a
        /// missing id gives 0, and a key that is not a number throws.
        /// </summary>
        private int GetItemCount(Dictionary<string, LJMaterialDetail> materialDetails, int itemId)
        {
            int itemCount = 0;
            if (materialDetails == null)
            {
                return itemCount;
            }
            foreach (KeyValuePair<string, LJMaterialDetail> item in materialDetails)
            {
                if (int.Parse(item.Key) == itemId)
                {
                    itemCount = item.Value.Number;
                    break;
                }
            }
            return itemCount;
        }

        /// <summary>
        /// Parses x|y|z, such as 12.5|-40|0, into a local position shared by both buttons of the
        /// dot numbered num. An empty string keeps the old position, and fewer than three parts
        /// throws.
        /// </summary>
        private void SetStarPiecePos(string starPos, int num)
        {
            if (string.IsNullOrEmpty(starPos))
            {
                return;
            }
            string[] pos = starPos.Split(new char[] { '|' });
            Vector3 posv = new Vector3();
            posv.x = float.Parse(pos[0]);
            posv.y = float.Parse(pos[1]);
            posv.z = float.Parse(pos[2]);
            starDots[num - 1].starDotLightBtn.cachedTransform.localPosition = posv;
            starDots[num - 1].starDotGrayBtn.cachedTransform.localPosition = posv;
        }

        private void CalculateStarLinePos()
        {
            for (int i = 0; i < 9; i++)
            {
               Vector3 leftpos = starDots[i + 1].starDotLightBtn.cachedTransform.localPosition;
               Vector3 rightpos = starDots[i].starDotLightBtn.cachedTransform.localPosition;
               Vector3 lineCenter = (leftpos + rightpos)/ 2;
               starDots[i].starDotLineImg.cachedTransform.localPosition = lineCenter;
               Vector2 lineSize = starDots[i].starDotLineImg.GetSize();
               float lineLength = (float) Math.Sqrt((leftpos.x - rightpos.x) * (leftpos.x - rightpos.x) + (leftpos.y - rightpos.y) * (leftpos.y - rightpos.y));
               lineSize.x = lineLength;
               starDots[i].starDotLineImg.SetSize(lineSize);
               Vector3 leftRight = rightpos - leftpos;
               float rotateRad = Mathf.Atan(leftRight.y / leftRight.x);
               float rotateZ = rotateRad / Mathf.PI * 180;
               starDots[i].starDotLineImg.cachedTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, rotateZ));
            }
        }
        
        private float CalculateAngle(Vector3 first, Vector3 second)
        {
            float cos_fi = 0;
            float fi = 0;
            float temp = 0;
            cos_fi = first.x * first.x + first.y * first.y;
            temp = (first.x * first.x + first.y * first.y) * (second.x * second.x + second.y * second.y);
            cos_fi /= (float)Math.Sqrt(temp);

            if (cos_fi >= +1.0)
                return 0;
            if (cos_fi <= -1.0)
                return Mathf.PI;
            fi = (float)Math.Acos(cos_fi);
            if (180 * fi / Mathf.PI < 180)
                return 180 * fi / Mathf.PI;
            else
                return 360 - 180 * fi / Mathf.PI;
        }

        /// <summary>
        /// Skips skill type 0 and Normal and fills the row at type minus two. The add button's
        /// userData is the type, -1 when the team level is too low, or -2 at max level, where -2
        /// wins; the button is enabled only with enough quality and never at max level. The icon
        /// button becomes row|type|level, so type 4 at level 7 writes 2|4|7.
        /// </summary>
        private void UpdateHeroSkill(LJUIDataHero data)
        {
            LJDtHero hero = data.heroInfo;
            if (hero != null)
            {
                int index = 0;
                foreach (KeyValuePair<SkillTypeEnum, HeroSkill> entry in data.skills)
                {
                    if ((byte)entry.Key == 0 || entry.Key == SkillTypeEnum.Normal)
                    {
                        continue;
                    }
                    index = (byte)entry.Key - 2;
                    UISkillItem skillItem = this.skills[index++];
                    skillItem.skillNameLabel.SetTextByKeyWord(entry.Value.Name, string.Empty, string.Empty);
                    skillItem.skillLevelLabel.SetTextByKeyWord("HeroLevel", " " + entry.Value.Level.ToString());
                    // A next-level cost of 0 hides both the coin and the cost.
                    if (entry.Value.NextLevelCost == 0)
                    {
                        skillItem.imgCoin.SetVisible(false);
                        skillItem.costLabel.SetVisible(false);
                    }
                    else
                    {
                        skillItem.imgCoin.SetVisible(true);
                        skillItem.costLabel.SetVisible(true);
                        skillItem.costLabel.SetText(entry.Value.NextLevelCost.ToString());
                    }
                    skillItem.iconImage.SetIcon(entry.Value.SkillIconId);
                    skillItem.addBtn.userData = ((byte)entry.Key).ToString();
                    if (!entry.Value.TeamLevelEnough)
                    {
                        skillItem.addBtn.userData = "-1";
                    }
                    skillItem.addBtn.SetEnable(entry.Value.QualityEnough);
                    if (entry.Value.SkillIsMax)
                    {
                        skillItem.addBtn.userData = "-2";
                        skillItem.addBtn.SetEnable(false);
                    }
                    skillItem.iconImage.SetGrey(!entry.Value.QualityEnough);
                    skillItem.iconBtn.userData = string.Format("{0}|{1}|{2}", skillItem.iconBtn.userData.Split(new char[] { '|' })[0], ((byte)entry.Key).ToString(), entry.Value.Level);
                }
            }
        }

        /// <summary>
        /// Refreshes each slot at key minus one: the frame and stars are reset first, and empty
        /// star outlines show only for equipment above quality 1 that has magic experience.
        /// </summary>
        private void UpdateHeroEquip(LJUIDataHero data)
        {
            LJDtHero hero = data.heroInfo;
            if (hero != null)
            {
                int index = 0;
                
                foreach (KeyValuePair<EquipPosEnum, LJDtEquipment> entry in hero.Eqipments)
                {
                    index = (byte)entry.Key - 1;
                    UIEquipItem equip = equips[index];
                    if (equip == null)
                        continue;
                    equip.sideImage.SetSpriteByName("UIBgNewSide");
                    equip.HideAllStar();
                    if (entry.Value.Tab.Quality > 1 && entry.Value.CurMagicExp > 0)
                    {
                        equip.SetMaxStar(entry.Value.Tab.Quality);
                    }
                    else
                    {
                        equip.SetMaxStar(0);
                    }
                    // Creatable and equippable show a green plus, should-equip a yellow plus, and
                    // no-equipment none; all of these grey the icon. State 0 is the worn item,
                    // drawn in colour with its stars and quality frame.
                    if (entry.Value.EquipState == EquipStateEnum.CanCreate)
                    {
                        equip.euipLabel.SetTextByKeyWord("CanComposeEquip");
                        equip.addImage.SetVisible(true);
                        equip.addImage.SetColor(Color.green);
                        equip.euipLabel.SetVisible(true);
                        equip.iconImage.SetIcon(entry.Value.Tab.IconResId);
                        equip.iconImage.SetGrey(true);
                    }
                    else if (entry.Value.EquipState == EquipStateEnum.CanEquip)
                    {
                        equip.euipLabel.SetTextByKeyWord("CanEquip");
                        equip.addImage.SetVisible(true);
						equip.addImage.SetColor(Color.green);
                        equip.euipLabel.SetVisible(true);
                        equip.iconImage.SetIcon(entry.Value.Tab.IconResId);
                        equip.iconImage.SetGrey(true);
                    }
                    else if ((byte)entry.Value.EquipState == 0)
                    {
                        equip.SetStar(entry.Value.Tab.Quality, entry.Value.CurMagicExp);
                        equip.euipLabel.SetVisible(false);
                        equip.addImage.SetVisible(false);
                        equip.addLabel.SetVisible(true);
                        equip.iconImage.SetGrey(false);
                        equip.sideImage.SetSpriteByName(LJUIUtils.Instance.GetItemBIconByQuality(LJItemTypeEnum.Equip, entry.Value.Tab.Quality));
                        equip.iconImage.SetIcon(entry.Value.Tab.IconResId);
                    }
                    else if (entry.Value.EquipState == EquipStateEnum.NoEquip)
                    {
                        equip.euipLabel.SetTextByKeyWord("NoneEquip");
                        equip.addImage.SetVisible(false);
                        equip.euipLabel.SetVisible(true);
                        equip.iconImage.SetIcon(entry.Value.Tab.IconResId);
                        equip.iconImage.SetGrey(true);
                    }
                    else if (entry.Value.EquipState == EquipStateEnum.ShouldEquip)
                    {
                        equip.euipLabel.SetTextByKeyWord("NoEquip");
                        equip.addImage.SetVisible(true);
                        equip.euipLabel.SetVisible(true);
                        equip.addImage.SetColor(Color.yellow);
                        equip.iconImage.SetIcon(entry.Value.Tab.IconResId);
                        equip.iconImage.SetGrey(true);
                    }
                }
            }
        }

        /// <summary>
        /// Moves the divider back to its saved parent before the list is cleared, then creates one
        /// item per property plus a blank spacer at index 3. Example: six properties make seven
        /// items, with properties 0 to 2 in items 0 to 2 and properties 3 to 5 in items 4 to 6. The
        /// loop reads property[i] up to index 2, so it needs at least three properties.
        /// </summary>
        private void UpdateHeroProperty(LJUIDataHero data)
        {
            if (propertyLineParent != null && trsLine != null)
            {
                trsLine.parent = propertyLineParent;
            }
            this.attScrollList.ClearItem();

            LJDtHero hero = data.heroInfo;
            if (hero != null)
            {
                this.descLabel.SetTextByKeyWord(data.curHeroDesc);
                this.heroLocationLabel.SetTextByKeyWord(data.heroInfo.Tab.Orientation);
                List<HeroProperty> property = LJUIDataHero.Instance.property;
                attScrollList.CreateItems(property.Count + 1, "5Item");

                int proIndex = 0;
                for (int i = 0; i < property.Count + 1; i++)
                {
                    string groupName = string.Format("{0}{1}", "5Item", i);
                    LJUILabel nameLabel = attScrollList.FindWidget<LJUILabel>(groupName, "1LJUILabelHeroInfo2");
                    LJUILabel valueLabel = attScrollList.FindWidget<LJUILabel>(groupName, "2LJUILabelHeroInfo2");
                    LJUILabel addValLabel = attScrollList.FindWidget<LJUILabel>(groupName, "3LJUILabelHeroInfo2");

                    if (i == 3)
                    {
                        nameLabel.SetText(string.Empty);
                        valueLabel.SetText(string.Empty);
                        addValLabel.SetText(string.Empty);
                    }
                    else
                    {
                        HeroProperty hp = property[proIndex];

                        string name = hp.Name;
                        // The first three properties are passed the colour ffe345.
                        if (i < 3)
                            nameLabel.SetTextByKeyWord(name, "ffe345");
                        nameLabel.SetTextByKeyWord(name);
                        valueLabel.SetText(hp.Value);
                        addValLabel.SetText(hp.AddVal);
                        proIndex++;
                    }
                }

                // One frame later, once the items exist, the divider is moved under the spacer
                // item at a fixed offset.
                LJBhvDelaySystem.Instance.DelayFrame(() =>
                {
                    GameObject obj = attScrollList.GetChild(3, "5Item3");
                    if (obj != null && trsLine != null)
                    {
                        trsLine.parent = obj.transform;
                        trsLine.localPosition = new Vector3(-30, -13, 0);
                    }
                }, 1);

                attScrollList.ResetPosition();
            }
        }

        /// <summary>
        /// Waits while the scale animation runs by setting delayDestroy. Otherwise it unloads every
        /// cached model and the current one and removes the change handler registered in
        /// IntialValues.
        /// </summary>
        public override void Destroy()
        {
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }
            foreach (KeyValuePair<int, LJUICharacter> entry in modelsCache)
            {
                entry.Value.Unload();
            }
            modelsCache.Clear();
            if (currentModelEntity != null)
            {
                currentModelEntity.Unload();
                currentModelEntity = null;
            }
            propertyLineParent = null;
            trsLine = null;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(184, OnDataChange));
            base.Destroy();
        }

        /// <summary>
        /// Unloads the previous model before starting the load of the new one; OnModelOk places the
        /// new model when it is ready.
        /// </summary>
        private void SetHeroModel(int modelId)
        {
            if (currentModelEntity != null)
            {
                currentModelEntity.Unload();
                currentModelEntity = null;
            }
            currentModelEntity = new LJUICharacter();
            currentModelEntity.Load(modelId, OnModelOk);
        }

        /// <summary>
        /// Attaches the loaded model to the bind point and applies ModelUIZoom as scale, x and y
        /// while keeping the model's own z, removes colliders and hands the model to the drag
        /// controller. It reads heroInfo when the load finishes, not when it started.
        /// </summary>
        private void OnModelOk()
        {
            AddChild("BindPoint", currentModelEntity.GameObj.transform);
            float s = LJUIDataHero.Instance.heroInfo.Tab.ModelUIZoom[0];
            float x = LJUIDataHero.Instance.heroInfo.Tab.ModelUIZoom[1];
            float y = LJUIDataHero.Instance.heroInfo.Tab.ModelUIZoom[2];

            currentModelEntity.GameObj.transform.localPosition = new Vector3(x, y, currentModelEntity.GameObj.transform.localPosition.z);
            currentModelEntity.GameObj.transform.localScale = new Vector3(s, s, s);
            UIUtils.ClearTranformCollider(currentModelEntity.GameObj.transform, false);
            NGUITools.SetActive(currentModelEntity.GameObj, true);
            modelController.SetControlObject(currentModelEntity.GameObj.transform);
        }

        private void ClearModel()
        {
            foreach (KeyValuePair<int, LJUICharacter> entry in modelsCache)
            {
                NGUITools.SetActive(entry.Value.GameObj, false);
            }
        }

        private void UpdateHeroStar(int star)
        {
            for (int i = 0; i < 5; i++)
            {
                if (i < star)
                {
                    stars[i].SetVisible(true);
                }
                else
                {
                    stars[i].SetVisible(false);
                }
            }
        }

        #region 处理音效动画

        /// <summary>
        /// Runs once from IntialValues: records the side frames' positions and their fade tweens,
        /// which start disabled, reads the clip length and stops autoplay, stores the depths and
        /// turns the effects off. Running it again would throw on the duplicate keys.
        /// </summary>
        private void initTx()
        {
            imageTx3d = FindWidget_Quick<LJUIImage>("3DTexture");

            Transform trans = null;
            int num = 0;
            for (int i = 0; i < 6; i++)
            {
                num = i + 1;
                trans = FindChild_Quick("LJUIImageSide" + num, cachedTransform);

                if (trans != null)
                {

                    Vector3 ve = new Vector3(trans.localPosition.x, trans.localPosition.y, trans.localPosition.z);
                    oldPositions.Add(i, ve);

                    TweenAlpha tweenalpha = trans.GetComponent<TweenAlpha>();
                    tweenAlphaMap.Add(i, tweenalpha);

                    tweenalpha.enabled = false;
                }
            }

            tx_ui_heroUpGrade = FindChild_Quick(TX_UI_HEROUPGRADE, cachedTransform);

            Transform animateObj = FindChild_Quick(ANIMATIONOBJ, cachedTransform);
            // The clip is read through the legacy Animation component; without it the default
            // length stays.
            if (animateObj != null && animateObj.gameObject.animation != null)
            {
                upGradeAnimationLength = animateObj.gameObject.animation[TXANIMATION].length;

                animateObj.gameObject.animation.playAutomatically = false;

                animateObj.gameObject.animation.enabled = false;
            }
            initTexture3DDepth();

            setTxActive(false);
        }

        private void initTexture3DDepth()
        {
            // The texture's depth is saved so resetTexture3DDepth can restore it after the effect.
            if (imageTx3d != null)
            {
                image3OldDepth = this.imageTx3d.GetDepth();
            }
            if (equips.Length > 0)
            {
                this.equipDepth = equips[1].iconImage.GetDepth();
            }
        }

        private void resetTexture3DDepth()
        {
            this.imageTx3d.SetDepth(image3OldDepth);
        }

        /// <summary>
        /// One below the equipment icon depth, so the 3D texture is drawn under the icons while the
        /// effect plays.
        /// </summary>
        private void setTexture3DDepth()
        {
            this.imageTx3d.SetDepth(equipDepth - 1);
        }

        /// <summary>
        /// Switches the particle under each equipment icon and the upgrade effect object on or off
        /// together.
        /// </summary>
        private void setTxActive(bool isActive)
        {
            Transform trans = null;
            int num = 0;
            for (int i = 0; i < 6; i++)
            {
                num = i + 1;
                trans = FindChild_Quick("LJUIImageEquipIcon" + num, cachedTransform);
                if (trans != null)
                {
                    Transform particle = FindChild_Quick(TXPARTICLENAME, trans);
                    if (particle != null)
                    {
                        particle.gameObject.SetActive(isActive);
                    }
                }
            }
            UIUtils.SetActive(tx_ui_heroUpGrade.gameObject, isActive);
        }

        /// <summary>
        /// Disables UI input, lowers the texture depth, plays the clip and restarts the particles.
        /// If no step is pending, a chain starts: after the clip length, step 1 refreshes the
        /// equipment; after the particle length, step 2 opens panel 32 and resets the frames. With
        /// the default lengths that takes 1.8 plus 1.2 seconds.
        /// </summary>
        public void PlayTxAnimation_HeroUp()
        {
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIDisable(true, false));
            this.setTexture3DDepth();
            PlayAnimation(ANIMATIONOBJ, TXANIMATION);
            setTxActive(false);
            setTxActive(true);
            if (timeId_tx == -1)
            {
                timeId_tx = SetTimer(upGradeAnimationLength, ShowUpgradeTx_Step1, false);
            }
        }

        /// <summary>
        /// Disables UI input and restarts the effect object, then replaces any pending step, so a
        /// running hero-up chain is cancelled. When SetData starts both effects, only the star-up
        /// panel follows, after upGradeAnimationLength.
        /// </summary>
        public void PlayTxAnimation_StarUp()
        {
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIDisable(true, false));
            UIUtils.SetActive(tx_ui_heroUpGrade.gameObject, false);
            UIUtils.SetActive(tx_ui_heroUpGrade.gameObject, true);

            if (timeId_tx != -1)
            {
                CancelTimer(timeId_tx);
                timeId_tx = -1;
            }
            timeId_tx = SetTimer(upGradeAnimationLength, ShowStarUpPanel, false);
        }

        /// <summary>
        /// Enables input again, clears the timer id and opens the star-up panel.
        /// </summary>
        private void ShowStarUpPanel(object obj)
        {
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIDisable(false, false));

            CancelTimer(timeId_tx);
            timeId_tx = -1;

            showHeroStarUpPanel();
        }

        /// <summary>
        /// Shows the effect object, schedules step 2, and refreshes the equipment slots that
        /// SetData left unchanged during the upgrade.
        /// </summary>
        private void ShowUpgradeTx_Step1(object obj)
        {
            UIUtils.SetActive(tx_ui_heroUpGrade.gameObject, true);
            CancelTimer(timeId_tx);
            timeId_tx = -1;
            timeId_tx = SetTimer(upGradeParticleLength, ShowUpgradeTx_Step2, false);

            UpdateHeroEquip(heroData);
        }

        /// <summary>
        /// Opens the quality panel, clears the timer id and restores the frames and texture depth.
        /// </summary>
        private void ShowUpgradeTx_Step2(object obj)
        {
            this.showHeroUpgradeQuality();
            CancelTimer(timeId_tx);
            timeId_tx = -1;

            StopTx_HeroUp();
        }

        public void StopTx_HeroUp()
        {
            resetEquip();
            resetTexture3DDepth();

        }

        /// <summary>
        /// Input is enabled again before panel 32 opens as a modal that closes by itself.
        /// </summary>
        private void showHeroUpgradeQuality()
        {

            LJMsgUIShow.MsgArg msgArg = new LJMsgUIShow.MsgArg();
            msgArg.IsModel = true;
            msgArg.IsCloseAuto = true;
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIDisable(false, false));
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow(32, msgArg));
        }

        /// <summary>
        /// Opens panel 31 as a modal that closes by itself; ShowStarUpPanel enables input again
        /// before calling this.
        /// </summary>
        private void showHeroStarUpPanel()
        {
            LJMsgUIShow.MsgArg msgArg = new LJMsgUIShow.MsgArg();
            msgArg.IsModel = true;
            msgArg.IsCloseAuto = true;
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow(31, msgArg));
        }

        /// <summary>
        /// Puts each side frame back to its recorded position with no rotation, unit scale and full
        /// alpha; it expects initTx to have recorded every frame found here.
        /// </summary>
        private void resetEquip()
        {
            Transform trans = null;

            int num = 0;
            for (int i = 0; i < 6; i++)
            {
                num = i + 1;
                trans = FindChild_Quick("LJUIImageSide" + num, cachedTransform);

                if (trans != null)
                {
                    trans.localPosition = oldPositions[i];
                    trans.localRotation = Quaternion.identity;
                    trans.localScale = Vector3.one;

                    TweenAlphaResetToBeginning();
                    resetAlpha(trans);

                }
            }
        }

        private void reset3dTextureDepth()
        {

        }

        /// <summary>
        /// Uses the frame's own UIRect, or else the first one among its children, and sets it fully
        /// opaque.
        /// </summary>
        private void resetAlpha(Transform trans)
        {
            UIRect uiRect = trans.GetComponent<UIRect>();
            if (uiRect == null)
            {
                uiRect = trans.GetComponentInChildren<UIRect>();
            }
            uiRect.alpha = 1;

        }

        /// <summary>
        /// Rewinds the six side-frame fades, but only when initTx found all six tweens.
        /// </summary>
        void TweenAlphaResetToBeginning()
        {
            if (tweenAlphaMap.Count != 6)
                return;

            for (int i = 0; i < 6; i++)
            {
                if (tweenAlphaMap[i] != null)
                {

                    tweenAlphaMap[i].ResetToBeginning();

                }
            }

        }

        #endregion

        /// <summary>
        /// With no recovery time the remaining points are shown as fixed text; otherwise a 0.5
        /// second countdown is started, unless one is already running.
        /// </summary>
        private void UpdateSkillPoint(LJUIDataHero data)
        {
            if (data.PlayerSP.RecoveryTime == null)
            {
                this.skillPointLabel.SetTextByKeyWord("SurplusSkillPoint", data.PlayerSP.LeftPoint.ToString());
            }
            else
            {
                if (timerId == -1)
                {
                    timerId = SetTimer(0.5f, UpdateTimer, false);
                }
            }
        }

        /// <summary>
        /// Stops the countdown and shows the point count once points are full or recovery has no
        /// start time. Otherwise it shows either the remaining count or, at zero points, the time
        /// to the next point and the buy button.
        /// </summary>
        private void UpdateTimer(object obj)
        {
            TimeSpan ts = TimeSpan.Zero;
            if (LJUIDataHero.Instance.PlayerSP.RecoveryTime != null)
            {
                ts = LJTime.ServerTime - LJUIDataHero.Instance.PlayerSP.RecoveryTime.Value;
            }
            if (LJUIDataHero.Instance.PlayerSP.LeftPoint >= LJUIDataHero.Instance.PlayerSP.TotalPoint
                 || LJUIDataHero.Instance.PlayerSP.RecoveryTime == null)
            {
                CancelTimer(timerId);
                timerId = -1;
                this.skillPointLabel.SetTextByKeyWord("SurplusSkillPoint", LJUIDataHero.Instance.PlayerSP.LeftPoint.ToString());
                this.skillPointLabel.SetVisible(true);
                this.skillBuyBtn.Visible = false;
                this.labelSkillPointInfo.SetVisible(false);
                this.labelSkillPointInfo2.SetVisible(false);
            }
            else
            {
                string TimerStringTitle = LJUIUtils.Instance.GetString("SurplusSkillPoint", LJUIDataHero.Instance.PlayerSP.LeftPoint.ToString());

                // Time to the next point is the interval minus the elapsed minutes modulo it,
                // minus one, and 60 minus the elapsed seconds; only the minutes component of the
                // elapsed time is used. Example: interval 5 at 7:20 elapsed gives 2:40, and at
                // 7:00 gives 2 minutes 60 seconds, which TimeSpan turns into 3:00.
                int minuteTimer = LJUIDataHero.Instance.PlayerSP.SkillRecoveryDelta - (int)((ts.Minutes % LJUIDataHero.Instance.PlayerSP.SkillRecoveryDelta)) - 1;
                int secondTimer = 60 - (int)ts.Seconds;
                TimeSpan tStamp = new TimeSpan(0, minuteTimer, secondTimer);

                if (LJUIDataHero.Instance.PlayerSP.LeftPoint <= 0)
                {
                    // A negative count is clamped to 0 in the shared data before the countdown is
                    // shown.
                    if (LJUIDataHero.Instance.PlayerSP.LeftPoint < 0)
                    {
                        LJUIDataHero.Instance.PlayerSP.LeftPoint = 0;
                    }
                    this.labelSkillPointInfo.SetVisible(true);
                    this.labelSkillPointInfo2.SetVisible(true);
                    this.labelSkillPointInfo.SetText(LJUIUtils.Instance.GetCountDownTime(tStamp, false));
                    this.skillPointLabel.SetVisible(false);
                    this.skillBuyBtn.Visible = true;
                }
                else
                {
                    this.skillBuyBtn.Visible = false;
                    this.labelSkillPointInfo.SetVisible(false);
                    this.labelSkillPointInfo2.SetVisible(false);
                    this.skillPointLabel.SetVisible(true);
                    this.skillPointLabel.SetTextByKeyWord("SurplusSkillPoint", LJUIDataHero.Instance.PlayerSP.LeftPoint.ToString());
                }
            }
        }

        private void OnShortCutBtnClick(object obj)
        {
            SendMessage(EquipShortCutBtnClickEvent);
        }

        /// <summary>
        /// True only when every slot is in state 0, the equipped state; a hero with no slots also
        /// returns true.
        /// </summary>
        private bool CheckUpgradeQualityEquipCondition()
        {
            foreach (var entry in LJUIDataHero.Instance.heroInfo.Eqipments)
            {
                if ((byte)entry.Value.EquipState != 0)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// True when the hero's level is at least the level needed for the next quality.
        /// </summary>
        private bool CheckUpgradeQualityLevelCondition()
        {
            ushort playerlLevel = LJUIDataHero.Instance.heroInfo.Level;
            var upgradeLimitLevel = GetUpgradeQualityLimitLevel();

            if (playerlLevel < upgradeLimitLevel)
                return false;

            return true;
        }

        /// <summary>
        /// Looks up the level needed for the next quality, so quality 5 reads key 6; a quality with
        /// no entry yields 0, because TryGetValue writes the default value on a miss.
        /// </summary>
        private int GetUpgradeQualityLimitLevel()
        {
            byte currentHeroQuality = (byte)LJUIDataHero.Instance.heroInfo.Quality;
            byte nextHeroQuality = (byte)(currentHeroQuality + 1);
            ushort upgradeLimitLevel = ushort.MaxValue;

            LJUIDataHero.Instance.heroInfo.Tab.QualityLevel.TryGetValue(nextHeroQuality, out upgradeLimitLevel);
            return upgradeLimitLevel;
        }
    }
}
