/*
 * Shows and drives the exclusive equipment of the chosen hero. IntialValues wires the buttons,
 * subscribes to player changes and queries three config tables. OnPanelShow queries the player
 * again each time the panel is shown. OnDataQuery keeps each answer in a field and calls FillData
 * only once all four are held. Later player changes of the four exclusive kinds refill the screen.
 * Button clicks either send a player operation through ChangePlayerMe or open another panel.
 * Destroy unsubscribes and drops everything, but only once the scale animation is done.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    /// <summary>
    /// 专属装备. The exclusive equipment of the hero LJUIDataExclusiveEquip.clickHeroId, read as
    /// the hero screen's engrave tab reads it: its name and stars; the materials that its next star
    /// (engrave) and its next stage (upgrade) need, each as held/needed; and the chips of those
    /// materials (combining), each with a compose button for its material and a plunder button.
    /// </summary>
    public class LJUIPanelExclusiveEquip : LJUIPanel
    {
        private LJUILabel labelEquipName;
        /// <summary>
        /// These arrays have exactly five slots, so FillData caps both the stars it lights and the
        /// stars it greys at 5.
        /// </summary>
        private LJUIImage[] stars = new LJUIImage[5];
        private LJUIImage[] starsGray = new LJUIImage[5];
        private LJUIScrollist engraveList;
        private LJUIScrollist upgradeList;
        private LJUIScrollist combiningList;
        private LJUIButton engraveBtn;
        private LJUIButton upgradeBtn;
        private LJUIButton defendBtn;
        private LJUIButton recordBtn;
        private LJUIButton closeBtn;

        private LJDtPlayerMe playerMe;
        private LJDtEquipCfg equipCfg;
        private LJDtPNumberSettingCfg numCfg;
        private LJDtPItemCfg itemCfg;

        /// <summary>
        /// Names of the row templates. Each created row is then found as the template name plus its
        /// index, for example "LJUICombiningMaterial0".
        /// </summary>
        private string EngraveItem = "LJUIEngraveMaterial";
        private string UpgradeItem = "LJUIUpgradeMaterial";
        private string CombiningItem = "LJUICombiningMaterial";

        public LJUIPanelExclusiveEquip(int id)
            : base(id)
        {
        }

        public override void IntialValues()
        {
            labelEquipName = FindWidget<LJUILabel>("LJUILabelEquipName");
            for (int i = 0; i < 5; i++)
            {
                // Widget names are 1-based, so i = 0 finds "LJUIImageStar1" and
                // "LJUIImageStarGray1".
                stars[i] = FindWidget<LJUIImage>("LJUIImageStar" + (i + 1));
                starsGray[i] = FindWidget<LJUIImage>("LJUIImageStarGray" + (i + 1));
            }
            engraveList = FindWidget<LJUIScrollist>("LJUIScrollEngrave");
            upgradeList = FindWidget<LJUIScrollist>("LJUIScrollUpgrade");
            combiningList = FindWidget<LJUIScrollist>("LJUIScrollCombining");

            engraveBtn = FindWidget<LJUIButton>("LJUIButtonEngrave");
            engraveBtn.AddMsgHandler(OnEngraveClick);
            upgradeBtn = FindWidget<LJUIButton>("LJUIButtonUpgrade");
            upgradeBtn.AddMsgHandler(OnUpgradeClick);
            defendBtn = FindWidget<LJUIButton>("LJUIButtonDefend");
            defendBtn.AddMsgHandler(OnDefendClick);
            recordBtn = FindWidget<LJUIButton>("LJUIButtonRecord");
            recordBtn.AddMsgHandler(OnRecordClick);
            closeBtn = FindWidget<LJUIButton>("LJUIButtonClose");
            closeBtn.AddMsgHandler(OnCloseClick);

            // This subscription feeds OnDataChange until Destroy removes it again.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtPlayerMe, OnDataChange));
            // Each config is queried whole, and each answer arrives in OnDataQuery. The three
            // tables stay in their fields until Destroy.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgEquipment, OnDataQuery, new LJData.QPAll()));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgNumber, OnDataQuery, new LJData.QPAll()));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgItem, OnDataQuery, new LJData.QPAll()));
        }

        /// <summary>
        /// Each show asks the server for the material details, and fills the screen with them for
        /// the hero chosen now.
        /// </summary>
        public override void OnPanelShow()
        {
            // The configs are already held from earlier answers, so the answer to this query is
            // what fills the screen on each show after the first.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnDataQuery, new LJDtPlayerMe.QPPlunderMaterialBag()));
        }

        private void OnDataQuery(LJData data)
        {
            // Answers may come in any order. Every answer that arrives once all four fields are
            // set fills the screen again.
            if (data is LJDtPlayerMe)
            {
                playerMe = data as LJDtPlayerMe;
            }
            else if (data is LJDtEquipCfg)
            {
                equipCfg = data as LJDtEquipCfg;
            }
            else if (data is LJDtPNumberSettingCfg)
            {
                numCfg = data as LJDtPNumberSettingCfg;
            }
            else if (data is LJDtPItemCfg)
            {
                itemCfg = data as LJDtPItemCfg;
            }

            if (playerMe != null && equipCfg != null && numCfg != null && itemCfg != null)
            {
                FillData();
            }
        }

        /// <summary>
        /// Materials, stars and stages change with a compose, an engrave, an improve and a plunder.
        /// </summary>
        private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            // Changes that come before all four queries have answered are ignored; the first fill
            // always comes from OnDataQuery.
            if (playerMe == null || equipCfg == null || numCfg == null || itemCfg == null)
            {
                return;
            }
            foreach (LJDtOperationParam param in changeParams)
            {
                // One refill covers the whole batch, even when it holds several matching
                // operations.
                if (param is LJDtPlayerMe.OPExclusiveMaterialDetail || param is LJDtPlayerMe.OPExclusiveComposeNotice ||
                    param is LJDtPlayerMe.OPExclusiveUpStarNotice || param is LJDtPlayerMe.OPExclusiveImproveNotice)
                {
                    FillData();
                    return;
                }
            }
        }

        /// <summary>
        /// The stage is the owned equipment's position in the hero's ExclusiveEquipment (each
        /// value [required hero quality, equipment id]); with none owned the first is shown. Stage
        /// n reads number-setting tab n + 1, whose EngraveCost entries are the stage's stars, and
        /// the next star's EngraveMaterial key counts 1, the stars of the stages before and the
        /// stars lit, as the hero screen counts them.
        /// </summary>
        private void FillData()
        {
            // The screen is blanked before any early return, so a hero with no exclusive equipment
            // shows an empty screen instead of the previous hero's.
            labelEquipName.SetText(string.Empty);
            for (int i = 0; i < 5; i++)
            {
                stars[i].Visible = false;
                starsGray[i].Visible = false;
            }
            engraveList.ClearItem();
            upgradeList.ClearItem();
            combiningList.ClearItem();

            LJDtHero hero = playerMe.GetHero(LJUIDataExclusiveEquip.Instance.clickHeroId);
            if (hero == null || hero.Tab == null || hero.Tab.ExclusiveEquipment == null || hero.Tab.ExclusiveEquipment.Count == 0)
            {
                return;
            }
            List<List<int>> stages = new List<List<int>>(hero.Tab.ExclusiveEquipment.Values);
            // FindIndex returns -1 when the hero owns none of the listed equipment, and the code
            // then falls back to stage 0. Example: an ExclusiveEquipID equal to the id in the
            // second entry gives stage 1.
            int stage = stages.FindIndex(s => s.Count > 1 && s[1] == hero.ExclusiveEquipID);
            if (stage < 0)
            {
                stage = 0;
            }
            LJDtEquipTab eqTab = equipCfg.GetTab(stages[stage][1]) as LJDtEquipTab;
            if (eqTab == null)
            {
                return;
            }
            labelEquipName.SetTextByKeyWord(eqTab.Name);

            // Number-setting tabs are 1-based, so stage 0 reads tab 1.
            LJDtPNumberSettingTab numTab = numCfg.GetTab(stage + 1) as LJDtPNumberSettingTab;
            int starCount = numTab == null ? 0 : numTab.EngraveCost.Count;
            // The grey stars count the stars this stage has. The lit stars, drawn on top, count
            // EngraveLevel. Both are capped at 5.
            for (int i = 0; i < starCount && i < 5; i++)
            {
                starsGray[i].Visible = true;
            }
            for (int i = 0; i < hero.EngraveLevel && i < 5; i++)
            {
                stars[i].Visible = true;
            }

            // the next star's materials, [item id, amount, item id, amount ...]
            List<KeyValuePair<int, int>> engraveNeeds = new List<KeyValuePair<int, int>>();
            // Example: stage 2, tab 1 with 3 EngraveCost entries, tab 2 with 4, and EngraveLevel 1
            // give key = 1 + 1 + 3 + 4 = 9.
            int key = 1 + hero.EngraveLevel;
            for (int i = 0; i < stage; i++)
            {
                LJDtPNumberSettingTab before = numCfg.GetTab(i + 1) as LJDtPNumberSettingTab;
                key += before == null ? 0 : before.EngraveCost.Count;
            }
            List<int> engraveMaterial;
            // There are no engrave rows when every star of the stage is lit (EngraveLevel >=
            // starCount) or when the key has no entry.
            if (hero.EngraveLevel < starCount && eqTab.EngraveMaterial != null && eqTab.EngraveMaterial.TryGetValue(key, out engraveMaterial))
            {
                // Entries are read as pairs, and a trailing odd element is ignored. For example,
                // [101, 5, 102, 3] gives (101, 5) and (102, 3).
                for (int i = 0; i + 1 < engraveMaterial.Count; i += 2)
                {
                    engraveNeeds.Add(new KeyValuePair<int, int>(engraveMaterial[i], engraveMaterial[i + 1]));
                }
            }

            // the next stage's MergeFormula; items without an item row are not counted
            List<KeyValuePair<int, int>> upgradeNeeds = new List<KeyValuePair<int, int>>();
            // This is null at the last stage, or when the next entry has no equipment id. In
            // either case there are no upgrade rows.
            LJDtEquipTab nextTab = stage + 1 < stages.Count && stages[stage + 1].Count > 1 ? equipCfg.GetTab(stages[stage + 1][1]) as LJDtEquipTab : null;
            if (nextTab != null && nextTab.MergeFormula != null)
            {
                foreach (KeyValuePair<int, ushort> kv in nextTab.MergeFormula)
                {
                    if (itemCfg.GetTab(kv.Key) is LJDtPItemTab)
                    {
                        upgradeNeeds.Add(new KeyValuePair<int, int>(kv.Key, kv.Value));
                    }
                }
            }

            FillMaterials(engraveList, EngraveItem, engraveNeeds);
            FillMaterials(upgradeList, UpgradeItem, upgradeNeeds);

            // the chips of each material above that is composed, with the number one compose takes
            List<int> composed = new List<int>();
            List<KeyValuePair<int, int>> chips = new List<KeyValuePair<int, int>>();
            List<int> chipMaterials = new List<int>();
            // Engrave needs come first and upgrade needs second. The composed list skips a
            // material needed by both, so its chips are listed once.
            List<KeyValuePair<int, int>> needs = new List<KeyValuePair<int, int>>(engraveNeeds);
            needs.AddRange(upgradeNeeds);
            foreach (KeyValuePair<int, int> need in needs)
            {
                LJDtPItemTab itemTab = itemCfg.GetTab(need.Key) as LJDtPItemTab;
                if (composed.Contains(need.Key) || itemTab == null || itemTab.MergeFormula == null)
                {
                    continue;
                }
                composed.Add(need.Key);
                // chipMaterials runs in step with chips: chipMaterials[i] is the material that
                // chip i composes into.
                foreach (KeyValuePair<int, ushort> kv in itemTab.MergeFormula)
                {
                    chips.Add(new KeyValuePair<int, int>(kv.Key, kv.Value));
                    chipMaterials.Add(need.Key);
                }
            }
            FillMaterials(combiningList, CombiningItem, chips);
            for (int i = 0; i < chips.Count; i++)
            {
                // Each row's compose button carries its material id and its plunder button carries
                // the chip id, both as strings. The click handlers parse these back.
                LJUIButton composeBtn = combiningList.FindWidget<LJUIButton>(CombiningItem + i, "LJUIButtonCompose");
                composeBtn.userData = chipMaterials[i].ToString();
                composeBtn.AddMsgHandler(OnComposeClick);
                LJUIButton plunderBtn = combiningList.FindWidget<LJUIButton>(CombiningItem + i, "LJUIButtonPlunder");
                plunderBtn.userData = chips[i].Key.ToString();
                plunderBtn.AddMsgHandler(OnPlunderClick);
            }
        }

        /// <summary>
        /// A row a material: its name and the number held of the number needed.
        /// </summary>
        private void FillMaterials(LJUIScrollist list, string item, List<KeyValuePair<int, int>> needs)
        {
            // Rows are created first and filled by index. Position and layout are reset after the
            // text is set.
            list.CreateItems(needs.Count, item);
            for (int i = 0; i < needs.Count; i++)
            {
                LJDtPItemTab itemTab = itemCfg.GetTab(needs[i].Key) as LJDtPItemTab;
                // An item with no item row shows its numeric id as its name.
                list.FindWidget<LJUILabel>(item + i, "LJUILabelMaterialName").SetTextByKeyWord(itemTab == null ? needs[i].Key.ToString() : itemTab.Name);
                // The label reads as held/needed; for example, 3 held of 10 needed shows "3/10".
                list.FindWidget<LJUILabel>(item + i, "LJUILabelMaterialCount").SetText(GetMaterialCount(needs[i].Key) + "/" + needs[i].Value);
            }
            list.ResetPosition();
            list.RefreshLayout();
        }

        private int GetMaterialCount(int itemId)
        {
            LJMaterialDetail detail;
            // Material details are keyed by the item id as a string. A missing detail or a missing
            // dictionary counts as 0 held.
            if (playerMe.MaterialDetails != null && playerMe.MaterialDetails.TryGetValue(itemId.ToString(), out detail))
            {
                return detail.Number;
            }
            return 0;
        }

        private void ChangePlayerMe(LJDtOperationParam op)
        {
            // Each operation is sent alone, in a one-element array, to the player data. Its result
            // comes back through OnDataChange.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtPlayerMe, new LJDtOperationParam[] { op }));
        }

        private void OnEngraveClick(object obj)
        {
            LJDtPlayerMe.OPExclusiveUpStar op = new LJDtPlayerMe.OPExclusiveUpStar();
            // The hero id is read at click time, not at fill time.
            op.HeroID = LJUIDataExclusiveEquip.Instance.clickHeroId;
            ChangePlayerMe(op);
        }

        private void OnUpgradeClick(object obj)
        {
            LJDtPlayerMe.OPExclusiveImprove op = new LJDtPlayerMe.OPExclusiveImprove();
            op.HeroID = LJUIDataExclusiveEquip.Instance.clickHeroId;
            ChangePlayerMe(op);
        }

        private void OnComposeClick(object obj)
        {
            // The material id is also stored in the shared UI data, and the operation takes it
            // from there.
            LJUIDataExclusiveEquip.Instance.clickCombiningMaterialId = int.Parse(((LJUIButton)obj).userData);
            LJDtPlayerMe.OPExclusiveCompose op = new LJDtPlayerMe.OPExclusiveCompose();
            op.MaterialId = LJUIDataExclusiveEquip.Instance.clickCombiningMaterialId;
            ChangePlayerMe(op);
        }

        /// <summary>
        /// The plunder targets of the chip.
        /// </summary>
        private void OnPlunderClick(object obj)
        {
            // The chip id is stored in the shared UI data before the plunder hero-select panel is
            // shown.
            LJUIDataExclusiveEquip.Instance.clickMaterialFragmentId = int.Parse(((LJUIButton)obj).userData);
            LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.PlunderFightSelectHero);
        }

        private void OnDefendClick(object obj)
        {
            // Unlike the engrave and upgrade operations, this one carries no hero id.
            ChangePlayerMe(new LJDtPlayerMe.OPExclusiveOpenDefend());
        }

        private void OnRecordClick(object obj)
        {
            LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.SnatchTakeNotes);
        }

        private void OnCloseClick(object obj)
        {
            // Closes by sending a UI hide message for this panel's id.
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((int)LJUIDefine.PanelId.ExclusiveEquip));
        }

        public override void Destroy()
        {
            // While the scale animation runs, only delayDestroy is set and nothing is released
            // yet.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }

            // The subscription is removed first, so player changes no longer reach the emptied
            // fields.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtPlayerMe, OnDataChange));
            if (engraveList != null)
            {
                engraveList.ClearItem();
            }
            if (upgradeList != null)
            {
                upgradeList.ClearItem();
            }
            if (combiningList != null)
            {
                combiningList.ClearItem();
            }
            engraveList = null;
            upgradeList = null;
            combiningList = null;
            labelEquipName = null;
            engraveBtn = null;
            upgradeBtn = null;
            defendBtn = null;
            recordBtn = null;
            closeBtn = null;
            // Dropping the data means a later IntialValues has to wait for all four queries again
            // before anything is filled.
            playerMe = null;
            equipCfg = null;
            numCfg = null;
            itemCfg = null;

            base.Destroy();
        }
    }
}
