/*
 * Mirrors one LogicFighter on screen. The constructors subscribe to the logic fighter's events,
 * and Destroy detaches them. The handlers turn each event into animations, skill, buff and
 * special-damage actions, floating HUD text, fight-UI updates, a head blood bar and shader
 * changes. Two update paths drive it: UpdateLogic runs once per logic tick for actions, animation
 * speed, facing and final-skill state. UpdateGame(t) runs per rendered frame to interpolate
 * position and to advance the timed visuals (blood bar, hit flash, scale pulse, knock-up arc,
 * death fade). Material overrides are kept as per-property stacks so each one can be undone by the
 * id it returned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cymevel.Mercenary2;
using Cymevel.Mercenary2.Resource;
using Cymevel.Mercenary2.Logic.Battle;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Entity;
using Cymevel.Mercenary2.Entity.Character;
using Cymevel.Mercenary2.Entity.DemageTexture;
using Cymevel.Mercenary2.Sound;
using Cymevel.Mercenary2.Effect;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.UI.Data;
using LogicBattleTool;
using LogicBattleTool.Math;
using Cymevel.Mercenary2.Message;

namespace Cymevel.Mercenary2.Character.Mercenary.Fighter
{
    /// <summary>
    /// Relies on LJMercenary for the entity, Load and Unload calls used throughout. Most handlers
    /// check entity for null because the model arrives through a load callback.
    /// </summary>
    public class LJFighter : LJMercenary
    {
        /// <summary>
        /// Blood bar height as a fraction of the screen height. InitHeadBloodBar multiplies it by
        /// the view height at distance 1; with a 60 degree field of view that is 1.155 * 0.015 ≈
        /// 0.0173, about 1.5% of the screen.
        /// </summary>
        private const float screenScale = 0.015f;
        /// <summary>
        /// Width-to-height ratio of the back quad. It is slightly wider than barAsp, so the back
        /// frames the bar on both sides.
        /// </summary>
        private const float backAsp = 8.4f;
        private const float barAsp = 8f;
        private const float demageWaitTime = 0.15f;
        /// <summary>
        /// Seconds for the hit tint to rise to full and again to fall back, so one flash lasts
        /// twice this (0.2 s).
        /// </summary>
        private const float hitColorTime = 0.1f;
        /// <summary>
        /// Seconds of alpha fade that follow deadWaitTime before a dead fighter is fully
        /// transparent.
        /// </summary>
        private const float deadAlphaTime = 1.5f;

        public ushort StandPosition;
        private bool isLoadOver;
        /// <summary>
        /// Time.time when targetDirection last changed. UpdateGame slerps from forward toward
        /// targetDirection for 0.3 s after it.
        /// </summary>
        private float rotationBeginTime;
        /// <summary>
        /// Move flag from the previous logic tick, so UpdateAnimation reacts only to the start and
        /// stop edges of movement.
        /// </summary>
        private bool lastFrameMove;
        /// <summary>
        /// Set when a skill ends while logic time is frozen. UpdateAnimation replays
        /// OnFighterSkillEnd once time moves again.
        /// </summary>
        private bool pauseSkillEnd;
        /// <summary>
        /// Copied from the monster table in InitMonster. When set, UpdateGame and UpdateDirect
        /// leave the facing untouched.
        /// </summary>
        private bool dontRotation;
        /// <summary>
        /// When set, UpdateGame never writes the entity position.
        /// </summary>
        private bool dontMove;
        /// <summary>
        /// The four blood bar textures load through callbacks that set these flags. The bar is
        /// positioned and its material is written only after all four are true.
        /// </summary>
        private bool loadBloodBarBackTexture;
        private bool loadBloodBarMiddleTexture;
        private bool loadBloodBarTexture;
        private bool loadBloodBarMiddleTextureCure;
        private LJEntityDemageTexture bloodBarBackTexture;
        private LJEntityDemageTexture bloodBarMiddleTexutre;
        private LJEntityDemageTexture bloodBarMiddleTexutreCure;
        private LJEntityDemageTexture bloodBarTexture;
        private GameObject bloodBarBackGameObject;
        private GameObject bloodBarGameObject;
        /// <summary>
        /// Height of the "head" node above the entity position, measured in OnFightBegin and halved
        /// for bosses. The blood bar and the HUD text anchor sit at this height.
        /// </summary>
        private float headHeight;
        /// <summary>
        /// Time.time of the last HP change. The bar stays fully visible for barShowTime after it,
        /// then fades over barDisappearTime.
        /// </summary>
        private float hpChangeTime;
        /// <summary>
        /// Seconds the trailing middle segment takes to reach its target: twice the HP fraction
        /// difference, with a floor of 0.5. For example, a 0.6 change takes 1.2 s and a 0.1 change
        /// takes 0.5 s.
        /// </summary>
        private float middleTime;
        /// <summary>
        /// Counts down by Time.deltaTime in UpdateDemageWait and is clamped at zero.
        /// </summary>
        private float demageCurWaitTime;
        /// <summary>
        /// Set in OnFightEnd. Damage arriving afterwards still updates the UI and HUD text but no
        /// longer restarts the blood bar animation.
        /// </summary>
        private bool isFightEnd;
        /// <summary>
        /// Hit flash state. OnFighterSuffer sets it with hitStartTime, and UpdateHitColor clears it
        /// after 2 * hitColorTime.
        /// </summary>
        private bool needUpdateHitColor;
        /// <summary>
        /// Makes the death shader swap happen once per death. OnFighterRebirth resets it.
        /// </summary>
        private bool changeDeadShader;
        private float hitStartTime;
        private LJBattleEffect killEffect;
        private LJSound deadSound;
        /// <summary>
        /// Scale pulse state, timed on the logic ActionTime rather than on Time.time.
        /// </summary>
        private bool needUpdateScale;
        private float scaleStartTime;
        /// <summary>
        /// Knock-up arc state. While it runs, UpdateGame keeps the entity's current height instead
        /// of snapping to the ground.
        /// </summary>
        private bool needUpdataBlow;
        private float blowStartTime;
        private float blowTime;
        private float blowStartY;
        private float blowHeight;
        /// <summary>
        /// Remembers the highlight state, so SetShader appends the "_TimeStop" suffix to any shader
        /// override applied during a highlight.
        /// </summary>
        private bool changeTimeStopShader;
        /// <summary>
        /// Base model id. OnRechangeModel reloads it to undo a transformation.
        /// </summary>
        private int modelId;
        /// <summary>
        /// Last final-skill availability sent to the UI. UpdateCanUseSkill sends only changes.
        /// </summary>
        public bool canUseSkill;
        public int TabId;
        public int DeadVoiceId;
        public uint dropMoney;
        public EDropCenter dropAtCenter;
        /// <summary>
        /// World position taken before a model swap reload and restored in the load callback, so
        /// the new model appears where the old one stood.
        /// </summary>
        private Vector3 changeOrgPosition;
        private LJHUDText mHudText;
        /// <summary>
        /// Animation time read at the end of the previous UpdateAnimation. When the logic step
        /// changes, the animation is moved forward from it by hand.
        /// </summary>
        private float lastAnimationTime;
        /// <summary>
        /// One-based slot number derived from the zero-based logic Index. It is refreshed by
        /// OnIndexChange.
        /// </summary>
        public int PositionId = 1;
        /// <summary>
        /// Time of death. It starts at and returns to float.MaxValue, so Time.time - deadTime is
        /// negative and UpdateDead matches no branch outside a fade.
        /// </summary>
        private float deadTime = float.MaxValue;
        /// <summary>
        /// Start direction of the current rotation slerp, re-read from the entity whenever a new
        /// target is set.
        /// </summary>
        private Vector3 forward = Vector3.one;
        private Vector3 targetDirection = Vector3.one;
        /// <summary>
        /// Multiplied into the localScale of the model root's first child after each base model
        /// load.
        /// </summary>
        private float fighterScale = 1f;
        /// <summary>
        /// Blood bar HP fractions. curHp and lastHp are the main and middle segment targets of the
        /// current animation; curHpNow and lastHpNow are the values drawn this frame. A new change
        /// starts from the drawn values.
        /// </summary>
        private float curHp = 1f;
        private float lastHp = 1f;
        private float curHpNow = 1f;
        private float lastHpNow = 1f;
        /// <summary>
        /// True when the last change lost HP (negative amount). UpdateBloodBar then animates the
        /// middle segment; otherwise it animates the main one.
        /// </summary>
        private bool demageOrCure = true;
        /// <summary>
        /// Compared with IsBornLeft to pick the side whose hero panels (HP, energy, death) this
        /// fighter updates in the fight UI.
        /// </summary>
        public bool LeftIsAttacker = true;
        private bool needActiveBloodBar = true;
        /// <summary>
        /// Visible and fading durations of the blood bar. OnFighterDead cuts the visible time to
        /// 0.5 s.
        /// </summary>
        private float barShowTime = 2f;
        private float barDisappearTime = 0.5f;
        /// <summary>
        /// Tint applied as _HitColor; only its alpha changes, as the flash strength from 0 to 1.
        /// </summary>
        private Color hitColor = new Color(0.3f, 0.72f, 0.78f, 0f);
        /// <summary>
        /// Written as _Color by ChangeAlpha; its alpha carries the death fade.
        /// </summary>
        private Color mainColor = new Color(1f, 1f, 1f, 1f);
        /// <summary>
        /// Seconds a dead fighter stays opaque before fading. A SELFKILL death sets it to 1.
        /// </summary>
        private float deadWaitTime = 4f;
        /// <summary>
        /// Scale pulse defaults, replaced by StartScale or EndScale before use.
        /// </summary>
        private float targetScale = 1.3f;
        private float bigTime = 0.5f;
        private float smallTime = 0.5f;
        private float scaleTime = 0.8f;
        /// <summary>
        /// Source of override ids. It is incremented before each use, so the first id handed out is
        /// 2; id 0 marks the baseline entry of each stack.
        /// </summary>
        private int changeShaderId = 1;
        /// <summary>
        /// Override stacks keyed by material property name, or "shader" for shader swaps. Entry 0
        /// holds the value captured before the first override, and the last entry is the one
        /// applied.
        /// </summary>
        private Dictionary<string, List<FighterMaterialInfo>> changeMaterialInfoDate = new Dictionary<string, List<FighterMaterialInfo>>();
        /// <summary>
        /// Maps each live override id to its stack key, so ReChangeMaterial can find the stack from
        /// the id alone.
        /// </summary>
        private Dictionary<int, string> changeKeyDate = new Dictionary<int, string>();
        /// <summary>
        /// Last values seen by UpdateAnimation. A change larger than 0.01 triggers an animator
        /// speed or time update instead of resetting it every tick.
        /// </summary>
        private float lastMoveSpeed = 1f;
        private float lastActionSpeed = 1f;
        private float lastDeltaTime = LogicBattleTool.BattleTool.Instance.FrameTime;
        private FighterAnimationState aniState = FighterAnimationState.STAND;

        public LogicFighter LogicFighterDate { get; private set; }
        public LJSkillActionPlayer ActionPlayer { get; private set; }

        public LJBuffActionPlayer BuffActionPlayer { get; private set; }

        public LJSpecialDemageEventActionPlayer SpecialDemageEventActionPlayer { get; private set; }

        public bool IsPlayer = true;

        /// <summary>
        /// View-side death flag. A WAITREVIVAL death leaves it false, and only OnFighterRebirth
        /// clears it again.
        /// </summary>
        public bool IsDead { get; protected set; }
        /// <summary>
        /// Items spawned as reward boxes around the body when the fighter dies.
        /// </summary>
        public List<LJRewardBoxIcon> dropIcons = new List<LJRewardBoxIcon>();

        public Dictionary<float, LJRewardBoxIcon> allianceDropIcons = new Dictionary<float, LJRewardBoxIcon>();

        /// <summary>
        /// Index is the zero-based slot. This constructor subscribes to every logic event it shows
        /// and starts the model load, with OnLoadFighter as the callback.
        /// </summary>
        public LJFighter(LogicFighter logic, int modelid, int index)
        {
            ActionPlayer = new LJSkillActionPlayer(this);
            BuffActionPlayer = new LJBuffActionPlayer(this);
            SpecialDemageEventActionPlayer = new LJSpecialDemageEventActionPlayer(this);
            IsDead = false;
            PositionId = index + 1;
            aniState = FighterAnimationState.STAND;
            modelId = modelid;
            ActionSpeed = 1f;
            LogicFighterDate = logic;
            // Destroy detaches the matching handlers, so a subscription added here needs a
            // matching removal there.
            logic.OnFighterBuff += OnFighterBuff;
            logic.OnFighterDead += OnFighterDead;
            logic.OnFighterDemage += OnFighterDemage;
            logic.OnFighterDemageImm += OnFighterDemageImm;
            logic.OnFighterSkillAoeHit += OnFighterSkillAoeHit;
            logic.OnFighterSkillBegin += OnFighterSkillBegin;
            logic.OnFighterSkillEnd += OnFighterSkillEnd;
            logic.OnFighterSkillMap += OnFighterSkillMap;
            logic.OnFighterSuffer += OnFighterSuffer;
            logic.OnFighterTeleport += OnFighterTeleport;
            logic.OnFighterEnergyChange += OnFighterEnergyChange;
            logic.OnFighterEnergyChangeValue += OnFighterEnergyChangeValue;
            logic.OnFighterMiss += OnFighterMiss;
            logic.OnFighterKill += OnFighterKill;
            logic.OnFighterChangeModel += OnChangeModel;
            logic.OnFighterRechangeModel += OnRechangeModel;
            logic.OnFighterSpecialDemageEvent += OnSpecialDemageEvent;
            logic.OnFighterReboundShoot += OnReboundShootEvent;
            logic.OnFighterIndexChange += OnIndexChange;
            logic.OnWaiterEnergyChange += OnWaiterEnergyChange;
            logic.OnFighterSuckDamage += OnFighterSuckDamage;
            // InitMonster may run before or after this load completes. OnLoadFighter and
            // InitMonster each apply fighterScale only in their own case.
            Load(modelId, OnLoadFighter);
        }

        public LJFighter(LogicFighter logic, int modelid, int index, bool isAttacker) : this(logic, modelid, index)
        {
            // Runs after the three-argument constructor has subscribed and started loading, and
            // only overrides the side used for UI updates.
            LeftIsAttacker = isAttacker;
        }

        public LJFighter()
        {
            // Builds a standalone instance: a fresh LogicFighter and only the skill action player.
            // No events are subscribed, no model is loaded, and BuffActionPlayer and
            // SpecialDemageEventActionPlayer stay null.
            LogicFighterDate = new LogicFighter(true, 0);
            ActionPlayer = new LJSkillActionPlayer(this);
            BattleMoveSpeed = 1f;
            ActionSpeed = 1f;
        }

        public LJFighter(LogicFighter logic, GameObject go)
        {
            // Wraps an already existing GameObject instead of loading a model. No logic events are
            // subscribed.
            LogicFighterDate = logic;
            ActionPlayer = new LJSkillActionPlayer(this);
            BuffActionPlayer = new LJBuffActionPlayer(this);
            SpecialDemageEventActionPlayer = new LJSpecialDemageEventActionPlayer(this);
            IsDead = false;
            PositionId = LogicFighterDate.Index + 1;
            entity = new LJEntityCharacter();
            entity.SetGameObject(go);
            entity.SetAnimationController();
            aniState = FighterAnimationState.STAND;
            ActionSpeed = 1f;
        }

        public LJFighter(LogicFighter logic)
        {
            // Subscribes like the model-loading constructor but loads nothing and leaves modelId
            // at 0. The entity must be supplied elsewhere before the update paths draw anything.
            LogicFighterDate = logic;
            ActionPlayer = new LJSkillActionPlayer(this);
            BuffActionPlayer = new LJBuffActionPlayer(this);
            SpecialDemageEventActionPlayer = new LJSpecialDemageEventActionPlayer(this);
            IsDead = false;
            PositionId = LogicFighterDate.Index + 1;
            logic.OnFighterBuff += OnFighterBuff;
            logic.OnFighterDead += OnFighterDead;
            logic.OnFighterDemage += OnFighterDemage;
            logic.OnFighterDemageImm += OnFighterDemageImm;
            logic.OnFighterSkillAoeHit += OnFighterSkillAoeHit;
            logic.OnFighterSkillBegin += OnFighterSkillBegin;
            logic.OnFighterSkillEnd += OnFighterSkillEnd;
            logic.OnFighterSkillMap += OnFighterSkillMap;
            logic.OnFighterSuffer += OnFighterSuffer;
            logic.OnFighterTeleport += OnFighterTeleport;
            logic.OnFighterEnergyChange += OnFighterEnergyChange;
            logic.OnFighterEnergyChangeValue += OnFighterEnergyChangeValue;
            logic.OnFighterMiss += OnFighterMiss;
            logic.OnFighterKill += OnFighterKill;
            logic.OnFighterChangeModel += OnChangeModel;
            logic.OnFighterRechangeModel += OnRechangeModel;
            logic.OnFighterSpecialDemageEvent += OnSpecialDemageEvent;
            logic.OnFighterReboundShoot += OnReboundShootEvent;
            logic.OnFighterIndexChange += OnIndexChange;
            logic.OnFighterSuckDamage += OnFighterSuckDamage;
            aniState = FighterAnimationState.STAND;
            ActionSpeed = 1f;
        }

        // 赋值怪物数据
        public void InitMonster(LJDtMonsterTab tab)
        {
            // Takes scale, rotation, movement and drop-placement settings from the monster table.
            // The scale is multiplied into the current child scale, so it must be applied exactly
            // once per loaded model.
            fighterScale = tab.Scale;
            dontRotation = tab.DontRotation;
            dropAtCenter = (EDropCenter)tab.DropAtCenter;
            dontMove = tab.DontMove;
            if (isLoadOver)
            {
                Transform modelTransform = entity.GameObj.transform.GetChild(0).transform;
                modelTransform.localScale = modelTransform.localScale * fighterScale;
            }
         
        }

        public void SetBloodBarVis(bool vis)
        {
            // Hiding takes effect at once. Passing true activates nothing here; UpdateBloodBar
            // shows the bar on the next HP change.
            needActiveBloodBar = vis;
            if (needActiveBloodBar == false)
            {
                if (bloodBarBackGameObject != null)
                {
                    bloodBarBackGameObject.SetActive(false);
                }
                if (bloodBarGameObject != null)
                {
                    bloodBarGameObject.SetActive(false);
                }
            }
        }
        // 战斗开始
        public void OnFightBegin()
        {
            // Needs the model to be loaded, since it reads the entity's forward and its "head"
            // node. It resets the facing targets so no rotation is pending, then builds the blood
            // bar and clears any hit tint.
            isFightEnd = false;
            PlayAnimation("stand", 2, ActionSpeed, 1);
            forward = entity.GetForward().normalized;
            targetDirection = forward;
            GameObject head = entity.FindGameObject("head");
            if (head != null)
            {
                // Without a "head" node, headHeight keeps its previous value (0 on a fresh
                // fighter).
                headHeight = head.transform.position.y - entity.GetPosition().y;
            }
            if (LogicFighterDate.IsBoss)
            {
                headHeight = headHeight / 2;
            }
            // Bosses in dungeon, boss, elite and alliance boss battles get no head bar. Their HP
            // goes to the fight UI's boss bar, written in OnFighterDemage.
            if (LogicFighterDate.IsBoss == false || (LogicFighterDate.BattleInstance.BattleType != BattleType.DUNGEON && LogicFighterDate.BattleInstance.BattleType != BattleType.BOSS
                 && LogicFighterDate.BattleInstance.BattleType != BattleType.EliteFuben && LogicFighterDate.BattleInstance.BattleType != BattleType.AllianceBoss))
            {
                InitHeadBloodBar(LogicFighterDate.IsBornLeft); 
            }
            ChangeHitColorShader(0);

        }

        // 战斗结束
        public void OnFightEnd()
        {
            // isFightEnd is set first so later damage events do not reopen the bar. Unpausing
            // before OnFighterSkillEnd matters, because the animator must run again for the stand
            // animation.
            isFightEnd = true;
            SetPause(false);
            OnFighterSkillEnd();
            BuffActionPlayer.OnDestroy();
            // Backdates the last HP change by barShowTime + barDisappearTime, so the
            // UpdateBloodBar call below finds the visible window already over and hides the bar.
            hpChangeTime = Time.time - barShowTime - barDisappearTime;
            UpdateBloodBar();
            ChangeHitColorShader(0);
            // Replaces any scale pulse in progress with unit scale.
            EndScale();
        }
        
        public void Destroy()
        {
            // Tears down everything this object created: the HUD text, the model, the event
            // handlers, the three action players, both bar objects, the four bar textures and the
            // death sound.
            if (null != mHudText)
            {
                UnityEngine.Object.Destroy(mHudText.gameObject);
                mHudText = null;
            }
            Unload();
   
            LogicFighterDate.OnFighterBuff -= OnFighterBuff;
            LogicFighterDate.OnFighterDead -= OnFighterDead;
            LogicFighterDate.OnFighterDemage -= OnFighterDemage;
            LogicFighterDate.OnFighterDemageImm -= OnFighterDemageImm;
            LogicFighterDate.OnFighterSkillAoeHit -= OnFighterSkillAoeHit;
            LogicFighterDate.OnFighterSkillBegin -= OnFighterSkillBegin;
            LogicFighterDate.OnFighterSkillEnd -= OnFighterSkillEnd;
            LogicFighterDate.OnFighterSkillMap -= OnFighterSkillMap;
            LogicFighterDate.OnFighterSuffer -= OnFighterSuffer;
            LogicFighterDate.OnFighterTeleport -= OnFighterTeleport;
            LogicFighterDate.OnFighterEnergyChange -= OnFighterEnergyChange;
            LogicFighterDate.OnFighterEnergyChangeValue -= OnFighterEnergyChangeValue;
            LogicFighterDate.OnFighterMiss -= OnFighterMiss;
            LogicFighterDate.OnFighterKill -= OnFighterKill; 
            LogicFighterDate.OnFighterChangeModel -= OnChangeModel;
            LogicFighterDate.OnFighterRechangeModel -= OnRechangeModel;
            LogicFighterDate.OnFighterSpecialDemageEvent -= OnSpecialDemageEvent;
            LogicFighterDate.OnFighterReboundShoot -= OnReboundShootEvent;
            LogicFighterDate.OnFighterIndexChange -= OnIndexChange;
            LogicFighterDate.OnFighterSuckDamage -= OnFighterSuckDamage;
            if (ActionPlayer != null)
            {
                ActionPlayer.OnDestroy();
            }
            if(BuffActionPlayer != null)
            {
                BuffActionPlayer.OnDestroy();
            }
            if(SpecialDemageEventActionPlayer != null)
            {
                SpecialDemageEventActionPlayer.OnDestroy();
            }
            if (bloodBarGameObject != null)
            {
                GameObject.Destroy(bloodBarGameObject);
                bloodBarGameObject = null;
            }
            if (bloodBarBackGameObject != null)
            {
                GameObject.Destroy(bloodBarBackGameObject);
                bloodBarBackGameObject = null;
            }
            if (bloodBarBackTexture != null)
            {
                bloodBarBackTexture.Unload();
            }
            if (bloodBarTexture != null)
            {
                bloodBarTexture.Unload();
            }
            if (bloodBarMiddleTexutre != null)
            {
                bloodBarMiddleTexutre.Unload();
            }
            if (bloodBarMiddleTexutreCure != null)
            {
                bloodBarMiddleTexutreCure.Unload();
            }
            if (deadSound != null)
            {
                deadSound.Unload(false);
                deadSound = null;
            }
        }

        private void OnLoadFighter()
        {
            // Scales the model root's first child by fighterScale; for example, a child scale of 1
            // with fighterScale 1.5 becomes 1.5. It then plays the awake action the model may
            // carry.
            isLoadOver = true;
            Transform modelTransform = entity.GameObj.transform.GetChild(0).transform;
            modelTransform.localScale = modelTransform.localScale * fighterScale;
            
            PlayAwakeAction();
        }

        public void UpdateGame(float t)
        {
            // t is the fraction of the way from the previous logic position to the current one.
            // Timed visuals run even for dead fighters, while movement and facing stop once the
            // fighter or its logic is dead.
            if (null == entity)
            {
                return;
            }
            UpdateBloodBar();
            UpdateDemageWait();
            UpdateHitColor();
            UpdateScale();
            UpdataBlow();
            UpdateDead();
            if (IsDead || LogicFighterDate.RevivalState == DeadState.Dead)
            {
                return;
            }
            if (dontMove == false)
            {
                // A logic move longer than sqrt(0.001) ≈ 0.032 units is drawn as a lerp on x and
                // z. The entity keeps its own height, so a knock-up arc is not overwritten.
                if ((LogicFighterDate.Position - LogicFighterDate.LastPosition).SqrLength() > 0.001f)
                {
                    Vector3 lastPosition = LJSingleBattle.Instance.GetPosition(LogicFighterDate.LastPosition.x, LogicFighterDate.LastPosition.y);
                    Vector3 position = LJSingleBattle.Instance.GetPosition(LogicFighterDate.Position.x, LogicFighterDate.Position.y);
                    position = Vector3.Lerp(lastPosition, position, t);
                    entity.SetPosition(position.x, entity.Trans.position.y, position.z);
                }
                else
                {

                    // When standing still, the entity snaps to the logic position; the ground
                    // height is used only when no knock-up arc is running.
                    Vector3 position = LJSingleBattle.Instance.GetPosition(LogicFighterDate.Position.x, LogicFighterDate.Position.y);
                    entity.SetPosition(position.x, needUpdataBlow ? entity.Trans.position.y : position.y, position.z);
                }
                
            }
            if (dontRotation == false)
            {
                // Turns over 0.3 s. For example, 0.15 s after rotationBeginTime the facing is
                // halfway from forward to targetDirection.
                if (Time.time - rotationBeginTime < 0.3f)
                {
                    Vector3 smoothForward = Vector3.Slerp(this.forward, targetDirection, (Time.time - this.rotationBeginTime) / 0.3f).normalized;
                    entity.SetForward(smoothForward.x, smoothForward.y, smoothForward.z);
                }
                else
                {
                    entity.SetForward(targetDirection.x, targetDirection.y, targetDirection.z);
                }
            }
        }

        public void UpdateLogic()
        {
            // Runs once per logic tick. The action players run first, then UpdateAnimation reads
            // the new logic speeds, followed by facing and final-skill availability.
            ActionPlayer.OnUpdate();
            BuffActionPlayer.OnUpdate();
            SpecialDemageEventActionPlayer.OnUpdate();
            UpdateAnimation();
            UpdateDirect();
            UpdateCanUseSkill();
        }
        /// <summary>
        /// 更新道具动作，只清空施法动作
        /// </summary>
        public void UpdateLogicItemUser()
        {
            ActionPlayer.OnUpdate();
        }

        public void UpdateBattleEnd()
        {
            // After the battle ends, the actions and timed visuals keep running, but animation
            // speed, facing, movement and skill state no longer update.
            if(entity == null)
            {
                return;
            }
            ActionPlayer.OnUpdate();
            BuffActionPlayer.OnUpdate();
            SpecialDemageEventActionPlayer.OnUpdate();
            UpdateBloodBar();
            UpdateHitColor();
            UpdateScale();
            UpdataBlow();
            UpdateDead();
        }

        public void UpdateEditor()
        {
            // Advances the logic fighter by the frame time itself, since no battle loop drives it
            // in the editor.
            LogicFighterDate.UpdateEditor(Time.deltaTime);
            ActionPlayer.OnUpdate();
            UpdateScale();
            UpdataBlow();
        }
        /// <summary>
        /// Both are copied from the logic fighter in UpdateAnimation and serve as animation speeds
        /// elsewhere in this class.
        /// </summary>
        public float BattleMoveSpeed { get; private set; }
        public float ActionSpeed { get; private set; }
        public bool IsPlayingAnimation(string ani)
        {
            if (entity == null)
            {
                return false;
            }
            return entity.IsPlaying(ani);
        }
        //ani:动作名称，如:"attack", mode:0停在最后一帧，1一次后返回在第一帧播放, 2循环; speed:播放速度默认1，layer动作层
        public void PlayAnimation(string ani, byte mode, float speed, int layer)
        {
            // Callers pass derived speeds such as 1 / ActionSpeed. An ActionSpeed of 0 yields
            // Infinity, which is dropped here instead of reaching the animator.
            if (float.IsInfinity(speed) || float.IsNaN(speed))
            {
                return;
            }
            if (entity == null)
            {
                return;
            }
            entity.PlayAnim(ani, mode, speed, layer);
        }
        public void StopAllAnimation()
        {
            if (entity == null)
            {
                return;
            }
            entity.StopAnim();
        }
        public void StopAnimation(string ani)
        {
            if (entity == null)
            {
                return;
            }
            entity.StopAnim(ani);
        }
        public void SetAniSpeed(float speed)
        {
            if (entity == null)
            {
                return;
            }
            entity.SetAnimSpeed(speed);
        }
        public void SetAniTime(float t)
        {
            // Same guard as PlayAnimation: a NaN or infinite time leaves the animator unchanged.
            if (float.IsInfinity(t) || float.IsNaN(t))
            {
                return;
            }
            if (entity == null)
            {
                return;
            }
            entity.SetAnimTime(t);
        }
        public float GetAniTime()
        {
            if (entity == null)
            {
                // Without an entity it returns 0, so UpdateAnimation's bookkeeping restarts from
                // 0.
                return 0;
            }
            return entity.GetAnimTime();
        }
        public void SetPause(bool p)
        {
            if (entity == null)
            {
                return;
            }
            entity.SetAnimPause(p);
        }

        private void UpdateAnimation()
        {
            // Run animation speed follows move speed divided by 3; for example, move speed 6 plays
            // run at 2x. Other animations play at 1 / ActionSpeed, so ActionSpeed 2 plays at 0.5x.
            // Speeds are sent only when they change by more than 0.01.
            if (entity == null || IsDead || LogicFighterDate.RevivalState == DeadState.Dead)
            {
                return;
            }
            BattleMoveSpeed = LogicFighterDate.MoveSpeed;
            ActionSpeed = LogicFighterDate.ActionSpeed;
            bool needCheckMoveSpeed = LJMathf.Abs(BattleMoveSpeed - lastMoveSpeed) > 0.01f;
            bool needCheckActionSpeed = LJMathf.Abs(ActionSpeed - lastActionSpeed) > 0.01f;
            bool needCheckDeltaTime = LJMathf.Abs(lastDeltaTime - LogicFighterDate.DeltaTime) > 0.01f;
            lastDeltaTime = LogicFighterDate.DeltaTime;
            lastMoveSpeed = BattleMoveSpeed;
            lastActionSpeed = ActionSpeed;
            float aniTimeFraction = ActionSpeed;
            //更改跑步速度
            if (needCheckMoveSpeed && aniState == FighterAnimationState.RUN)
            {
                // The run speed formula must match the one PlayAnimation uses when the run starts
                // further down, or the speed jumps on the next change.
                aniTimeFraction = BattleMoveSpeed / 3f; 
                SetAniSpeed(aniTimeFraction);
            }
            else if (needCheckActionSpeed && aniState != FighterAnimationState.RUN)//普通动作
            {
                SetAniSpeed(1f / aniTimeFraction);
            }
            //暂停动作
            if (needCheckDeltaTime)
            {
                // A logic step that changes by more than 0.01 either freezes or resumes the
                // animator. For example, DeltaTime 0.05 with fraction 1 gives 0.05, so the
                // animator resumes and moves 0.05 past lastAnimationTime; a step of 0 pauses it.
                float aniTime = LogicFighterDate.DeltaTime * aniTimeFraction;
                if (aniTime < 0.01f)
                {
                    SetPause(true);
                }
                else
                {
                    SetPause(false);
                    SetAniTime(lastAnimationTime + aniTime);
                    // A skill that ended while time was frozen is finished now that time moves
                    // again.
                    if (pauseSkillEnd)
                    {
                        pauseSkillEnd = false;
                        OnFighterSkillEnd();
                    }
                }
            }
            lastAnimationTime = GetAniTime();
            bool move = (LogicFighterDate.Position - LogicFighterDate.LastPosition).SqrLength() > 0.001f;
            // Only the start of self-driven movement starts the run loop; a push marked IfBeMoved
            // does not.
            if (move && !lastFrameMove && !LogicFighterDate.IfBeMoved)
            {
                PlayAnimation("run", 2, BattleMoveSpeed / 3f, FighterAnimationLayer.Run);
                aniState = FighterAnimationState.RUN;
            }
            // Stopping returns to stand, except on a tick where the time step just changed, since
            // that tick only paused or resumed the animator.
            if (!move && lastFrameMove && !needCheckDeltaTime)
            {
                OnStand();
            }
            lastFrameMove = move;
        }
        private void UpdateDirect()
        {
            // Faces the travel direction while CurChangeFighter is set and the main target
            // otherwise. The direction is flattened onto the ground plane. A new rotation starts
            // only for a nonzero direction more than about 2.6 degrees (dot below 0.999) from the
            // current target; a fighter standing still keeps its facing.
            if (LogicFighterDate.IsDead || dontRotation || LogicFighterDate.RevivalState == DeadState.Dead)
            {
                return;
            }
            Vector3 direction = Vector3.zero;
            if (LogicFighterDate.AiController.CurChangeFighter != null)
            {
                //寻路时方向
                LogicBattleTool.Math.Vector2 targetDiretion = LogicFighterDate.Position - LogicFighterDate.LastPosition;
                direction = LJSingleBattle.Instance.GetVector(targetDiretion.x, targetDiretion.y);
            }
            else if (LogicFighterDate.AiController.MainTarget != null)
            {
                LogicBattleTool.Math.Vector2 targetDiretion = LogicFighterDate.AiController.MainTarget.Position - LogicFighterDate.Position;
                direction = LJSingleBattle.Instance.GetVector(targetDiretion.x, targetDiretion.y);
            }
            direction = new Vector3(direction.x, 0, direction.z).normalized;
            float dotResult = Vector3.Dot(direction, targetDirection);
            if ((direction - Vector3.zero).sqrMagnitude > 0.0001f && dotResult < 0.999f)
            {
                forward = entity.GetForward().normalized;
                targetDirection = direction;
                rotationBeginTime = Time.time;
            }

        }

        private void OnFighterTeleport()
        {

        }

        private void OnFighterSkillBegin(LogicSkill skill)
        {
            // Stops everything and restarts the stand loop, then plays the skill's action on top.
            // A final skill is reported to the fight UI, and in a virtual battle skills of the
            // right-side fighters are recorded for guide timing.
            if (IsDead)
            {
                return;
            }
            SetPause(false);
            StopAllAnimation();
            PlayAnimation("stand", 2, ActionSpeed, FighterAnimationLayer.Stand);//大招时，中断移动、攻击、受击动作

            ActionPlayer.PlayAction(skill.ActionId, skill.SkillTarget);
            aniState = FighterAnimationState.ATTACK;
            if (skill.SkillUseType == SkillType.FINAL_SKILL)
            {
                LJUIDataFight.Instance.SetSkillRelease(LogicFighterDate.Index);
            }
            LJVirtaulBattle virtualbattle = LJBattle.Instance as LJVirtaulBattle;
            if (virtualbattle != null && !LogicFighterDate.IsBornLeft)
            {
                LJVirtualGuideTimeManager.Instance.AddVirtualData(skill.Id);
 
            }
        }

        public void OnFighterSkillEnd()
        {
            // If the logic is frozen (step below 0.01), the end is deferred through pauseSkillEnd
            // and replayed by UpdateAnimation once time moves.
            if (entity == null || IsDead)
            {
                return;
            }
            if (LogicFighterDate.DeltaTime < 0.01f)
            {
                pauseSkillEnd = true;
            }
            else
            {
                ActionPlayer.EndAction();
                StopAllAnimation();
                PlayAnimation("stand", 2, ActionSpeed, FighterAnimationLayer.Stand);
            }

        }

        private void OnStand()
        {
            // Ends the run loop and returns to the stand loop, ignoring dead fighters.
            if (IsDead)
            {
                return;
            }
            StopAnimation("run");
            PlayAnimation("stand", 2, ActionSpeed, FighterAnimationLayer.Stand);
            aniState = FighterAnimationState.STAND;
        }

        private void OnFighterSkillMap(LogicBattleTool.Math.Vector2 pos, LogicBattleTool.Math.Vector2 forward, LogicSkill skill)
        {
            ActionPlayer.PlayActionMapEffect(pos, forward, skill);
        }

        private void OnFighterSkillAoeHit(LogicSkill skill, LogicFighter attacker)
        {
            ActionPlayer.playActionAoeHit(skill, attacker);
        }

        private void OnFighterBuff(LogicBuff buff, bool begin)
        {
            // The buff's ActionId identifies the action both when it starts and when it ends.
            if (begin)
            {
                BuffActionPlayer.PlayAction(buff.ActionId);
            }
            else
            {
                BuffActionPlayer.EndAction(buff.ActionId);
            }
        }

        private void OnFighterDemage(int demage, bool critical, LogicBattleTool.DemageShowType showtype)
        {
            // A negative amount is HP lost and a positive one is healing; the HUD shows the
            // positive ones with "+". Zero changes nothing. The fraction divides current HP by
            // rounded max HP; for example, 750 / 1000 = 0.75.
            if (demage == 0)
            {
                return;
            }

            float hpFraction = (float)LogicFighterDate.Hp / LJMath.Round(LogicFighterDate.AttributeFinal[(int)FighterAttribute.MaxHp]);
            // Hero panel HP is updated only for this side's own fighters, never for summons or
            // fighters while CurChangeFighter is set.
            if (LogicFighterDate.IsBornLeft == LeftIsAttacker && LogicFighterDate.SummonMaster == null && LogicFighterDate.AiController.CurChangeFighter == null)
            {
                LJUIDataFight.Instance.SetHeroHp(LogicFighterDate.Index, hpFraction);
            }
            // Only the first right-side boss drives the boss bar in dungeon, boss and alliance
            // boss battles.
            if (!LogicFighterDate.IsBornLeft && LogicFighterDate.IsBoss && LogicFighterDate.Index == 0)
            {
                if (LogicFighterDate.BattleInstance.BattleType == BattleType.BOSS || LogicFighterDate.BattleInstance.BattleType == BattleType.DUNGEON||LogicFighterDate.BattleInstance.BattleType==BattleType.AllianceBoss)
                {
                    LJUIDataFight.Instance.SetBossHp(0, hpFraction); 
                }
            }

            if (!LogicFighterDate.IsBornLeft && LogicFighterDate.IsBoss && LogicFighterDate.BattleInstance.BattleType == BattleType.EliteFuben)
            {
                LJUIDataFight.Instance.SetEliteBossHp(hpFraction);
            }

            if (isFightEnd == false)
            {
                // The values currently drawn become the new start. Damage from 1 to 0.75: lastHp =
                // 1, curHp = 0.75, and the middle segment falls from 1 to 0.75 over 0.5 s. A heal
                // from 0.75 to 0.9: curHp = 0.75, lastHp = 0.9, and the main segment rises under
                // the cure texture.
                demageOrCure = demage < 0;
                if (demage < 0)
                {
                    lastHp = lastHpNow;
                }
                else if (demage > 0)
                {
                    curHp = curHpNow;
                }
                if (loadBloodBarBackTexture && loadBloodBarTexture && loadBloodBarMiddleTexture && loadBloodBarMiddleTextureCure)
                {
                    // The values drawn right now are written before the targets change, so the bar
                    // does not jump on this frame.
                    bloodBarGameObject.renderer.sharedMaterial.SetFloat("_Hp", curHp);
                    bloodBarGameObject.renderer.sharedMaterial.SetFloat("_MiddleHp", lastHp);

                    if (demage < 0)
                    {
                        curHp = hpFraction;
                        bloodBarGameObject.renderer.sharedMaterial.SetTexture("_MiddleTex", bloodBarMiddleTexutre.texture);
                    }
                    else if (demage > 0)
                    {
                        lastHp = hpFraction;
                        bloodBarGameObject.renderer.sharedMaterial.SetTexture("_MiddleTex", bloodBarMiddleTexutreCure.texture);
                    }

                    // For example, a difference of 0.25 gives 0.5 s, while one of 0.1 gives 0.2 s
                    // and is raised to the 0.5 s floor.
                    middleTime = Mathf.Abs(lastHp - curHp) * 2;
                    if (middleTime < 0.5f)
                    {
                        middleTime = 0.5f;
                    }
                }
                // Restarts the visible window even when the bar textures have not finished
                // loading.
                hpChangeTime = Time.time;
            }
            // Damage of type BUFF updates the bars but shows no floating number.
            if (showtype != DemageShowType.BUFF)
            {
                SetHudTextDemage(demage, showtype, critical);
            }
            
        }

        private void OnFighterDemageImm(bool physical)
        {
            // Shows the localized keyword for a physical or a spell immunity.
            if (physical)
            {
                SetHudTextKeyWord("PhysicalImmunity");
            }
            else
            {
                SetHudTextKeyWord("SpellImmunity");
            }
        }

        private void OnFighterMiss()
        {
            SetHudTextKeyWord("Dodge");
        }
        private void OnFighterSuckDamage(string strKey)
        {
            SetHudTextKeyWord(strKey);
        }
        private void OnFighterEnergyChange()
        {
            // Energy is shown as a fraction of the final skill cost; for example, 50 of 100 fills
            // half the panel. The same filter as HP limits it to this side's own non-summon
            // fighters.
            if (LogicFighterDate.IsBornLeft == LeftIsAttacker && LogicFighterDate.SummonMaster == null && LogicFighterDate.AiController.CurChangeFighter == null)
            {
                LJUIDataFight.Instance.SetHeroMp(LogicFighterDate.Index, (float)LogicFighterDate.Ep / LogicBattle.BattleTool.FinalSkillEnergy);
            }

        }

        private void OnWaiterEnergyChange()
        {
            // Updates the bench slot's energy panel for this side while the fighter is alive on
            // the view side.
            if (LogicFighterDate.IsBornLeft == LeftIsAttacker && !IsDead)
            {
                LJUIDataFight.Instance.SetWaitHeroMp(LogicFighterDate.Index, (float)LogicFighterDate.Ep / LogicBattle.BattleTool.FinalSkillEnergy);
            }
        }
        private void OnFighterEnergyChangeValue(int Energy)
        {
            // After the panel update, the same fighters also get the gained amount as floating
            // text with the ENERGYITEM style (size 24 when positive).
            if (LogicFighterDate.IsBornLeft == LeftIsAttacker && LogicFighterDate.SummonMaster == null && LogicFighterDate.AiController.CurChangeFighter == null)
            {
                LJUIDataFight.Instance.SetHeroMp(LogicFighterDate.Index, (float)LogicFighterDate.Ep / LogicBattle.BattleTool.FinalSkillEnergy);
            }
            if (LogicFighterDate.IsBornLeft == LeftIsAttacker && LogicFighterDate.SummonMaster == null && LogicFighterDate.AiController.CurChangeFighter == null)
            {
                SetHudTextDemage(Energy, LogicBattleTool.DemageShowType.ENERGYITEM, false);
            }
        }

        private void OnFighterSuffer()
        {
            // The hit animation is skipped while the animator is paused. The state change and the
            // hit flash still start, so the flash also shows during a freeze.
            if (entity != null && entity.GetPause() == false)
            {
                PlayAnimation("suffer", 1, 1 / ActionSpeed, FighterAnimationLayer.Suffer);
            }
            aniState = FighterAnimationState.SUFFER;
            needUpdateHitColor = true;
            hitStartTime = Time.time;
        }

        public void OnFighterDead(int id, DeadType deadType)
        {
            // A WAITREVIVAL death only plays the die animation; the fighter stays not dead here
            // and gets no fade, drops or UI death. BEKILL plays die. SELFKILL stands and fades
            // after 1 s instead of 4. Summons skip the money, drop and hero panel steps below.
            SetPause(false);
            ActionPlayer.EndAction();
            BuffActionPlayer.OnDestroy();
            if (deadType == DeadType.WAITREVIVAL)
            {
                PlayAnimation("die", 3, 1, FighterAnimationLayer.Dead);
                return;
            }
            if (deadType == DeadType.BEKILL)
            {
                PlayAnimation("die", 3, 1, FighterAnimationLayer.Dead);
            }
            else if (deadType == DeadType.SELFKILL)
            {
                deadWaitTime = 1f;
                PlayAnimation("stand", 2, ActionSpeed, FighterAnimationLayer.Stand);
            }

            IsDead = true;
            deadTime = Time.time;

            CloseParticle();

            SpecialDeadEffect(id);

            DeadVoice();

            // A dying fighter's bar shows for 0.5 s, fades over 0.5 s, and its middle segment
            // catches up in 0.2 s.
            barShowTime = 0.5f;
            barDisappearTime = 0.5f;
            middleTime = 0.2f;
            if (LogicFighterDate.SummonMaster != null)
            {
                return;
            }
            if (dropMoney > 0)
            {
                // Money is credited only when the current battle is a PVE battle.
                LJPVEBattle battle = LJBattle.Instance as LJPVEBattle;
                if (battle != null)
                {
                    battle.OnDropMoney((int)dropMoney);
                }
            }
            //掉落道具
            if (dropIcons != null && dropIcons.Count > 0)
            {
                for (int i = 0; i < dropIcons.Count; i++)
                {
                    // Each box spawns at the body, at ground height when a knock-up is in
                    // progress, or at a fixed battle point chosen by dropAtCenter. CENTER is the
                    // midpoint of both side centers. Each box is then offset randomly by up to 2
                    // units along x and z.
                    Vector3 bornPosition = entity.GameObj.transform.position;
                    if (needUpdataBlow)
                    {
                        bornPosition = new Vector3(bornPosition.x, blowStartY, bornPosition.z);
                    }
                    if (dropAtCenter == EDropCenter.RIGHT_CENTER)
                    {
                        bornPosition = LJSingleBattle.Instance.GetPosition(LogicBattleTool.BattleTool.Instance.RightCenter.x, LogicBattleTool.BattleTool.Instance.RightCenter.y);
                    }
                    else if (dropAtCenter == EDropCenter.LEFT_CENTER)
                    {
                        bornPosition = LJSingleBattle.Instance.GetPosition(LogicBattleTool.BattleTool.Instance.LeftCenter.x, LogicBattleTool.BattleTool.Instance.LeftCenter.y);
                    }
                    else if (dropAtCenter == EDropCenter.CENTER)
                    {
                        bornPosition = LJSingleBattle.Instance.GetPosition((LogicBattleTool.BattleTool.Instance.RightCenter.x + LogicBattleTool.BattleTool.Instance.LeftCenter.x) / 2, (LogicBattleTool.BattleTool.Instance.RightCenter.y + LogicBattleTool.BattleTool.Instance.LeftCenter.y) / 2);
                    }
                    LJRewardBoxManager.Instance.ShowBox(dropIcons[i].Id, dropIcons[i].Quality, dropIcons[i].IsFull, bornPosition + Vector3.right * UnityEngine.Random.Range(-2f, 2f) + Vector3.forward * UnityEngine.Random.Range(-2f, 2f), dropIcons[i].ItemId);
                }
            }


            if (LogicFighterDate.IsBornLeft == LeftIsAttacker)
            {
                LJUIDataFight.Instance.SetHeroDead(LogicFighterDate.Index);
            }
        }

        public void OnFighterRebirth()
        {
            // A transformed fighter gets its base model back first. The death flags are then
            // cleared so the next death fades again, and the model is made opaque with its normal
            // shader.
            if (IsDead && LogicFighterDate.changeModelIds.Count > 0)
            {
                OnRechangeModel();
            }
            IsDead = false;
            changeDeadShader = false;
            StopAllAnimation();
            PlayAnimation("stand", 3, 1, FighterAnimationLayer.Stand);
            if (entity != null)
            {
                ChangeAlphaShader(false);
                ChangeAlpha(1);
            }
        }

        private void OnLoadKillEffect()
        {
            // Nothing happens if the effect or its entity is gone. Otherwise the effect is placed
            // at the fighter's current position.
            if (killEffect == null || killEffect.entity == null)
            {
                return;
            }
            killEffect.Init(5f, LogicFighterDate, this);
            killEffect.entity.GameObj.transform.position = entity.GetPosition();
        }

        private void OnLoadKillEffectBody()
        {
            if (killEffect == null || killEffect.entity == null)
            {
                return;
            }
            // Copies the fighter's skinned mesh texture onto every mesh of the effect so the
            // effect shows this fighter's look, then hides the real model.
            killEffect.Init(5f, LogicFighterDate, this);
            killEffect.entity.GameObj.transform.position = entity.GetPosition();
            MeshRenderer[] meshRenderers = killEffect.entity.GameObj.GetComponentsInChildren<MeshRenderer>();
            SkinnedMeshRenderer skinnedMeshRenderer = entity.GameObj.GetComponentInChildren<SkinnedMeshRenderer>();
            if (skinnedMeshRenderer != null)
            {
                for (int i = 0; i < meshRenderers.Length; i++)
                {
                    if (meshRenderers[i] != null)
                    {
                        meshRenderers[i].material.mainTexture = skinnedMeshRenderer.sharedMaterial.mainTexture;
                    }
                }
            }
            //隐藏玩家
            entity.GameObj.SetActive(false);
        }

        private void OnLoadSound()
        {
            // Plays the death voice as soon as its load callback fires.
            if (deadSound != null)
            {
                deadSound.Play();
            }
        }

        public void OnFighterSkillEndEditor()
        {
            OnFighterSkillEnd();
        }

        public void OnFighterSufferEditor()
        {
            OnFighterSuffer();
        }

        public void SetHudTextDemage(int d, LogicBattleTool.DemageShowType showtype, bool bCritical)
        {
            // Creates the floating text lazily on first use. NGUITools.AddChild instantiates a
            // copy of the temporary object under the HUD root, and the template is destroyed right
            // away. The copy follows a "Target" node placed headHeight + 0.5 above the model.
            // Scenes must contain cameras named BattleCamera and UICamera.
            if (null == mHudText)
            {
                GameObject hudTextGo = new GameObject("HudText");
                hudTextGo.layer = 8;
                GameObject goLLD = NGUITools.AddChild(LJHUDRoot.go, hudTextGo);
                goLLD.transform.localPosition = Vector3.zero;
                UnityEngine.Object.Destroy(hudTextGo);
                hudTextGo = null;
                mHudText = goLLD.AddComponent<LJHUDText>();
                GameObject target = new GameObject("Target");
                target.transform.parent = entity.GameObj.transform;
                target.transform.localPosition = Vector3.up * (headHeight + 0.5f);
                target.transform.localRotation = Quaternion.identity;
                LJUIFollowTarget follow = goLLD.AddComponent<LJUIFollowTarget>();
                follow.target = target.transform;
                follow.gameCamera = GameObject.Find("BattleCamera").GetComponent<Camera>();
                follow.uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
            }
            // The text is the number plus the enum name for the four special types. Positive
            // amounts get "+" and size 23, or 24 for energy; others stay 22. For example, -120
            // REBOUND shows "-120REBOUND" at 22, and 30 ENERGYITEM shows "+30" at 24.
            int hudTextSize = 22;
            string txtResult = d.ToString();
            switch(showtype)
            {
                case DemageShowType.CONNECT:
                    txtResult += DemageShowType.CONNECT.ToString();
                    break;
                case DemageShowType.REBOUND:
                    txtResult += DemageShowType.REBOUND.ToString();
                    break;
                case DemageShowType.REFRACTION:
                    txtResult += DemageShowType.REFRACTION.ToString();
                    break;
                case DemageShowType.SPUTTERING:
                    txtResult += DemageShowType.SPUTTERING.ToString();
                    break;
            }
            if (d > 0)
            {
                hudTextSize = showtype == DemageShowType.ENERGYITEM ? 24 : 23;
                txtResult = "+" + txtResult;
            }
            mHudText.Add(txtResult, Color.blue, 0.3f, hudTextSize, bCritical);
        }

        public void SetHudTextKeyWord(string strKeyWord)
        {
            // Same lazy creation as SetHudTextDemage. The keyword is looked up in the language
            // table, and its row supplies both the text and the font size. An unknown keyword
            // shows nothing, but the HUD object is still created.
            if (null == mHudText)
            {
                GameObject hudTextGo = new GameObject("HudText");
                hudTextGo.layer = 8;
                GameObject goLLD = NGUITools.AddChild(LJHUDRoot.go, hudTextGo);
                goLLD.transform.localPosition = Vector3.zero;
                UnityEngine.Object.Destroy(hudTextGo);
                hudTextGo = null;
                mHudText = goLLD.AddComponent<LJHUDText>();
                GameObject target = new GameObject("Target");
                target.transform.parent = entity.GameObj.transform;
                target.transform.localPosition = Vector3.up * (headHeight + 0.5f);
                target.transform.localRotation = Quaternion.identity;
                LJUIFollowTarget follow = goLLD.AddComponent<LJUIFollowTarget>();
                follow.target = target.transform;
                follow.gameCamera = GameObject.Find("BattleCamera").GetComponent<Camera>();
                follow.uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
            }
            LJDtCLanguageCnTab tab = LJUIUtils.Instance.GetLanTab(strKeyWord);
            if (tab != null)
            {
                mHudText.Add(tab.KeyShow, Color.blue, 0.3f, tab.ExampleID, false);
            }

        }

        public void OnFighterKill()
        {
            // Shows a different energy keyword for left-born and right-born fighters.
            if (LogicFighterDate.IsBornLeft)
            {
                SetHudTextKeyWord("EnergySelf");
            }
            else
            {
                SetHudTextKeyWord("EnergyEnemy");
            }
        }

        public void OnChangeModel(int id)
        {
            // Saves the current position and loads the other model. OnChangeModelLoaded restores
            // the position but does not apply fighterScale. The facing set here uses the pending
            // target direction.
            if (entity != null)
            {
                changeOrgPosition = entity.GameObj.transform.position;
                Load(id, OnChangeModelLoaded);
                entity.SetForward(targetDirection.x, targetDirection.y, targetDirection.z);
            }
        }

        public void OnRechangeModel()
        {
            // Reloads the base model. OnReChangeModelLoaded restores the position and applies
            // fighterScale again.
            if (entity != null)
            {
                changeOrgPosition = entity.GameObj.transform.position;
                Load(modelId, OnReChangeModelLoaded);
                entity.SetForward(targetDirection.x, targetDirection.y, targetDirection.z);
            }
        }

        private void OnReChangeModelLoaded()
        {
            if (entity != null)
            {
                entity.GameObj.transform.position = changeOrgPosition;
                Transform modelTransform = entity.GameObj.transform.GetChild(0).transform;
                modelTransform.localScale = modelTransform.localScale * fighterScale;
                PlayAwakeAction();
            }
        }

        private void OnChangeModelLoaded()
        {
            if (entity != null)
            {
                entity.GameObj.transform.position = changeOrgPosition;
                PlayAwakeAction();
            }
        }

        private void PlayAwakeAction()
        {
            // A model may carry an LJFighterAwakeAction component; when present, its action plays
            // through the buff action player as an Editor action.
            LJFighterAwakeAction awakeAction = entity.GameObj.GetComponent<LJFighterAwakeAction>();
            if (awakeAction != null)
            {
                BuffActionPlayer.PlayAction(awakeAction.AwakeActionId, LJSkillAction.ActionTypeEnum.Editor);
            }
        }

        public void OnSpecialDemageEvent(LogicFighter target, SpecialDemageEventType type)
        {
            // Each event type maps to a fixed special action id played against the target. The two
            // parry types also show a resistance keyword.
            switch (type)
            {
                case SpecialDemageEventType.SPUTTERING://溅射
                    SpecialDemageEventActionPlayer.PlaySpecialDemageEventAction(20001, target);
                    break;
                case SpecialDemageEventType.REBOUND://反弹
                    SpecialDemageEventActionPlayer.PlaySpecialDemageEventAction(20002, target);
                    break;
                case SpecialDemageEventType.PARRY_PHYSICAL://物理免伤
                    SetHudTextKeyWord("PhysicalResistance");
                    SpecialDemageEventActionPlayer.PlaySpecialDemageEventAction(20003, target);
                    break;
                case SpecialDemageEventType.PARRY_MAGIC://法术免伤
                    SetHudTextKeyWord("SpellResistance");
                    SpecialDemageEventActionPlayer.PlaySpecialDemageEventAction(20004, target);
                    break;
                case SpecialDemageEventType.REFRACTION://折射
                    SpecialDemageEventActionPlayer.PlaySpecialDemageEventAction(20005, target);
                    break;
                case SpecialDemageEventType.SUCK_BLOOD:
                    SpecialDemageEventActionPlayer.PlaySpecialDemageEventAction(20006, target);
                    break;
                case SpecialDemageEventType.DEMAGE_CONNECT:
                    SpecialDemageEventActionPlayer.PlaySpecialDemageEventAction(20007, target);
                    break;
                case SpecialDemageEventType.SOUL_CONNECT:
                    SpecialDemageEventActionPlayer.PlaySpecialDemageEventAction(20008, target);
                    break;
                default:
                    break;
            }
        }
        public void OnReboundShootEvent(LogicFighter target, int id)
        {
            // The action id comes straight from the logic event.
            SpecialDemageEventActionPlayer.PlaySpecialDemageEventAction(id, target);
        }

        public void OnIndexChange()
        { 
            // Keeps the one-based slot in step with the logic Index after fighters are reordered.
            PositionId = LogicFighterDate.Index + 1;
        }
        

        public void UpdateCanUseSkill()
        {
            // Only left-born fighters report skill availability. The UI is told only when
            // availability flips, and in a virtual dungeon battle the guide hears when energy
            // becomes full, with the slot index as text.
            if (!LogicFighterDate.IsBornLeft)
            {
                return;
            }
            bool useFinalSkill = LogicFighterDate.AiController.CanUseFinalSkill();
            if (canUseSkill != useFinalSkill)
            {
                if (useFinalSkill)
                {
                    LJUIDataFight.Instance.SetSkillState(LogicFighterDate.Index,LJUISkillState.Enable );
                    LJDungeonsBattle dunbat = LJBattle.Instance as LJDungeonsBattle;
                    if(dunbat!=null)
                    {
                        if (dunbat.IsVirtualBattle)
                        {
                            LJUIUtils.Instance.SendMsgToGuideManager(GuideTriggerType.EmergyFull, LogicFighterDate.Index.ToString());
                        }
                    }
                }
                else
                {
                    LJUIDataFight.Instance.SetSkillState(LogicFighterDate.Index, LJUISkillState.Disable);
                }
                canUseSkill = useFinalSkill;
            }
        }

        //改变角色颜色
        public void ChangeHighLightShader(bool highLight)
        {
            // Highlighting swaps each renderer to the shader named its current name plus
            // "_TimeStop". Removing it strips that suffix, so "X_TimeStop" becomes "X". A shader
            // that cannot be found leaves that renderer unchanged. Writing renderer.material gives
            // each renderer its own material instance.
            if (entity != null && entity.GameObj != null)
            {
                changeTimeStopShader = highLight;
                Renderer[] renders = entity.GameObj.transform.GetComponentsInChildren<Renderer>();
                for (int i = 0; i < renders.Length; i++)
                {
                    if (renders[i] != null && renders[i].sharedMaterial != null)
                    {
                        Shader shader = null;
                        if (highLight)
                        {  
                            shader = Shader.Find(string.Format("{0}{1}", renders[i].sharedMaterial.shader.name, "_TimeStop"));
                        }
                        else
                        {
                            string shaderName = renders[i].sharedMaterial.shader.name;
                            int p = shaderName.IndexOf("_TimeStop");
                            if (p != -1)
                            {
                                string findName = shaderName.Substring(0, p);
                                shader = Shader.Find(findName);
                            }
                        }
                        if (shader != null)
                        {
                            renders[i].material.shader = shader;
                        }
                    }
                }
            }
        }

        public void ChangeHitColorShader(float power)
        {
            // The alpha of hitColor is the flash strength, written as _HitColor to every renderer
            // under the model.
            hitColor.a = power;
            if (entity != null && entity.GameObj != null)
            {
                Renderer[] renders = entity.GameObj.transform.GetComponentsInChildren<Renderer>();
                for (int i = 0; i < renders.Length; i++)
                {
                    if (renders[i] != null && renders[i].sharedMaterial != null)
                    {
                        renders[i].material.SetColor("_HitColor", hitColor);
                    }
                }
            }
        }


        private void ChangeHitColorShaderTransform(Transform t)
        {
            for (int i = 0; i < t.childCount; i++)
            {
                Transform child = t.GetChild(i);
                if (child.renderer != null && child.renderer.sharedMaterial != null)
                {
                    child.renderer.material.SetColor("_HitColor", hitColor);
                }
                ChangeHitColorShaderTransform(child);
            }
        }

        private void ChangeAlpha(float power)
        {

            // Sets the _Color alpha on each renderer below the root, walking children recursively;
            // the root's own renderer is not included.
            mainColor.a = power;
            if (entity.GameObj != null)
            {
                ChangeAlphaTransform(entity.GameObj.transform);
            }
        }
        private void ChangeAlphaTransform(Transform t)
        {
            for (int i = 0; i < t.childCount; i++)
            {
                Transform child = t.GetChild(i);
                if (child.renderer != null && child.renderer.sharedMaterial != null)
                {
                    child.renderer.material.SetColor("_Color", mainColor);
                }
                ChangeAlphaTransform(child);
            }
        }

        //死亡的时候改变模型shader
        private void ChangeAlphaShader(bool dead)
        {
            // Death swaps renderers from the LJNoLightColor shader to its _Dead variant, and
            // rebirth swaps them back. Only exact name matches change, so other shaders are left
            // alone.
            if (entity.GameObj != null)
            {
                ChangeAlphaShaderTransform(entity.GameObj.transform, dead);
            }
        }
        private void ChangeAlphaShaderTransform(Transform t, bool dead)
        {
            for (int i = 0; i < t.childCount; i++)
            {
                Transform child = t.GetChild(i);
                if (dead)
                {
                    if (child.renderer != null && child.renderer.sharedMaterial != null && child.renderer.sharedMaterial.shader.name == "Cymevel/LJNoLightColor")
                    {
                        child.renderer.material.shader = Shader.Find("Cymevel/LJNoLightColor_Dead");
                    }
                }
                else
                {
                    if (child.renderer != null && child.renderer.sharedMaterial != null && child.renderer.sharedMaterial.shader.name == "Cymevel/LJNoLightColor_Dead")
                    {
                        child.renderer.material.shader = Shader.Find("Cymevel/LJNoLightColor");
                    }
                }
                ChangeAlphaShaderTransform(child, dead);
            }
        }

        private void CloseParticle()
        {
            // Deactivates every child object that carries a legacy ParticleEmitter or a
            // ParticleSystem.
            if (entity != null && entity.GameObj != null)
            {
                CloseParticleTransform(entity.GameObj.transform);
            }
        }
        //特殊死亡的情况
        private void SpecialDeadEffect(int id)
        {
            // A fighter dying with buff key 141 is hidden and replaced by an effect placed at its
            // position. Otherwise, death id 24 loads an effect that takes over the body's texture.
            // Both effects are registered with the battle.
            if (LJSingleBattle.Instance == null)
            {
                return;
            }
            bool ifSpecialDead = LogicFighterDate.BuffController.GetBuffDic().ContainsKey(141); 
            if (ifSpecialDead)
            {
                //击飞消失的特殊效果
                entity.GameObj.SetActive(false);
                killEffect = new LJBattleEffect();
                killEffect.Load(140248, OnLoadKillEffect, true);
                LJSingleBattle.Instance.AddEffect(killEffect);
            }
            else if (id == 24)
            {
                killEffect = new LJBattleEffect();
                killEffect.Load(140215, OnLoadKillEffectBody, true);
                LJSingleBattle.Instance.AddEffect(killEffect);
            }
        }

        private void DeadVoice()
        {
            // A voice id of 0 or less means the fighter has no death voice. Otherwise the sound
            // plays from its load callback.
            if (DeadVoiceId > 0)
            {
                deadSound = new LJSound();
                deadSound.Load(DeadVoiceId, OnLoadSound);
            }
        }

        private void CloseParticleTransform(Transform t)
        {
            for (int i = 0; i < t.childCount; i++)
            {
                Transform child = t.GetChild(i);
                if (child.GetComponent<ParticleEmitter>() != null || child.GetComponent<ParticleSystem>() != null)
                {
                    child.gameObject.SetActive(false);
                }
                CloseParticleTransform(child);
            }
        }

        private void SetShaderFloat(string name, float f)
        {
            // Writes a float to each renderer below the root whose current shader name starts with
            // the LJNoLightColor prefix, walking children recursively.
            if (entity != null && entity.GameObj != null)
            {
                SetShaderFloatTransform(name, f, entity.GameObj.transform);
            }
        }

        private void SetShaderFloatTransform(string name, float f, Transform t)
        {
            for (int i = 0; i < t.childCount; i++)
            {
                Transform child = t.GetChild(i);
                // A renderer is touched only while its shader name keeps that prefix. An override
                // shader outside the family also drops it from later colour, float and texture
                // writes.
                if (child.renderer != null && child.renderer.sharedMaterial != null && child.renderer.sharedMaterial.shader.name.StartsWith("Cymevel/LJNoLightColor"))
                {
                    child.renderer.material.SetFloat(name, f);
                }
                SetShaderFloatTransform(name, f, child);
            }
        }
        private void SetShaderColor(string name, Color c)
        {
            if (entity.GameObj != null)
            {
                SetShaderColorTransform(name, c, entity.GameObj.transform);
            }
        }
        private void SetShaderColorTransform(string name, Color c, Transform t)
        {
            for (int i = 0; i < t.childCount; i++)
            {
                Transform child = t.GetChild(i);
                if (child.renderer != null && child.renderer.sharedMaterial != null && child.renderer.sharedMaterial.shader.name.StartsWith("Cymevel/LJNoLightColor"))
                {
                    child.renderer.material.SetColor(name, c);
                }
                SetShaderColorTransform(name, c, child);
            }
        }

        private void SetShaderTexture(string name, Texture tex)
        {
            if (entity.GameObj != null)
            {
                SetShaderTextureTransform(name, tex, entity.GameObj.transform);
            }
        }
        private void SetShaderTextureTransform(string name, Texture tex, Transform t)
        {
            for (int i = 0; i < t.childCount; i++)
            {
                Transform child = t.GetChild(i);
                if (child.renderer != null && child.renderer.sharedMaterial != null && child.renderer.sharedMaterial.shader.name.StartsWith("Cymevel/LJNoLightColor"))
                {
                    child.renderer.material.SetTexture(name, tex);
                }
                SetShaderTextureTransform(name, tex, child);
            }
        }

        private void SetShader(string shader)
        {
            // The name gets the "_TimeStop" suffix while highlighted, so an override keeps the
            // highlight look. Only renderers whose current shader has the LJNoLightColor prefix
            // are swapped, and only when the shader is found.
            if (entity != null && entity.GameObj != null)
            {
                if(changeTimeStopShader)
                {
                    shader = string.Format("{0}{1}", shader, "_TimeStop");
                }
                Renderer[] renders = entity.GameObj.transform.GetComponentsInChildren<Renderer>();
                for (int i = 0; i < renders.Length; i++)
                {
                    if (renders[i] != null && renders[i].sharedMaterial != null && renders[i].sharedMaterial.shader.name.StartsWith("Cymevel/LJNoLightColor"))
                    {
                        Shader s = Shader.Find(shader);
                        if (s != null)
                        {
                            renders[i].material.shader = s;
                        }
                    }
                }
            }
        }
        private float GetShaderFloat(string name)
        {
            // Reads the value from the first matching renderer's shared material, or returns 1
            // when none matches. It becomes the baseline entry of a new float stack.
            if (entity.GameObj != null)
            {
                Renderer[] renders = entity.GameObj.transform.GetComponentsInChildren<Renderer>();
                for (int i = 0; i < renders.Length; i++)
                {
                    if (renders[i] != null && renders[i].sharedMaterial != null && renders[i].sharedMaterial.shader.name.StartsWith("Cymevel/LJNoLightColor"))
                    {
                        return renders[i].sharedMaterial.GetFloat(name);
                    }

                }
            }
            return 1;
        }
        private Color GetShaderColor(string name)
        {
            // Same lookup as GetShaderFloat, with white as the fallback baseline colour.
            if (entity.GameObj != null)
            {
                Renderer[] renders = entity.GameObj.transform.GetComponentsInChildren<Renderer>();
                for (int i = 0; i < renders.Length; i++)
                {
                    if (renders[i] != null && renders[i].sharedMaterial != null && renders[i].sharedMaterial.shader.name.StartsWith("Cymevel/LJNoLightColor"))
                    {
                        return renders[i].sharedMaterial.GetColor(name);
                    }

                }
            }
            return Color.white;
        }

        private void InitHeadBloodBar(bool isleft)
        {
            // A second call frees the previous bar objects and textures first.
            if (bloodBarGameObject != null)
            {
                GameObject.Destroy(bloodBarGameObject);
                bloodBarTexture.Unload();
                bloodBarMiddleTexutre.Unload();
                bloodBarMiddleTexutreCure.Unload();
            }
            if (bloodBarBackGameObject != null)
            {
                GameObject.Destroy(bloodBarBackGameObject);
                bloodBarBackGameObject = null;
                bloodBarBackTexture.Unload();
            }
            List<Vector3> vectors = new List<Vector3>();
            List<UnityEngine.Vector2> uvs = new List<UnityEngine.Vector2>();
            List<int> indexs = new List<int>();
            // Six vertices form two triangles covering a unit square centred on the origin. The
            // bar and the back share this geometry.
            vectors.Add(new Vector3(-0.5f, 0.5f, 0));
            vectors.Add(new Vector3(0.5f, -0.5f, 0));
            vectors.Add(new Vector3(-0.5f, -0.5f, 0));
            vectors.Add(new Vector3(-0.5f, 0.5f, 0));
            vectors.Add(new Vector3(0.5f, 0.5f, 0));
            vectors.Add(new Vector3(0.5f, -0.5f, 0));

            uvs.Add(new UnityEngine.Vector2(0, 1));
            uvs.Add(new UnityEngine.Vector2(1, 0));
            uvs.Add(new UnityEngine.Vector2(0, 0));
            uvs.Add(new UnityEngine.Vector2(0, 1));
            uvs.Add(new UnityEngine.Vector2(1, 1));
            uvs.Add(new UnityEngine.Vector2(1, 0));
            indexs.Add(0);
            indexs.Add(1);
            indexs.Add(2);
            indexs.Add(3);
            indexs.Add(4);
            indexs.Add(5);
            bloodBarBackGameObject = new GameObject(string.Format("BloodBarBack_{0}_{1}", isleft, LogicFighterDate.Index));
            MeshRenderer renderer = bloodBarBackGameObject.AddComponent<MeshRenderer>();
            renderer.sharedMaterial = new Material(Shader.Find("Cymevel/LJDemageText"));
            renderer.castShadows = false;
            renderer.receiveShadows = false;
            Mesh mesh = new Mesh();
            MeshFilter meshFilter = bloodBarBackGameObject.AddComponent<MeshFilter>();
            meshFilter.sharedMesh = mesh;
            mesh.vertices = vectors.ToArray();
            mesh.uv = uvs.ToArray();
            mesh.triangles = indexs.ToArray();

            mesh.RecalculateNormals();

            bloodBarGameObject = new GameObject(string.Format("BloodBar_{0}_{1}", isleft, LogicFighterDate.Index));
            renderer = bloodBarGameObject.AddComponent<MeshRenderer>();
            renderer.sharedMaterial = new Material(Shader.Find("Cymevel/LJUIBloodBar"));
            renderer.sharedMaterial.SetFloat("_IsLeft", isleft ? 1 : 0);
            renderer.castShadows = false;
            renderer.receiveShadows = false;
            mesh = new Mesh();
            meshFilter = bloodBarGameObject.AddComponent<MeshFilter>();
            meshFilter.sharedMesh = mesh;
            mesh.vertices = vectors.ToArray();
            mesh.uv = uvs.ToArray();
            mesh.triangles = indexs.ToArray();

            mesh.RecalculateNormals();

            // l is the visible height at distance 1 from the camera. The quads are parented to the
            // main camera at local z = 1, so their screen size does not depend on the fighter's
            // distance.
            float l = Mathf.Tan(Camera.main.fieldOfView * 0.5f * Mathf.Deg2Rad) * 2;
            bloodBarGameObject.transform.localScale = new Vector3(l * screenScale * barAsp, l * screenScale, 1);
            bloodBarBackGameObject.transform.localScale = new Vector3(l * screenScale * backAsp, l * screenScale, 1);

            bloodBarGameObject.transform.parent = Camera.main.transform;
            bloodBarBackGameObject.transform.parent = Camera.main.transform;
            // The bars stay hidden until all textures have loaded and an HP change opens the
            // visible window.
            bloodBarBackGameObject.SetActive(false);
            bloodBarGameObject.SetActive(false);

            bloodBarTexture = new LJEntityDemageTexture();
            // The main texture differs by side; the back and both middle textures are shared.
            bloodBarTexture.Load(isleft ? 159606 : 159605, OnLoadBloodBarTexture, false);
            bloodBarMiddleTexutre = new LJEntityDemageTexture();
            bloodBarMiddleTexutre.Load(159608, OnLoadBloodBarMiddleTexture, false);
            bloodBarMiddleTexutreCure = new LJEntityDemageTexture();
            bloodBarMiddleTexutreCure.Load(159609, OnLoadBloodBarMiddleTextureCure, false);
            bloodBarBackTexture = new LJEntityDemageTexture();
            bloodBarBackTexture.Load(159607, OnLoadBloodBarBackTexture, false);
        }
        private void OnLoadBloodBarTexture()
        {
            // Gives the main bar its texture and starts it at full HP.
            loadBloodBarTexture = true;
            bloodBarGameObject.renderer.sharedMaterial.mainTexture = bloodBarTexture.texture;
            bloodBarGameObject.renderer.sharedMaterial.SetFloat("_Hp", 1);
        }
        private void OnLoadBloodBarMiddleTexture()
        {
            loadBloodBarMiddleTexture = true;
        }
        private void OnLoadBloodBarMiddleTextureCure()
        {
            loadBloodBarMiddleTextureCure = true;
        }
        private void OnLoadBloodBarBackTexture()
        {
            // Gives the back quad its texture and sets its _Hp to full.
            loadBloodBarBackTexture = true;
            bloodBarBackGameObject.renderer.sharedMaterial.mainTexture = bloodBarBackTexture.texture;
            bloodBarBackGameObject.renderer.sharedMaterial.SetFloat("_Hp", 1);
        }
        private Vector3 GetBloodBarPosition()
        {
            if (entity == null)
            {
                return Vector3.zero; 
            }
            // The head point, moved by the current camera shake offset, is projected to the
            // screen. It is then mapped into camera-local units at distance 1. The screen centre
            // maps to (0, 0, 1) and the top edge to y = l / 2.
            Vector3 shakeOffPos = Vector3.zero;
            
            LJShake shake = Camera.main.GetComponent<LJShake>(); 
            if (shake != null)
            {
                shakeOffPos = shake.GetCameraShakeOffset();
            }

            Vector3 temPos = Camera.main.WorldToScreenPoint(entity.GetPosition() + Vector3.up * headHeight + shakeOffPos);
            float fov = Mathf.Tan((Camera.main.fieldOfView * 0.5f) * Mathf.Deg2Rad) * 2;
            return new Vector3((-0.5f + temPos.x / Screen.width) * fov * Camera.main.aspect, (-0.5f + temPos.y / Screen.height) * fov, 1);
           
        }

        private void UpdateBloodBar()
        {
            if(!needActiveBloodBar)
            {
                return;
            }
            if (loadBloodBarTexture && loadBloodBarBackTexture && loadBloodBarMiddleTexture && loadBloodBarMiddleTextureCure)
            {
                bloodBarBackGameObject.transform.localPosition = GetBloodBarPosition();
                bloodBarGameObject.transform.localPosition = GetBloodBarPosition();
                bloodBarBackGameObject.transform.forward = Camera.main.transform.forward;
                bloodBarGameObject.transform.forward = Camera.main.transform.forward;

                // Example with hpChangeTime 10 and default timings: the bar is fully visible until
                // 12, fades from 12 to 12.5 (alpha 0.5 at 12.25), and is hidden after 12.5.
                if (Time.time > hpChangeTime + barShowTime + barDisappearTime)
                {
                    bloodBarBackGameObject.SetActive(false);
                    bloodBarGameObject.SetActive(false);
                }
                else
                {
                    Color color = Color.white;
                    if (Time.time > hpChangeTime + barShowTime)
                    {
                        color.a = 1 - (Time.time - hpChangeTime - barShowTime) / barDisappearTime;
                    }
                    bloodBarBackGameObject.renderer.sharedMaterial.SetColor("_Color", color);
                    bloodBarGameObject.renderer.sharedMaterial.SetColor("_Color", color);

                    bloodBarBackGameObject.SetActive(true);
                    bloodBarGameObject.SetActive(true);

                    if (demageOrCure)
                    {
                        // Mathf.Lerp clamps its factor to 1, so once middleTime has passed, the
                        // animated segment rests at its target.
                        lastHpNow = Mathf.Lerp(lastHp, curHp, (Time.time - hpChangeTime) / middleTime);
                        curHpNow = curHp;
                    }
                    else
                    {
                        curHpNow = Mathf.Lerp(curHp, lastHp, (Time.time - hpChangeTime) / middleTime);
                        lastHpNow = lastHp;
                    }
                    bloodBarGameObject.renderer.sharedMaterial.SetFloat("_Hp", curHpNow);
                    bloodBarGameObject.renderer.sharedMaterial.SetFloat("_MiddleHp", lastHpNow);
                }
            }
        }

        private void UpdateDemageWait()
        {
            demageCurWaitTime -= Time.deltaTime;
            if (demageCurWaitTime < 0)
            {
                demageCurWaitTime = 0;
            }
        }

        private void UpdateHitColor()
        {
            if (needUpdateHitColor == false)
            {
                return;
            }
            // The tint rises over one hitColorTime and falls over the next, then clears. For
            // example, 0.05 s and 0.15 s after the hit both give strength 0.5.
            if (Time.time - hitStartTime < hitColorTime)
            {
                ChangeHitColorShader((Time.time - hitStartTime) / hitColorTime);
            }
            else if (Time.time - hitStartTime - hitColorTime < hitColorTime)
            {
                ChangeHitColorShader(1 - (Time.time - hitStartTime - hitColorTime) / hitColorTime);
            }
            else
            {
                needUpdateHitColor = false;
                ChangeHitColorShader(0);
            }
        }

        public void UpdateScale()
        {
            // Scales the entity root, not the child that holds fighterScale. It grows from 1 to
            // targetScale over bigTime, holds for scaleTime, shrinks over smallTime, then returns
            // to 1. With 1.3, 0.5, 0.8 and 0.5, the scale is 1.15 at +0.25 s, 1.3 at +1.0 s and
            // 1.15 at +1.55 s.
            if (needUpdateScale)
            {
                if (LogicFighterDate.ActionTime < scaleStartTime + bigTime)
                {
                    float scale = Mathf.Lerp(1f, targetScale, (LogicFighterDate.ActionTime - scaleStartTime) / bigTime);
                    if (entity.GameObj != null)
                    {
                        entity.GameObj.transform.localScale = Vector3.one * scale;
                    }

                }
                else if (LogicFighterDate.ActionTime < scaleStartTime + bigTime + scaleTime)
                {
                    entity.GameObj.transform.localScale = Vector3.one * targetScale;
                }
                else if (LogicFighterDate.ActionTime < scaleStartTime + bigTime + scaleTime + smallTime)
                {
                    float scale = Mathf.Lerp(targetScale, 1, (LogicFighterDate.ActionTime - scaleStartTime - bigTime - scaleTime) / smallTime);
                    if (entity.GameObj != null)
                    {
                        entity.GameObj.transform.localScale = Vector3.one * scale;
                    }
                }
                else
                {
                    if (entity.GameObj != null)
                    {
                        entity.GameObj.transform.localScale = Vector3.one;
                    }
                    needUpdateScale = false;
                }
            }
        }

        public void StartScale(float target, float big, float small, float durition)
        {
            // The grow and shrink times are multiplied by the current ActionSpeed while the hold
            // time is not. For example, big 0.5 at ActionSpeed 2 lasts 1.0 on the ActionTime
            // clock.
            needUpdateScale = true;
            scaleStartTime = LogicFighterDate.ActionTime;
            targetScale = target;
            bigTime = big * LogicFighterDate.ActionSpeed;
            smallTime = small * LogicFighterDate.ActionSpeed;
            scaleTime = durition;
        }

        public void EndScale()
        {
            // Grows from 1 to a target of 1, so the scale is 1 throughout the 0.5 s and the pulse
            // then ends, replacing any pulse in progress.
            needUpdateScale = true;
            scaleStartTime = LogicFighterDate.ActionTime;
            targetScale = 1;
            bigTime = 0.5f;
            scaleTime = 0;
            smallTime = 0;
        }

        private void UpdataBlow()
        {
            if (needUpdataBlow == false)
            {
                return;
            }
            if (Time.time < blowStartTime + blowTime)
            {
                // A symmetric parabola reaching blowHeight at half the duration: a = 2h / up², v =
                // a * up. For time 1 and height 2: up = 0.5, a = 16, v = 8, and the height at t =
                // 0.5 is 8 * 0.5 - 0.5 * 16 * 0.25 = 2 above start.
                float upTime = blowTime / 2;
                float a = 2 * blowHeight / (upTime * upTime);
                float v = a * upTime;
                float t = Time.time - blowStartTime;
                float height = blowStartY + v * t - 0.5f * a * t * t;
                Vector3 position = entity.Trans.position;
                entity.Trans.position = new Vector3(position.x, height, position.z);
            }
            else
            {
                // At the end the entity snaps back to the height it started from, and UpdateGame
                // resumes ground snapping.
                needUpdataBlow = false;
                Vector3 position = entity.Trans.position;
                entity.Trans.position = new Vector3(position.x, blowStartY, position.z);
            }

        }

        public void StartBlow(float time, float height)
        {
            // A knock-up already in progress ignores new requests until it lands.
            if (!needUpdataBlow)
            {
                needUpdataBlow = true;
                blowStartTime = Time.time;
                blowTime = time;
                blowHeight = height;
                blowStartY = entity.Trans.position.y;
            }
            
        }

        public void EndBlow()
        {
           
        }

        public void UpdateDead()
        {
            if (IsDead)
            {
                // Fades once per death: the shader swap and the hiding of the Yingzi_0 and
                // Yingzi_o nodes happen on the first fading frame. With deadWaitTime 4, t = 4.75
                // gives alpha 0.5.
                float t = Time.time - deadTime;

                if (t > deadWaitTime && t < deadWaitTime + deadAlphaTime)
                {
                    if (!changeDeadShader)
                    {
                        changeDeadShader = true;
                        ChangeAlphaShader(true);

                        GameObject dixiao = entity.FindGameObject("Yingzi_0");
                        if (dixiao != null && dixiao != entity.GameObj)
                        {
                            dixiao.SetActive(false);
                        }
                        dixiao = entity.FindGameObject("Yingzi_o");
                        if (dixiao != null && dixiao != entity.GameObj)
                        {
                            dixiao.SetActive(false);
                        }
                    }
                    ChangeAlpha(1f - (t - deadWaitTime) / deadAlphaTime);
                }
                else if (t > deadWaitTime + deadAlphaTime)
                {
                    // At the end, summons are deactivated while other bodies stay at alpha 0.
                    // deadTime is reset, so later frames match neither branch.
                    if (LogicFighterDate.SummonMaster != null)
                    {
                        entity.GameObj.SetActive(false);
                    }
                    ChangeAlpha(0);
                    deadTime = float.MaxValue;
                }
            }
        }

        public int ChangeShader(string shader)
        {
            // Pushes a shader override and applies it. The first push records a baseline entry
            // with id 0 holding the LJNoLightColor shader. The returned id undoes the override
            // through ReChangeMaterial.
            changeShaderId++;
            if (!changeMaterialInfoDate.ContainsKey("shader"))
            {
                changeMaterialInfoDate.Add("shader", new List<FighterMaterialInfo>());
                changeMaterialInfoDate["shader"].Add(new FighterMaterialInfo(0, "Cymevel/LJNoLightColor"));
            }
            changeMaterialInfoDate["shader"].Add(new FighterMaterialInfo(changeShaderId, shader));
            changeKeyDate[changeShaderId] = "shader";
            RefreshShader();
            return changeShaderId;
        }

        public int SetColor(string name, Color color)
        {
            // Like ChangeShader, but per colour property. The baseline is read from the current
            // material before the first override of that name.
            changeShaderId++;
            if (!changeMaterialInfoDate.ContainsKey(name))
            {
                changeMaterialInfoDate.Add(name, new List<FighterMaterialInfo>());
                changeMaterialInfoDate[name].Add(new FighterMaterialInfo(0, GetShaderColor(name)));
            }
            changeMaterialInfoDate[name].Add(new FighterMaterialInfo(changeShaderId, color));
            changeKeyDate[changeShaderId] = name;
            RefreshShaderColor(name);
            return changeShaderId;
        }

        public void SetTexture(string name, Texture tex)
        {
            // Applied directly without a stack entry or id, so it cannot be undone through
            // ReChangeMaterial.
            SetShaderTexture(name, tex);
        }

        public int SetFloat(string name, float f)
        {
            // Per float property stack; the baseline comes from GetShaderFloat on first use.
            changeShaderId++;
            if (!changeMaterialInfoDate.ContainsKey(name))
            {
                changeMaterialInfoDate.Add(name, new List<FighterMaterialInfo>());
                changeMaterialInfoDate[name].Add(new FighterMaterialInfo(0, GetShaderFloat(name)));
            }
            changeMaterialInfoDate[name].Add(new FighterMaterialInfo(changeShaderId, f));
            changeKeyDate[changeShaderId] = name;
            RefreshShaderFloat(name);
            return changeShaderId;
        }

        public void ReChangeMaterial(int id)
        {
            // Unknown ids are ignored. Removing an entry reapplies whatever is now last, chosen by
            // the baseline's type. Floats: base 1, id 2 = 0.5, id 3 = 0.2 shows 0.2; removing 2
            // still shows 0.2; removing 3 reapplies 1, and the stack with only its baseline left
            // is dropped.
            if (!changeKeyDate.ContainsKey(id))
            {
                return;
            }
            string name = changeKeyDate[id];
            for (int i = changeMaterialInfoDate[name].Count - 1; i >= 0; i--)
            {
                if (changeMaterialInfoDate[name][i].id == id)
                {
                    changeMaterialInfoDate[name].RemoveAt(i);
                    changeKeyDate.Remove(id);

                    if (changeMaterialInfoDate[name][0].obj is float)
                    {
                        RefreshShaderFloat(name);
                    }
                    else if (changeMaterialInfoDate[name][0].obj is Color)
                    {
                        RefreshShaderColor(name);
                    }
                    else if (changeMaterialInfoDate[name][0].obj is string)
                    {
                        RefreshShader();
                    }
                    break;
                }
            }

            if (changeMaterialInfoDate[name].Count == 1)
            {
                changeMaterialInfoDate.Remove(name);
            }
        }

        private void RefreshShaderFloat(string name)
        {
            // Applies the last entry of the stack, which is the newest live override or the
            // baseline.
            if (!changeMaterialInfoDate.ContainsKey(name))
            {
                return;
            }
            float f = (float)changeMaterialInfoDate[name][changeMaterialInfoDate[name].Count - 1].obj;
            SetShaderFloat(name, f);
        }

        private void RefreshShaderColor(string name)
        {
            // Same as RefreshShaderFloat for a colour stack.
            if (!changeMaterialInfoDate.ContainsKey(name))
            {
                return;
            }
            Color cor = (Color)changeMaterialInfoDate[name][changeMaterialInfoDate[name].Count - 1].obj;
            SetShaderColor(name, cor);
        }

        private void RefreshShader()
        {
            // Applies the newest shader name, with the highlight suffix added inside SetShader if
            // needed.
            if (!changeMaterialInfoDate.ContainsKey("shader"))
            {
                return;
            }
            string s = (string)changeMaterialInfoDate["shader"][changeMaterialInfoDate["shader"].Count - 1].obj;
            SetShader(s);
        }
    }
}
