/*
 * Shows a boss fight briefing: the loaded 3D boss model, the mission name and a cost figure, up to
 * three boss skills, up to five reward slots, the boss's remaining health and who is fighting it
 * now. IntialValues looks up the widgets once and wires the buttons. FillData then fills the fixed
 * parts from the monster, mission and config tables, and SetBossCurState pushes live health and
 * fighter data. Health display depends on curHp and totalHp, which both start at -1 and must both
 * be set before the bar appears. Button clicks raise string events through SendMessage; the reward
 * tip first writes its item key and position into shared singletons.
 */
using System.Collections.Generic;
using UnityEngine;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.Character;
using Cymevel.Mercenary2.Character.UI;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelBossFightInfo : LJUIPanel
    {
        /// <summary>
        /// Caps both the slots built in IntialValues and the entries FillEquipData reads from the
        /// mission's ShowItem list.
        /// </summary>
        private const int MaxItemCount = 5;

        public const string TipsBtnClickEvent = "TipsBtnClickEvent";
        public const string ShowAllStarDameageListEvent = "ShowAllStarDameageList";

        public const string NextBtnEvent = "NextBtnEvent";
        public const string BackBtnEvent = "BackBtnEvent";

        private LJUIButton _btnNext;
        private LJUIButton _btnBack;

        private LJUILabel _labelBossName;
        private LJUILabel _labelStrategy;

        private LJUILabel _labelBossSkill1Name;
        private LJUILabel _labelBossSkill1Desc;
        private LJUILabel _labelBossSkill2Name;
        private LJUILabel _labelBossSkill2Desc;
        private LJUILabel _labelBossSkill3Name;
        private LJUILabel _labelBossSkill3Desc;

        private LJUIImage _iconBoss;
        private LJUILabel _BossHpName;
        private LJUIProgressBar _BossHpBar;
        private LJUIImage imageTx3d;

        private LJUIButton _AllStar;
        private LJUILabel _labelHp;

        private LJUIImage _fighterImage;
        private LJUIImage _bossDead;
        private LJUILabel _figherNameLabel;

        /// <summary>
        /// These hold "x|y|z" strings that OnModelOk parses with GetModelTransform. FillData
        /// overwrites all three from the mission before it starts the model load.
        /// </summary>
        private string BossModelPosition = string.Empty;
        private string BossModelScale = "1|1|1";
        private string BossModelRotation = string.Empty;

        private LJBhvModelController modelController;
        private Transform modelCamera;
        private LJUICharacter currentModelEntity;
        private List<UIItem> uiItems = new List<UIItem>();

        /// <summary>
        /// -1 marks a value not yet received. curHp comes from SetBossCurState and totalHp from
        /// FillData, and FillMonsterHp draws the bar only when neither is -1.
        /// </summary>
        private int curHp = -1;
        private float totalHp = -1;

        public LJUIPanelBossFightInfo(int id)
            : base(id)
        {

        }

        public override void IntialValues()
        {
            _btnNext = FindWidget<LJUIButton>("LJUIButtonStart", (UnityEngine.Transform)null);
            _btnBack = FindWidget<LJUIButton>("LJUIButtonClose", (UnityEngine.Transform)null);


            _labelBossName = this.FindWidget<LJUILabel>("LJUILabelFightTitle", (UnityEngine.Transform)null);
            _labelStrategy = this.FindWidget<LJUILabel>("LJUILabelDegree", (UnityEngine.Transform)null);

            _labelHp = this.FindWidget<LJUILabel>("LJUILabelHp", (UnityEngine.Transform)null);

            _labelBossSkill1Name = this.FindWidget<LJUILabel>("LJUILabelSkillExplain1", (UnityEngine.Transform)null);
            _labelBossSkill1Desc = this.FindWidget<LJUILabel>("LJUILabelSkillExplain2", (UnityEngine.Transform)null);
            _labelBossSkill2Name = this.FindWidget<LJUILabel>("LJUILabelSkillExplain3", (UnityEngine.Transform)null);
            _labelBossSkill2Desc = this.FindWidget<LJUILabel>("LJUILabelSkillExplain4", (UnityEngine.Transform)null);
            _labelBossSkill3Name = this.FindWidget<LJUILabel>("LJUILabelSkillExplain5", (UnityEngine.Transform)null);
            _labelBossSkill3Desc = this.FindWidget<LJUILabel>("LJUILabelSkillExplain6", (UnityEngine.Transform)null);

            _fighterImage = this.FindWidget<LJUIImage>("LJUIImageIcon9", (UnityEngine.Transform)null);

            _bossDead = this.FindWidget<LJUIImage>("LJUILabelDied", (UnityEngine.Transform)null);

            _figherNameLabel = this.FindWidget<LJUILabel>("LJUILabelName", (UnityEngine.Transform)null);


            // Skill labels stay hidden until FilSkillData finds a matching skill for their slot.
            _labelBossSkill1Name.SetVisible(false);
            _labelBossSkill1Desc.SetVisible(false);
            _labelBossSkill2Name.SetVisible(false);
            _labelBossSkill2Desc.SetVisible(false);
            _labelBossSkill3Name.SetVisible(false);
            _labelBossSkill3Desc.SetVisible(false);

            _iconBoss = this.FindWidget<LJUIImage>("LJUIImageBossIcon", (UnityEngine.Transform)null);

            _BossHpBar = this.FindWidget<LJUIProgressBar>("LJUIProgressHeroHp", (UnityEngine.Transform)null);
            // The bar starts empty and inactive, and FillMonsterHp activates it once both health
            // values are known.
            _BossHpBar.SetValue(0f);
            _BossHpBar.cachedTransform.gameObject.SetActive(false);

            _BossHpName = this.FindWidget<LJUILabel>("LJUILabelHp", (UnityEngine.Transform)null);

            _AllStar = FindWidget<LJUIButton>("LJUIButtonAllStar");
            _AllStar.AddMsgHandler(OnShowAllStarClick);

            // Widget names count from 1 but the button's userData holds the zero-based list index.
            // For example, "LJUIButtonEquipIcon3" gets "2", which OnEquipTipsBtnClick uses to
            // index uiItems.
            for (int i = 0; i < MaxItemCount; i++)
            {
                int id = i + 1;
                UIItem item = new UIItem();
                item.Tran = FindChild("LJUIEquip" + id, cachedTransform, false);
                item.Btn = FindWidget<LJUIButton>("LJUIButtonEquipIcon" + id, cachedTransform);
                item.Icon = FindWidget<LJUIImage>("LJUIImageEquip" + id, cachedTransform);
                item.Side = FindWidget<LJUIImage>("LJUIImageEquipSide" + id, cachedTransform);
                item.IconFrag = FindWidget<LJUIImage>("LJUIImageChipIcon" + id, cachedTransform);
                item.SetVisible(false);

                item.Btn.userData = i.ToString();
                item.Btn.AddMsgHandler(OnEquipTipsBtnClick);
                this.uiItems.Add(item);
            }

            // OnModelOk hands each loaded boss model to this controller.
            modelController = this.FindChild("ModelScene", cachedTransform, false).GetComponent<LJBhvModelController>();

            _btnNext.AddMsgHandler(OnNextBtnClick);
            _btnBack.AddMsgHandler(OnBackBtnClick);

        }

        public override bool Show(Message.LJMsgUIShow.MsgArg arg)
        {
            if (base.Show(arg))
            {
                // Runs only when the base Show accepts the argument, so the camera is rescaled on
                // each successful show.
                resetCameraPosition();

                return true;
            }
            return false;
        }

        private void resetCameraPosition()
        {
            modelCamera = FindChild("Camera", cachedTransform, false);

            UIRoot root = NGUITools.FindInParents<UIRoot>(cachedTransform.gameObject);
            Transform rootTransform = root.transform;

            // Cancels the UI root's scale so the model camera keeps unit scale in world space. For
            // example, a root scale of 0.0025 gives the camera a local scale of 400.
            modelCamera.localScale = new Vector3(1f / rootTransform.localScale.x, 1f / rootTransform.localScale.y, 1f / rootTransform.localScale.z);

        }

        public override void Destroy()
        {
            // While the scale step is unfinished, nothing is released: the panel only sets
            // delayDestroy and returns.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }

            if (_btnNext != null)
            {
                _btnNext.Destroy();
                _btnNext = null;
            }

            if (_btnBack != null)
            {
                _btnBack.Destroy();
                _btnBack = null;
            }

            if (_iconBoss != null)
            {
                _iconBoss.Destroy();
                _iconBoss = null;
            }

            if (imageTx3d != null)
            {
                imageTx3d.Destroy();
                imageTx3d = null;
            }

            if (_AllStar != null)
            {
                _AllStar.Destroy();
                _AllStar = null;
            }

            if (_fighterImage != null)
            {
                _fighterImage.Destroy();
                _fighterImage = null;
            }

            if (_bossDead != null)
            {
                _bossDead.Destroy();
                _bossDead = null;
            }

            // Labels are only unreferenced here, not destroyed like the buttons and images above.
            _labelBossName = null;
            _labelStrategy = null;

            _labelBossSkill1Name = null;
            _labelBossSkill1Desc = null;
            _labelBossSkill2Name = null;
            _labelBossSkill2Desc = null;
            _labelBossSkill3Name = null;
            _labelBossSkill3Desc = null;

            base.Destroy();
        }

        /// <summary>
        /// 人物模型位置
        /// </summary>
        private Vector3 GetModelTransform(string str)
        {
            // Any input that is empty or does not split on '|' into exactly three floats gives
            // Vector3.zero. For example, "1|2|3" gives (1,2,3) and "1|2" gives (0,0,0).
            Vector3 vec = Vector3.zero;

            if (!string.IsNullOrEmpty(str))
            {
                List<float> temp = LJStringConverter.StringToList<float>(str, '|');
                if (temp.Count == 3)
                {
                    vec = new Vector3(temp[0], temp[1], temp[2]);
                    return vec;
                }
            }
            return vec;
        }

        void OnNextBtnClick(object obj)
        {
            SendMessage(NextBtnEvent);
        }

        void OnBackBtnClick(object obj)
        {
            SendMessage(BackBtnEvent);
        }

        void OnShowAllStarClick(object obj)
        {
            SendMessage(ShowAllStarDameageListEvent);
        }

        void OnEquipTipsBtnClick(object obj)
        {
            LJUIButton btn = (LJUIButton)obj;
            // userData is the zero-based slot index set in IntialValues.
            int itemIndex = int.Parse(btn.userData);

                        // The tip reads its input from these shared singletons, so they must be
                        // written before TipsBtnClickEvent is sent. The slot's ItemId was set by
                        // UIItem.FillData.
                        LJUIDataSign.Instance.itemKey = uiItems[itemIndex].ItemId.ToString();
                        LJUIDataSign.Instance.TipsPosition = uiItems[itemIndex].Tran.position;
                        LJUIDataSign.Instance.IconSize = NGUIMath.CalculateRelativeWidgetBounds(uiItems[itemIndex].Tran).size;
                        LJUIDataSign.Instance.IconScreenPosition = UIUtils.ConvertLocationToScreen(this.cachedTransform, LJUIDataSign.Instance.TipsPosition);
                        LJUIDataMap.Instance.showTips = tipsType.FightTips;

                        SendMessage(TipsBtnClickEvent);
        }


        public void FillData(int monsterId, LJDtMonsterTab mosterTab, LJDtMissionTab missionTab,
            LJDtPItemCfg _itemCfg, LJDtEquipCfg _equipCfg, LJDtSkillCfg _skillCfg)
        {
            // Without a monster id or both tables, the panel keeps whatever it showed before.
            if (monsterId == -1 || mosterTab == null || missionTab == null)
            {
                return;
            }
            // The model strings are assigned before SetHeroModel so that OnModelOk, which runs
            // when loading finishes, reads this mission's values.
            totalHp = (float)mosterTab.Health;
            BossModelPosition = missionTab.BossModelPosition;
            BossModelScale = missionTab.BossModelScale;
            BossModelRotation = missionTab.BossModelRotation;
            SetHeroModel(mosterTab.ModelResId);
            _labelBossName.SetTextByKeyWord(missionTab.MissionName);
            // Shows the sum of the mission's Cost and CostWin as one number.
            _labelStrategy.SetText((missionTab.Cost + missionTab.CostWin).ToString());

            FillEquipData(missionTab, _equipCfg, _itemCfg);

            FilSkillData(missionTab, _skillCfg);

            // Before SetBossCurState has run, curHp is still -1, so this only hides the death mark
            // and shows the next button.
            FillMonsterHp();
        }


        /// <summary>
        /// Meant for repeated calls with live data; it stores the health and redraws it, then shows
        /// or hides the fighter block.
        /// </summary>
        public void SetBossCurState(int curHp, Cymevel.MercenarySoldier2.Protocols.LJCurPlayerInfo curPlayer)
        {
            this.curHp = curHp;

            FillMonsterHp();

            Transform trf = FindChild("LJUIEnemy9", cachedTransform, false);
            // A non-null fighter fills the icon and name of the "LJUIEnemy9" node; null hides the
            // whole node.
            if (curPlayer != null)
            {
                UIUtils.SetActive(trf.gameObject, true);
                _fighterImage.SetIcon(curPlayer.FighterInfo.CharIconId);
                _figherNameLabel.SetText(curPlayer.FighterInfo.CharName);
            }
            else
            {
                UIUtils.SetActive(trf.gameObject, false);
            }
        }

        public void FillMonsterHp()
        {
            if (curHp != -1 && totalHp != -1)
            {
                // curHp is an int but totalHp is a float, so the division is floating-point. For
                // example, 2500 of 10000 gives the label "25.00%" and a bar value of 0.25.
                float rate = curHp / totalHp * 100;
                _labelHp.SetText(string.Format("{0:f2}", rate) + "%");
                _BossHpBar.SetValue(curHp / totalHp);

                _BossHpBar.cachedTransform.gameObject.SetActive(true);
                _BossHpBar.Visible = true;
            }
            // A health of exactly 0 swaps the bar for the death mark and hides the next button.
            // Any other value, including -1, shows the next button.
            if (curHp == 0)
            {
                _BossHpBar.Visible = false;
                _bossDead.Visible = true;

                _btnNext.Visible = false;
            }
            else
            {
                _bossDead.Visible = false;
                _btnNext.Visible = true;
            }
        }

        /// <summary>
        /// 设置人物模型
        /// </summary>
        public void SetHeroModel(int modelId)
        {
            // Unloads the previous model first, so the panel holds at most one loaded boss at a
            // time.
            if (currentModelEntity != null)
            {
                currentModelEntity.Unload();
                currentModelEntity = null;
            }

            currentModelEntity = new LJUICharacter();
            // Loading completes in OnModelOk, which reads currentModelEntity, so this field must
            // still point at this load when the callback runs.
            currentModelEntity.Load(modelId, OnModelOk);
        }

        void OnModelOk()
        {
            // The model is parented under "BindPoint" first, so the rotation, position and scale
            // below are local to that node.
            AddChild("BindPoint", currentModelEntity.GameObj.transform);

            Vector3 rolerRolation = GetModelTransform(this.BossModelRotation);
            Vector3 rolerScale = GetModelTransform(this.BossModelScale);
            Vector3 rolerPosition = GetModelTransform(this.BossModelPosition);
            currentModelEntity.GameObj.transform.localEulerAngles = rolerRolation;
            currentModelEntity.GameObj.transform.localPosition = rolerPosition;
            currentModelEntity.GameObj.transform.localScale = rolerScale;

            // Strips colliders from the model, then activates it and gives it to the model
            // controller.
            UIUtils.ClearTranformCollider(currentModelEntity.GameObj.transform, false);
            NGUITools.SetActive(currentModelEntity.GameObj, true);

            modelController.SetControlObject(currentModelEntity.GameObj.transform);
        }

        private void FilSkillData(LJDtMissionTab missionTab, LJDtSkillCfg _skillCfg)
        {
            // All six labels are hidden again first, so skills left over from an earlier mission
            // do not remain.
            _labelBossSkill1Name.SetVisible(false);
            _labelBossSkill1Desc.SetVisible(false);
            _labelBossSkill2Name.SetVisible(false);
            _labelBossSkill2Desc.SetVisible(false);
            _labelBossSkill3Name.SetVisible(false);
            _labelBossSkill3Desc.SetVisible(false);
            // The skill's list index picks its label pair, and only indices 0 to 2 are shown. An
            // id with no skill tab leaves its pair hidden and does not shift later skills up.
            for (int i = 0; i < missionTab.BossSkills.Count; i++)
            {
                int skillId = missionTab.BossSkills[i];
                LJDtSkillTab bossSkill = _skillCfg.GetTab(skillId) as LJDtSkillTab;
                if (bossSkill != null)
                {
                    if (i == 0)
                    {
                        _labelBossSkill1Name.SetVisible(true);
                        _labelBossSkill1Desc.SetVisible(true);
                        _labelBossSkill1Name.SetTextByKeyWord(bossSkill.Name);
                        _labelBossSkill1Desc.SetTextByKeyWord(bossSkill.Desc);
                    }
                    if (i == 1)
                    {
                        _labelBossSkill2Name.SetVisible(true);
                        _labelBossSkill2Desc.SetVisible(true);
                        _labelBossSkill2Name.SetTextByKeyWord(bossSkill.Name);
                        _labelBossSkill2Desc.SetTextByKeyWord(bossSkill.Desc);
                    }
                    if (i == 2)
                    {
                        _labelBossSkill3Name.SetVisible(true);
                        _labelBossSkill3Desc.SetVisible(true);
                        _labelBossSkill3Name.SetTextByKeyWord(bossSkill.Name);
                        _labelBossSkill3Desc.SetTextByKeyWord(bossSkill.Desc);
                    }
                }
            }
        }

        private void FillEquipData(LJDtMissionTab missionTab, LJDtEquipCfg _equipCfg, LJDtPItemCfg _itemCfg)
        {
            // Every slot is hidden first; only slots whose ShowItem entry resolves to a table row
            // are shown again.
            for (int i = 0; i < this.uiItems.Count; i++)
            {
                uiItems[i].Clear();
            }

            for (int i = 0; i < missionTab.ShowItem.Count; i++)
            {
                // Entries past the fifth are ignored.
                if (i == MaxItemCount)
                {
                    break;
                }
                int itemId = 0;
                int iconId = 0;
                int quality = 0;
                int shopItemId = missionTab.ShowItem[i];
                Cymevel.MercenarySoldier2.Protocols.LJItemTypeEnum itemType = Cymevel.MercenarySoldier2.Protocols.LJItemTypeEnum.None;

                LJDtEquipTab equipData = _equipCfg.GetTab(shopItemId) as LJDtEquipTab;
                if (equipData != null)
                {
                    itemId = equipData.Id;
                    iconId = equipData.IconResId;
                    quality = equipData.Quality;
                    itemType = Cymevel.MercenarySoldier2.Protocols.LJItemTypeEnum.Equip;
                }

                // The same id is looked up in both tables. If both match, the item table's values
                // replace the equipment ones.
                LJDtPItemTab pItemData = _itemCfg.GetTab(shopItemId) as LJDtPItemTab;
                if (pItemData != null)
                {
                    itemId = pItemData.Id;
                    iconId = pItemData.IconResId;
                    quality = pItemData.Quality;
                    itemType = (Cymevel.MercenarySoldier2.Protocols.LJItemTypeEnum)pItemData.Type;
                }
                // An id found in neither table leaves its slot hidden, so shown slots can have
                // gaps.
                if (equipData == null && pItemData == null)
                {
                    continue;
                }

                // Slot i always matches ShowItem entry i, which keeps the button's index in line
                // with the item the tip reports.
                uiItems[i].FillData(itemId, iconId, quality, itemType);
            }
        }

        /// <summary>
        /// Holds one reward slot's widgets and the id its tip reports.
        /// </summary>
        public class UIItem
        {
            public int ItemId;
            public Transform Tran { get; set; }
            public LJUIButton Btn { get; set; }
            public LJUIImage Icon { get; set; }
            public LJUIImage Side { get; set; }
            public LJUIImage IconFrag { get; set; }

            public void FillData(int equipId, int equipIconId, int equipQuality, Cymevel.MercenarySoldier2.Protocols.LJItemTypeEnum itemType)
            {
                UIUtils.SetActive(Tran.gameObject, true);
                ItemId = equipId;
                Icon.SetIcon(equipIconId);

                // The fragment marker is shown only for the HeroFrag and Frag item types.
                IconFrag.Visible = (itemType == Cymevel.MercenarySoldier2.Protocols.LJItemTypeEnum.HeroFrag || itemType == Cymevel.MercenarySoldier2.Protocols.LJItemTypeEnum.Frag);

                // The frame sprite depends on both the item type and the quality, which is
                // narrowed to a byte.
                string sideName = LJUIUtils.Instance.GetItemBIconByQuality(itemType, (byte)equipQuality);

                this.Side.SetSpriteByName(sideName);
            }

            public void SetVisible(bool flag)
            {
                if (this.Tran != null)
                {
                    UIUtils.SetActive(this.Tran.gameObject, flag);
                }
            }

            public void Clear()
            {
                UIUtils.SetActive(Tran.gameObject, false);
            }

            /// <summary>
            /// Destroys the button and both images but not IconFrag. Tran is only unreferenced.
            /// </summary>
            public void Destroy()
            {
                if (Btn != null)
                {
                    Btn.Destroy();
                    Btn = null;
                }
                if(Icon != null)
                {
                    Icon.Destroy();
                    Icon = null;
                }
                if(Side != null)
                {
                    Side.Destroy();
                    Side = null;
                }
                Tran = null;
            }
        }

    }
}
