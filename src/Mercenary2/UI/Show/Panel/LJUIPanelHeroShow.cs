/*
 * Shows one hero in a UI panel. SetData takes an LJUIDataHero, fills up to four skill icons from
 * the hero's skills, and loads or reuses the hero's model under the "BindPoint" child before
 * playing its stand animation. Models are kept in modelsCache by model id. Switching heroes hides
 * every cached model and then reactivates or starts loading only the chosen one. IntialValues must
 * run before SetData or any click, because it finds the widgets and wires the four skill buttons
 * and the close button. Each skill click plays an attack animation followed by a queued stand.
 */
using Cymevel.Mercenary2.Character.UI;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using System.Collections.Generic;
using UnityEngine;


namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelHeroShow : LJUIPanel
    {
        /// <summary>
        /// Message name raised through this panel's SendMessage when the close button is clicked.
        /// </summary>
        public const string CloseBtnClickEvent = "CloseBtnClickEvent";
        public const string SkillBtnClickEvent = "SkillBtnClickEvent";

        private LJUIButton closeBtn;

        /// <summary>
        /// The model that should be visible. OnModelOk compares a freshly loaded entity against it,
        /// so a load that finishes after another hero was chosen stays hidden.
        /// </summary>
        private LJUICharacter currentModelEntity;

        /// <summary>
        /// Four slots indexed 0 to 3, matching widgets whose names end in 1 to 4. UpdateSkillData
        /// fills skillIcons in this order.
        /// </summary>
        private LJUIButton[] skillBtns = new LJUIButton[4];

        private LJUIImage[] skillIcons = new LJUIImage[4];

        /// <summary>
        /// Keyed by model resource id. An entry is added before its load completes, so its GameObj
        /// can still be null while the load is pending.
        /// </summary>
        private Dictionary<int, LJUICharacter> modelsCache = new Dictionary<int, LJUICharacter>();


        public LJUIPanelHeroShow(int id)
            : base(id)
        {
        }

        public override void IntialValues()
        {
            closeBtn = FindWidget<LJUIButton>("LJUIButtonClose");
            for (int i = 0; i < 4; i++)
            {
                // Widget names are 1-based (LJUIButtonSkill1 to 4), while the array and userData
                // are 0-based. OnSkillBtnClick parses userData back into the index.
                skillBtns[i] = FindWidget<LJUIButton>("LJUIButtonSkill" + (i + 1));
                skillBtns[i].AddMsgHandler(OnSkillBtnClick);
                skillBtns[i].userData = i.ToString();
                skillIcons[i] = FindWidget<LJUIImage>("LJUIImageSkill" + (i + 1));

            }
            closeBtn.AddMsgHandler(OnCloseBtnClick);
        }

        /// <summary>
        /// Hides every cached model first. It then either reuses the cached entry, reactivating it
        /// if its GameObj exists yet, or creates, caches and starts loading a new one.
        /// currentModelEntity is set before Load so the completion callback can tell whether this
        /// entity is still wanted.
        /// </summary>
        private void SetHeroModel(int modelId)
        {
            ClearModel();
            if (modelsCache.ContainsKey(modelId))
            {
                currentModelEntity = modelsCache[modelId];
                // A cached entry whose load has not finished has no GameObj yet; OnModelOk
                // activates it when it arrives, if it is still current.
                if (modelsCache[modelId].GameObj != null)
                {
                    NGUITools.SetActive(modelsCache[modelId].GameObj, true);
                }
            }
            else
            {
                LJUICharacter entity = new LJUICharacter();
                // Cached before loading, so a second request for the same id reuses this entity
                // instead of loading again.
                modelsCache.Add(modelId, entity);
                currentModelEntity = entity;
                entity.Load(modelId, () => OnModelOk(entity));
            }
        }


        /// <summary>
        /// Load callback: attaches the model under "BindPoint", strips its colliders so it does not
        /// take UI input, and shows it only if it is still the chosen model.
        /// </summary>
        private void OnModelOk(LJUICharacter entity)
        {
            AddChild("BindPoint", entity.GameObj.transform);
            UIUtils.ClearTranformCollider(entity.GameObj.transform, false);
            NGUITools.SetActive(entity.GameObj, entity == currentModelEntity);
        }

        private void ClearModel()
        {
            foreach (KeyValuePair<int, LJUICharacter> pair in modelsCache)
            {
                NGUITools.SetActive(pair.Value.GameObj, false);
            }
        }

        /// <summary>
        /// The index comes from the userData set in IntialValues. For example, the third button
        /// (LJUIButtonSkill3) carries "2", so it plays attack04 and then queues stand. Indices
        /// outside 0 to 3 match no case and do nothing.
        /// </summary>
        private void OnSkillBtnClick(object obj)
        {
            LJUIButton objBtn = (LJUIButton)obj;
            int btnIndex = int.Parse(objBtn.userData);
            switch (btnIndex)
            {
                case 0:
                    PlayAnimation("animation", "attack02");
                    PlayeAnimationQueued("animation", "stand");
                    break;
                case 1:
                    PlayAnimation("animation", "attack03");
                    PlayeAnimationQueued("animation", "stand");
                    break;
                case 2:
                    PlayAnimation("animation", "attack04");
                    PlayeAnimationQueued("animation", "stand");
                    break;
                case 3:
                    PlayAnimation("animation", "attack05");
                    PlayeAnimationQueued("animation", "stand");
                    break;
            }
        }

        private void OnCloseBtnClick(object obj)
        {
            this.SendMessage(CloseBtnClickEvent);
        }


        /// <summary>
        /// Hero-specific updates run only when the base accepts the data. Data of another type
        /// still returns true without changing the panel.
        /// </summary>
        public override bool SetData(LJUIData data)
        {
            if (base.SetData(data))
            {
                if (data is LJUIDataHero)
                {
                    UpdateSkillData((LJUIDataHero)data);
                    UpdateBaseProperty((LJUIDataHero)data);
                }
                return true;
            }
            return false;
        }

        private void UpdateSkillData(LJUIDataHero heroData)
        {
            LJDtHero hero = heroData.heroInfo;
            if (hero == null)
            {
                return;
            }

            int index = 0;
            foreach (KeyValuePair<SkillTypeEnum, LJDtSkill> pair in hero.Skills)
            {
                // None and Normal entries get no icon. The remaining skills fill skillIcons from
                // slot 0 in the dictionary's enumeration order.
                if (pair.Key == SkillTypeEnum.None || pair.Key == SkillTypeEnum.Normal)
                {
                    continue;
                }
                skillIcons[index++].SetIcon(pair.Value.Tab.IconResId);
            }
        }

        private void UpdateBaseProperty(LJUIDataHero heroData)
        {
            LJDtHero hero = heroData.heroInfo;
            if (hero == null)
            {
                return;
            }

            // Shows or loads the model first, then plays stand on it.
            SetHeroModel(hero.Tab.ModelResId);
            PlayAnimation("animation", "stand");
        }

    }
}
