/*
 * Drives the visual side of a fixed-step LogicBattle. On each render frame, Update or
 * UpdateWarRecord adds capped delta time and runs at most one logic tick once a full FrameTime has
 * built up. It then passes the fraction of the next tick to every fighter, effect and sound for
 * interpolation. Clicks from LJUIDataFight are latched into cur* fields and applied just before
 * Battle.Update; live Update also records them per frame, and UpdateWarRecord feeds the records
 * back on matching frame counts. The full constructor subscribes to LogicBattle and UI events and
 * sets the static Instance, while OnBattleEnd removes the same handlers and clears Instance, so
 * the two must stay paired.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cymevel.Mercenary2.Character.Mercenary.Fighter;
using Cymevel.Mercenary2.Effect;
using Cymevel.Mercenary2.Sound;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Logic.Guide;


namespace Cymevel.Mercenary2.Logic.Battle
{
	//逻辑战斗主角色
	public class LJSingleBattle
	{
		//截图时间
		const float screenPrintTime = 8.0f;
		//逻辑战斗
		public LogicBattle Battle;
		//录像机
		public LJFighteEndBase FighteEndBase = null;
		//左右阵营对象
		
		private List<LJFighter> leftFighters = new List<LJFighter>();
		/// <summary>
		/// Holds the right side's fighters. GetFighter indexes it by LogicFighter.Index, and
		/// OnTimeStop uses list positions as bit numbers in the time-stop mask.
		/// </summary>
		private List<LJFighter> rightFighters = new List<LJFighter>();
		//左阵营替补对象

		private List<LJFighter> leftWaitFighters = new List<LJFighter>();
		//物品使用者
		public LJFighter ItemUser = null;
		//当前帧时间
		private float frameTime = 0;

		//战场原点
		private Vector3 battleFieldOrg;
		/// <summary>
		/// Together with battleFieldForward, these are the axes GetPosition and GetVector use to
		/// map logic x and y into world space. The dungeon layout swaps them.
		/// </summary>
		private Vector3 battleFieldRight;
		private Vector3 battleFieldForward;
		//战斗特效列表
		private List<LJBattleEffect> effects = new List<LJBattleEffect>();
		//声音列表
		private List<LJSound> sounds = new List<LJSound>();
		//时间暂停的阵营索引
		private int leftTimeStopIndex = 0;
		/// <summary>
		/// Bitmasks set by OnTimeStop, where bit i marks fighter i of that side. When both are
		/// zero, no time stop is active.
		/// </summary>
		private int rightTimeStopIndex = 0;
		
		/// <summary>
		/// Bitmask of final-skill buttons clicked since the last logic tick. It is cleared to 0
		/// after every tick.
		/// </summary>
		private byte curPlayerInput = 0;//是否客户端点击大招按钮

		/// <summary>
		/// Set by both constructors and cleared at the end of OnBattleEnd, so it points at the
		/// battle that is running. OnUseItem reads ItemUser through it.
		/// </summary>
		public static LJSingleBattle Instance
		{
			get;
			private set;
		}
		/// <summary>
		/// Maps a logic frame count to the skill-button bitmask applied on that frame. Update fills
		/// it and UpdateWarRecord reads it back.
		/// </summary>
		public Dictionary<ushort, byte> PlayerInput = new Dictionary<ushort, byte>();//录像数据逐 帧的点击输入
		
		public List<LJFighter> LeftFighters
		{
			get
			{
				return leftFighters;
			}
		}
		public List<LJFighter> RightFighters
		{
			get
			{
				return rightFighters;
			}
		}
		
		public List<LJFighter> LeftWaitFighters
		{
			get
			{
				return leftWaitFighters;
			}
		}
		/// <summary>
		/// Logic frame counts on which the auto-battle flag changed. Live Update adds one entry per
		/// change, and replay flips the flag on each listed frame.
		/// </summary>
		public List<ushort> AutoBattle = new List<ushort>();//录像数据是否界面有点击自动战斗
		
		//构造函数
		public LJSingleBattle(List<LJFighter> left, List<LJFighter> right)
		{
			// This lighter constructor sets only Instance and the two lists. Battle, ItemUser, the
			// field axes and _fightNode stay unset, and no events are subscribed.
			Instance = this;
			leftFighters = left;
			rightFighters = right;
		}

		/// <summary>
		/// Uses the normal layout with no substitute list.
		/// </summary>
		public LJSingleBattle(LogicBattle logic, List<LJFighter> left, List<LJFighter> right, Transform trans)
			:this(logic,left,right,null,trans,false)
		{
		
		}
		//构造函数
		public LJSingleBattle(LogicBattle logic, List<LJFighter> left, List<LJFighter> right,List<LJFighter> wait, Transform trans, bool isDungeon)
		{
			// Order matters here: the field axes must be set before the item user is placed with
			// them. logic must be non-null, because its ItemSkillUser and events are used right
			// away.
			Instance = this;
			_fightNode = trans;
			if (isDungeon)
			{
				// The dungeon layout turns the field a quarter turn: logic x runs along
				// trans.forward and logic y along -trans.right. The origin is pulled back 10.5
				// along forward and shifted 2.5 along right.
				battleFieldOrg = trans.position - trans.forward.normalized * 21.0f * 0.5f + trans.right.normalized * 5.0f * 0.5f;
				battleFieldRight = trans.forward;
				battleFieldForward = -trans.right;
			}
			else
			{
				battleFieldOrg = trans.position - trans.forward.normalized *  5.0f * 0.5f;
				battleFieldRight = trans.right;
				battleFieldForward = trans.forward;
			}
			this.Battle = logic;
			
			leftFighters = left;
			rightFighters = right;
			leftWaitFighters = wait;
			//物品使用者只用于执行技能，位置无关紧要，设在战场最右边，方便计算
			GameObject goItemUser = new GameObject("ItemUser");
			// Places the item user at logic (10.5, 2.5). In the normal layout that is
			// trans.position plus 10.5 along trans.right; in the dungeon layout the offsets cancel
			// and it lands exactly on trans.position.
			goItemUser.transform.position = battleFieldOrg + battleFieldRight * 21.0f * 0.5f + battleFieldForward * 5.0f * 0.5f;
			// Turns it 180 degrees about up relative to the fight node, so it faces the opposite
			// way.
			goItemUser.transform.rotation = trans.rotation * UnityEngine.Quaternion.Euler(UnityEngine.Vector3.up * 180.0f);
			ItemUser = new LJFighter(logic.ItemSkillUser, goItemUser);
			//注册方法
			logic.OnTimeStop += OnTimeStop;
			// Each handler added here has a matching removal in OnBattleEnd. Adding one without
			// the other leaves the logic battle calling into a finished view.
			logic.OnFighterAdd += OnFighterAdd;
			logic.OnUseBossSkill += OnUseBossSkill;
			logic.OnUseItemSkill += OnUseItem;
			logic.OnItemIconChange += OnItemIconChange;
			logic.OnDropItemChange += OnDropItemChange;
			logic.OnDropBattleItem += OnDropBattleItem;
			logic.OnChangeFighter += OnChangeFighter;
			logic.OnChangeFighterBegin += OnChangeFighterBegin;
			logic.OnUseItemQuick += OnUseItemQuick;
			//界面点击技能
			LJUIDataFight.Instance.OnSkillButtonClick += OnFighterInputChange; //当点击大招按钮的时候 执行触发事件	
			// UI clicks only set latched fields; nothing reaches the logic until the next tick in
			// Update.
			LJUIDataFight.Instance.OnAutoToggleClick += OnAutoBattleChange; //当点击自动按钮的时候		
			LJUIDataFight.Instance.OnItemButtonClick += ClickItem; //当点击回血卷轴/大招卷轴按钮的时候
			LJUIDataFight.Instance.OnHeroChange += ClickChangeFighter;
			//根据自动按钮，初始化一次自动按钮点击
			if (LJUIDataFight.Instance.GetAutoToggleState())
			{
				// lastAutoBattleInput is still false, so the first live tick sees a change,
				// records that frame in AutoBattle and turns auto battle on.
				curAutoBattleInput = true;
			}
			// Shows the total battle time before any tick; later refreshes show the remaining
			// time.
			LJUIDataFight.Instance.SetFightTime((int)Battle.battleTime);
			

		}

		//录像回放(用于手机端的战报回放)
		public void PlayBackOption()
		{
			// Scans every recorded list in full on each call and fires any entry whose frame
			// equals the current FrameCount. Two matching auto-battle entries on the same frame
			// toggle twice and cancel out.
			if (FighteEndBase != null)
			{
				if(FighteEndBase.FireSkillInfo != null)//大招点击时 记录在这里
				{
					List<LJFireSkillInput> fireskill = null;
					for (int i = 0; i < FighteEndBase.FireSkillInfo.Count; i ++)
					{
						fireskill = FighteEndBase.FireSkillInfo[i];
						for (int t = 0; t < fireskill.Count; t ++)
						{
							if (fireskill[t].Frame == Battle.FrameCount)
							{
								Battle.UseFighterFinalSkill (fireskill [t].InputData);
							}
						}
					}
				}
				//当点击自动战斗时  记录在这里
				if(FighteEndBase.AutoBattleInfo != null)
				{
					List<ushort> AutoBattleSkill = null;
					for(int i = 0; i < FighteEndBase.AutoBattleInfo.Count; i ++)
					{
						AutoBattleSkill = FighteEndBase.AutoBattleInfo[i];
						for(int t = 0; t < AutoBattleSkill.Count; t ++)
						{
							if(AutoBattleSkill[t] == Battle.FrameCount)
							{
								// Flips relative to the logic battle's current state, not a stored
								// value.
								Battle.SetAutoBattle (!Battle.IsAutoBattle);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Replaces the recording used by UpdateWarRecord. Either argument may be null, which
		/// UpdateWarRecord treats as having no entries.
		/// </summary>
		public void InitRecordData(Dictionary<ushort, byte> playerInput, List<ushort> autoBattle)
		{
			AutoBattle = autoBattle;
			PlayerInput = playerInput;
			//如果是录像回放并且数据为空，那么之前该选项为自动战斗
			if (AutoBattle == null && PlayerInput == null)
			{
				// Only sets the latched flag. UpdateWarRecord calls SetAutoBattle only on frames
				// listed in AutoBattle.
				curAutoBattleInput = true;
			}
		}

		/// <summary>
		/// Logic time since the on-screen timer last refreshed.
		/// </summary>
		protected float upDateTime = 0;
		/// <summary>
		/// Remaining seconds last shown: Battle.battleTime minus elapsed TrueTime.
		/// </summary>
		protected float battleTime = 0;
		/// <summary>
		/// Replay counterpart of Update. It uses the same tick and interpolation steps, but takes
		/// inputs from AutoBattle and PlayerInput for the current frame count instead of UI clicks,
		/// and takes no screenshot.
		/// </summary>
		public LogicBattleTool.BattleResult UpdateWarRecord()
		{
			LogicBattleTool.BattleResult result = LogicBattleTool.BattleResult.NONE;
			// Read before Battle.Update, so lookups use the same frame number Update used when it
			// recorded.
			ushort frameCount = Battle.FrameCount;
			//如果经过时间大于逻辑帧时间，那么经过n帧，按照n帧时间计算是否为上帧静止世界在多长时间后播放
			if (frameTime >= LogicBattle.BattleTool.FrameTime)
			{
				frameTime -= LogicBattle.BattleTool.FrameTime;
				// Each recorded frame toggles auto battle relative to the previous tick's value,
				// and SetAutoBattle is called only when that differs from the previous tick's value.
				if (AutoBattle != null && AutoBattle.Count > 0 && AutoBattle.IndexOf(frameCount) >= 0)
				{
					// Example: with last false and the frame listed, cur becomes true and
					// SetAutoBattle(true) runs; the next listed frame flips it back to false.
					curAutoBattleInput = !lastAutoBattleInput;
					if (lastAutoBattleInput != curAutoBattleInput)
					{
						Battle.SetAutoBattle(curAutoBattleInput);
					}
				}
				// TryGetValue overwrites curPlayerInput and leaves 0 on a miss, so buttons clicked
				// during replay are ignored.
				if (PlayerInput != null && PlayerInput.Count > 0 && PlayerInput.TryGetValue(frameCount, out curPlayerInput))
				{
					Battle.UseFighterFinalSkill(curPlayerInput);
				}
				// Inputs are applied first so they take effect within this same tick.
				Battle.Update(ref result);
				//清除上帧输入
				curPlayerInput = 0;
				//清除使用道具

				curClickedItem = -1;
				// Drops any item, pickup or swap clicks made during replay; these are not replayed
				// here.
				curClickedDropItem = -1;
				curChangeOutFighter = -1;
				curChangeInFighter = -1;
				//记录上一帧的输入
				lastAutoBattleInput = curAutoBattleInput;
				//更新战斗逻辑
				for (int i = 0; i < leftFighters.Count; ++i)
				{
					// Runs after Battle.Update so fighters read the state of the tick just
					// computed.
					leftFighters[i].UpdateLogic();
				}
				for (int i = 0; i < rightFighters.Count; ++i)
				{
					rightFighters[i].UpdateLogic();
				}
				ItemUser.UpdateLogicItemUser();

				upDateTime += LogicBattle.BattleTool.FrameTime;
				// Fires only when the total is strictly above one second, then resets to 0 and
				// drops the remainder. The timer refreshes on the first tick that passes one
				// second.
				if (upDateTime > 1.0f)
				{
					upDateTime = 0.0f;
					// The cast to int truncates, so 12.9 seconds left shows as 12.
					battleTime = Battle.battleTime - GetBattleTime();
					LJUIDataFight.Instance.SetFightTime((int)battleTime);
				}
				
				
			}
			//计算插值
			float percent = frameTime / LogicBattle.BattleTool.FrameTime;

			// Percent is taken before time is added, and the added time is capped at one
			// FrameTime. So frameTime stays below two FrameTimes, at most one tick runs per call,
			// and percent stays from 0 up to but not including 1. Example: with FrameTime 0.05 and
			// frameTime 0.02, percent is 0.4; a 0.3 second hitch then adds only 0.05, so a slow
			// device plays the battle slower instead of catching up.
			frameTime += LJMathf.Min(Time.deltaTime, LogicBattle.BattleTool.FrameTime);
			//更新左右阵营
			for (int i = 0; i < leftFighters.Count; i++)
			{
				leftFighters[i].UpdateGame(percent);
			}
			for (int i = 0; i < rightFighters.Count; i++)
			{
				rightFighters[i].UpdateGame(percent);
			}
			//更新战斗特效管理器
			UpdateEffectAndSound(percent);
			return result;
		}
		/// <summary>
		/// Live loop, called once per render frame. It applies latched UI inputs and records each
		/// under the current frame count, ticks the logic when enough time has built up,
		/// interpolates fighters, effects and sounds, and checks for the one-time screenshot.
		/// </summary>
		public LogicBattleTool.BattleResult Update()
		{
			LogicBattleTool.BattleResult result = LogicBattleTool.BattleResult.NONE;
            //如果经过时间大于逻辑帧时间，那么经过n帧，按照n帧时间计算是否为上帧静止世界在多长时间后播放
            if (frameTime >= LogicBattle.BattleTool.FrameTime)
			{
				frameTime -= LogicBattle.BattleTool.FrameTime;
				//战斗输入
				if (curPlayerInput != 0)
				{
					// Keyed by the frame before Battle.Update, matching the lookup in
					// UpdateWarRecord.
					PlayerInput.Add(Battle.FrameCount, curPlayerInput);//录像记录点击大招数据
					Battle.UseFighterFinalSkill(curPlayerInput);
				}
				//记录并输入 自动战斗的逻辑，屏蔽该输入则手动战斗，否则自动战斗
				if (curAutoBattleInput != lastAutoBattleInput)
				{
					// Only changes are stored, so a replay rebuilds the flag by toggling on each
					// recorded frame.
					AutoBattle.Add(Battle.FrameCount);
					Battle.SetAutoBattle(curAutoBattleInput);
				}
				//道具使用 卷轴按钮
				if(curClickedItem >= 0)
				{
					PlayerClickItem.Add (Battle.FrameCount, curClickedItem);
					Battle.ClickItem (curClickedItem);
				}
				if(curClickedDropItem >= 0)
				{
					PlayerClickDropItem.Add (Battle.FrameCount, curClickedDropItem);
					Battle.ClickDropItem (curClickedDropItem);
				}
				// A swap needs both indices. If a tick has only one, it is discarded when both are
				// reset to -1 below.
				if(curChangeOutFighter >= 0 && curChangeInFighter >= 0)
				{
					PlayerClickChangeOut.Add (Battle.FrameCount, curChangeOutFighter);
					PlayerClickChangeIn.Add (Battle.FrameCount, curChangeInFighter);
					// Only starts the swap; the list change itself is made in OnChangeFighter when
					// the logic raises that event.
					Battle.ChangeFighterBegin (curChangeOutFighter, curChangeInFighter);
				}

				Battle.Update(ref result);
				//清除上帧输入
				curPlayerInput = 0;
				//清除使用道具

				curClickedItem = -1;
				curClickedDropItem = -1;
				curChangeOutFighter = -1;
				curChangeInFighter = -1;
				//记录上一帧的输入
				lastAutoBattleInput = curAutoBattleInput;
				//更新战斗逻辑
				for (int i = 0; i < leftFighters.Count; ++i)
				{
					leftFighters[i].UpdateLogic();
				}
				for (int i = 0; i < rightFighters.Count; ++i)
				{
					rightFighters[i].UpdateLogic();
				}
				ItemUser.UpdateLogicItemUser();

				upDateTime += LogicBattle.BattleTool.FrameTime;
				if(upDateTime > 1.0f)
				{
					upDateTime = 0.0f;
					battleTime = Battle.battleTime - GetBattleTime();
					LJUIDataFight.Instance.SetFightTime((int)battleTime);
				}
			}
			//计算插值
			float percent = frameTime / LogicBattle.BattleTool.FrameTime;
			frameTime += LJMathf.Min(Time.deltaTime, LogicBattle.BattleTool.FrameTime);
			//更新左右阵营
			for (int i = 0; i < leftFighters.Count; i++)
			{
				leftFighters[i].UpdateGame(percent);
			}
			for (int i = 0; i < rightFighters.Count; i++)
			{
				rightFighters[i].UpdateGame(percent);
			}
			//更新战斗特效管理器
			UpdateEffectAndSound(percent);
			//截屏
			UpdateScreenPrint();
			return result;
		}


		public void SetSpecialBattle()
		{
			if (Battle != null)
			{
				Battle.SetSpecialBattleState(true);
			}
		}

		//战斗动作是否结束
		public bool IsBattleActionEnd()
		{
			// True only when no fighter on either side is playing an action. Substitutes are not
			// checked, and empty lists give true.
			bool bEnd = true;
			for (int i = 0; i < leftFighters.Count; i++)
			{
				if (leftFighters[i].ActionPlayer.IsPlaying())
				{
					bEnd = false;
					break;
				}
			}
			for (int i = 0; i < rightFighters.Count; i++)
			{
				if (rightFighters[i].ActionPlayer.IsPlaying())
				{
					bEnd = false;
					break;
				}
			}

			return bEnd;
		}

		/// <summary>
		/// Passes raw Time.deltaTime to UpdateEffectAndSound, where the tick paths pass an
		/// interpolation fraction.
		/// </summary>
		public void UpdateBattleEnd()
		{
			for (int i = 0; i < leftFighters.Count; i++)
			{
				leftFighters[i].LogicFighterDate.UpdateEditor(Time.deltaTime);
				leftFighters[i].UpdateBattleEnd();
			}
			for (int i = 0; i < rightFighters.Count; i++)
			{
				rightFighters[i].LogicFighterDate.UpdateEditor(Time.deltaTime);
				rightFighters[i].UpdateBattleEnd();
			}
			UpdateEffectAndSound(Time.deltaTime);
		}
		//等待战斗结束
		public void OnBattleEndWait()
		{
			// Switches each idle fighter, substitutes included, from run to the stand loop;
			// fighters still acting are left alone.
			for (int i = 0; i < leftFighters.Count; i++)
			{
				if (!leftFighters[i].ActionPlayer.IsPlaying())
				{
					leftFighters[i].StopAnimation("run");
					leftFighters[i].PlayAnimation("stand", 2, 1.0f, FighterAnimationLayer.Stand);
				}
			}
			if(leftWaitFighters != null)
			{
				for (int i = 0; i < leftWaitFighters.Count; i++)
				{
					if (!leftWaitFighters[i].ActionPlayer.IsPlaying())
					{
						leftWaitFighters[i].StopAnimation("run");
						leftWaitFighters[i].PlayAnimation("stand", 2, 1.0f, FighterAnimationLayer.Stand);
					}
				}
			}
			for (int i = 0; i < rightFighters.Count; i++)
			{
				if (!rightFighters[i].ActionPlayer.IsPlaying())
				{
					rightFighters[i].StopAnimation("run");
					rightFighters[i].PlayAnimation("stand", 2, 1.0f, FighterAnimationLayer.Stand);
				}
			}
		}
		//战斗结束
		public void OnBattleEnd()
		{
			//释放战斗特效
			DestroyEffectAndSound();
			//删除物品使用者
			if (ItemUser != null)
			{
				// The item user is ended and destroyed first, so no item action outlives the
				// battle.
				ItemUser.ActionPlayer.EndAction();
				ItemUser.Destroy();
				ItemUser = null;
			}
			//战斗结束，停止战斗逻辑
			for (int i = leftFighters.Count - 1; i >= 0; i--)
			{
				leftFighters[i].ChangeHighLightShader(false);
				leftFighters[i].ActionPlayer.EndAction();
				if(leftFighters[i].LogicFighterDate.SummonMaster != null)
				{
					leftFighters.RemoveAt(i);
				}
			}
			if (leftWaitFighters != null)
			for (int i = leftWaitFighters.Count - 1; i >= 0; i--)
			{
				leftWaitFighters[i].ChangeHighLightShader(false);
				leftWaitFighters[i].ActionPlayer.EndAction();
			}
			for (int i = rightFighters.Count - 1; i >= 0; i--)
			{	
				rightFighters[i].ChangeHighLightShader(false);
				rightFighters[i].ActionPlayer.EndAction();
				if(rightFighters[i].LogicFighterDate.SummonMaster != null)
				{
					rightFighters.RemoveAt(i);
				}
			}
			// Disables skill slots 0 through 4 on the battle UI.
			for(int i = 0; i < 5; i ++)
				LJUIDataFight.Instance.SetSkillState(i, LJUISkillState.Disable);
			if (leftFighters != null)
			{
				for (int i = leftFighters.Count - 1; i >= 0; i--)
				{
					leftFighters[i].canUseSkill = false;
				}
			}
			if (rightFighters != null)
			{
				for (int i = rightFighters.Count - 1; i >= 0; i--)
				{
					rightFighters[i].canUseSkill = false;
				}
			}
            //清除未拾取的掉落物
			if(null != LJRewardBoxManager.Instance)
				LJRewardBoxManager.Instance.ClearItem ();

			//反注册方法
			LJUIDataFight.Instance.OnSkillButtonClick -= OnFighterInputChange;
			// Mirrors the subscriptions made in the full constructor.
			LJUIDataFight.Instance.OnAutoToggleClick -= OnAutoBattleChange;
			LJUIDataFight.Instance.OnItemButtonClick -= ClickItem;
			LJUIDataFight.Instance.OnHeroChange -= ClickChangeFighter;
			if (Battle != null)
			{
				Battle.OnTimeStop -= OnTimeStop;
				Battle.OnFighterAdd -= OnFighterAdd;
				Battle.OnUseBossSkill -= OnUseBossSkill;
				Battle.OnUseItemSkill -= OnUseItem;
				Battle.OnItemIconChange -= OnItemIconChange;
				Battle.OnDropItemChange -= OnDropItemChange;
				Battle.OnDropBattleItem -= OnDropBattleItem;
				Battle.OnChangeFighter -= OnChangeFighter;
				Battle.OnChangeFighterBegin -= OnChangeFighterBegin;
				Battle.OnUseItemQuick -= OnUseItemQuick;
			}
			//重置引导
			if (LJGuideEventManager.GetSingleton.ResetBattleEndGuideState())
			{
				// If resetting the guide state returns true, the guide talk panel is hidden.
				LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((byte)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.Panel_GuideTalk));
			}
            //战斗结束 清空静态引用
			Instance = null;
		}
		/// <summary>
		/// Unloads with true here, whereas UpdateEffectAndSound passes false for sounds that
		/// finished normally.
		/// </summary>
		public void DestroyEffectAndSound()
		{
			for (int i = effects.Count - 1; i >= 0; --i)
			{
				effects[i].UnloadEffect();
			}
			for (int i = sounds.Count - 1; i >= 0 ; --i)
			{
				sounds[i].Unload(true);
			}
			effects.Clear();
			sounds.Clear();
		}
		//战斗开始时，更新阵营集合
		public bool UpdateTeamCollect()
		{
			// Returns true only once every living, non-summoned left fighter reports via
			// UpdateCollect that it is in place. The loop does not stop early, so each fighter
			// still switches between running and not running. Right fighters are not moved, and an
			// empty list returns true.
			bool bCollect = true;
			for (int i = 0; i < leftFighters.Count; i++)
			{
				if (!leftFighters[i].IsDead && leftFighters[i].LogicFighterDate.SummonMaster == null)
				{
					bool bCur = leftFighters[i].UpdateCollect(_fightNode);
					if (bCur)
					{
						if (leftFighters[i].IsPlayingAnimation("run"))
						{
							leftFighters[i].StopAnimation("run");
						}
					}
					else
					{
						if (!leftFighters[i].IsPlayingAnimation("run"))
						{
							leftFighters[i].PlayAnimation("run", 2, 1.1f, FighterAnimationLayer.Run);
						}
					}
					if (bCollect && !bCur)
					{
						bCollect = false;
					}
				}
				
			}
			return bCollect;
		}
		//逻辑阵营对象查找游戏阵营对象
		public LJFighter GetFighter(LogicFighter fighter)
		{
			// Index selects the slot in that side's list; after OnChangeFighter, the slot holds
			// the fighter that came in.
			if (fighter == null)
				return null;
			if (fighter.IsBornLeft) 
			{
				return leftFighters[fighter.Index];
			}
			else
			{
				return rightFighters[fighter.Index];
			} 
		}
		//坐标转换
		public Vector3 GetPosition(float x, float y)
		{
			// Example: in the normal layout, (10.5, 2.5) maps to the fight node's position plus
			// 10.5 along its right axis.
			return battleFieldOrg + battleFieldRight * x + battleFieldForward * y;
		}
		//向量转换
		public Vector3 GetVector(float x, float y)
		{
			// Leaves out the origin, so the result is a direction or offset, not a point.
			return battleFieldRight * x + battleFieldForward * y;
		}
		//注册战斗特效
		public void AddEffect(LJBattleEffect eff)
		{
			effects.Add(eff);
		}
		//注册声音
		public void AddSound(LJSound sound)
		{
			sounds.Add(sound);
		}
		//更新特效
		public void UpdateEffectAndSound(float time)
		{
			// Backward loops let finished effects and sounds be removed during iteration; Update
			// returning true marks them done.
			for (int i = effects.Count - 1; i >= 0; --i)
			{
				if (effects[i].Update(time))
				{
					effects[i].UnloadEffect();
					effects.RemoveAt(i);
				}
			}
			for (int i = sounds.Count - 1; i >= 0; --i)
			{
				if (sounds[i].Update())
				{
					//ugui音效传false
					sounds[i].Unload(false);
					sounds.RemoveAt(i);
				}
			}
		}
		//优化 战斗开始8s后截图
		bool screenPrint = false;
		public void UpdateScreenPrint()
		{
			if (!screenPrint)
			{
				// Compares elapsed TrueTime with screenPrintTime (8 seconds). The flag makes this
				// fire once, even if no LJBattle is present.
				if (GetBattleTime() > screenPrintTime)
				{
					screenPrint = true;
					if (LJBattle.Instance != null)
					{
						LJBattle.Instance.PrintScreen();
					}
				}
			}
			
		}
		public float GetBattleTime()
		{
			return Battle.TrueTime;
		}
        //战斗界面点击技能按钮
		private void OnFighterInputChange(int index)
		{
			// Each index sets its own bit, so clicks on 0 then 2 give 0b101 and both reach the
			// logic together at the next tick. Only indexes 0 to 7 fit in the byte.
			curPlayerInput |= (byte)(1 << index);
		}

		//手动点击设置为false，自动战斗设置为true
		private bool curAutoBattleInput = false;
		/// <summary>
		/// Value at the previous tick; a tick where cur differs from it counts as a toggle.
		/// </summary>
		private bool lastAutoBattleInput = false;

        //战斗界面点击自动按钮，设置是否自动战斗
		private void OnAutoBattleChange(bool state)
		{
			// The latest click before a tick wins.
			curAutoBattleInput = state;
		}
        //战斗界面点击物品卷轴按钮button
		private int curClickedItem = -1;
		/// <summary>
		/// -1 means nothing clicked; only the last click before a tick is applied.
		/// </summary>
		private int curClickedDropItem = -1;
		public Dictionary<ushort, int> PlayerClickItem = new Dictionary<ushort, int>();//录像记录 战斗界面的道具使用
		public Dictionary<ushort, int> PlayerClickDropItem = new Dictionary<ushort, int>();//录像记录战斗界面道具拾取
		public void ClickItem(int index)
		{
			curClickedItem = index;
		}
		public void ClickDropItem(int index)
		{
			curClickedDropItem = index;
		}

		private int curChangeOutFighter = -1;
		private int curChangeInFighter = -1;
		/// <summary>
		/// Both maps share frame keys, pairing the outgoing slot with the substitute index on each
		/// frame.
		/// </summary>
		public Dictionary<ushort, int> PlayerClickChangeOut = new Dictionary<ushort, int>();
		public Dictionary<ushort, int> PlayerClickChangeIn = new Dictionary<ushort, int>();
		public void ClickChangeFighter(int index, int waitIndex)
		{
			curChangeOutFighter = index;
			curChangeInFighter = waitIndex;
		}
        //时间暂停逻辑
		public void OnTimeStop(float time, int left, int right)
		{
			// Example: left = 5 (0b101) highlights left fighters 0 and 2. Effects whose
			// skillTarget is null are skipped; others are highlighted if their user is in the mask
			// and paused otherwise.
			LJTimeStopManager.Instance.TimeStop(time);
			leftTimeStopIndex = left;
			rightTimeStopIndex = right;
			//改变左阵营highlight
			for (int i = 0; i < leftFighters.Count; ++i)
			{
				if (((1 << i) & left) > 0)
				{
					leftFighters[i].ChangeHighLightShader(true);
				}
			}
			for (int i = 0; i < rightFighters.Count; ++i)
			{
				if (((1 << i) & right) > 0)
				{
					rightFighters[i].ChangeHighLightShader(true);
				}
			}
			for(int i = 0; i < effects.Count; i++)
			{
				if (effects[i].skillTarget == null)
					continue;
				bool bLeft = effects[i].SkillUser.IsBornLeft;
				if (bLeft)
				{
					if (((1 << effects[i].SkillUser.Index) & left) > 0)
					{
						effects[i].ChangeHighLightShader(true);
					}
					else
					{
						effects[i].SetPause(true);
					}
				}
				//右侧阵营
				else
				{
					if (((1 << effects[i].SkillUser.Index) & right) > 0)
					{
						effects[i].ChangeHighLightShader(true);
					}
					else
					{
						effects[i].SetPause(true);
					}
				}
			}
		}
		//获得时间暂停状态
		public bool GetFighterTimeStop(LogicFighter f)
		{
			if (f == null)
				return false;
			// Shortcut for when no stop is active.
			if (leftTimeStopIndex == 0 && rightTimeStopIndex == 0)
			{
				return false;
			}
			if (f.IsBornLeft)
			{
				return (leftTimeStopIndex & (1 << f.Index)) > 0;
				
			}
			else
			{
				return (rightTimeStopIndex & (1 << f.Index)) > 0;
			}
		}
		//结束时间暂停，恢复高亮和特效
		public void OnEndTimeStop()			
		{
			// Clears both masks and resets highlight and pause on every fighter and effect,
			// including effects that OnTimeStop skipped.
			leftTimeStopIndex = 0;
			rightTimeStopIndex = 0;
			for (int i = 0; i < leftFighters.Count; ++i)
			{
				//改变左阵营highlight
				leftFighters[i].ChangeHighLightShader(false);
			}
			for (int i = 0; i < rightFighters.Count; ++i)
			{
				rightFighters[i].ChangeHighLightShader(false);
			}
			for (int i = 0; i < effects.Count; ++i)
			{
				effects[i].ChangeHighLightShader(false);
				effects[i].SetPause(false);
			}
		}
		//使用boss技能
		public void OnUseBossSkill(float time)
		{
			LJTimeStopManager.Instance.UseBossSkill(time);
		}
		//使用物品改变UI的icon响应
		public void OnUseItem(LogicSkill skill)
		{
			// Looks up the skill's table row. When PropType is positive, floating text appears 1.5
			// units above the item user before the user plays the skill's action.
			if (skill == null)
				return;

			LJDtBattleSkillTab SkillTable = LJBattle.Instance.GetBattleSkill(skill.Id);

			if (SkillTable.PropType > 0)
			{
				LJDemageShower.Instance.UseItem((FloatTextAndNumType)SkillTable.PropType, SkillTable.PropAttr, Instance.ItemUser.entity.Trans.position + Vector3.up * 1.5f, Time.time);
			}

			ItemUser.ActionPlayer.PlayAction(skill.ActionId, skill.SkillTarget);
		}
        //使用道具后冷却
		public void OnUseItemQuick(int itemid)
		{
			LJUIDataFight.Instance.SetItemQuickUse(itemid);
		}
        //道具被清除，UI界面的道具button icon改变
		public void OnItemIconChange(int index, int id)
		{
			// Only an id of 0 frees the slot; other ids do nothing.
			if (id == 0)
			{
				LJUIDataFight.Instance.SetItemRelease(index);
			}
		}
        //掉落道具被使用或飞向道具栏
		public void OnDropItemChange(int index, int dropIndex,int itemId)
		{
			// Index 0 means the drop is used at once; any other index sends it flying to that item
			// slot.
			if(index == 0)
			{
				LJRewardBoxManager.Instance.UseItem (dropIndex);
			}
			else
			{
				LJRewardBoxManager.Instance.FlyItem (index, dropIndex,itemId);
			}
		}
		public void OnDropBattleItem(int id, LogicBattleTool.Math.Vector2 pos)
		{
			// Converts the logic position with GetPosition before spawning.
			LJRewardBoxManager.Instance.DropItem (id, GetPosition (pos.x, pos.y));
		}
		public void OnChangeFighter(int outIndex, int inIndex)
		{
			// Swaps the two entries so leftFighters[outIndex] now holds the substitute, keeping
			// GetFighter consistent. The outgoing fighter is hidden and the incoming one shown.
			LJFighter outfighter = leftFighters [outIndex];
			LJFighter infighter = leftWaitFighters [inIndex];
			leftFighters [outIndex] = infighter;
			leftWaitFighters [inIndex] = outfighter;
			if (outfighter != null && outfighter.entity != null)
			{
				outfighter.entity.GameObj.SetActive (false);
				//显示血条
				outfighter.SetBloodBarVis(true);
			}
			if (infighter != null && infighter.entity != null)
			{
				infighter.entity.GameObj.SetActive (true);
				//显示血条
				infighter.SetBloodBarVis(true);
			}
			//界面显示
			LJUIDataFight.Instance.SetHeroUnLock (outIndex, inIndex);
			LJUIDataFight.Instance.SetHeroChangeReplay (outIndex, inIndex, true);
		}
		//开始替换武将
		public void OnChangeFighterBegin(int outindex, int inindex, bool change)
		{
			// Hides both blood bars during the swap; OnChangeFighter shows them again.
			LJFighter outfighter = leftFighters [outindex];
			//关闭血条
			outfighter.SetBloodBarVis(false);
			LJFighter infighter = leftWaitFighters [inindex];
			//关闭血条
			infighter.SetBloodBarVis(false);
		}
		//计算镜头位置，双方都有存活者时取两者中间，否则返回零点
		private Vector3 FindCameraPosition()
		{
			// Front is the smallest x among living left fighters, and back is the largest x among
			// living right fighters. Example: 3 and 9 give a center of 6, so GetPosition(6, 2.5)
			// is returned. If either side has no living fighter, Vector3.zero is returned.
			float front = float.MaxValue;
			float back = float.MinValue;
			bool bLeft = false;
			bool bRight = false;
			for (int i = 0; i < leftFighters.Count; ++i)
			{
				//没死的人里最前排的人
				if (!leftFighters[i].LogicFighterDate.IsDead && leftFighters[i].LogicFighterDate.Position.x < front)
				{
					bLeft = true;
					front = leftFighters[i].LogicFighterDate.Position.x;
				}
			}
			for (int i = 0; i < rightFighters.Count; ++i)
			{
				//没死的人里最后排的人
				if (!rightFighters[i].LogicFighterDate.IsDead && rightFighters[i].LogicFighterDate.Position.x > back)
				{
					bRight = true;
					back = rightFighters[i].LogicFighterDate.Position.x;
				}
			}
			//镜头位置为某个特定left到right两个点的中间偏上地点
			if (bLeft && bRight)
			{
				float center = (front + back) * 0.5f;
				
				return GetPosition(center, 2.5f);
			}

			return Vector3.zero;
		}

		public void OnFighterAdd(LogicFighter f, int id)
		{
			// A null table row means the id is ignored. A found row is built into a fighter, added
			// to its side's list and registered with LJBattle.
			LJDtMonsterTab dtFighter = LJBattle.Instance.GetMonster(id);
			if (dtFighter != null)
			{
				LJFighter fighter = new LJFighter(f, dtFighter.ModelResId, f.Index);
				//召唤兽不显示血条
				if (id == 30003)
				{
					// That one monster id gets no blood bar.
					fighter.SetBloodBarVis(false);
				}
				fighter.InitMonster(dtFighter);
				if (f.IsBornLeft)
				{
					leftFighters.Add(fighter);
				}
				else
				{
					rightFighters.Add(fighter);
				}
				LJBattle.Instance.AddFighter(fighter);
			}
		}
		public void GetAttackDemage(ref List<int> left, ref List<int> right)
		{
			// Outputs are cleared first. Summoned fighters are skipped, so an output position need
			// not match a list position.
			left.Clear();
			right.Clear();
			for (int i = 0; i < leftFighters.Count; ++i)
			{
				if (leftFighters[i].LogicFighterDate.SummonMaster != null)
					continue;
				left.Add(leftFighters[i].LogicFighterDate.AttackDemage);
			}
			for (int i = 0; i < rightFighters.Count; ++i)
			{
				if (rightFighters[i].LogicFighterDate.SummonMaster != null)
					continue;
				right.Add(rightFighters[i].LogicFighterDate.AttackDemage);
			}
		}


		/// <summary>
		/// Fight node passed to the full constructor; UpdateTeamCollect hands it to each fighter.
		/// It stays null with the two-list constructor.
		/// </summary>
		private Transform _fightNode;
	}
}
