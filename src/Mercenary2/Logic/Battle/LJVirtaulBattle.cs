/*
 * Runs a scripted introductory boss battle as a chain of state objects on top of LJBattle.
 * OnLoadTabData queries config data, OnBattleDataQueried parses the monster id groups and loads
 * the scene, and OnSceneLoaded builds the logic and view fighters, the born and battle points, the
 * camera and the guide-trigger callbacks. From then on Update ticks the current BattleStateBase:
 * when OnStateUpdate returns true, OnStateEnd supplies the next state and that state's
 * OnStateBegin runs. The chain is Loading, Move, BattleReady, BossAppear, Battle, then Win or
 * Lose, and a null next state stops it. States reach the battle through the static
 * BattleStateBase.Instance, and Update also runs a dragon-appear timeline that a guide trigger
 * starts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Cymevel.Mercenary2.Character.Mercenary.Fighter;
using Cymevel.Mercenary2.Behaviour;
using Cymevel.Mercenary2.Scene;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Sound;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.Effect;
using LogicBattleTool;
using Cymevel.Mercenary2.UI;
using Cymevel.Mercenary2.TalkingDataShareSdk;
using Cymevel.Mercenary2.Entity.Character;

namespace Cymevel.Mercenary2.Logic.Battle
{
    /// <summary>
    /// Fields such as random, monsterCfg, scene, sceneLoad, levelLoading, AllFighter and
    /// summonFighters are used here but not declared in this class, so they come from LJBattle or
    /// its bases.
    /// </summary>
    public class LJVirtaulBattle : LJBattle
    {
        /// <summary>
        /// Story-manager ids: OnDrogenAppear sends mDragonMonologue and OnDrogenSay sends
        /// mHeroMonologue.
        /// </summary>
        private const int mDragonMonologue = 10008;
        private const int mHeroMonologue = 10009;
        private const int mDragonRes = 114071;
        private const int mGameEnd = 10022;

        /// <summary>
        /// The contract Update relies on: OnStateUpdate is called each frame and returns true when
        /// the state is finished. OnStateEnd then runs once and returns the next state, or null to
        /// stop the machine. After that, the returned state's OnStateBegin is called.
        /// </summary>
        public abstract class BattleStateBase
        {
            /// <summary>
            /// Shared by every state and assigned in the LJVirtaulBattle constructor, so states
            /// always refer to the most recently constructed battle.
            /// </summary>
            public static LJVirtaulBattle Instance;

            /// <summary>
            /// Each OnStateBegin sets this to Time.time, and the timed states compare Time.time -
            /// StateBeginTime against their durations in seconds.
            /// </summary>
            protected float StateBeginTime;

            public abstract void OnStateBegin();
            
            public abstract bool OnStateUpdate();
            
            public abstract BattleStateBase OnStateEnd();
        };

        /// <summary>
        /// Waits until the scene is loaded and every view fighter has its GameObject, then runs the
        /// team's born setup before movement starts.
        /// </summary>
        public class BattleStateLoading : BattleStateBase
        {
            public override void OnStateBegin() 
            {
                StateBeginTime = Time.time;
            }

            public override bool OnStateUpdate() 
            {
                // SceneLoad is checked first, so IsAllFighterLoadOver is not reached while it is
                // false. That matters because IsAllFighterLoadOver indexes teams[0], which only
                // exists once OnSceneLoaded has added the player team.
                if (Instance.SceneLoad  &&
                    Instance.IsAllFighterLoadOver())
                {
                    return true;
                }

                return false;
            }

            public override BattleStateBase OnStateEnd() 
            {
                // The born setup for the player team has to run here, before BattleStateMove
                // enables team movement.
                Instance.teams[0].InitBorn(true);
                    
                return new BattleStateMove();
            }
        };

        /// <summary>
        /// Lets the player team move, and finishes once that team reports it has stopped moving.
        /// </summary>
        public class BattleStateMove : BattleStateBase
        {
            public override void OnStateBegin() 
            {
                StateBeginTime = Time.time;
                    
                foreach (LJBattleTeam team in Instance.teams)
                {
                    if (team.IsPlayer)
                    {
                        team.EnableTeamMove();
                    }
                }
            }

            public override bool OnStateUpdate() 
            {
                // The method returns from inside the loop, so only the first player team is
                // updated and checked. The state ends on the first frame that team is not moving.
                // With no player team it returns false and the state stays active.
                foreach (LJBattleTeam team in Instance.teams)
                {
                    if (team.IsPlayer)
                    {
                        team.UpdateMove();

                        return !team.IsTeamMoving();
                    }
                }
                
                return false;
            }

            public override BattleStateBase OnStateEnd() 
            {
                return new BattleStateBattleReady();
            }
        };

        /// <summary>
        /// Battle ready state, move all of the fighters to their place.
        /// </summary>
        public class BattleStateBattleReady : BattleStateBase
        {
            /// <summary>
            /// Entity positions of teams[0] fighters, captured in list order at state begin. They
            /// are the lerp start points, and OnStateUpdate reads them by PositionId - 1.
            /// </summary>
            private List<Vector3> position = new List<Vector3>();
            /// <summary>
            /// Fighters of every player team, sorted ascending by StandPosition in OnStateBegin.
            /// The placement loop pairs fighters[i] with players[i].
            /// </summary>
            private List<LJFighter> fighters = new List<LJFighter>();

            private float readyTime = 1;
            private float lookatBossAppearTime = 1;

            /// <summary>
            /// Movement speed in units per second used to derive readyTime. For example, a 25 unit
            /// trip gives readyTime = 25 / 10 = 2.5 seconds.
            /// </summary>
            private static float readySpeed = 10f;

            public override void OnStateBegin() 
            {
                StateBeginTime = Time.time;
                
                Vector3 startPosition = Vector3.zero;
                // startPosition becomes the stored position of the first fighter in teams[0] that
                // is not dead. If all of them are dead it stays Vector3.zero.
                bool oneFighterFind = false;
                // Store the position
                for (int i = 0; i < Instance.teams[0].Fighters.Count; i++)
                {
                    position.Add(Instance.teams[0].Fighters[i].entity.GetPosition());
                    
                    if(!oneFighterFind && !Instance.teams[0].Fighters[i].IsDead)
                    {
                        startPosition = position[i];
                        oneFighterFind = true;
                    }
                }

                foreach (LJBattleTeam team in Instance.teams)
                {
                    if (team.IsPlayer)
                    {
                        foreach (LJFighter fighter in team.Fighters)
                        {
                            fighters.Add(fighter);
                        }
                    }
                }
                // Bubble sort by StandPosition that swaps only on strictly greater values, so
                // equal entries keep their order. For example, stand positions 2,0,1 become 0,1,2.
                // OnSceneLoaded assigns StandPosition = i, so normally the list is already in
                // order.
                for (int i = 0; i < fighters.Count - 1; i++)
                {
                    for (int j = 0; j < fighters.Count - i - 1; j++)
                    {
                        if (fighters[j].StandPosition > fighters[j + 1].StandPosition)
                        {
                            LJFighter temp = fighters[j];
                            fighters[j] = fighters[j + 1];
                            fighters[j + 1] = temp;
                        }
                    }
                }

                // Each living player with an entity is placed at playerBornPoint[i], turned toward
                // the battle point of fighters[i], and set running. fighters must therefore hold
                // at least as many entries as players.
                for (int i = 0; i < Instance.players.Count; i++)
                {
                    if (Instance.players[i].IsDead || Instance.players[i].entity == null)
                    {
                        continue;
                    }

                    Instance.players[i].entity.SetPosition(Instance.playerBornPoint[i].x, 
                                                           Instance.playerBornPoint[i].y,
                                                           Instance.playerBornPoint[i].z);
                    
                    // Facing is the normalized vector from born point to battle point. For
                    // example, going from (0,0,0) to (3,0,4) gives (0.6,0,0.8).
                    Vector3 forward = Instance.playerBattlePoint[fighters[i].PositionId - 1] - Instance.playerBornPoint[i];
                    forward = forward.normalized;
                    
                    Instance.players[i].entity.SetForward(forward.x, forward.y, forward.z);
                    Instance.players[i].PlayAnimation("run", 2, 1f, FighterAnimationLayer.Run);
                }
                // Living enemies go to their born points, face their battle point and are
                // activated. They are only moved onto the battle point when BattleStateBossAppear
                // finishes.
                for (int i = 0; i < Instance.enemys.Count; i++)
                {
                    if(Instance.enemys[i].IsDead || Instance.enemys[i].entity == null)
                    {
                        continue;
                    }
                    
                    Instance.enemys[i].entity.SetPosition(Instance.enemyBornPoint[i].x, 
                                                          Instance.enemyBornPoint[i].y, 
                                                          Instance.enemyBornPoint[i].z);
                    
                    Vector3 forward = Instance.enemyBattlePoint[Instance.enemys[i].PositionId-1] - Instance.enemyBornPoint[i];
                    forward = forward.normalized;
                    
                    Instance.enemys[i].entity.SetForward(forward.x, forward.y, forward.z);
                    
                    Instance.enemys[i].entity.SetActive(true);
                }

                // readyTime is the distance from startPosition to the battle point of
                // teams[0].Fighters[0], divided by readySpeed. For example, 20 units gives 2
                // seconds, and every fighter's lerp then shares that duration.
                Vector3 firstFighterPos = Instance.playerBattlePoint[Instance.teams[0].Fighters[0].PositionId - 1];
                readyTime = (firstFighterPos - startPosition).magnitude / readySpeed;
                // Eight seconds are subtracted after the division. For example, a distance of 100
                // gives 100 / 10 - 8 = 2, and any distance under 80 gives a negative value.
                lookatBossAppearTime = (Instance.mLookatBossAppear.transform.position - Instance.enemyBornPoint[0]).magnitude / readySpeed - 8;
            }

            public override bool OnStateUpdate() 
            {
                // The time check comes before any movement, so the frame that ends the state does
                // not move fighters again.
                if(Time.time - StateBeginTime > readyTime)
                {
                    return true;
                }
                
                for (int i = 0; i < Instance.teams[0].Fighters.Count; i++)
                {
                    if(Instance.teams[0].Fighters[i].IsDead || Instance.teams[0].Fighters[i].entity == null)
                    {
                        continue;
                    }
                    
                    // The target is the fighter's battle point. The start is the position captured
                    // at state begin, and t = elapsed / readyTime. For example, with readyTime 2
                    // and 0.5 seconds elapsed, a fighter is 25% of the way there.
                    Vector3 bornPoint = Instance.playerBattlePoint[Instance.teams[0].Fighters[i].PositionId - 1];
                    
                    bornPoint = Vector3.Lerp(position[Instance.teams[0].Fighters[i].PositionId - 1], bornPoint, (Time.time - StateBeginTime) / readyTime);
                    
                    // The ray starts 5 units above the lerped point and is cast down up to 20
                    // units, hitting only layer 13. This snaps the height to ground found between
                    // 5 above and 15 below. If nothing is hit, the lerped height is kept.
                    RaycastHit hitInfo;
                    if (Physics.Raycast(new Ray(bornPoint + Vector3.up * 5, Vector3.down), out hitInfo, 20, 1 << 13))
                    {
                        Instance.teams[0].Fighters[i].entity.SetPosition(bornPoint.x, hitInfo.point.y, bornPoint.z);
                    }
                    else
                    {
                        Instance.teams[0].Fighters[i].entity.SetPosition(bornPoint.x, bornPoint.y, bornPoint.z);
                    }
                }
                
                // The camera spring-follows the first team fighter every frame with a -90 degree
                // yaw.
                Quaternion rotateY = Quaternion.Euler(0, -90, 0);
                
                Instance.cameraFollow.SetTargetControl(LJBhvKeepFollow.ControlAction.SpringLerp, 
                                                       Instance.teams[0].Fighters[0].entity.Trans.position,
                                                       rotateY);

                return false;
            }

            public override BattleStateBase OnStateEnd() 
            {
                for (int i = 0; i < Instance.teams[0].Fighters.Count; i++)
                {
                    // Stop run effect
                    Instance.teams[0].Fighters[i].DisableRunEffect();
                }
                
                return new BattleStateBossAppear();
            }
        };

        /// <summary>
        /// Timeline measured from state begin: door effects at 0.8 s, a camera shake at 3.5 s, and
        /// at 5 s living enemies are snapped to their battle points and the state ends.
        /// </summary>
        public class BattleStateBossAppear : BattleStateBase
        {
            /// <summary>
            /// These two flags make the door effects and the shake fire only once, even though
            /// their time checks stay true on later frames.
            /// </summary>
            private bool mEffectAppear;
            private bool mbShake = false;
            private float mAppearTime = 5f;
            private float mAppearEffectTime = 0.8f;
            private float mShakeTime = 3.5f;
            /// <summary>
            /// These are the arguments passed to LJShake.Shake for the boss entrance shake.
            /// </summary>
            private float intensity = 1.4f;
            private float duration = 0.8f;
            private float interval = 0.02f;

            public override void OnStateBegin() 
            {
                StateBeginTime = Time.time;
                
                // The first enemy is shown at 0.7 scale playing its entrance animation on the
                // skill layer. BattleStateBattle restores the scale to 1.
                Instance.enemys[0].entity.SetActive(true);
                Instance.enemys[0].PlayAnimation("chuchang", 1, 1, FighterAnimationLayer.Skill);
                Instance.enemys[0].entity.Trans.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                
                Quaternion rotateY = Quaternion.Euler(0, -90, 0);
                
                Instance.cameraFollow.SetTargetControl(LJBhvKeepFollow.ControlAction.SpringLerp, 
                                                       Instance.mLookatBossAppear.transform.position,
                                                       rotateY);

                // Only the distance and height change here. The min/max limits stay as set by
                // SetCameraParam in OnSceneLoaded.
                Instance.cameraFollow.SetCameraDistance(BossAppearDistance);
                Instance.cameraFollow.SetCameraHeight(BossAppearHeight);
                
                // The sound is played by OnLoadWinSound once its load callback fires, not straight
                // after Load returns.
                Instance.bogeteSound = new LJSound();
                Instance.bogeteSound.Load(170036, OnLoadWinSound);

                // Every team fighter is switched from run to stand, with no dead check.
                for (int i = 0; i < Instance.teams[0].Fighters.Count; i++)
                {
                    Instance.teams[0].Fighters[i].StopAnimation("run");
                    Instance.teams[0].Fighters[i].PlayAnimation("stand", 2, 1, FighterAnimationLayer.Stand);
                }
            }
            
            private void OnLoadWinSound()
            {
                Instance.bogeteSound.Play();
            }

            public override bool OnStateUpdate() 
            {
                // Once mAppearTime has passed, only living enemies with an entity are placed on
                // their battle points, and then the state ends.
                if (Time.time - StateBeginTime > mAppearTime)
                {
                    for (int i = 0; i < Instance.enemys.Count; i++)
                    {
                        if (Instance.enemys[i].IsDead || Instance.enemys[i].entity == null)
                        {
                            continue;
                        }
                    
                        Vector3 bornPoint = Instance.enemyBattlePoint[Instance.enemys[i].PositionId-1];
                        
                        Instance.enemys[i].entity.SetPosition(bornPoint.x, bornPoint.y, bornPoint.z);
                    }

                    return true;
                }
                
                // Both door effects are activated, and the Animation found in the destroy effect's
                // children is played.
                if (Time.time - StateBeginTime > mAppearEffectTime && !mEffectAppear)
                {
                    mEffectAppear = true;
                    Instance.mDoorEffect.SetActive(true);
                    Instance.mDoorDestroyEffct.SetActive(true);
                    Animation birthparticles = Instance.mDoorDestroyEffct.GetComponentInChildren<Animation>();
                    birthparticles.Play();
                }
                
                if (Time.time - StateBeginTime > mShakeTime && !mbShake)
                {
                    mbShake = true;
                    // The camera is found by the name "BattleCamera", and a new LJShake component
                    // is added to it for this shake.
                    GameObject camera = GameObject.Find("BattleCamera");
                    
                    LJShake shake = camera.transform.gameObject.AddComponent<LJShake>();
                    shake.enabled = true;
                    shake.Shake(intensity, duration, interval, LJShake.LJShakeMode.NORMAL);
                }

                return false;
            }

            public override BattleStateBase OnStateEnd() 
            {
                // Starts the guide time manager with the master table's FirstVirtualBattle value.
                // The trigger callbacks for that manager were registered in OnSceneLoaded.
                LJVirtualGuideTimeManager.Instance.StartBattle(Instance.gameMasterTab.FirstVirtualBattle);
                
                return new BattleStateBattle();
            }
        };

        /// <summary>
        /// Runs the fight through LJSingleBattle. It waits for a result, then for the end actions
        /// to finish, and chooses Win or Lose.
        /// </summary>
        public class BattleStateBattle : BattleStateBase
        {
            /// <summary>
            /// isEnd is set once LJSingleBattle.Update reports a result, and isWin records whether
            /// that result was WIN.
            /// </summary>
            private bool isWin;
            private bool isEnd;
            public override void OnStateBegin() 
            {
                // Undoes the 0.7 scale from BattleStateBossAppear and hides the door destroy
                // effect.
                Instance.enemys[0].entity.Trans.localScale = new Vector3(1f, 1f, 1f);
                Instance.mDoorDestroyEffct.SetActive(false);
            
                StateBeginTime = Time.time;
                for (int i = 0; i < Instance.players.Count; i++)
                {
                    Instance.players[i].OnFightBegin();
                }
                for (int i = 0; i < Instance.enemys.Count; i++)
                {
                    Instance.enemys[i].OnFightBegin();
                }

                // The single battle uses the shared logic battle, the teams[0] fighters, the
                // enemies, the waiting fighters and the Node3 transform. Both OnStateUpdate and
                // OnBattleSpecialEnd depend on it existing.
                Instance.singleBattle = new LJSingleBattle(Instance.logicBattle,
                                                           Instance.teams[0].Fighters,
                                                           Instance.enemys,
                                                           Instance.waitPlayers,
                                                           Instance.battlePoint,
                                                           false);
                // Sends the StartFight story trigger now that singleBattle exists.
                Instance.BeginBattle();
                
                Quaternion rotateY = Quaternion.Euler(0, -90, 0);
                
                Transform dragonTrans = Instance.enemys[0].entity.Trans;
                
                // The camera is aimed 6 units above the first enemy using that enemy's rotation.
                // Free rotation is then allowed within the battle camera limits.
                Instance.cameraFollow.SetTargetControl(LJBhvKeepFollow.ControlAction.SpringLerp, 
                                                       dragonTrans.transform.position + Vector3.up * 6,
                                                       dragonTrans.transform.rotation);
                
                Instance.cameraFollow.SetCameraParam(BattleCameraDisMin, BattleCameraDisMax, BattleCameraHeightMin, BattleCameraHeightMax);
                Instance.cameraFollow.SetCameraDistance(BattleCameraDefaultDistance);                                                                                // Set camera distance
                Instance.cameraFollow.SetCameraHeight(BattleCameraDefaultHeight);                                                                                   // Set camera height
                
                LJBhvKeepFollow.IsCanFreeRotateCamera = true; 
                Instance.cameraFollow.SetCameraAngle(BattleCameraAngle);
            }

            /// <summary>
            /// Return ture when battle ends
            /// </summary>
            public override bool OnStateUpdate() 
            {
                // Once a result is known, the end phase keeps updating every frame. The state only
                // finishes when IsBattleActionEnd is true, so OnStateEnd runs after the closing
                // actions.
                if(isEnd)
                {
                    Instance.singleBattle.UpdateBattleEnd();
                    
                    return Instance.singleBattle.IsBattleActionEnd();
                }
                
                // Any result other than NONE ends the fight. WIN counts as a win and every other
                // result counts as a loss.
                LogicBattleTool.BattleResult battleResult = Instance.singleBattle.Update();
                if (battleResult == LogicBattleTool.BattleResult.WIN)
                {
                    isEnd = true;
                    isWin = true;
                    return false;
                }
                else if (battleResult != LogicBattleTool.BattleResult.NONE)
                {
                    isEnd = true;
                    isWin = false;
                    return false;
                }
                
                return false;
            }

            /// <summary>
            /// Ends the fight for all players and enemies, closes the single battle, sends a win or
            /// fail story trigger and moves to the matching result state.
            /// </summary>
            public override BattleStateBase OnStateEnd() 
            {
                for (int i = 0; i < Instance.players.Count; i++)
                {
                    Instance.players[i].OnFightEnd();
                }
                for (int i = 0; i < Instance.enemys.Count; i++)
                {
                    Instance.enemys[i].OnFightEnd();
                }
                
                Instance.singleBattle.OnBattleEnd();
                if (isWin)
                {
                    StoryTriggerType storyTriggerType = StoryTriggerType.BattleWin;
                    int triggerParam = 10000;
                    LJUIUtils.Instance.SendMsgToStoryManager(storyTriggerType, triggerParam);
                    return new BattleStateWin();
                }
                else
                {
                    StoryTriggerType storyTriggerType = StoryTriggerType.BattleFail;
                    int triggerParam = 10000;
                    LJUIUtils.Instance.SendMsgToStoryManager(storyTriggerType, triggerParam);
                    return new BattleStateLose();
                }
            }
        };

        /// <summary>
        /// Plays victory on surviving team fighters and slides the summoned fighter toward the flee
        /// point for victoryTime seconds. It then locks the camera rotation and ends the battle.
        /// </summary>
        public class BattleStateWin : BattleStateBase
        {
            private GameObject dragonBoss;
            private const float victoryTime = 3f;

            public override void OnStateBegin() 
            {
                StateBeginTime = Time.time;
                
                for (int i = 0; i < Instance.teams[0].Fighters.Count; i++)
                {
                    if (!Instance.teams[0].Fighters[i].IsDead)
                    {
                        Instance.teams[0].Fighters[i].PlayAnimation("victory", 1, 1, FighterAnimationLayer.Victory);
                        Instance.teams[0].Fighters[i].PlayAnimation("stand", 2, 1, FighterAnimationLayer.Stand);
                    }
                }
            }

            public override bool OnStateUpdate() 
            {
                if (Time.time - StateBeginTime > victoryTime)
                {
                    LJBhvKeepFollow.IsCanFreeRotateCamera = false;
                    return true;
                }
                
                // The summoned fighter lerps from enemyBattlePoint[0] to mFleePoint. For example,
                // 1.5 of 3 seconds puts it halfway.
                Vector3 fleePos = Vector3.Lerp(Instance.enemyBattlePoint[0], Instance.mFleePoint.transform.position, (Time.time - StateBeginTime) / victoryTime);
                // mpSummonFighter is only set when AddFighter is called, so it may still be null
                // here.
                if (Instance.mpSummonFighter != null)
                {
                    Instance.mpSummonFighter.entity.SetPosition(fleePos.x, fleePos.y, fleePos.z);
                }

                return false;
            }

            public override BattleStateBase OnStateEnd() 
            {
                Instance.EndBattle();
                // Returning null stops the state machine in Update.
                return null;
            }
        };
        
        /// <summary>
        /// Adds a grayscale effect to the main camera if there is one, and plays victory on
        /// surviving enemies. After loseTime seconds it ends the battle.
        /// </summary>
        public class BattleStateLose : BattleStateBase
        {
            private const float loseTime = 3f;

            public override void OnStateBegin() 
            {
                StateBeginTime = Time.time;
                
                if (Camera.main != null)
                {
                    Camera.main.gameObject.AddComponent<LJGrayscaleEffect>();
                }
                for (int i = 0; i < Instance.enemys.Count; i++)
                {
                    if (!Instance.enemys[i].IsDead)
                    {
                        Instance.enemys[i].PlayAnimation("victory", 1, 1, FighterAnimationLayer.Victory);
                        Instance.enemys[i].PlayAnimation("stand", 2, 1, FighterAnimationLayer.Stand);
                    }
                }
            }

            public override bool OnStateUpdate() 
            {
                if (Time.time - StateBeginTime > loseTime)
                {
                    return true;
                }
                return false;
            }

            public override BattleStateBase OnStateEnd() 
            {
                Instance.EndBattle();
                return null;
            }
        };

        /// <summary>
        /// Created in OnSceneLoaded using the random source seeded in OnBattleDataQueried.
        /// </summary>
        private LogicBattle logicBattle;
        /// <summary>
        /// The "Node3" transform. The battle point layout is built from it, and it is passed to
        /// LJSingleBattle.
        /// </summary>
        private Transform battlePoint;
        
        /// <summary>
        /// Row 0 of the master config. It supplies VritualBattleMonsterId and FirstVirtualBattle.
        /// </summary>
        private LJDtGameMasterTab gameMasterTab;

        #region MoveCamera Data
        
        /// <summary>
        /// LJBhvKeepFollow on "BattleCamera". It is disabled while mAnimator drives the camera
        /// during the dragon entrance.
        /// </summary>
        private LJBhvKeepFollow cameraFollow;
        /// <summary>
        /// Animator on the same camera object. It is off except between OnDrogenAppear and
        /// OnDrogenSay.
        /// </summary>
        private Animator mAnimator;
        
        // Third person move camera
        static float MoveCameraDisMin = 20;
        /// <summary>
        /// The min/max pairs are applied through SetCameraParam in OnSceneLoaded, followed by the
        /// default distance and height.
        /// </summary>
        static float MoveCameraDisMax = 40;
        static float MoveCameraHeightMin = -2;
        static float MoveCameraHeightMax = 8;
        static float MoveCameraDefaultDistance = 30;
        static float MoveCameraDefaultHeight = 5;
        
        // Boss appear camera
        static float BossAppearDistance = 30;
        /// <summary>
        /// Used in BattleStateBossAppear.OnStateBegin.
        /// </summary>
        static float BossAppearHeight = 2;
        
        // Battle camera
        static float BattleCameraDisMin = 20;
        /// <summary>
        /// Applied in BattleStateBattle.OnStateBegin, where the default distance of 45 equals the
        /// maximum.
        /// </summary>
        static float BattleCameraDisMax = 45;
        static float BattleCameraHeightMin = -4;
        static float BattleCameraHeightMax = 8;
        static float BattleCameraDefaultDistance = 45;
        static float BattleCameraDefaultHeight = -3;
        static float BattleCameraAngle = 80;
        /// <summary>
        /// Set from the first player id in OnBattleDataQueried.
        /// </summary>
        public int mCurBossID = 0;

        #endregion
        
        #region Monster List Data

        /// <summary>   Monster tabs show in battle, the first one will be player, the second one will be enemy    </summary>
        private List<LJDtMonsterTab> playerHeroTabs = new List<LJDtMonsterTab>();
        /// <summary>
        /// Tabs from the third comma group of VritualBattleMonsterId. waitHeroTabs holds the second
        /// group.
        /// </summary>
        private List<LJDtMonsterTab> enemyHeroTabs = new List<LJDtMonsterTab>();
        private List<LJDtMonsterTab> waitHeroTabs = new List<LJDtMonsterTab>();
        private LJEntityCharacter mDragonEntity;


        /// <summary>   The first fighter is player, other fighters are enemy and these fighter exists in battle    </summary>
        private List<LJFighter> players = new List<LJFighter>();
        /// <summary>
        /// View fighters built in OnSceneLoaded. Index i matches logicBattle.RightFighters[i] and
        /// enemyBornPoint[i].
        /// </summary>
        private List<LJFighter> enemys = new List<LJFighter>();
        /// <summary>
        /// Passed to LJSingleBattle when the fight begins.
        /// </summary>
        private List<LJFighter> waitPlayers = new List<LJFighter>();
        
        /// <summary>
        /// teams[0] is the player team created in OnSceneLoaded, and the states index it directly.
        /// </summary>
        protected List<LJBattleTeam> teams = new List<LJBattleTeam>();
        
        /// <summary>   All of the Monsters that will be involved in this virtual battle  </summary>
        private List<LJDtMonsterTab> myHereTabs = new List<LJDtMonsterTab>();

        #endregion

        #region Battle State Data

        /// <summary>
        /// Starts in Loading. Update advances it, and it becomes null after Win or Lose ends.
        /// </summary>
        BattleStateBase battleState = new BattleStateLoading();
        
        #endregion

        #region New map data

        /// <summary>
        /// Scene objects found by name in OnSceneLoaded.
        /// </summary>
        private Transform mLookatBossAppear;
        private Transform mLookatDragonAppear;
        /// <summary>
        /// Shown and given its entrance animation in OnDrogenAppear.
        /// </summary>
        private GameObject mDungonAppear;
        private GameObject mDoorEffect;
        /// <summary>
        /// Activated by BattleStateBossAppear and hidden again when the fight begins.
        /// </summary>
        private GameObject mDoorDestroyEffct;
        
        /// <summary>
        /// End point of the summoned fighter's lerp in BattleStateWin.
        /// </summary>
        private Transform mFleePoint;

        #endregion

        /// <summary>
        /// Dragon entrance timeline. Update calls OnDrogenSay 9 seconds after mApperaTime and
        /// shakes the camera 5.15 seconds after mDragonAppearShakeTime. Each flag is cleared once
        /// its step has run.
        /// </summary>
        private float mApperaTime;
        private float mDragonAppearShakeTime;
        private bool mbDragonAppearShake;
        private bool mbDragonAppear;
        private GameObject dragonInBattle;
        /// <summary>
        /// The most recent fighter passed to AddFighter. It is hidden when added and shown when the
        /// dragon timeline reaches 9 seconds.
        /// </summary>
        public LJFighter mpSummonFighter;
        
        /// <summary>
        /// Each list gets five entries in OnSceneLoaded. Born points come from the scene objects
        /// Left1-5 and Right1-5, and battle points come from the Node3 layout.
        /// </summary>
        private List<Vector3> playerBornPoint = new List<Vector3>();
        private List<Vector3> enemyBornPoint = new List<Vector3>();
        private List<Vector3> playerBattlePoint = new List<Vector3>();
        private List<Vector3> enemyBattlePoint = new List<Vector3>();
        
        /// <summary>
        /// Created in BattleStateBattle.OnStateBegin and used by that state and by
        /// OnBattleSpecialEnd.
        /// </summary>
        private LJSingleBattle singleBattle;

        /// <summary>
        /// Publishes this battle to every state through the shared static field.
        /// </summary>
        public LJVirtaulBattle()
        {
            BattleStateBase.Instance = this;
        }
        
        /// <summary>
        /// Returns the player tabs followed by the waiting tabs, in parse order.
        /// </summary>
        public List<LJDtMonsterTab> GetMonsterTab()
        {
            return myHereTabs;
        }

        // The first function to be excuted
        protected override void OnLoadTabData()
        {
            // Queries all data and routes the result to OnBattleDataQueried, which only acts when
            // the result is an LJDtGameMasterCfg.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(1, new DataQueryHandler(OnBattleDataQueried),
                                                                               new LJData.QPAll()));
        }

        /// <summary>
        /// VritualBattleMonsterId holds comma-separated groups of pipe-separated ids: group 0 for
        /// players, group 1 for waiting fighters, group 2 for enemies. For example, "1|2,3,4|5"
        /// gives players [1,2], wait [3] and enemies [4,5]. At least three groups are required, and
        /// each id must parse as an integer.
        /// </summary>
        protected void OnBattleDataQueried(LJData data)
        {
            LJDtGameMasterCfg cfgMaster = data as LJDtGameMasterCfg;
            
            if (cfgMaster != null)
            {
                // A constant seed is passed, so each run starts the random source from the same
                // value.
                random = new LogicBattleTool.Math.Random(9000);
                
                gameMasterTab = cfgMaster.GetTab(0) as LJDtGameMasterTab;
                if (gameMasterTab != null)
                {
                    string[] hereParse = gameMasterTab.VritualBattleMonsterId.Split(',');
                    string[] playerParse = hereParse[0].Split('|');
                    string[] enemyParse = hereParse[2].Split('|');
                    string[] waitParse = hereParse[1].Split('|');
                    
                    for (int i = 0; i < playerParse.Length; i++)
                    {
                        // Each id is looked up once per list it goes into. myHereTabs ends up with
                        // the players first and then the waiting fighters.
                        playerHeroTabs.Add(monsterCfg.GetTab(Int32.Parse(playerParse[i])) as LJDtMonsterTab);
                        myHereTabs.Add(monsterCfg.GetTab(Int32.Parse(playerParse[i])) as LJDtMonsterTab);
                    }
                    for (int i = 0; i < enemyParse.Length; i++)
                    {
                        enemyHeroTabs.Add(monsterCfg.GetTab(Int32.Parse(enemyParse[i])) as LJDtMonsterTab);
                    }
                    for (int i = 0; i < waitParse.Length; i++)
                    {
                        waitHeroTabs.Add(monsterCfg.GetTab(Int32.Parse(waitParse[i])) as LJDtMonsterTab);
                        myHereTabs.Add(monsterCfg.GetTab(Int32.Parse(waitParse[i])) as LJDtMonsterTab);
                    }

                    // The scene load comes last, so OnSceneLoaded always finds the parsed tabs and
                    // the random source ready.
                    mCurBossID = Int32.Parse(playerParse[0]);
                    scene.Load(10, OnSceneLoaded);
                }
            }
        }

        /// <summary>
        /// Callback for guide trigger 10007. It hands the camera to the Animator, shows and
        /// animates the dragon object once, sends the dragon monologue and starts both timeline
        /// timers checked in Update.
        /// </summary>
        protected void OnDrogenAppear()
        {
            LJBhvKeepFollow.IsCanFreeRotateCamera = false;
            cameraFollow.enabled = false;
            mAnimator.enabled = true;
            mAnimator.SetBool("OpenJingtou1", true);
            
            mDungonAppear.SetActive(true);
            
            Animation anim = mDungonAppear.GetComponent<Animation>();
            anim.CrossFade("chuchang");
            anim.wrapMode = WrapMode.Once;
            
            LJUIUtils.Instance.SendMsgToStoryManager(mDragonMonologue);

            mApperaTime = Time.time;
            mbDragonAppear = true;
            mbDragonAppearShake = true;
            mDragonAppearShakeTime = Time.time;
        }
        
        /// <summary>
        /// Callback for guide trigger 10010, also called by Update 9 seconds after OnDrogenAppear.
        /// It closes the Animator sequence, restores the follow camera aimed 6 units above the
        /// first enemy and re-enables free rotation.
        /// </summary>
        protected void OnDrogenSay()
        {
            mAnimator.SetBool("CloseJingtou", true);
            mAnimator.enabled = false;
            
            // Recover to free camera
            cameraFollow.enabled = true;
            
            Transform dragonTrans = enemys[0].entity.Trans;
            LJUIUtils.Instance.SendMsgToStoryManager(mHeroMonologue);
   
            cameraFollow.SetTargetControl(LJBhvKeepFollow.ControlAction.SpringLerp, dragonTrans.transform.position + Vector3.up * 6,
                dragonTrans.transform.rotation);
            LJBhvKeepFollow.IsCanFreeRotateCamera = true;
        }
        
        /// <summary>
        /// Load callback that plays drogenSound.
        /// </summary>
        private void OnLoadDragonSound()
        {
            drogenSound.Play();
        }
        LJSound bogeteSound;
        LJSound drogenSound;
        
        public void SummonDrogen(LogicFighter fighter, int id)
        {
        }
        
        /// <summary>
        /// Callback for guide trigger 10021. It uses singleBattle, so it has to fire after
        /// BattleStateBattle has begun.
        /// </summary>
        protected void OnBattleSpecialEnd()
        {
            singleBattle.SetSpecialBattle();
        }

        protected void OnSceneLoaded()
        {
            // This flag lets BattleStateLoading finish once the fighters have loaded.
            sceneLoad = true;
         
            levelLoading.SetProgress(1.0f);

            // Add needed component to main camera
            Camera.main.gameObject.AddComponent<LJDemageShower>();
            Camera.main.gameObject.AddComponent<LJTimeStopManager>();
            Camera.main.gameObject.AddComponent<LJVirtualGuideTimeManager>();
            
            // Config the vritual battle control manager
            LJVirtualGuideTimeManager virtualManager = Camera.main.gameObject.GetComponent<LJVirtualGuideTimeManager>();
            
            // The guide manager calls these methods when the matching trigger ids occur.
            virtualManager.SetTriggerSceneID(10007, OnDrogenAppear);
            virtualManager.SetTriggerSceneID(10010, OnDrogenSay);
            virtualManager.SetTriggerSceneID(10021, OnBattleSpecialEnd);

            // Becomes teams[0], which every state indexes as the player team.
            LJBattleTeam playerTeam = new LJBattleTeam(true, 0);
            teams.Add(playerTeam);
            
            battlePoint = GameObject.Find("Node3").transform;

            mLookatBossAppear = GameObject.Find("camera_bo").transform;
            mLookatDragonAppear = GameObject.Find("BossAppear").transform;
            
            for (int i = 0; i < 5; i++)
            {
                playerBornPoint.Add(GameObject.Find("Left" + (i + 1)).transform.position);
                // Each battle point starts 2.5 units behind Node3 along its forward axis, then
                // adds the layout's x along right and y along forward. For example, layout (1,3)
                // lands 1 unit right and 0.5 units forward of Node3.
                playerBattlePoint.Add(battlePoint.position - battlePoint.forward * 5.0f * 0.5f + battlePoint.right * BattleTool.Instance.LeftPostion2[i].x + battlePoint.forward * BattleTool.Instance.LeftPostion2[i].y);
            }
            
            for (int i = 0; i < 5; i++)
            {               
                enemyBornPoint.Add(GameObject.Find("Right" + (i + 1)).transform.position);
                enemyBattlePoint.Add(battlePoint.position - battlePoint.forward * 5.0f * 0.5f + battlePoint.right * BattleTool.Instance.RightPostionBoss2[i].x + battlePoint.forward * BattleTool.Instance.RightPostionBoss2[i].y);
            }
            
            // Uses the random source created in OnBattleDataQueried.
            logicBattle = new LogicBattle(BattleType.VIRTURL, random, BattleTool.Instance);

            // Each logic fighter is added on the left, then logicBattle.LeftFighters[i] is wrapped
            // in a view fighter, so index i must line up. playerBornPoint has five entries, which
            // is the number of player tabs it can place.
            for (int i = 0; i < playerHeroTabs.Count; i++)
            {
                // add battle fighter
                logicBattle.AddFighter(BattleTool.Instance.LoadMonster((int)playerHeroTabs[i].Id), true, AddFighterType.FIRST, 2);
                // add view fighter
                playerTeam.Fighters.Add(new LJFighter(logicBattle.LeftFighters[i], playerHeroTabs[i].ModelResId, i));
                
                playerTeam.Fighters[i].InitMonster(playerHeroTabs[i]);
                playerTeam.Fighters[i].SetBloodBarVis(false);
                playerTeam.Fighters[i].StandPosition = (ushort)i;
                playerTeam.Fighters[i].OnFightBegin();
                playerTeam.Fighters[i].entity.SetPosition(playerBornPoint[i].x,
                                                      playerBornPoint[i].y,
                                                      playerBornPoint[i].z);

                
                playerTeam.Fighters[i].TabId = playerHeroTabs[i].Id;
                
                playerTeam.Fighters[i].IsPlayer = false;
                
                // Registering the fighter in AllFighter lets the base class track it.
                AllFighter.Add(playerTeam.Fighters[i]);
            }

            // Enemies follow the same pairing on the right with logicBattle.RightFighters[i], face
            // +x and play attack05 on the skill layer until the battle starts.
            for (int i = 0; i < enemyHeroTabs.Count; i++)
            {
                // add battle fighter
                logicBattle.AddFighter(BattleTool.Instance.LoadMonster((int)enemyHeroTabs[i].Id), false, AddFighterType.FIRST, 2);
                // add view fighter
                enemys.Add(new LJFighter(logicBattle.RightFighters[i], enemyHeroTabs[i].ModelResId, i));

                enemys[i].InitMonster(enemyHeroTabs[i]);
                enemys[i].StandPosition = (ushort)i;
                enemys[i].OnFightBegin();
                enemys[i].entity.SetPosition(enemyBornPoint[i].x,
                                             enemyBornPoint[i].y,
                                             enemyBornPoint[i].z);
                
                enemys[i].entity.SetForward(1, 0, 0);
                enemys[i].TabId = enemyHeroTabs[i].Id;
                
                enemys[i].IsPlayer = false;

                enemys[i].SetBloodBarVis(false);
                enemys[i].PlayAnimation("attack05", 2, 1, FighterAnimationLayer.Skill);

                AllFighter.Add(enemys[i]);
            }
            
            logicBattle.SetItem(0, 0);
            // Free rotation stays off through the move and entrance phases until BattleStateBattle
            // enables it.
            LJBhvKeepFollow.IsCanFreeRotateCamera = false;
            
            GameObject cameraObject = GameObject.Find("BattleCamera");
            cameraFollow = cameraObject.GetComponent<LJBhvKeepFollow>();
            
            Transform fighter1Trans = playerTeam.Fighters[0].entity.Trans;
            Quaternion rotateY = Quaternion.Euler(0, -90, 0);
            
            // InitTarget places the camera straight onto the first fighter, whereas the states
            // later use SpringLerp.
            cameraFollow.SetTargetControl(LJBhvKeepFollow.ControlAction.InitTarget, fighter1Trans.position, rotateY);
            cameraFollow.SetCameraParam(MoveCameraDisMin, MoveCameraDisMax, MoveCameraHeightMin, MoveCameraHeightMax);            // Max min limit
            cameraFollow.SetCameraAngle(0);                                                         // Set camera to a far a behind position
            cameraFollow.SetCameraDistance(MoveCameraDefaultDistance);                                                                                // Set camera distance
            cameraFollow.SetCameraHeight(MoveCameraDefaultHeight);
            
            mAnimator = cameraObject.GetComponent<Animator>();
            // Stays off until OnDrogenAppear so it does not override cameraFollow.
            mAnimator.enabled = false;

            mDungonAppear = GameObject.Find("boss_maerjinglong_a");
            mDoorEffect = GameObject.Find("DoorEffect");
            // Hidden until BattleStateBossAppear activates it at 0.8 seconds.
            mDoorEffect.SetActive(false);
            mDoorDestroyEffct = GameObject.Find("DoorDestroyEffect");
            
            mFleePoint = GameObject.Find("FleePoint").transform;

            // Reports an analytics event through the TalkingData share SDK script.
            LJTalkingDataShareSdkScript.Instance.OnEvent("400002-加载虚拟战斗成功", null);
            
            // Opens UI 142 as non-modal with automatic closing turned off.
            LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
            arg.IsModel = false;
            arg.IsCloseAuto = false;
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow(142, arg));
            
            SendStoryTrigger(null);
        }
        
        /// <summary>
        /// Sends the EnterScreen story trigger only when the current LJBattle.Instance is an
        /// LJVirtaulBattle.
        /// </summary>
        private void SendStoryTrigger(object obj)
        {
            LJVirtaulBattle battleInstance = LJBattle.Instance as LJVirtaulBattle;
            if (battleInstance != null)
            {
                StoryTriggerType storyTriggerType = StoryTriggerType.EnterScreen;
                int triggerParam = 10000;
                LJUIUtils.Instance.SendMsgToStoryManager(storyTriggerType, triggerParam);
            }
        }

        /// <summary>
        /// True only when every teams[0] fighter and every enemy has an entity with a GameObj.
        /// Empty lists count as loaded.
        /// </summary>
        private bool IsAllFighterLoadOver()
        {
            bool isFight1Loaded = true;
            for (int i = 0; i < teams[0].Fighters.Count; i++)
            {
                if (teams[0].Fighters[i] == null || teams[0].Fighters[i].entity == null || teams[0].Fighters[i].entity.GameObj == null)
                {
                    isFight1Loaded = false;
                }
            }
            
            bool enemyAllLoaded = true;
            for (int i = 0; i < enemys.Count; i++)
            {
                if (enemys[i] == null || enemys[i].entity == null || enemys[i].entity.GameObj == null)
                {
                    enemyAllLoaded = false;
                }
            }

            return isFight1Loaded && enemyAllLoaded;
        }

        /// <summary>
        /// At most one state transition happens per frame. The new state's OnStateBegin runs in the
        /// frame its predecessor ended, and its first OnStateUpdate runs in the next frame. The
        /// dragon timeline checks run whatever the current state is.
        /// </summary>
        public override void Update()
        {
            base.Update();
            
            if (battleState == null)
            {
                return;
            }

            if (battleState.OnStateUpdate())
            {
                battleState = battleState.OnStateEnd();
                if (battleState != null)
                {
                    battleState.OnStateBegin();
                }
            }
         
            // Control the time line
            if (mbDragonAppear)
            {
                // 9 seconds after OnDrogenAppear, the camera returns to follow mode and the hidden
                // summoned fighter is shown.
                if (Time.time - mApperaTime > 9)
                {
                    OnDrogenSay();
                    mbDragonAppear = false;

                    if (mpSummonFighter != null)
                    {
                        mpSummonFighter.entity.SetActive(true);
                    }
                }
            }
            
            if (mbDragonAppearShake)
            {
                // 5.15 seconds after the entrance starts, the camera's existing LJShake is reused
                // or one is added. The flag is only cleared once the shake has started.
                if (Time.time - mDragonAppearShakeTime > 5.15f)
                {
                    GameObject camera = GameObject.Find("BattleCamera");
                    LJShake shake = camera.transform.gameObject.GetComponent<LJShake>();
                    if (shake == null)
                    {
                        shake = camera.transform.gameObject.AddComponent<LJShake>();
                    }
                    
                    if(shake != null)
                    {
                        shake.enabled = true;
                        shake.Shake(4.4f, 1f, 0.01f, LJShake.LJShakeMode.NORMAL);
                        mbDragonAppearShake = false;           
                    }
                }
            }
        }

        private void OnEndBattle(LJData data)
        {
            if (data is LJDtArena)
            {
            }
        }
        
        /// <summary>
        /// Team fighters are destroyed and their slots nulled before the teams list is cleared.
        /// Enemies are not in any team, so they are destroyed through the enemys list.
        /// </summary>
        public override void DestroyResource()
        {
            base.DestroyResource();
            
            // Destroy all fighters
            for (int i = 0; i < teams.Count; i++)
            {
                if (teams[i] == null)
                {
                    continue;
                }
                
                for (int j = 0; j < teams[i].Fighters.Count; j++)
                {
                    if (teams[i].Fighters[j] != null)
                    {
                        teams[i].Fighters[j].Destroy();
                        teams[i].Fighters[j] = null;
                    }
                }
            }
            teams.Clear();
            
            // Destroy all summon fighters
            for (int i = 0; i < summonFighters.Count; i++)
            {
                summonFighters[i].Destroy();
            }
            summonFighters.Clear();
            
            // Destroy logic fighters
            for (int i = 0; i < players.Count; i++)
            {
                players[i].Destroy();
                players[i] = null;
            }
            for (int i = 0; i < enemys.Count; i++)
            {
                enemys[i].Destroy();
                enemys[i] = null;
            }
            players.Clear();
            enemys.Clear();
        }
        
        #region Battle Operations

        /// <summary>
        /// Called by both BattleStateWin and BattleStateLose. It reports an analytics event,
        /// refreshes guide data with no handler and sends the player back to the city.
        /// </summary>
        private void EndBattle()
        {
            LJTalkingDataShareSdkScript.Instance.OnEvent("400003-虚拟战斗结束,开始进入主城", null);

            LJDtGuide.QPGuide query = new LJDtGuide.QPGuide("10000");
            query.Refresh = true;
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                new LJMsgDtQuery(191, null, query));
            
            LJUIHelperFight.Instance.OnFightEnd(LJFightEndAction.StayCity);
        }

        /// <summary>
        /// Each call replaces mpSummonFighter, which stays hidden until the dragon timeline or
        /// BattleStateWin uses it.
        /// </summary>
        public override void AddFighter(LJFighter fighter)
        {
            base.AddFighter(fighter);

            fighter.entity.SetActive(false);
            mpSummonFighter = fighter;
        }

        /// <summary>
        /// Sends the StartFight story trigger. BattleStateBattle.OnStateBegin calls it right after
        /// creating singleBattle.
        /// </summary>
        private void BeginBattle()
        {
            StoryTriggerType storyTriggerType = StoryTriggerType.StartFight;
            int triggerParam = 10000;
            LJUIUtils.Instance.SendMsgToStoryManager(storyTriggerType, triggerParam);
        }

        #endregion
    }
}
