/*
 * Presents a newly obtained hero. SetData clears any model and voice left from before, clones the
 * scene's draw effect and starts a 1.8-second timer. When the timer fires, DelayShowModel fills
 * the info area from the LJUIDataGainNewHero singleton rather than from the data argument, and
 * starts loading the model and the voice asynchronously. When the model arrives, it is attached,
 * scaled and given a victory animation followed by stand. Show registers a dialog callback that
 * hides the model while a dialog is up, and Hide clears it. Hide and Destroy release the model,
 * sound, effect clone and timers, and Destroy is postponed while scaling is unfinished.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.Effect;
using Cymevel.Mercenary2.Character.UI;
using Cymevel.Mercenary2.Sound;
using Cymevel.Mercenary2.Character;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelGainNewHero : LJUIPanel
    {
        public const string OkBtnEvent = "OkBtnEvent";
        private LJUILabel desLabel;
        private LJUILabel nameLabel;
        private LJUIImage brainImage;
        private LJUIImage quickImage;
        private LJUIImage strengthImage;
        private LJUIButton backBtn;
        private LJUIButton okBtn;
        private LJUICharacter modelEntity;
        private GameObject cpEffectObj;
        private LJUISound effectSound;
        /// <summary>
        /// -1 means no delay timer is pending.
        /// </summary>
        private int delayTimerId = -1;
        /// <summary>
        /// Static, so it is looked up once and shared by every instance of this panel; it is not
        /// released in Destroy.
        /// </summary>
        private static Transform effectTran = null;
        /// <summary>
        /// Five star images, found by the names LJUIX1 to LJUIX5, and three star objects, found by
        /// the names win_1 to win_3.
        /// </summary>
        private LJUIImage[] starsImage = new LJUIImage[5];
        private GameObject[] starsGo = new GameObject[3];
        private Transform infoTran;
        private LJSound vicSound;
        private LJUILabel dbDescLabel;
        public LJUIPanelGainNewHero(int id)
            : base(id)
        {
        }

        public override void IntialValues()
        {
            brainImage = FindWidget<LJUIImage>("LJUIImageBrains");
            quickImage = FindWidget<LJUIImage>("LJUIImageQuick");
            strengthImage = FindWidget<LJUIImage>("LJUIImageStrength");
            nameLabel = FindWidget<LJUILabel>("LJUILabelHeroName");
            desLabel = FindWidget<LJUILabel>("LJUILabelDesc");
            okBtn = FindWidget<LJUIButton>("LJUIButtonOk");
            backBtn = FindWidget<LJUIButton>("BackButton");
            if (effectTran == null)
            {
                // GameObject.Find returns only active objects, and the effect is deactivated just
                // below. Caching the reference in a static field lets later instances reuse it
                // while it is inactive, and if the object has been destroyed, Unity's null check
                // is true and it is looked up again.
                effectTran = GameObject.Find("TX_Choukascene").transform;
            }
            dbDescLabel = FindWidget<LJUILabel>("LJUILabelHeroExplain");
            UIUtils.SetActive(effectTran.gameObject, false);
            effectSound = FindWidget<LJUISound>("LJUISkillUp");
            // The loop counts from 1 so that the names carry 1-based suffixes while the array
            // stays 0-based.
            for (int i = 1; i <= starsImage.Length; i++)
            {
                starsImage[i - 1] = FindWidget<LJUIImage>("LJUIX" + i);
            }
            for (int i = 1; i <= starsGo.Length; i++)
            {
                starsGo[i - 1] = FindChild("win_" + i, cachedTransform).gameObject;
                starsGo[i - 1].SetActive(false);
            }
            infoTran = FindChild("Info", cachedTransform);
            okBtn.AddMsgHandler(OnOkBtnClick);

            backBtn.AddMsgHandler(OnBackBtnClick);

            // The back button's 2000 by 2000 collider covers the panel, so a tap almost anywhere
            // reaches OnBackBtnClick and replays the victory animation.
            SetPanelDepth(207);
            backBtn.SetColliderSize(new UnityEngine.Vector2(2000f, 2000f));
        }

        private void OnOkBtnClick(System.Object obj)
        {
            SendMessage(OkBtnEvent);
        }

        /// <summary>
        /// A new character is created on every call, and the voice is loaded only when HeroTab is
        /// set.
        /// </summary>
        private void SetModel(int modelId)
        {
            modelEntity = new LJUICharacter();
            modelEntity.Load(modelId, OnModelOk);
            if (LJUIDataGainNewHero.Instance.HeroTab != null)
            {
                vicSound = new LJSound();
                vicSound.Load(LJUIDataGainNewHero.Instance.HeroTab.ChooseVoice, OnSoundOk);
            }
        }

        private void OnModelOk()
        {
            // Scale and position are set after parenting, so they are relative to BindPoint. For
            // example, a ModelCardZoom of 1.5 gives a localScale of (1.5, 1.5, 1.5) at the bind
            // point's origin.
            AddChild("BindPoint", modelEntity.GameObj.transform);
            float modelZoom = LJUIDataGainNewHero.Instance.HeroTab.ModelCardZoom;
            modelEntity.GameObj.transform.localScale = new Vector3(modelZoom, modelZoom, modelZoom);
            modelEntity.GameObj.transform.localPosition = Vector3.zero;
            modelEntity.GameObj.AddComponent<UIModelRotateCtrl>();

            // Removes the colliders under the model, so the model itself takes no collider hits.
            UIUtils.ClearTranformCollider(modelEntity.GameObj.transform);
            UIUtils.SetActive(modelEntity.GameObj, true);

            effectSound.Play();
            // Victory plays once, and stand is queued so that it starts when victory ends.
            PlayAnimation("animation", "victory", WrapMode.Once);
            PlayeAnimationQueued("animation", "stand");
        }

        /// <summary>
        /// Resets whatever the previous show left behind and keeps the info area hidden until the
        /// delay timer shows it. PveFightPassBoxState(false) here is paired with the true call in
        /// Destroy.
        /// </summary>
        private void IntialUI()
        {
            LJUIDataFight.Instance.PveFightPassBoxState(false);
            if (modelEntity != null)
            {
                modelEntity.Unload();
            }
            modelEntity = null;
            if (vicSound != null)
            {
                vicSound.Unload(false);
            }
            vicSound = null;
            UIUtils.SetActive(infoTran.gameObject, false);

        }

        private void OnSoundOk()
        {
            // The check matters because Hide or IntialUI may unload and clear vicSound before the
            // asynchronous load calls back.
            if (vicSound != null)
                vicSound.Play();
        }

        public override bool SetData(LJUIData data)
        {
            if (base.SetData(data))
            {
                // Only the z position changes, to -1000; x and y are kept.
                cachedTransform.localPosition = new Vector3(cachedTransform.localPosition.x, cachedTransform.localPosition.y, -1000);

                IntialUI();

                if (data is LJUIDataGainNewHero)
                {
                    LJUIDataGainNewHero heroData = data as LJUIDataGainNewHero;

                    // The model, voice and texts appear only after this 1.8-second delay, and only
                    // when the data is an LJUIDataGainNewHero.
                    delayTimerId = SetTimer(1.8f, DelayShowModel);
                    //设置特效
                    cpEffectObj = UnityEngine.Object.Instantiate(effectTran.gameObject) as GameObject;
                    // The clone is placed beside the original, with the same parent, position and
                    // scale, and made active, while the original stays inactive. Hide destroys the
                    // clone.
                    cpEffectObj.transform.parent = effectTran.parent;
                    cpEffectObj.transform.position = effectTran.position;
                    cpEffectObj.transform.localScale = effectTran.localScale;
                    UIUtils.SetActive(cpEffectObj, true);
                }

                //进入面板
                SetVisible(true);
                return true;
            }
            return false;
        }


        private void DelayShowModel(System.Object obj)
        {
            UIUtils.SetActive(infoTran.gameObject, true);
            // Reads the singleton rather than the data that was passed to SetData.
            LJUIDataGainNewHero heroData = LJUIDataGainNewHero.Instance;
            SetModel(heroData.ModelId);
            SetCamp(heroData.Camp);
            SetDesc(heroData.Name);
            SetHeroType(heroData.HeroType);

            // The timer is cancelled after its first call and marked as not pending, so this
            // method runs once per SetData.
            CancelTimer(delayTimerId);
            delayTimerId = -1;
        }

        /// <summary>
        /// Exactly one attribute icon is shown for the three known types; any other type leaves the
        /// icons as they were.
        /// </summary>
        private void SetHeroType(ProfessionTypeEnum type)
        {
            if (type == ProfessionTypeEnum.Agility)
            {
                brainImage.SetVisible(false);
                quickImage.SetVisible(true);
                strengthImage.SetVisible(false);
            }
            else if (type == ProfessionTypeEnum.Intelligence)
            {
                brainImage.SetVisible(true);
                quickImage.SetVisible(false);
                strengthImage.SetVisible(false);
            }
            else if (type == ProfessionTypeEnum.Strength)
            {
                brainImage.SetVisible(false);
                quickImage.SetVisible(false);
                strengthImage.SetVisible(true);
            }
        }

        /// <summary>
        /// 设置阵营，
        /// </summary>
        /// <param name="camp"></param>
        private void SetCamp(byte camp)
        {
        }

        private void SetDesc(string name)
        {
            nameLabel.SetTextByKeyWord(name);
            nameLabel.SetVisible(true);

            dbDescLabel.SetTextByKeyWord(LJUIDataGainNewHero.Instance.HeroTab.DescCall);
            // Shows the first InitStar images. For example, InitStar 3 shows images 0 to 2, hides
            // images 3 and 4, and activates starsGo[2]; with InitStar 4 or 5, no starsGo object is
            // active.
            for (int i = 0; i < starsImage.Length; i++)
            {
                if (i < LJUIDataGainNewHero.Instance.HeroTab.InitStar)
                {
                    starsImage[i].SetVisible(true);
                }
                else
                {
                    starsImage[i].SetVisible(false);
                }
            }
            for (int i = 0; i < starsGo.Length; i++)
            {
                starsGo[i].SetActive(false);
            }
            if (LJUIDataGainNewHero.Instance.HeroTab.InitStar <= 3)
            {
                starsGo[LJUIDataGainNewHero.Instance.HeroTab.InitStar - 1].SetActive(true);
            }

            // The conversion text appears only when the flag is set, the list is not null and it
            // contains this hero's id. It is the ChangeToSoul keyword with the argument
            // "<localized name>,<count>", for example "...,10" for a count of 10.
            if (LJUIDataGainNewHero.Instance.IsChangeToHeroFrag && LJUIDataGainNewHero.Instance.ChangeFragHeroIds != null && LJUIDataGainNewHero.Instance.ChangeFragHeroIds.Contains(LJUIDataGainNewHero.Instance.HeroId))
            {
                desLabel.SetVisible(true);

                desLabel.SetTextByKeyWord("ChangeToSoul", LJUIUtils.Instance.GetString(name)
                    + "," + LJUIDataGainNewHero.Instance.ChangeToHeroFragNum.ToString());
            }
            else
            {
                desLabel.SetVisible(false);
            }
        }

        public override void Hide()
        {
            base.Hide();
            // Unloads the model, voice and effect clone, and clears all timers, so a
            // DelayShowModel still pending does not fire after the panel is hidden.
            if (modelEntity != null)
            {
                modelEntity.Unload();
            }
            modelEntity = null;
            if (vicSound != null)
            {
                vicSound.Unload(false);
            }
            vicSound = null;

            if (cpEffectObj != null)
                UnityEngine.Object.DestroyImmediate(cpEffectObj);
            ClearAllTimer();
            //清楚回调
            LJUIDataDialog.Instance.OnDialgShow = null;
        }

        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (base.Show(arg))
            {
                //增加回调
                LJUIDataDialog.Instance.OnDialgShow = OnDialogShow;
                return true;
            }
            return false;
        }

        private void OnBackBtnClick(System.Object obj)
        {
            // Replays the animation only after the model has loaded.
            if (modelEntity != null && modelEntity.GameObj != null)
            {
                PlayAnimation("animation", "victory", WrapMode.Once);
                PlayeAnimationQueued("animation", "stand");
            }
        }

        private void OnDialogShow(System.Object obj)
        {
            // True hides the model, false shows it again, and values that are not bool are
            // ignored.
            if (obj is bool)
            {
                bool isShow = (bool)obj;

                if (modelEntity != null)
                {
                    //隐藏
                    if (isShow)
                        UIUtils.SetActive(modelEntity.GameObj, false);
                    else //显示
                        UIUtils.SetActive(modelEntity.GameObj, true);
                }
            }
        }

        public override void Destroy()
        {
            // While scaling is unfinished, the method only marks delayDestroy and returns, leaving
            // every reference in place.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }
            desLabel = null;
            nameLabel = null;
            brainImage = null;
            quickImage = null;
            strengthImage = null;
            backBtn = null;
            okBtn = null;
            if (modelEntity != null)
            {
                modelEntity.Unload();
            }
            modelEntity = null;
            cpEffectObj = null;
            if (effectSound != null)
                effectSound.Destory();
            effectSound = null;
            delayTimerId = -1;
            infoTran = null;
            vicSound = null;
            dbDescLabel = null;
            starsImage = null;
            starsGo = null;

            // Restores the state that IntialUI set to false.
            LJUIDataFight.Instance.PveFightPassBoxState(true);

            base.Destroy();
        }
    }


}
