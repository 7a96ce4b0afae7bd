/*
 * Overlays a tutorial guide on another UI panel, the city scene, a battle, or a 3D reward-box
 * scene. It finds a target transform by name and tracks its screen position every frame, placing a
 * circle marker, a speech-bubble guider, a hand animation and an optional dimming backdrop over
 * it. RefeshPanel, reached through SetData or OnShowGuiderLater, copies the guide data into
 * fields, picks a mode from the guide id, the panel name and the target camera's name, and looks
 * up the first target. OnUpdate runs only after that, re-resolving a lost target, projecting it
 * from the target camera into this panel's guide camera, and stepping particles and the hand by
 * real time. hideGuider clears the visible state, returns any reparented UI target and destroys
 * the fake highlight camera; it runs at the start of every refresh and whenever the target
 * vanishes or another panel covers it.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Behaviour;
using Cymevel.Mercenary2.Logic.Guide;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Manager;
using Cymevel.Mercenary2.UI.Utils;
using UnityEngine;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.Logic.Battle;
using Object = UnityEngine.Object;
namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelGuide : LJUIPanel
    {
        /// <summary>
        /// Message name passed to SendMessage by OnUIClickEvent, only when the clicked button is
        /// the guide target itself.
        /// </summary>
        public const string UIClickEvent = "UIClickEvent";

        #region Constant field

        private const string LJUILabelGuideLeft = "LJUILabelGuideLeft";
        private const string LJUILabelGuideRight = "LJUILabelGuideRight";
        private const string LJUIGuider = "LJUIGuider";
        private const string LeftAnchor = "LeftAnchor";
        private const string RightAnchor = "RightAnchor";
        private const string BottomAnchor = "BottomAnchor";
        private const string TopAnchor = "TopAnchor";
        private const string LJUIImageGuiderTitle = "LJUIImageGuiderTitle";
        private const string GuiderContent = "LJUILabelGuideRight";
        private const string CircleName = "Tx_Ui_GuidePoint";
        private const string GuideCameraName = "GuideCamera";
        private const string DepthMask = "DepthMask";
        private const string BackUpName = "FillBackUp";
        private const string BackColliderName = "BackCollider";
        private const string GuiderLeft = "LJUIGuiderLeft";
        private const string GuiderRight = "LJUIGuiderRight";

        /// <summary>
        /// When panelOrScreenName equals this value, RefeshPanel switches to the reward-box mode,
        /// where the target comes from LJRewardBoxManager instead of a panel search.
        /// </summary>
        private const string DefaultPanelName = "_DefaultPanelName";

        /// <summary>
        /// Child name looked up under the target's parent in reward-box mode; that child's local
        /// position replaces the target's as the marker anchor.
        /// </summary>
        private const string GuideHandTxCenter = "glow";
        /// <summary>
        /// Child name looked up the same way when the target camera is named "MapCamera".
        /// </summary>
        private const string Island_Map1Center = "TX_Ui_tuitubaozha";

        private const float WaitTimes = 3;

        /// <summary>
        /// Drives the "_Rate" material float on highlighted 3D objects: 0.5 at t=0, 1.5 at t=0.5,
        /// back to 0.5 at t=1, so with mTotalTime at 1 one pulse lasts one second.
        /// </summary>
        protected readonly AnimationCurve mClickModelCurve =
            new AnimationCurve(new Keyframe(0f, 0.5f),
                new Keyframe(0.5f, 1.5f),
                new Keyframe(1f, 0.5f));

        /// <summary>
        /// Loop length in seconds, shared by the highlight pulse (mfHitTime wraps once it passes
        /// this) and the drag hand (progressTime wraps at this and also serves directly as the Lerp
        /// fraction).
        /// </summary>
        private const float mTotalTime = 1.0f;   //一個完整的動畫時間
        private const float fTime = 0.5f;

        /// <summary>
        /// Clip name looked up on the "hand" child's Animation in initAnimation.
        /// </summary>
        private const string HAND_ANIMATION = "handpoint";
        #endregion

        /// <summary>
        /// -1 until a guide is applied; RefeshPanel ignores data with a negative guideId, so the
        /// previous guide stays in place.
        /// </summary>
        private int guideId = -1;

        /// <summary>
        /// Timer handle cancelled by OnShowGuiderLater; -1 means no timer is pending.
        /// </summary>
        private int timeId = -1;

        /// <summary>
        /// checkTopPanel never hides the guider while the guide's panel is one of these three.
        /// </summary>
        private const string MainAssistPanelName = "LJUIPanelMainAssist";
        private const string PortraitPanelName = "LJUIPanelMainPortrait";
        private const string MainPanelName = "LJUIPanelMain";

        private LJUILabel labelContentLeft;

        private LJUILabel labelContentRight;

        /// <summary>
        /// Root of the speech bubble; setGuider places it at the configured position every visible
        /// frame.
        /// </summary>
        private Transform guiderTrans;
        /// <summary>
        /// End point of the hand's movement; set only in drag mode, from the guide event manager's
        /// new-hero transform.
        /// </summary>
        private Transform guiderMoveTargetTrans;
        private Transform guiderTransLeft;
        private Transform guiderTransRight;
        /// <summary>
        /// Circle marker that updateGuiderTxPosition moves over the target.
        /// </summary>
        private Transform circleTrans;

        /// <summary>
        /// Current guide target. Null means not found yet, and OnUpdate keeps retrying through
        /// updateTargetTrans.
        /// </summary>
        private Transform targetTrans;
        /// <summary>
        /// In drag mode txObj marks the start point and txNewObj, a clone of txObj, marks the end;
        /// hideGuider and Destroy both destroy the clone.
        /// </summary>
        private Transform txObj;
        private Transform txNewObj;

        /// <summary>
        /// Camera that renders this panel; GetCamera limits its culling mask to layer 8.
        /// ConvertScreenToLocal uses it to turn screen points back into world space.
        /// </summary>
        private Camera guideCamrea;
        /// <summary>
        /// Camera that renders the target; its game object name also selects the guide mode in
        /// RefeshPanel.
        /// </summary>
        private Camera targetCamrea;

        /// <summary>
        /// Copied from the guide data. Together with isHightLight it turns on the backdrop and
        /// depth mask, and during a battle it pauses guide time.
        /// </summary>
        private bool isScreen = false;
        private bool isHightLight = false;

        private Transform rootTrans;

        /// <summary>
        /// Name of the panel or scene object under which the target is searched.
        /// </summary>
        private string panelOrScreenName = string.Empty;
        /// <summary>
        /// Resolved object name returned by getTargetName; OnUpdate checks each frame that an
        /// active object with this name still exists.
        /// </summary>
        private string targetName = string.Empty;
        /// <summary>
        /// Raw encoded target string from the data, kept so getTargetName can resolve it again
        /// later.
        /// </summary>
        private string circlePositionName = string.Empty;

        private Transform depthMaskTrans;
        private Transform backUpTrans;
        private UITexture backUpTexture;

        private Transform handTrans;

        /// <summary>
        /// 3D objects whose material "_Rate" pulses while mbHighLight is set; filled by
        /// HighLightObj and cleared by hideGuider.
        /// </summary>
        private List<Transform> mHighObjects = new List<Transform>();

        /// <summary>
        /// Mode flags chosen in RefeshPanel; each branch there sets one of them and clears the
        /// others.
        /// </summary>
        private bool isCity = false;
        private bool isVirtualBattle = false;
        private bool isRoot3DUIBattle = false;
        private bool isDragGuide = false;
        /// <summary>
        /// Cached center child of the target's parent, looked up once per target and cleared by
        /// hideGuider so a new target is searched again.
        /// </summary>
        private Transform Obj3DCenterTrans;
        private LJBhvEarthController bhvEarthCon;
        private int nextId;

        private string targetCamreaName;
        private bool isGuider = false;
        private bool isBattle = false;
        private bool isRegistEventForCity = false;
        private bool isRegistEventForMap = false;
        private float lastTime;

        /// <summary>
        /// Set when guide 500 saves the current fight team into heroIds and clears it; guide 501
        /// writes heroIds back only while this is set, then clears it.
        /// </summary>
        private bool IsRestoreHeros = false;

        /// <summary>
        /// False until the first RefeshPanel reaches its end; OnUpdate does nothing before that.
        /// </summary>
        private bool isInit = false;
        /// <summary>
        /// Result of the per-frame GameObject.Find(targetName) that detects a destroyed or
        /// deactivated target.
        /// </summary>
        private GameObject tempTrans;

        /// <summary>
        /// The five fight hero ids saved for guide 500, in the order GetFightHeroId returns them.
        /// </summary>
        private int[] heroIds = new int[5];
        #region 高亮

        /// <summary>
        /// 控制高亮的开关
        /// </summary>
        private bool mbHighLight = false;
        /// <summary>
        /// 每帧更新的时间
        /// </summary>
        private float mfHitTime = 0;

        private string panelName = string.Empty;

        /// <summary>
        /// Latched true once a target has been seen; cleared, and the guider hidden, when no active
        /// object named targetName can be found.
        /// </summary>
        private bool isTargetShow = false;

        #endregion

        #region 粒子效果
        /// <summary>
        /// Particle systems under the target's NGUI root, plus txObj's own system, stepped by hand
        /// with real time during battle guides.
        /// </summary>
        private List<CustomParticle> particleSystemList = new List<CustomParticle>();

        /// <summary>
        /// Set on the first visible frame after updateGuiderTxPosition has built the particle list.
        /// </summary>
        private bool isAddTxParticle;
        #endregion

        /// <summary>
        /// Last active state given to the backdrop, so setColliderActive calls SetActive only when
        /// the state changes.
        /// </summary>
        private bool isShowBack = false;

        #region Hight light

        /// <summary>
        /// Clone of the main or map camera that draws only the highlight layer, just under the
        /// guide camera; destroyed in hideGuider.
        /// </summary>
        private Camera fakeCamera;

        /// <summary>
        /// Layer of hightLightObj when it was recorded; hideGuider restores it with
        /// NGUITools.SetLayer.
        /// </summary>
        private int hightLightObjLayer;

        private GameObject hightLightObj;

        /// <summary>
        /// uiOldPos, uiOldHightLightObj and uiOldHightLightParent record a UI target that was moved
        /// under this panel, so ReturnUIHightLight can put it back at its old local position.
        /// </summary>
        private Vector3 uiOldPos = Vector3.zero;

        private Transform uiOldHightLightObj;

        private Transform uiOldHightLightParent;

        /// <summary>
        /// TweenAlpha components this class added to UI targets; ReturnUIHightLight destroys them.
        /// </summary>
        private List<TweenAlpha> alphaWidgets = new List<TweenAlpha>();

        /// <summary>
        /// Target world position seen on the previous frame. The UI target is reparented only after
        /// it has stayed at the same position for two frames in a row.
        /// </summary>
        private Vector3 uiLastPos = Vector3.zero;
        #endregion

        #region hand animation
        /// <summary>
        /// UIDragScrollView components last toggled by SetBtnDragScrollViewEnable.
        /// </summary>
        private List<UIDragScrollView> btnDragScrolViewList = new List<UIDragScrollView>();
        private bool isAreadySetPos;

        /// <summary>
        /// aimationTimeAtCurrentFrame, animationTimeAtLastFrame, deltaTime and progressTime are
        /// real-time timing shared by UpdateAnimation and updateDragHand; only one of them runs per
        /// frame, because drag mode returns early from OnUpdate.
        /// </summary>
        private float aimationTimeAtCurrentFrame;

        private float animationTimeAtLastFrame;

        private float deltaTime;

        private float progressTime;

        /// <summary>
        /// True while UpdateAnimation should sample the hand clip by hand.
        /// </summary>
        private bool isPlayHandAnimation;

        private AnimationState curAnimationState;

        private Animation animation;
        #endregion

        public LJUIPanelGuide(int id) : base(id)
        {
        }

        /// <summary>
        /// Per-frame driver: updates the target and marker, backdrop, particles and hand, the 3D
        /// highlight pulse, target disappearance and the top-panel check, in that order.
        /// </summary>
        public override void OnUpdate()
        {
            // Nothing is set up until RefeshPanel has finished at least once.
            if (!isInit)
            {
                return;
            }
            // Drag mode only moves the hand between two markers and skips target lookup,
            // highlight, particles and panel checks.
            if (isDragGuide)
            {
                updateDragHand();
                return;
            }

            // RefeshPanel asks for the panel to be hidden when no camera is found; this guard
            // covers the frames until that happens.
            if (targetCamrea == null)
            {
                return;
            }

            // updateTargetTrans may find the target for the first time or drop it;
            // updateGuiderTxPosition then hides the marker and bubble while it is null.
            updateTargetTrans();
            updateGuiderTxPosition(targetTrans);

            if (isScreen && isHightLight)
            {
                UpdateHightLightPosition(targetTrans);
            }
            else
            {
                depthMaskTrans.gameObject.SetActive(false);
                setFullScreenBackUpActive(false);
            }

            UpdateParticle();

            UpdateAnimation();

            // mfHitTime advances once for each listed object each frame, so the pulse speed grows
            // with the object count: two objects at 0.016 s per frame advance it by 0.032 s.
            if (mbHighLight)
            {
                if (mHighObjects.Count > 0)
                {
                    foreach (var item in mHighObjects)
                    {
                        if (item != null)
                        {
                            // The curve is sampled before advancing; once mfHitTime passes one
                            // second it restarts at 0.
                            float fV = mClickModelCurve.Evaluate(mfHitTime);
                            mfHitTime += Time.deltaTime;

                            if (mfHitTime > mTotalTime)
                                mfHitTime = 0;

                            // Renderer.material gives each renderer its own material instance, so
                            // setting "_Rate" changes only these objects.
                            SkinnedMeshRenderer[] sRenders =
                                item.GetComponentsInChildren<SkinnedMeshRenderer>();
                            for (int i = 0; i < sRenders.Length; i++)
                            {
                                if (sRenders[i] != null && sRenders[i].material != null)
                                {
                                    sRenders[i].material.SetFloat("_Rate", fV);
                                }
                            }

                            MeshRenderer[] mRenders = item.GetComponentsInChildren<MeshRenderer>();
                            for (int i = 0; i < mRenders.Length; i++)
                            {
                                if (mRenders[i] != null && mRenders[i].material != null)
                                {
                                    mRenders[i].material.SetFloat("_Rate", fV);
                                }
                            }
                        }
                    }
                }
            }

            // Once a target has been found, the panel watches it from then on.
            if (null != targetTrans)
            {
                isTargetShow = true;
            }

            if (isTargetShow)
            {
                // GameObject.Find returns only active objects, so a deactivated or destroyed
                // target both give null here, which hides the guider.
                tempTrans = GameObject.Find(targetName);
                if (tempTrans == null || tempTrans.gameObject.activeSelf == false)
                {
                    isTargetShow = false;
                    hideGuider();
                }
            }

            // The reward-box mode skips the top-panel check.
            if (!isRoot3DUIBattle)
            {
                checkTopPanel();
            }
        }

        /// <summary>
        /// Caches the labels, bubble parts, marker, mask, backdrop and TX object, then hides them.
        /// txObj must be found before hideGuider runs, because hideGuider writes its localPosition.
        /// </summary>
        public override void IntialValues()
        {
            labelContentLeft = FindWidget<LJUILabel>(LJUILabelGuideLeft);
            labelContentRight = FindWidget<LJUILabel>(LJUILabelGuideRight);

            guiderTrans = FindChild(LJUIGuider, cachedTransform);
            guiderTransLeft = FindChild(GuiderLeft, cachedTransform);
            guiderTransRight = FindChild(GuiderRight, cachedTransform);
            circleTrans = FindChild(CircleName, cachedTransform);

            depthMaskTrans = FindChild(DepthMask, cachedTransform);

            backUpTrans = FindChild(BackUpName, cachedTransform);

            txObj = FindChild("TX", cachedTransform);

            hideGuider();

            // GetCamera also restricts the guide camera's culling mask.
            guideCamrea = GetCamera();
        }

        /// <summary>
        /// Returns the panel to a blank state. It is called at initialisation, on Hide, at the
        /// start of each RefeshPanel, and when the target is lost, covered or, in drag mode, gone.
        /// </summary>
        private void hideGuider()
        {
            if (guiderTrans)
            {
                guiderTrans.gameObject.SetActive(false);
            }

            if (guiderTransLeft)
            {
                guiderTransLeft.gameObject.SetActive(false);
            }

            if (guiderTransRight)
            {
                guiderTransRight.gameObject.SetActive(false);
            }

            if (circleTrans)
            {
                circleTrans.gameObject.SetActive(false);
            }
            if (depthMaskTrans)
            {
                depthMaskTrans.gameObject.SetActive(false);
            }

            if (txObj)
            {
                depthMaskTrans.gameObject.SetActive(false);
            }

            // Gives city camera control back; setCityRotation turns it off in screen mode.
            LJBhvCityController.IsEnableControl = true;

            setFullScreenBackUpActive(false);

            if (fakeCamera != null)
            {
                // DestroyImmediate removes the clone within this frame, before HighLightObj can
                // test fakeCamera and build a new one.
                GameObject.DestroyImmediate(fakeCamera.gameObject);
                fakeCamera = null;
            }

            if (hightLightObj != null)
            {
                // NGUITools.SetLayer applies the saved layer to the object and all its children.
                NGUITools.SetLayer(hightLightObj, hightLightObjLayer);
                hightLightObj = null;
                hightLightObjLayer = 0;
            }

            // Moves a reparented UI target back under its old parent and removes the alpha tweens
            // this class added.
            ReturnUIHightLight(targetTrans);
            if (mbHighLight)
            {
                mbHighLight = false;
                // Reset applies one more pulse step before the list is emptied.
                Reset();
                mHighObjects.Clear();
                mfHitTime = 0;
            }

            // Drag-mode state is cleared so that initDragGuid and initHandMoving start fresh on
            // the next drag guide.
            txObj.localPosition = Vector3.one;
            if (txNewObj!= null)
            {
                GameObject.Destroy(txNewObj.gameObject);
            }
            txNewObj = null;
            handTrans = null;
            guiderMoveTargetTrans = null;

            if (null != Obj3DCenterTrans)
            {
                Obj3DCenterTrans = null;
            }

        }

        /// <summary>
        /// Applies one more step of the same "_Rate" pulse that OnUpdate runs to every highlighted
        /// object, using and advancing the shared mfHitTime.
        /// </summary>
        private void Reset()
        {
            if (mbHighLight)
            {
                if (mHighObjects.Count > 0)
                {
                    foreach (var item in mHighObjects)
                    {
                        if (item != null)
                        {
                            float fV = mClickModelCurve.Evaluate(mfHitTime);
                            mfHitTime += Time.deltaTime;

                            if (mfHitTime > mTotalTime)
                                mfHitTime = 0;

                            SkinnedMeshRenderer[] sRenders =
                                item.GetComponentsInChildren<SkinnedMeshRenderer>();
                            for (int i = 0; i < sRenders.Length; i++)
                            {
                                if (sRenders[i] != null && sRenders[i].material != null)
                                {
                                    sRenders[i].material.SetFloat("_Rate", fV);
                                }
                            }

                            MeshRenderer[] mRenders = item.GetComponentsInChildren<MeshRenderer>();
                            for (int i = 0; i < mRenders.Length; i++)
                            {
                                if (mRenders[i] != null && mRenders[i].material != null)
                                {
                                    mRenders[i].material.SetFloat("_Rate", fV);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// hideGuider runs before base.Hide, so reparented widgets and the fake camera are cleaned
        /// up while the panel still exists.
        /// </summary>
        public override void Hide()
        {
            hideGuider();
            base.Hide();
        }
        /// <summary>
        /// Returns the Camera on the guide camera child, restricted to layer 8, or null if the
        /// child or its Camera is missing.
        /// </summary>
        private Camera GetCamera()
        {
            Transform cameraTrans = (Transform)FindChild(GuideCameraName, cachedTransform);
            if (cameraTrans == null)
                return null;

            if (cameraTrans.camera != null)
            {
                cameraTrans.camera.cullingMask = 1 << 8;
                return cameraTrans.camera;
            }
            return null;
        }

        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (!base.Show(arg))
                return false;
            // Moves the panel root to (6000,6000,6000) each time it is shown. The guide camera is
            // a child of this root and moves with it, and markers are placed through that camera.
            cachedTransform.position = new Vector3(6000,6000,6000);
            return true;
        }

        public override bool SetData(LJUIData data)
        {
            if (!base.SetData(data))
                return false;

            // Depth 208 is applied for any accepted data; only LJUIDataGuide triggers a refresh,
            // but other data types still report success.
            SetPanelDepth(208);
            if (data is LJUIDataGuide)
            {
                RefeshPanel(data as LJUIDataGuide);

                return true;
            }
            return true;
        }

        /// <summary>
        /// Timer callback: cancels its own timer, then refreshes from the shared LJUIDataGuide
        /// instance.
        /// </summary>
        private void OnShowGuiderLater(object obj)
        {
            CancelTimer(timeId);
            timeId = -1;
            RefeshPanel(LJUIDataGuide.Instance);
        }

        /// <summary>
        /// Applies one guide step: copies the data into fields, handles the team save and restore
        /// for guides 500 and 501, finds the target camera, picks the mode, finds the target, then
        /// sets up bubble, backdrop, pause, particles and hand before setting isInit.
        /// </summary>
        private void RefeshPanel(LJUIDataGuide data)
        {
            if (data == null || data.guideId < 0)
                return;

            // The previous guide's visuals and reparenting are undone before any field is
            // overwritten.
            hideGuider();
            nextId = data.nextId;

            guideId = data.guideId;
            isScreen = data.isScreen;
            // Guide state is mirrored into LJGlobal for code outside this panel.
            LJGlobal.isScreen = data.isScreen;
            isGuider = data.isGuider;
            isBattle = data.isBattle;
            isHightLight = data.isHightLight;
            panelOrScreenName = data.panelOrScreenName;
            panelName = panelOrScreenName;
            targetName = getTargetName(data.targetWigetName);
            circlePositionName = data.targetWigetName;
            targetTrans = null;
            guiderMoveTargetTrans = null;
            LJGlobal.GuideId = data.guideId;
            LJGlobal.NextId = data.nextId;
            lastTime = Time.time;

            isCity = false;
            var tempCfg = Singleton<LJGuideEventManager>.GetSingleton.mGuideEventConfig;
            // tt is null when the config has no tab for this id; the panel id, group id and
            // guide-500 handling are then skipped.
            LJDtGuideTriggerTab tt = tempCfg.GetTab(data.guideId) as LJDtGuideTriggerTab;
            if (tt != null)
            {
                LJGlobal.LastGuidePanelId = LJUIManager.GetPanelIdByName(tt.PanelScene);
                LJGlobal.GuideGroupId = tt.GroupId;

                // Guide 500 stores the current team in heroIds and saves an all -1 team. Guide 501
                // restores it only if 500 ran first in this panel's lifetime.
                if (data.guideId == 500)
                {
                    LJPlayerSetting.Instance.GetFightHeroId(out heroIds[0], out heroIds[1], out heroIds[2],
                          out heroIds[3], out heroIds[4]);
                    LJPlayerSetting.Instance.SaveFightHeroId(-1, -1, -1, -1, -1);
                    IsRestoreHeros = true;
                }
            }
            if ((data.guideId == 501) && IsRestoreHeros)
            {
                IsRestoreHeros = false;
                LJPlayerSetting.Instance.SaveFightHeroId(heroIds[0], heroIds[1], heroIds[2], heroIds[3], heroIds[4]);
            }

            // The camera is found by game object name; an object without a Camera falls back to
            // UICamera.currentCamera.
            targetCamrea = GetTargetCamera(data.targetCaremaName);
            targetCamreaName = data.targetCaremaName;

            if (targetCamrea == null)
            {
                // Without a target camera the panel asks to be hidden and stops; isInit keeps its
                // previous value.
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((int)LJUIDefine.PanelId.Guide));
                return;
            }

            // Modes are tested in order: guide 5300 gives drag mode, the default panel name gives
            // reward-box mode, then the camera names CityMainCamera, BattleCamera and UICamera.
            // Any other camera name leaves the flags from the previous guide, except isCity, which
            // was cleared above.
            if (data.guideId == int.Parse("5300"))
            {
                isDragGuide = true;
                isVirtualBattle = false;
                isCity = false;
                isRoot3DUIBattle = false;
            }
            else if (panelName.CompareTo(DefaultPanelName) == 0)
            {
                isVirtualBattle = false;
                isCity = false;
                isRoot3DUIBattle = true;
                isDragGuide = false;
            }
            else if (targetCamrea.gameObject.name.CompareTo("CityMainCamera") == 0)
            {
                isVirtualBattle = false;
                isCity = true;
                isRoot3DUIBattle = false;
                isDragGuide = false;
            }
            else if (targetCamrea.gameObject.name.CompareTo("BattleCamera") == 0)
            {
                isVirtualBattle = true;
                isCity = false;
                isBattle = true;
                isRoot3DUIBattle = false;
                isDragGuide = false;
            }
            else if (targetCamrea.gameObject.name.CompareTo("UICamera") == 0)
            {
                isVirtualBattle = false;
                isCity = false;
                isRoot3DUIBattle = false;
                isDragGuide = false;
            }



            if (isRoot3DUIBattle)
            {
                // The reward-box target is the manager's first item, and its name becomes
                // targetName, which OnUpdate then watches.
                targetTrans = LJRewardBoxManager.Instance.getFirstItemTrans();
                targetName = targetTrans.gameObject.name;
            }
            else if (isVirtualBattle)
            {
                // Virtual battle and city both search the descendants of the scene object named
                // panelName.
                targetTrans = GetTargetTransOfCity(panelName, targetName);

            }
            else if (isCity)
            {
                targetTrans = GetTargetTransOfCity(panelName, targetName);
            }
            else if (isDragGuide)
            {
                // Drag mode takes the dead hero as start and the new hero as end from the guide
                // event manager.
                targetTrans = Singleton<LJGuideEventManager>.GetSingleton.HeroDeadGuideTrans.deadTrans;
                guiderMoveTargetTrans = Singleton<LJGuideEventManager>.GetSingleton.HeroDeadGuideTrans.newHeroTrans;
                targetName = targetTrans.name;
            }
            else
            {
                targetTrans = GetTargetTrans(panelName, targetName);
            }

            if (null != targetTrans && !isDragGuide)
            {
                // setCityRotation returns at once unless the mode is city.
                setCityRotation(data.cityRotation, panelName);
            }

            if (isGuider)
            {
                setGuider(data);
            }

            if (isDragGuide)
            {
                initDragGuid(data);
            }

            // The city mask takes its scale from the data; elsewhere it is sized from the target's
            // sprite.
            if (isScreen && isHightLight)
            {
                addFullScreenBackUp();
                if (isCity)
                {
                    setCityHighLightSize(data);
                }
                else
                {
                    setHighLightSize();
                }
            }

            if (isScreen)
            {
                // Either battle type makes the guide a battle guide regardless of the data flag,
                // and screen guides in battle pause guide time.
                LJVirtaulBattle vb = LJBattle.Instance as LJVirtaulBattle;
                if (vb != null)
                {
                    isBattle = true;
                }

                LJPVEBattle battle = LJBattle.Instance as LJPVEBattle;
                if (battle != null)
                {
                    isBattle = true;
                }

                if (isBattle)
                {
                    Singleton<LJGuideEventManager>.GetSingleton.TimePause();
                }
            }

            if (isBattle)
            {
                // Battle guides step particles manually, so they move during the pause.
                initParticleSysetmList();
            }
            if (null != targetTrans)
            {
                LJGlobal.guiderTargetObj = targetTrans.gameObject;
            }

            if (null != targetTrans)
            {
                // Normal guides loop the hand clip; drag guides stop it so updateDragHand can move
                // the hand directly.
                if (!isDragGuide)
                {
                    initAnimation();
                }
                else
                {
                    initHandMoving();
                }
            }

            isInit = true;
        }

        /// <summary>
        /// Resolves an encoded target string. Fewer than two entries returns it unchanged.
        /// Otherwise the first entry picks the type: 1 takes the second entry literally, 2 asks the
        /// hero list for the UI item of the hero id, 5 asks the bag for the item name, and 3 picks
        /// a hero-select button. Example: the entries ["1","X"] give "X".
        /// </summary>
        private string getTargetName(string str)
        {
            string retName = str;
            if (string.IsNullOrEmpty(retName))
                return retName;

            List<string> list = LJStringConverter.StringToList<string>(retName);

            if (list.Count > 1)
            {
                int useType = System.Convert.ToInt32(list[0]);
                if (useType == 1)
                {
                    retName = list[1];
                }
                else if (useType == 2)
                {
                    // Types 2 and 5 depend on delegates that may be unset; the name then stays
                    // raw.
                    if (LJUIDataHeroList.Instance.GetUIItemByHeroId != null)
                    {
                        GameObject go = LJUIDataHeroList.Instance.GetUIItemByHeroId(System.Convert.ToInt32(list[1]));
                        if (go != null)
                        {
                            retName = go.name;
                        }
                    }
                }
                else if (useType == 5)
                {
                    if (LJUIDataBag.Instance.GetUIItemByBagId != null)
                    {
                        string goName = LJUIDataBag.Instance.GetUIItemByBagId(System.Convert.ToInt32(list[1]));
                        if (goName != null)
                        {
                            retName = goName;
                            // The guide condition is switched to the bag item's name so the event
                            // matches the real object.
                            Singleton<LJGuideEventManager>.GetSingleton.ChangeCurrentEventCondition(guideId, retName);
                        }
                    }
                }
                else if (useType == 3)
                {
                    // Type 3: index 4 or 5 seeds nextId from the stored fourth or fifth index, but
                    // the first sorted hero not in the current five-slot team replaces that seed.
                    int index = System.Convert.ToInt32(list[1]);
                    List<LJDtHero> leftList =
                        LJUIPanelFightSelect.SortHero(Singleton<LJGuideEventManager>.GetSingleton.mDtPlaymeData.Heros);
                    int nextId = 0;
                    if (index == 4)
                    {
                        nextId = LJUIDataHeroList.Instance.mFourthIndex;
                    }
                    if (index == 5)
                    {
                        nextId = LJUIDataHeroList.Instance.mFifthIndex;
                    }
                    int desID;
                    int desIDT =0;
                    int desIDR = 0;
                    int desIDS = 0;
                    int desIDF = 0;
                    LJPlayerSetting.Instance.GetFightHeroId(out desID, out desIDT, out desIDR, out desIDS, out desIDF);
                    foreach (var hero in leftList)
                    {
                        if (hero.Id != desID
                            && hero.Id != desIDT
                            && hero.Id != desIDR
                            && hero.Id != desIDS
                            && hero.Id != desIDF)
                        {
                            nextId = hero.Id;
                            break;
                        }
                    }

                    // usedIndex becomes the 1-based position of nextId in the sorted list, and the
                    // button name uses it zero-based. A match third in the list gives
                    // "LJUIButtonSelectHero2"; with no match, usedIndex ends at the list count,
                    // giving the last button.
                    int usedIndex = 0;
                    foreach (var hero in leftList)
                    {
                        usedIndex++;
                        if (hero.Id == nextId)
                        {
                            break;
                        }
                    }

                    retName = "LJUIButtonSelectHero" + Convert.ToString(usedIndex - 1);


                }
                // Third and fourth entries add a check: with no hero info open, or with type 4 and
                // a different open hero id, the raw string is returned instead.
                if (list.Count > 3)
                {
                    useType = System.Convert.ToInt32(list[2]);
                    int usedId = System.Convert.ToInt32(list[3]);
                    if (LJUIDataHero.Instance.heroInfo == null
                        ||
                        (useType == 4 && LJUIDataHero.Instance.heroInfo.Id != usedId))
                    {
                        retName = str;
                    }
                }
            }
            return retName;
        }

        /// <summary>
        /// City only: stops city control in screen mode and moves the city camera to the target's
        /// x. On screens narrower than the standard aspect, it scales the target camera's x by
        /// standard/actual; a standard 1.5 on a 1.2 screen gives a factor of 1.25.
        /// </summary>
        private void setCityRotation(Vector3 angles, string cityName)
        {
            if (!isCity)
            {
                return;
            }

            if (isScreen)
            {
                LJBhvCityController.IsEnableControl = false;
            }

            LJBhvCityController.Instance.SetCamPos(this.targetTrans.position.x);


            float standerRatio = UICameraAdjustor.StanderWidth / UICameraAdjustor.StanderHeith;
            float ratio = ((float)Screen.width / (float)Screen.height);
            float horizontalFloat = 1.0f;
            if (ratio < standerRatio)
            {
                horizontalFloat = standerRatio / ratio;
                if (targetCamrea != null)
                {
                    float horizontalDis = targetCamrea.transform.position.x;
                    horizontalDis = horizontalDis * horizontalFloat;
                    LJBhvCityController.Instance.HorizontalTargetDistance = horizontalDis;
                }
            }
        }

        /// <summary>
        /// Returns null only when no object with that name exists.
        /// </summary>
        private Camera GetTargetCamera(string cameraName)
        {
            GameObject go = GameObject.Find(cameraName);
            if (go != null)
            {
                Camera m_targetCamera = go.GetComponent<Camera>();
                if (m_targetCamera == null)
                {
                    m_targetCamera = UICamera.currentCamera;
                }
                return m_targetCamera;
            }
            return null;
        }

        /// <summary>
        /// Shows the bubble at the configured position. GuideDirection.LEFT shows the left half
        /// with the left label, and every other direction shows the right half.
        /// updateGuiderTxPosition calls this every visible frame, so the position is reset each
        /// frame.
        /// </summary>
        private void setGuider(LJUIDataGuide data)
        {
            if (guiderTrans == null)
            {
                return;
            }

            guiderTrans.gameObject.SetActive(true);
            txObj.gameObject.SetActive(true);

            guiderTrans.transform.localPosition = data.guiderPosition;

            if (data.guideDirection == GuideDirection.LEFT)
            {
                if (guiderTransLeft != null)
                {
                    guiderTransLeft.gameObject.SetActive(true);
                }

                if (guiderTransRight != null)
                {
                    guiderTransRight.gameObject.SetActive(false);
                }


                labelContentLeft.SetTextByKeyWord(data.content, string.Empty, string.Empty);

            }
            else
            {
                if (guiderTransLeft != null)
                {
                    guiderTransLeft.gameObject.SetActive(false);
                }

                if (guiderTransRight != null)
                {
                    guiderTransRight.gameObject.SetActive(true);
                }


                labelContentRight.SetTextByKeyWord(data.content, string.Empty, string.Empty);
            }
        }

        /// <summary>
        /// Shows the marker, hides the bubble, clones txObj as the end marker under the same
        /// parent, and projects both heroes from the target camera into guide camera space.
        /// </summary>
        private void initDragGuid(LJUIDataGuide data)
        {
            circleTrans.gameObject.SetActive(true);
            txObj.gameObject.SetActive(true);

            guiderTrans.gameObject.SetActive(false);

            GameObject go = Object.Instantiate(txObj.gameObject) as GameObject;
            txNewObj = go.transform;
            txNewObj.transform.localScale = Vector3.one;
            txNewObj.transform.parent = txObj.parent;

            txObj.gameObject.transform.position = guideCamrea.ScreenToWorldPoint(targetCamrea.WorldToScreenPoint(targetTrans.position));
            txNewObj.gameObject.transform.position = guideCamrea.ScreenToWorldPoint(targetCamrea.WorldToScreenPoint(guiderMoveTargetTrans.position));
        }

        /// <summary>
        /// Ends guide 5300 and hides everything once the dead-hero target is gone; otherwise it
        /// re-projects both markers, since the heroes can move.
        /// </summary>
        private void updateDragHand()
        {
            if (targetTrans == null)
            {
                Singleton<LJGuideEventManager>.GetSingleton.EndGuideEvent("5300");
                hideGuider();
                return;
            }
            txObj.gameObject.transform.position = guideCamrea.ScreenToWorldPoint(targetCamrea.WorldToScreenPoint(targetTrans.position));
            txNewObj.gameObject.transform.position = guideCamrea.ScreenToWorldPoint(targetCamrea.WorldToScreenPoint(guiderMoveTargetTrans.position));

            if (handTrans.transform.localPosition.y <= txNewObj.localPosition.y)
            {
                handTrans.localPosition = txObj.localPosition;
            }

            // On the first frame animationTimeAtLastFrame may still be 0, so deltaTime is the
            // whole time since startup; if that is at least one second, progressTime just wraps to
            // 0.
            aimationTimeAtCurrentFrame = Time.realtimeSinceStartup;
            deltaTime = aimationTimeAtCurrentFrame - animationTimeAtLastFrame;
            animationTimeAtLastFrame = aimationTimeAtCurrentFrame;
            progressTime += deltaTime;
            if (progressTime >= mTotalTime)
                progressTime = 0;
            // With mTotalTime at 1, progressTime in seconds is the Lerp fraction: at 0.25 s the
            // hand is a quarter of the way, then it is shifted 70 local units down.
            handTrans.localPosition = Vector3.Lerp(txObj.localPosition, txNewObj.localPosition, progressTime);
            handTrans.localPosition += new Vector3(0, -70, 0);

        }

        /// <summary>
        /// Scales the depth mask so its mesh bounds cover the target's first UISprite plus 10.
        /// Example: bounds 1 unit wide, sprite 200 px wide, xRatio 0.005, scale 210. The mask
        /// object needs a MeshFilter.
        /// </summary>
        private void setHighLightSize()
        {
            if (targetTrans == null)
            {
                return;
            }

            UISprite uiSprite = targetTrans.GetComponentInChildren<UISprite>();
            Mesh cmesh = depthMaskTrans.GetComponent<MeshFilter>().mesh; ;

            if (cmesh == null || uiSprite == null)
            {
                return;
            }

            float xRatio = cmesh.bounds.size.x / uiSprite.width;
            float yRatio = cmesh.bounds.size.y / uiSprite.height;

            depthMaskTrans.localScale = new Vector3(1.0f / xRatio + 10, 1.0f / yRatio + 10, 0.0f);
        }

        /// <summary>
        /// City highlights take the mask scale straight from the data's CircleSize.
        /// </summary>
        private void setCityHighLightSize(LJUIDataGuide data)
        {
            Mesh cmesh = depthMaskTrans.GetComponent<MeshFilter>().mesh; ;

            if (cmesh == null)
            {
                return;
            }

            depthMaskTrans.localScale = data.CircleSize;
        }

        /// <summary>
        /// While no target is held, it re-resolves the name (except in drag and reward-box modes)
        /// and searches by mode; on success it stores the target globally, rebuilds particles,
        /// applies the city camera, sends LJMsgGuiderSetScreen in screen mode and restarts the
        /// hand. With a target in plain UI mode, it validates the panel and the hero-dependent
        /// name.
        /// </summary>
        private void updateTargetTrans()
        {
            if (targetTrans == null)
            {
                if (!isDragGuide && !isRoot3DUIBattle)
                {
                    targetName = getTargetName(circlePositionName);
                }

                if (isRoot3DUIBattle)
                {
                    targetTrans = GetTargetTransFromRoot(targetName);
                }
                else if (isCity || isVirtualBattle)
                {
                    targetTrans = GetTargetTransOfCity(panelOrScreenName, targetName);
                }
                else
                {
                    targetTrans = GetTargetTrans(panelOrScreenName, targetName);
                }

                if (null != targetTrans)
                {
                    LJGlobal.guiderTargetObj = targetTrans.gameObject;
                    initParticleSysetmList();
                    setCityRotation(Vector3.zero, panelName);
                    if (isScreen)
                    {

                        LJGame.Instance.SendMessage(this, MsgTarget.Guide,
                            new LJMsgGuiderSetScreen(targetTrans, isBattle));

                    }

                    initAnimation();
                }
            }
            else
            {
                if (!isCity && !isVirtualBattle && !isRoot3DUIBattle && !isDragGuide)
                {
                    if (!checkPanelIsFind())
                    {
                        // The panel root is no longer under this panel's UI root, so the guide
                        // panel asks to be hidden.
                        LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((int)LJUIDefine.PanelId.Guide));
                    }
                    else
                    {
                        if (!checkHeroShow())
                        {
                            // The hero-dependent name now resolves differently, so the target is
                            // dropped and searched again next frame.
                            targetTrans = null;
                        }
                    }

                    if (isScreen)
                    {
                        // Drag scroll views are disabled again every frame in screen mode.
                        SetBtnDragScrollViewEnable(targetTrans, false);
                    }

                }

            }
        }

        /// <summary>
        /// Moves the reparented UI target back to its parent and local position. Each widget is
        /// disabled and re-enabled so it runs its enable handling again under the restored parent.
        /// The tweens this class added are then destroyed.
        /// </summary>
        private void ReturnUIHightLight(Transform targetTrans)
        {
            if (uiOldHightLightObj != null)
            {
                uiOldHightLightObj.parent = uiOldHightLightParent;
                uiOldHightLightObj.localPosition = uiOldPos;
                UIWidget[] uiWidget = uiOldHightLightObj.GetComponentsInChildren<UIWidget>();
                for (int i = 0; i < uiWidget.Length; i++)
                {
                    uiWidget[i].enabled = false;
                    uiWidget[i].enabled = true;
                }

                uiOldHightLightParent = null;
                uiOldHightLightObj = null;
                uiLastPos = Vector3.zero;
            }

            foreach (var item in alphaWidgets)
            {
                Object.DestroyImmediate(item);
            }
            alphaWidgets.Clear();

        }

        /// <summary>
        /// Adds one ping-pong TweenAlpha from 0.5 to 1 over 0.7 s to the target itself. Once added,
        /// GetComponent finds it, so later loop passes and frames add nothing; a target without
        /// widgets gets none.
        /// </summary>
        private void AddHightLightAplha(Transform targetTrans)
        {
            UIWidget[] uiWidget = targetTrans.GetComponentsInChildren<UIWidget>();
            for (int i = 0; i < uiWidget.Length; i++)
            {
                TweenAlpha alpha = targetTrans.GetComponent<TweenAlpha>();
                if (alpha == null)
                {
                    alpha = targetTrans.gameObject.AddComponent<TweenAlpha>();
                    alphaWidgets.Add(alpha);
                    alpha.duration = 0.7f;
                    alpha.style = UITweener.Style.PingPong;
                    alpha.from = 0.5f;
                    alpha.to = 1f;
                    alpha.Play();
                }
            }
        }

        /// <summary>
        /// With HighLightObject names in the guide's config tab, it highlights 3D objects through
        /// the fake camera; otherwise it moves a UI target under this panel. An IsHightLight of
        /// false in the tab cancels both.
        /// </summary>
        private void ProcessHightLight(Transform targetTrans)
        {
            if (targetTrans == null)
            {
                return;
            }

            LJDtGuideTriggerCfg tempCfg = Singleton<LJGuideEventManager>.GetSingleton.mGuideEventConfig;
            List<string> list = null;
            GameObject go = null;
            LJDtGuideTriggerTab currentTab = null;

            if (tempCfg != null)
            {
                currentTab = tempCfg.GetTab(guideId) as LJDtGuideTriggerTab;
                if (currentTab.HighLightObject != null && currentTab.HighLightObject.Count > 0)
                {
                    list = currentTab.HighLightObject;
                }
            }

            if (list == null || list.Count == 0)
            {
                GameObject rootGo = NGUITools.GetRoot(targetTrans.gameObject);

                // A different object was reparented earlier, so that one is returned this frame
                // and the new target is processed on later frames.
                if (uiOldHightLightObj != null && uiOldHightLightObj.Equals(targetTrans) == false)
                {
                    ReturnUIHightLight(targetTrans);
                }
                else
                {
                    string rootName = "UIRoot";
                    rootName = LJGame.Instance.ResMgr().GetResIdByName(rootName).ToString();


                    // Only targets whose NGUI root is named with the resource id of "UIRoot" are
                    // reparented.
                    if (rootGo.name == rootName)
                    {
                        // Reparenting runs while no original parent is recorded.
                        if (uiOldHightLightParent == null || (uiOldHightLightObj == null && uiOldHightLightObj.parent.Equals(cachedTransform) == false))
                        {
                            if (currentTab != null && (currentTab.IsHightLight == false))
                            {
                                return;
                            }
                            AddHightLightAplha(targetTrans);
                            // The first frame at a new position only records it; reparenting
                            // happens once a frame sees the same position again.
                            if (uiLastPos.Equals(targetTrans.position) == false)
                            {
                                uiLastPos = targetTrans.position;
                                return;
                            }


                            uiOldHightLightParent = targetTrans.parent;
                            uiOldHightLightObj = targetTrans;
                            uiOldPos = targetTrans.localPosition;
                            // The target now lives under this panel; ReturnUIHightLight reverses
                            // this, and the widget toggle below makes each widget redo its enable
                            // handling under the new parent.
                            targetTrans.transform.parent = cachedTransform;

                            UIWidget[] uiWidget = targetTrans.GetComponentsInChildren<UIWidget>();
                            for (int i = 0; i < uiWidget.Length; i++)
                            {
                                uiWidget[i].enabled = false;
                                uiWidget[i].enabled = true;
                            }

                        }



                    }
                }
            }
            else
            {
                if (currentTab != null && (currentTab.IsHightLight == false))
                {
                    return;
                }

                // The fake camera is built once from the listed names (missing names give null and
                // are ignored); later frames only keep it at the main camera's position, or at
                // MapCamera's if there is no main camera.
                if (fakeCamera == null)
                {
                    foreach (var goName in list)
                    {
                        go = GameObject.Find(goName);
                        HighLightObj(go);
                    }
                }
                else
                {
                    if (Camera.main != null)
                    {
                        fakeCamera.transform.position = Camera.main.gameObject.transform.position;
                    }
                    else
                    {
                        GameObject mapCamera = GameObject.Find("MapCamera");
                        fakeCamera.transform.position = mapCamera.transform.position;
                    }

                }

            }


        }

        /// <summary>
        /// Creates the fake camera if needed: a clone of the main camera, or of MapCamera when
        /// there is none, drawing only layer 15 at depth 3 under the guide camera at depth 4,
        /// clearing depth only, with every script disabled. It then adds the object to the pulse
        /// list.
        /// </summary>
        private void HighLightObj(GameObject go)
        {
            if (go != null)
            {
                if (fakeCamera == null)
                {
                    GameObject cameraGo = null;
                    if (Camera.main != null)
                    {
                        cameraGo = Object.Instantiate(Camera.main.gameObject) as GameObject;
                        // A scene may have only one AudioListener, so the clone's is removed.
                        AudioListener listener = cameraGo.GetComponent<AudioListener>();
                        if (listener != null)
                        {
                            Object.Destroy(listener);
                        }

                        if (isRoot3DUIBattle)
                        {
                            LJRewardBoxManager manager = Camera.main.gameObject.GetComponent<LJRewardBoxManager>();
                            if (manager != null)
                            {
                                LJRewardBoxManager.Instance = manager;
                            }
                        }

                    }
                    else
                    {
                        GameObject bigMapCamera = GameObject.Find("MapCamera");
                        cameraGo = Object.Instantiate(bigMapCamera) as GameObject;
                    }

                    cameraGo.name = "fakeMainCam";
                    fakeCamera = cameraGo.camera;
                    fakeCamera.depth = 3;
                    guideCamrea.depth = 4;
                    fakeCamera.cullingMask = 1 << 15;
                    fakeCamera.clearFlags = CameraClearFlags.Depth;

                    MonoBehaviour[] camBs = cameraGo.GetComponentsInChildren<MonoBehaviour>();
                    for (int i = 0; i < camBs.Length; i++)
                    {
                        camBs[i].enabled = false;
                    }
                }
                // Only the last object passed is remembered here, so hideGuider restores that
                // one's layer.
                hightLightObjLayer = go.layer;
                hightLightObj = go;

                mbHighLight = true;
                mHighObjects.Add(go.transform);
                mfHitTime = 0;


            }
        }

        /// <summary>
        /// Recursively sets the layer on objects that have no collider; objects with a collider
        /// keep their layer, but their children are still visited.
        /// </summary>
        public void SetLayer(GameObject go, int layer)
        {
            if (go.collider == null)
            {
                go.layer = layer;
            }
            var t = go.transform;
            for (int i = 0, imax = t.childCount; i < imax; ++i)
            {
                var child = t.GetChild(i);
                SetLayer(child.gameObject, layer);
            }

        }

        /// <summary>
        /// Hides the marker and bubble when there is no target or it is invisible or inactive;
        /// otherwise it runs the highlight and shows the marker. It then projects the target's
        /// position, or its center child, to the screen and back into the marker's parent space.
        /// </summary>
        private void updateGuiderTxPosition(Transform targetTrans)
        {
            if (targetTrans == null)
            {
                if (circleTrans != null)
                {
                    circleTrans.gameObject.SetActive(false);
                }

                if (guiderTrans != null)
                {
                    guiderTrans.gameObject.SetActive(false);
                }
                return;
            }

            ProcessHightLight(targetTrans);

            if (!LJUIManager.IsTranVisible(targetTrans))
            {
                circleTrans.gameObject.SetActive(false);
                guiderTrans.gameObject.SetActive(false);
            }
            else
            {
                if (targetTrans.gameObject.activeSelf)
                {
                    circleTrans.gameObject.SetActive(true);
                    if (isGuider)
                    {
                        setGuider(LJUIDataGuide.Instance);
                    }

                    // The particle list is built once, on the first visible frame.
                    if (!isAddTxParticle)
                    {
                        initParticleSysetmList();
                        isAddTxParticle = true;
                    }
                }
                else
                {
                    circleTrans.gameObject.SetActive(false);
                    guiderTrans.gameObject.SetActive(false);
                }
            }


            Transform parentTrans = targetTrans.parent;
            Vector3 localPosition = targetTrans.localPosition;

            // A root object has no parent, so its world position is used with the target itself
            // standing in as the parent.
            if (null == targetTrans.parent)
            {
                parentTrans = targetTrans;
                localPosition = targetTrans.position;
            }

            if (isRoot3DUIBattle)
            {
                if (null == Obj3DCenterTrans)
                {
                    // The center child is looked up under the parent and cached until hideGuider
                    // clears it.
                    Obj3DCenterTrans = parentTrans.Find(GuideHandTxCenter);
                }
                if (null != Obj3DCenterTrans)
                {
                    localPosition = Obj3DCenterTrans.localPosition;
                }
            }
            else if (targetCamrea.gameObject.name.CompareTo("MapCamera") == 0)
            {
                if (null == Obj3DCenterTrans)
                {
                    Obj3DCenterTrans = parentTrans.Find(Island_Map1Center);
                }
                if (null != Obj3DCenterTrans)
                {
                    localPosition = Obj3DCenterTrans.localPosition;
                }
            }
            Vector3 worldPos = ConvertLocationToScreen(parentTrans, localPosition);
            Vector3 trans = ConvertScreenToLocal(circleTrans.parent, worldPos);

            // The marker goes at z -200; the target "LJUIButtonTask0" gets an offset of +250/-30
            // at z 0.
            if (isRoot3DUIBattle)
            {
                circleTrans.localPosition = new Vector3(trans.x, trans.y, -200);
            }
            else if (this.targetName.CompareTo("LJUIButtonTask0") == 0)
            {

                circleTrans.localPosition = new Vector3(trans.x + 250, trans.y - 30, 0);
            }
            else
            {
                circleTrans.localPosition = new Vector3(trans.x, trans.y, -200);

                if (isCity)
                {
                    // setGuider has just reset the bubble to the configured x, so the result is
                    // the target's x plus half of it: target 100 and configured 200 give 200.
                    guiderTrans.localPosition = new Vector3(trans.x + guiderTrans.localPosition.x / 2, guiderTrans.localPosition.y, guiderTrans.localPosition.z);
                }
                else
                {
                    guiderTrans.localPosition = new Vector3(guiderTrans.localPosition.x, guiderTrans.localPosition.y, guiderTrans.localPosition.z);
                }
            }
        }

        /// <summary>
        /// Shows the backdrop while the target is active and hides it while it is inactive.
        /// </summary>
        private void UpdateHightLightPosition(Transform targetTrans)
        {
            if (targetTrans == null)
            {
                if (circleTrans != null)
                {
                    depthMaskTrans.gameObject.SetActive(false);
                }

                return;
            }

            if (targetTrans.gameObject.activeSelf)
            {
                setColliderActive(true);
            }
            else
            {
                setColliderActive(false);
            }

            Transform parentTrans = targetTrans.parent;
            Vector3 localPosition = targetTrans.localPosition;

            if (null == targetTrans.parent)
            {
                parentTrans = targetTrans;
                localPosition = targetTrans.position;
            }

            Vector3 worldPos = ConvertLocationToScreen(parentTrans, localPosition);
            Vector3 trans = ConvertScreenToLocal(circleTrans.parent, worldPos);
        }

        /// <summary>
        /// ScreenToWorldPoint treats z as distance from the guide camera, so the depth from the
        /// target camera's WorldToScreenPoint carries through before conversion into the parent's
        /// local space.
        /// </summary>
        private Vector3 ConvertScreenToLocal(Transform parent, Vector3 pos)
        {
            Vector3 worldPos = guideCamrea.ScreenToWorldPoint(pos);
            worldPos = parent.InverseTransformPoint(worldPos);
            return worldPos;
        }

        /// <summary>
        /// Returns zero when the parent or target camera is missing. Virtual battle projects the
        /// given vector as is; other modes first turn it into world space through the parent.
        /// </summary>
        private Vector3 ConvertLocationToScreen(Transform parent, Vector3 pos)
        {
            if (parent == null || targetCamrea == null)
            {
                return Vector3.zero;
            }

            Vector3 worldPos = pos;
            if (!isVirtualBattle)
            {
                worldPos = parent.TransformPoint(pos);
            }

            worldPos = targetCamrea.WorldToScreenPoint(worldPos);
            return worldPos;
        }

        /// <summary>
        /// Finds the panel under the UI root by resource-id path, searches its descendants for the
        /// target and disables nearby drag scrolling. The target or one of its descendants must
        /// carry a BoxCollider; the returned transform is the collider's, and its button gets
        /// OnUIClickEvent.
        /// </summary>
        private Transform GetTargetTrans(string panelName, string targetName)
        {
            if (string.IsNullOrEmpty(panelName) || string.IsNullOrEmpty(targetName))
            {
                return null;
            }

            string rootPath = "UIRoot/" + panelName;
            rootPath = LJGame.Instance.ResMgr().GetResIdByName("UIRoot") + "/"
                             + LJGame.Instance.ResMgr().GetResIdByName(panelName);

            GameObject rootGo = GameObject.Find(rootPath);

            if (rootGo != null)
            {
                this.rootTrans = rootGo.transform;
            }
            else
            {
                this.rootTrans = null;
            }

            if (this.rootTrans == null)
            {
                return null;
            }

            Transform targetTrans = LJUIUtils.Instance.FindChild(targetName, this.rootTrans, true);

            if (targetTrans == null)
            {
                return null;
            }

            SetBtnDragScrollViewEnable(targetTrans, false);

            BoxCollider collider = (BoxCollider)targetTrans.GetComponent<BoxCollider>();
            LJUIButton btn = null;

            if (collider == null)
            {
                collider = targetTrans.GetComponentInChildren<BoxCollider>();
                if (collider == null)
                {
                    return null;
                }
                // When the collider sits on a descendant, the guide condition switches to that
                // child's name.
                Singleton<LJGuideEventManager>.GetSingleton.ChangeCurrentEventCondition(guideId, collider.name);

                btn = FindWidget<LJUIButton>(collider.transform.name, targetTrans, false);
                btn.AddMsgHandler(OnUIClickEvent);
                return collider.transform;
            }

            btn = FindWidget<LJUIButton>(targetName, rootTrans, false);
            btn.AddMsgHandler(OnUIClickEvent);

            return collider.transform;
        }

        /// <summary>
        /// Global search by name; GameObject.Find returns only active objects.
        /// </summary>
        private Transform GetTargetTransFromRoot(string targetName)
        {
            if (string.IsNullOrEmpty(targetName))
            {
                return null;
            }

            GameObject go = GameObject.Find(targetName);

            if (go == null)
            {
                return null;
            }

            return go.transform;
        }

        /// <summary>
        /// Searches the descendants of the scene object with the given name and records it as
        /// rootTrans.
        /// </summary>
        private Transform GetTargetTransOfCity(string cityOrPanelName, string targetName)
        {
            if (string.IsNullOrEmpty(cityOrPanelName) || string.IsNullOrEmpty(targetName))
            {
                return null;
            }

            GameObject go = GameObject.Find(cityOrPanelName);
            if (go == null)
            {
                return null;
            }

            rootTrans = go.transform;

            Transform targetTrans = LJUIUtils.Instance.FindChild(targetName, rootTrans, true);

            return targetTrans;
        }

        #region helper function

        /// <summary>
        /// On first use, creates a child texture tinted grey at alpha 150/255, anchored to the
        /// center. Each call sizes it to twice the screen in pixels at depth -1, beneath this
        /// panel's widgets.
        /// </summary>
        private void addFullScreenBackUp()
        {
            GameObject go = null;

            if (backUpTrans == null)
            {
                go = UIUtils.CreateChild(cachedTransform.gameObject, BackUpName);
                backUpTexture = go.AddComponent<UITexture>();
                backUpTexture.mainTexture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
                backUpTexture.color = new Color(30 / 255.0f, 30 / 255.0f, 30 / 255.0f, 150 / 255.0f);
                UIAnchor anchor = go.AddComponent<UIAnchor>();
                anchor.uiCamera = UICamera.currentCamera;
                anchor.side = UIAnchor.Side.Center;
                anchor.runOnlyOnce = false;

                backUpTrans = go.transform;
            }
            else
            {
                setColliderActive(true);
                backUpTrans.parent = cachedTransform;
            }

            backUpTexture.width = Screen.width * 2;
            backUpTexture.height = Screen.height * 2;
            backUpTexture.depth = -1;
        }

        /// <summary>
        /// Does nothing when no backdrop exists yet.
        /// </summary>
        private void setFullScreenBackUpActive(bool isActive)
        {
            if (backUpTrans == null)
            {
                return;
            }

            setColliderActive(isActive);
        }

        /// <summary>
        /// Clicking the target re-enables UI input and reports the guide as finished; any other
        /// click hides this panel.
        /// </summary>
        private void OnMapCaremaClickEvent(GameObject clickObj)
        {
            if (targetTrans != null && clickObj == targetTrans.gameObject)
            {
                LJGame.Instance.SendMessage(this, MsgTarget.UI,
                    new LJMsgUIDisable(false, false));
                LJGame.Instance.SendMessage(this, MsgTarget.Guide,
                    new LJMsgGuideFinish(guideId));
            }
            else
            {
                LJGame.Instance.SendMessage(this, MsgTarget.UI,
                    new LJMsgUIHide((int)LJUIDefine.PanelId.Guide));
            }
        }

        /// <summary>
        /// Any button click hides both bubble halves and re-enables drag scrolling; UIClickEvent is
        /// sent only when the clicked button is the target.
        /// </summary>
        private void OnUIClickEvent(System.Object obj)
        {
            LJUIButton uiBtn = obj as LJUIButton;

            if (uiBtn == null || targetTrans == null)
            {
                return;
            }

            if (guiderTransLeft != null)
            {
                guiderTransLeft.gameObject.SetActive(false);
            }

            if (guiderTransRight != null)
            {
                guiderTransRight.gameObject.SetActive(false);
            }

            SetBtnDragScrollViewEnable(targetTrans, true);

            if (uiBtn.cachedTransform.gameObject == targetTrans.gameObject)
            {
                SendMessage(UIClickEvent);
            }
        }

        /// <summary>
        /// Callers must ensure backUpTrans exists.
        /// </summary>
        private void setColliderActive(bool isActive)
        {
            if (isShowBack != isActive)
            {
                backUpTrans.gameObject.SetActive(isActive);
                isShowBack = isActive;
            }
        }

        /// <summary>
        /// Default layer; setTargetLayerToGuide records the target's layer outside city mode.
        /// </summary>
        private int targetOldLayer = 8;
        private void resetTargetLayer()
        {
            if (isCity || targetTrans == null)
            {
                return;
            }
        }

        private void setTargetLayerToGuide()
        {
            if (isCity)
            {
                return;
            }

            targetOldLayer = targetTrans.gameObject.layer;
        }

        /// <summary>
        /// Battle only: rebuilds the list from every active ParticleSystem under the target's NGUI
        /// root and starts each one. txObj's system is appended if it was not among them, so the
        /// guide effect always plays.
        /// </summary>
        private void initParticleSysetmList()
        {
            if (!isBattle || targetTrans == null)
            {
                return;
            }

            particleSystemList.Clear();

            GameObject go = NGUITools.GetRoot(targetTrans.gameObject);
            if (go == null)
                return;

            bool flag = false;

            var systemGuider = txObj.GetComponent<ParticleSystem>();

            ParticleSystem[] tmpSystems = go.GetComponentsInChildren<ParticleSystem>();
            foreach (var item in tmpSystems)
            {
                var par = new CustomParticle();
                par.par = item;
                par.isPlaying = true;
                particleSystemList.Add(par);

                par.par.Play();

                if (item == systemGuider)
                {
                    flag = true;
                }
            }

            if (!flag)
            {
                var par = new CustomParticle();
                par.par = systemGuider;
                par.isPlaying = true;
                particleSystemList.Add(par);

                par.par.Play();
            }
        }

        /// <summary>
        /// Steps each listed system by real time, independent of Time.timeScale, so effects keep
        /// moving while the battle is paused.
        /// </summary>
        private void UpdateParticle()
        {
            if (!isBattle)
            {
                return;
            }

            if (targetTrans == null)
            {
                return;
            }

            foreach (var item in particleSystemList)
            {
                if (item.par != null)
                {
                    PlayParticle(item);
                }
            }
        }

        /// <summary>
        /// Simulate advances by the real time since this particle's last step, without restarting.
        /// timeAtLastFrame starts at 0, so the first step covers the whole time since startup.
        /// </summary>
        private void PlayParticle(CustomParticle cusPar)
        {
            if (cusPar.isPlaying)
            {
                cusPar.timeAtCurrentFrame = Time.realtimeSinceStartup;
                cusPar.deltaTime = cusPar.timeAtCurrentFrame - cusPar.timeAtLastFrame;

                cusPar.par.Simulate(cusPar.deltaTime, true, false);

                cusPar.timeAtLastFrame = Time.realtimeSinceStartup;
            }
        }

        /// <summary>
        /// Sets the clip position by hand from real time: for a 2 s clip at 0.5 s progress,
        /// normalizedTime is 0.25. Past the clip length, a looping clip restarts at 0 and any other
        /// clip stops.
        /// </summary>
        private void UpdateAnimation()
        {
            if (targetTrans == null)
            {
                return;
            }

            if (isPlayHandAnimation)
            {

                aimationTimeAtCurrentFrame = Time.realtimeSinceStartup;
                deltaTime = aimationTimeAtCurrentFrame - animationTimeAtLastFrame;
                animationTimeAtLastFrame = aimationTimeAtCurrentFrame;
                progressTime += deltaTime;
                curAnimationState.normalizedTime = progressTime / curAnimationState.length;

                animation.Sample();

                if (progressTime >= curAnimationState.length)
                {
                    if (curAnimationState.wrapMode != WrapMode.Loop)
                    {
                        isPlayHandAnimation = false;
                    }
                    else
                    {
                        progressTime = 0;
                    }
                }

            }
        }

        /// <summary>
        /// The hand is a child of this panel, not of the target; the local variable only shadows
        /// the field.
        /// </summary>
        private void initAnimation()
        {
            Transform targetTrans = FindChild("hand", cachedTransform);

            if (targetTrans)
            {

                animation = targetTrans.gameObject.animation;

                if (animation != null)
                {
                    curAnimationState = animation[HAND_ANIMATION];
                    if (curAnimationState)
                    {
                        animation.Play(HAND_ANIMATION);
                        isPlayHandAnimation = true;
                    }
                }

            }

        }

        /// <summary>
        /// Keeps the hand reference for updateDragHand and stops its clip so the clip does not
        /// override the manual movement.
        /// </summary>
        private void initHandMoving()
        {
            handTrans = FindChild("hand", cachedTransform);

            if (handTrans)
            {
                animation = handTrans.gameObject.animation;
                if (animation != null)
                {
                    animation.Stop();
                    isPlayHandAnimation = false;
                }
            }
        }

        /// <summary>
        /// Only hero-dependent targets (first entry 2, or third entry 4) are checked; it returns
        /// false when re-resolving the raw string gives a name other than the current targetName.
        /// </summary>
        private bool checkHeroShow()
        {
            int index2 = 2;
            int index4 = 4;

            List<string> list = LJStringConverter.StringToList<string>(this.circlePositionName);
            if ((list.Count > 1 && list[0].Equals(index2.ToString()))
                || (list.Count > 3 && list[2].Equals(index4.ToString())))
            {
                if (getTargetName(circlePositionName).Equals(this.targetName))
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }

            return true;
        }

        /// <summary>
        /// Looks up the recorded panel root again by name under this panel's NGUI root; it returns
        /// false when it is gone or when no panel or target name is set.
        /// </summary>
        private bool checkPanelIsFind()
        {
            if (string.IsNullOrEmpty(panelName) || string.IsNullOrEmpty(targetName))
            {
                return false;
            }

            if (rootTrans != null)
            {
                rootTrans = LJUIUtils.Instance.FindChild(rootTrans.name, NGUITools.GetRoot(cachedTransform.gameObject).transform, false);
            }

            if (this.rootTrans == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Toggles every UIDragScrollView under the target's parent, siblings included, so dragging
        /// on them does not scroll the list while the guide points at an item; OnUIClickEvent turns
        /// them back on.
        /// </summary>
        private void SetBtnDragScrollViewEnable(Transform trans, bool isEnable)
        {
            if (trans == null)
            {
                return;
            }

            btnDragScrolViewList.Clear();

            UIDragScrollView[] uiDragViews = trans.parent.GetComponentsInChildren<UIDragScrollView>();

            for (int i = 0; i < uiDragViews.Length; i++)
            {
                btnDragScrolViewList.Add(uiDragViews[i]);
                if (uiDragViews[i] != null)
                {
                    uiDragViews[i].enabled = isEnable;
                }
            }
        }

        /// <summary>
        /// Compares resource ids. The main panels are exempt; otherwise the guider hides unless
        /// LJUIManager.CheckTopPanel returns 1 for a city guide or 2 for any other guide.
        /// </summary>
        private void checkTopPanel()
        {
            if (targetTrans == null)
            {
                return;
            }

            string tempPanelName = MainAssistPanelName;
            string tempPortPanelName = PortraitPanelName;
            string tempMainPanelName = MainPanelName;
            string tempPanelName2 = panelName;

            tempPanelName = LJGame.Instance.ResMgr().GetResIdByName(MainAssistPanelName).ToString();
            tempPortPanelName = LJGame.Instance.ResMgr().GetResIdByName(PortraitPanelName).ToString();
            tempMainPanelName = LJGame.Instance.ResMgr().GetResIdByName(MainPanelName).ToString();
            tempPanelName2 = LJGame.Instance.ResMgr().GetResIdByName(panelName).ToString();

            if (tempPanelName2.CompareTo(tempPanelName) == 0 || tempPanelName2.CompareTo(tempPortPanelName) == 0
                || tempPanelName2.CompareTo(tempMainPanelName) == 0)
            {
                return;
            }

            int index = LJUIManager.CheckTopPanel(tempPanelName2);
            if (isCity)
            {
                if (index != 1)
                {
                    hideGuider();
                }
            }
            else
            {
                if (index != 2)
                {
                    hideGuider();
                }

            }


        }

        #endregion

        /// <summary>
        /// If scaling has not finished, destruction is deferred by setting delayDestroy. Otherwise
        /// the backdrop and the drag clone are destroyed before the base cleanup.
        /// </summary>
        public override void Destroy()
        {
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }

            if (backUpTexture != null)
            {
                backUpTexture = null;
            }

            if (backUpTrans != null)
            {
                Object.Destroy(backUpTrans.gameObject);
            }
            backUpTrans = null;

            handTrans = null;

            if (txNewObj != null)
            {
                GameObject.Destroy(txNewObj.gameObject);
            }
            txNewObj = null;

            base.Destroy();
        }
        #region Nested type: CustomParticle

        /// <summary>
        /// Per-system timing state that PlayParticle uses to step a ParticleSystem by real time.
        /// </summary>
        private class CustomParticle
        {
            public float deltaTime;

            public bool isPlaying;

            public ParticleSystem par;

            public float timeAtCurrentFrame;

            public float timeAtLastFrame;
        }
        #endregion
    }
}
