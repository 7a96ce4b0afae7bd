/*
 * Drives one battle fighter through a state machine. Each UpDate call ticks the skill cooldowns,
 * may fire the final skill, and then advances the current AIStateBase. When OnUpdate returns true,
 * the state returned by OnEndState is swapped in and begun. The states move the fighter in from
 * its side, close on a target, sidestep teammates, play a skill's timeline and queue damage
 * events, walk off for a swap, or idle while dead. The controller holds state that every state
 * reads and writes: curSkill, MainTarget, isUsingSkill, isAdjustMoving and CurChangeFighter.
 */
using System.Collections.Generic;
using LogicBattleTool;
using LogicBattleTool.Math;
using UnityEngine;

public class LogicFighterAIController
{
	/// <summary>
	/// OnBeginState runs once when a state becomes current, and OnUpdate runs every tick, returning
	/// true when the state is done. OnEndState then supplies the next state. UpDate begins that
	/// next state unless it is an AIStateSkill, which UseSkill has already begun.
	/// </summary>
	public abstract class AIStateBase
	{
		protected LogicFighterAIController controller;

		public abstract void OnBeginState();

		public abstract bool OnUpdate(float deltaTime);

		public abstract AIStateBase OnEndState();
	}

	/// <summary>
	/// Walks the fighter straight along x, away from its spawn side. It ends once the fighter has
	/// crossed the pre-move line or its main target is within stand distance. Both checks need a
	/// curSkill and a target, so without them the fighter keeps walking.
	/// </summary>
	public class AIStatePreMove : AIStateBase
	{
		public AIStatePreMove(LogicFighterAIController c)
		{
			controller = c;
		}

		public override void OnBeginState()
		{
			controller.curSkill = controller.FindSkill();
		}

		public override bool OnUpdate(float deltaTime)
		{
			LogicBattleTool.Math.Vector2 direction;
			if (controller.fighter.IsBornLeft)
			{
				direction = new LogicBattleTool.Math.Vector2(1f, 0f);
			}
			else
			{
				direction = new LogicBattleTool.Math.Vector2(-1f, 0f);
			}
			controller.fighter.LastPosition = controller.fighter.Position;
			// The step is applied before any end check, so the fighter also moves on the tick the
			// state ends.
			controller.fighter.Position = controller.fighter.Position + direction.NormalizedVector() * controller.fighter.MoveSpeed * deltaTime;
			if (controller.curSkill == null)
			{
				return false;
			}
			controller.MainTarget = controller.fighter.BattleInstance.FindTarget(controller.fighter, controller.curSkill.SkillMainTarget);
			if (controller.MainTarget == null)
			{
				return false;
			}
			// StandRange 2 and bodyRadius 0.5 give 2.5. That is compared squared (6.25) against
			// the squared distance, so no square root is needed.
			float standDistance = LJMath.Round(controller.curSkill.StandRange + controller.MainTarget.bodyRadius, 4);
			// With PreMoveLength 3, a left-born fighter ends once x exceeds 3.00001, and a
			// right-born one once x drops below 18. Values are rounded to 4 places and compared
			// with a 1E-05 tolerance.
			if (controller.fighter.IsBornLeft && LJMath.Round(controller.fighter.Position.x - LogicBattle.BattleTool.PreMoveLength, 4) > 1E-05f)
			{
				return true;
			}
			if (!controller.fighter.IsBornLeft && 1E-05f < LJMath.Round(21f - LogicBattle.BattleTool.PreMoveLength - controller.fighter.Position.x, 4))
			{
				return true;
			}
			if (1E-05f < LJMath.Round(LJMath.Round(standDistance * standDistance, 4) - LJMath.Round((controller.MainTarget.Position - controller.fighter.Position).SqrLength(), 4), 4))
			{
				return true;
			}
			return false;
		}

		public override AIStateBase OnEndState()
		{
			return new AIStateMove(controller, false);
		}
	}

	/// <summary>
	/// Walks the fighter toward lower x until it passes 0, then clamps x to 0 and ends. OnEndState
	/// performs the swap requested through ChangeFighter, clears the request and restarts in
	/// PreMove.
	/// </summary>
	public class AIStateOut : AIStateBase
	{
		public AIStateOut(LogicFighterAIController c)
		{
			controller = c;
		}

		public override void OnBeginState()
		{
		}

		public override bool OnUpdate(float deltaTime)
		{
			controller.fighter.LastPosition = controller.fighter.Position;
			LogicFighter logicFighter = controller.fighter;
			// Both the step and the new x are rounded to 4 places, so position stays on the same
			// grid as the other rounded comparisons.
			logicFighter.Position.x -= LJMath.Round(controller.fighter.MoveSpeed * deltaTime, 4);
			controller.fighter.Position.x = LJMath.Round(controller.fighter.Position.x, 4);
			if (controller.fighter.Position.x < 0f)
			{
				controller.fighter.Position.x = 0f;
				return true;
			}
			return false;
		}

		public override AIStateBase OnEndState()
		{
			controller.fighter.BattleInstance.ChangeFighter(controller.fighter, controller.CurChangeFighter);
			controller.CurChangeFighter = null;
			return new AIStatePreMove(controller);
		}
	}

	/// <summary>
	/// OnUpdate never returns true, so this state is only left when SetFighterRevival replaces
	/// curState directly.
	/// </summary>
	public class AIStateDead : AIStateBase
	{
		public AIStateDead(LogicFighterAIController c)
		{
			controller = c;
		}

		public override void OnBeginState()
		{
		}

		public override bool OnUpdate(float deltaTime)
		{
			return false;
		}

		public override AIStateBase OnEndState()
		{
			return new AIStatePreMove(controller);
		}
	}

	public class AIStateMove : AIStateBase
	{
		/// <summary>
		/// Stays true until the first tick after the wait ends. The Range-based inRange test only
		/// happens on that tick.
		/// </summary>
		private bool isFirse = true;

		private bool needWait;

		private float waitTime;

		/// <summary>
		/// Starting at MaxValue keeps waitOver false until OnBeginState sets a real start time.
		/// </summary>
		private float waitStartTime = float.MaxValue;

		public AIStateMove(LogicFighterAIController c, bool needwait)
		{
			controller = c;
			needWait = needwait;
		}

		public override void OnBeginState()
		{
			if (needWait && controller.curSkill != null)
			{
				waitTime = controller.curSkill.WaitTime * controller.fighter.ActionSpeed;
				waitTime = LJMath.Round(waitTime, 4);
			}
			waitStartTime = controller.fighter.ActionTime;
			waitStartTime = LJMath.Round(waitStartTime, 4);
			controller.curSkill = controller.FindSkill();
		}

		public override bool OnUpdate(float deltaTime)
		{
			// The target is re-resolved every tick. Without one the fighter stands still and the
			// state cannot end, which also means that whenever it does end, MainTarget is set.
			controller.MainTarget = controller.fighter.BattleInstance.FindTarget(controller.fighter, controller.curSkill.SkillMainTarget);
			if (controller.MainTarget == null)
			{
				return false;
			}
			// A special skill queued by AddSpecialSkill fires here, on the first tick that has a
			// target.
			controller.UseSpecialSkill();
			bool inRange = false;
			bool atStandDistance = false;
			bool waitOver = false;
			LogicBattleTool.Math.Vector2 toTarget = controller.MainTarget.Position - controller.fighter.Position;
			controller.fighter.LastPosition = controller.fighter.Position;
			if (LJMath.IsAGreatThanB(controller.fighter.ActionTime, waitStartTime + waitTime))
			{
				waitOver = true;
			}
			if (waitOver && isFirse)
			{
				isFirse = false;
				float rangeDistance = LJMath.Round(controller.curSkill.Range + controller.MainTarget.bodyRadius, 4);
				if (LJMath.IsALessThanB(toTarget.SqrLength(), rangeDistance * rangeDistance))
				{
					inRange = true;
				}
			}
			float range = controller.curSkill.Range;
			// In DUNGEON, BOSS and AllianceBoss battles the fighter stops at StandRange instead of
			// Range.
			if (controller.fighter.BattleInstance.BattleType == BattleType.DUNGEON || controller.fighter.BattleInstance.BattleType == BattleType.BOSS || controller.fighter.BattleInstance.BattleType == BattleType.AllianceBoss)
			{
				range = controller.curSkill.StandRange;
			}
			float standDistance = LJMath.Round(range + controller.MainTarget.bodyRadius, 4);
			// Middle-stand fighters that are not summons are spread by (Index - 2) * 0.5. Index 0
			// subtracts 1 and Index 4 adds 1. A result such as 1.2 - 1 = 0.2 is raised to the 0.5
			// floor.
			if (controller.fighter.fighterStandType == FighterStandType.Middle && controller.fighter.SummonMaster == null)
			{
				standDistance += (float)(controller.fighter.Index - 2) * 0.5f;
				if (LJMath.IsALessThanB(standDistance, 0.5f))
				{
					standDistance = 0.5f;
				}
			}
			if (LJMath.IsAGreatThanB(toTarget.SqrLength(), standDistance * standDistance))
			{
				LogicFighter logicFighter = controller.fighter;
				logicFighter.Position = logicFighter.Position + toTarget.NormalizedVector() * LJMath.Round(controller.fighter.MoveSpeed * deltaTime, 4);
			}
			else
			{
				atStandDistance = true;
			}
			// The state ends only after the wait. Then it needs either the first-tick range hit or
			// arrival at stand distance.
			return waitOver && (inRange || atStandDistance);
		}

		/// <summary>
		/// Looks for the first same-side teammate, other than this fighter and not itself
		/// sidestepping, that lies closer than HeroRadiusSqr. If one is found, the fighter
		/// sidesteps instead of attacking. The direction test is mirrored between sides: a left
		/// fighter goes up when above the other, and a right fighter when below.
		/// </summary>
		public override AIStateBase OnEndState()
		{
			bool needSideStep = false;
			bool moveUp = false;
			if (controller.fighter.IsLeft)
			{
				for (int i = 0; i < controller.fighter.BattleInstance.LeftActiveFighters.Count; i++)
				{
					if (!controller.fighter.BattleInstance.LeftActiveFighters[i].AiController.isAdjustMoving && controller.fighter.Index != controller.fighter.BattleInstance.LeftActiveFighters[i].Index && (controller.fighter.Position - controller.fighter.BattleInstance.LeftActiveFighters[i].Position).SqrLength() < LogicBattle.BattleTool.HeroRadiusSqr)
					{
						needSideStep = true;
						moveUp = controller.fighter.Position.y > controller.fighter.BattleInstance.LeftActiveFighters[i].Position.y;
						break;
					}
				}
			}
			else
			{
				for (int j = 0; j < controller.fighter.BattleInstance.RightActiveFighters.Count; j++)
				{
					if (!controller.fighter.BattleInstance.RightActiveFighters[j].AiController.isAdjustMoving && controller.fighter.Index != controller.fighter.BattleInstance.RightActiveFighters[j].Index && (controller.fighter.Position - controller.fighter.BattleInstance.RightActiveFighters[j].Position).SqrLength() < LogicBattle.BattleTool.HeroRadiusSqr)
					{
						needSideStep = true;
						moveUp = controller.fighter.Position.y < controller.fighter.BattleInstance.RightActiveFighters[j].Position.y;
						break;
					}
				}
			}
			if (needSideStep)
			{
				return new AIStateAdjustMove(controller, moveUp);
			}
			// If UseSkill succeeds, curState is the already-begun AIStateSkill and is returned.
			// Otherwise curState is still this Move, which UpDate begins again, resetting its wait
			// start and re-picking the skill.
			controller.UseSkill(controller.curSkill);
			return controller.curState;
		}
	}

	/// <summary>
	/// Rotates the fighter's offset around MainTarget and walks straight to the rotated point, then
	/// returns to Move without a wait. While this runs, isAdjustMoving makes teammates skip this
	/// fighter in their overlap checks.
	/// </summary>
	public class AIStateAdjustMove : AIStateBase
	{
		private LogicBattleTool.Math.Vector2 targetPosition;

		public bool isMoveUp;

		public AIStateAdjustMove(LogicFighterAIController c, bool up)
		{
			controller = c;
			isMoveUp = up;
		}

		public override void OnBeginState()
		{
			// MainTarget must be set here. Move only ends on a tick where it found a target.
			LogicBattleTool.Math.Vector2 fromTarget = controller.fighter.Position - controller.MainTarget.Position;
			float distance = fromTarget.Length();
			float flooredDistance = distance;
			if (flooredDistance < 1f)
			{
				flooredDistance = 1f;
			}
			// For distances of 1 or more, turnAngle * distance equals AdjustMoveAngle *
			// AdjustMoveLenght, so the arc moved is about the same at any range. Below 1, the
			// floor stops the angle from growing.
			float turnAngle = LogicBattle.BattleTool.AdjustMoveAngle * (LogicBattle.BattleTool.AdjustMoveLenght / flooredDistance);
			// The rotated offset keeps the original distance, so the fighter stays on the same
			// circle around the target. isMoveUp picks the negative angle.
			targetPosition = fromTarget.Rotation(isMoveUp ? (0f - turnAngle) : turnAngle) * distance + controller.MainTarget.Position;
			controller.isAdjustMoving = true;
		}

		public override bool OnUpdate(float deltaTime)
		{
			LogicBattleTool.Math.Vector2 remaining = targetPosition - controller.fighter.Position;
			controller.fighter.LastPosition = controller.fighter.Position;
			float step = controller.fighter.MoveSpeed * deltaTime;
			// The state ends once the remaining distance fits in one step. That last partial step
			// is not taken.
			if (LJMath.IsAGreatThanB(remaining.SqrLength(), step * step))
			{
				controller.fighter.Position = controller.fighter.Position + remaining.NormalizedVector() * step;
				return false;
			}
			return true;
		}

		public override AIStateBase OnEndState()
		{
			controller.isAdjustMoving = false;
			return new AIStateMove(controller, false);
		}
	}

	/// <summary>
	/// Plays one skill. The constructor sets CostEnergyLevel from the energy UseSkill drained, and
	/// the timeline then fires one damage event per DemageTime entry until EndTime.
	/// </summary>
	public class AIStateSkill : AIStateBase
	{
		private float skillTime;

		public AIStateSkill(LogicFighterAIController c, ushort energy)
		{
			controller = c;
			// energyOverOne is the energy above one FinalSkillEnergy and energyOverTwo the energy above two, each
			// clamped to 0..FinalSkillEnergy. With FinalSkillEnergy 100 and energy 250, energyOverOne is 100
			// and energyOverTwo is 50, so the bonus is Level * (EnergyPower2 * 1 + EnergyPower3 * 0.5).
			int energyOverOne = energy - LogicBattle.BattleTool.FinalSkillEnergy;
			int energyOverTwo = energy - LogicBattle.BattleTool.FinalSkillEnergy * 2;
			if (energyOverOne < 0)
			{
				energyOverOne = 0;
			}
			if (energyOverOne > LogicBattle.BattleTool.FinalSkillEnergy)
			{
				energyOverOne = LogicBattle.BattleTool.FinalSkillEnergy;
			}
			if (energyOverTwo < 0)
			{
				energyOverTwo = 0;
			}
			if (energyOverTwo > LogicBattle.BattleTool.FinalSkillEnergy)
			{
				energyOverTwo = LogicBattle.BattleTool.FinalSkillEnergy;
			}
			// This is written at construction, before OnBeginState, into the skill that UseSkill
			// has just made current.
			LogicSkill logicSkill = controller.curSkill;
			logicSkill.CostEnergyLevel = LJMath.Round((float)controller.curSkill.Level * (LogicBattle.BattleTool.EnergyPower2 * (float)energyOverOne / (float)LogicBattle.BattleTool.FinalSkillEnergy + LogicBattle.BattleTool.EnergyPower3 * (float)energyOverTwo / (float)LogicBattle.BattleTool.FinalSkillEnergy), 4);
		}

		public override void OnBeginState()
		{
			skillTime = 0f;
			controller.fighter.SkillStartPosition = controller.fighter.Position;
			controller.isUsingSkill = true;
			LogicSkill logicSkill = controller.curSkill;
			// The full cooldown is charged when the skill starts, not when it ends.
			logicSkill.CoolDownNow = logicSkill.CoolDown;
			controller.curSkill.IsDemage.Clear();
			controller.curSkill.SkillTarget.Clear();
			// Builds SkillTarget and IsDemage in parallel, one entry per DemageTarget. The first
			// entry is found relative to MainTarget, and later ones relative to the first found
			// target.
			if (controller.curSkill.IsTargetSame)
			{
				for (int i = 0; i < controller.curSkill.DemageTarget.Count; i++)
				{
					LogicFighter target = controller.fighter.BattleInstance.FindTarget(controller.fighter, controller.curSkill.DemageTarget[i], (controller.curSkill.SkillTarget.Count <= 0) ? controller.MainTarget : controller.curSkill.SkillTarget[0]);
					controller.curSkill.SkillTarget.Add(target);
					controller.curSkill.IsDemage.Add(false);
				}
			}
			else
			{
				// These candidate copies shrink as targets are chosen, so later DemageTarget
				// entries pick different fighters.
				List<LogicFighter> leftCandidates = new List<LogicFighter>();
				List<LogicFighter> rightCandidates = new List<LogicFighter>();
				for (int j = 0; j < controller.fighter.BattleInstance.LeftActiveFighters.Count; j++)
				{
					leftCandidates.Add(controller.fighter.BattleInstance.LeftActiveFighters[j]);
				}
				for (int k = 0; k < controller.fighter.BattleInstance.RightActiveFighters.Count; k++)
				{
					rightCandidates.Add(controller.fighter.BattleInstance.RightActiveFighters[k]);
				}
				for (int l = 0; l < controller.curSkill.DemageTarget.Count; l++)
				{
					LogicFighter target = controller.fighter.BattleInstance.FindTarget(controller.fighter, controller.curSkill.DemageTarget[l], (controller.curSkill.SkillTarget.Count <= 0) ? controller.MainTarget : controller.curSkill.SkillTarget[0], leftCandidates, rightCandidates);
					leftCandidates.Remove(target);
					rightCandidates.Remove(target);
					controller.curSkill.SkillTarget.Add(target);
					controller.curSkill.IsDemage.Add(false);
				}
			}
			controller.fighter.FighterSkillBegin(controller.curSkill);
		}

		public override bool OnUpdate(float deltaTime)
		{
			// The timeline runs at deltaTime / ActionSpeed. ActionSpeed 0.5 with delta 0.1 adds
			// 0.2, so a lower ActionSpeed plays faster.
			skillTime += LJMath.Round(deltaTime / controller.fighter.ActionSpeed, 4);
			skillTime = LJMath.Round(skillTime, 4);
			for (int i = 0; i < controller.curSkill.DemageTime.Count; i++)
			{
				// Entry i fires once, after skillTime passes DemageTime[i][0], and IsDemage[i]
				// stops repeats. Index i is also used for SkillTarget[i], so these lists must line
				// up.
				if (LJMath.Round(skillTime - controller.curSkill.DemageTime[i][0], 4) > 1E-05f && !controller.curSkill.IsDemage[i])
				{
					// For skills with positive Ep, each hit adds Ep and AttributeFinal[114], each
					// scaled by the battle-type ratio and rounded. Types not listed keep ratio 1.
					// For example, Ep 10 at ratio 0.5 adds 5. The total is capped at MaxEnergy.
					if (controller.curSkill.Ep > 0)
					{
						float energyRatio = 1f;
						if (controller.fighter.BattleInstance.BattleType == BattleType.NORMAL || controller.fighter.BattleInstance.BattleType == BattleType.EliteFuben)
						{
							energyRatio = LogicBattle.BattleTool.SkillEnergyRatioPve;
						}
						else if (controller.fighter.BattleInstance.BattleType == BattleType.PVP)
						{
							energyRatio = LogicBattle.BattleTool.SkillEnergyRatioPvp;
						}
						else if (controller.fighter.BattleInstance.BattleType == BattleType.DUNGEON)
						{
							energyRatio = LogicBattle.BattleTool.SkillEnergyRatioDungeons;
						}
						else if (controller.fighter.BattleInstance.BattleType == BattleType.VIRTURL)
						{
							energyRatio = LogicBattle.BattleTool.DemageEnergyRatioVirtual;
						}
						else if (controller.fighter.BattleInstance.BattleType == BattleType.PLUNDER)
						{
							energyRatio = LogicBattle.BattleTool.SkillEnergyRatioPlunder;
						}
						LogicFighter logicFighter = controller.fighter;
						logicFighter.Ep = logicFighter.Ep + LJMath.Round((float)controller.curSkill.Ep * energyRatio);
						LogicFighter logicFighter2 = controller.fighter;
						logicFighter2.Ep = logicFighter2.Ep + LJMath.Round(controller.fighter.AttributeFinal[114] * energyRatio);
						if (controller.fighter.Ep > LogicBattle.BattleTool.MaxEnergy)
						{
							controller.fighter.Ep = LogicBattle.BattleTool.MaxEnergy;
						}
						controller.fighter.FighterEnergyChange();
					}
					controller.curSkill.IsDemage[i] = true;
					controller.fighter.BattleInstance.DemageManager.AddDemageEvent(controller.curSkill, controller.fighter, controller.curSkill.SkillTarget[i], i);
				}
			}
			return LJMath.Round(skillTime - controller.curSkill.EndTime, 4) > 1E-05f;
		}

		/// <summary>
		/// A swap requested while the skill was playing was deferred by ChangeFighter and happens
		/// now. Otherwise the fighter goes back to Move with a wait.
		/// </summary>
		public override AIStateBase OnEndState()
		{
			controller.isUsingSkill = false;
			if (controller.CurChangeFighter != null)
			{
				return new AIStateOut(controller);
			}
			return new AIStateMove(controller, true);
		}
	}

	public LogicFighter MainTarget;

	private LogicFighter fighter;

	private AIStateBase curState;

	/// <summary>
	/// Untouched copy of the loaded skills, used by ReChangeSkill to restore skillList. It keeps
	/// the same order, with the normal attack last.
	/// </summary>
	private List<LogicSkill> baseSkillList = new List<LogicSkill>();

	/// <summary>
	/// Priority list for FindSkill. Skills added by AddSkill sit in front, the loaded other skills
	/// follow, and the normal attack is last and is the fallback.
	/// </summary>
	private List<LogicSkill> skillList = new List<LogicSkill>();

	/// <summary>
	/// Refreshed on every UpDate. While set, only normal attacks may be picked or used.
	/// </summary>
	private bool slient;

	private bool isUsingSkill;

	private bool isAdjustMoving;

	private LogicSkill baseFinalSkill;

	private LogicSkill finalSkill;

	private LogicSkill specialSkill;

	private int changeSkillCount;

	public LogicSkill curSkill
	{
		get;
		private set;
	}

	public LogicFighter CurChangeFighter
	{
		get;
		private set;
	}

	public LogicBattle BattleInstance
	{
		get
		{
			return fighter.BattleInstance;
		}
	}

	/// <summary>
	/// OtherSkills are loaded from last to first, and only those with battleSkillId above 0.
	/// fighterSkillLevels receives the final skill level and then every OtherSkills level, so
	/// ChangeSkill's index 0 means the final skill.
	/// </summary>
	public LogicFighterAIController(LogicFighter f, bool init)
	{
		fighter = f;
		LogicSkill logicSkill = null;
		for (int i = fighter.OtherSkills.Count - 1; i >= 0; i--)
		{
			if (fighter.OtherSkills[i].battleSkillId > 0)
			{
				logicSkill = LogicBattle.BattleTool.LoadSkill(fighter.OtherSkills[i].battleSkillId, fighter.OtherSkills[i].skillLevel, fighter.OtherSkills[i]);
				baseSkillList.Add(logicSkill);
				skillList.Add(logicSkill);
			}
		}
		logicSkill = LogicBattle.BattleTool.LoadSkill(fighter.NormalAttack.battleSkillId, fighter.NormalAttack.skillLevel, null);
		baseSkillList.Add(logicSkill);
		skillList.Add(logicSkill);
		baseFinalSkill = LogicBattle.BattleTool.LoadSkill(fighter.FinalSkill.battleSkillId, fighter.FinalSkill.skillLevel, null);
		finalSkill = baseFinalSkill;
		fighter.fighterSkillLevels.Add(fighter.FinalSkill.skillLevel);
		for (int i = 0; i < fighter.OtherSkills.Count; i++)
		{
			fighter.fighterSkillLevels.Add(fighter.OtherSkills[i].skillLevel);
		}
		// A fresh fighter walks in through PreMove. Otherwise it starts in Move without a wait.
		if (init)
		{
			curState = new AIStatePreMove(this);
		}
		else
		{
			curState = new AIStateMove(this, false);
		}
		curState.OnBeginState();
	}

	/// <summary>
	/// Resets cooldowns to their battle-start values, drops any pending swap and restarts the
	/// walk-in.
	/// </summary>
	public void ReInit()
	{
		for (int i = 0; i < skillList.Count; i++)
		{
			if (skillList[i] != null)
			{
				skillList[i].CoolDownNow = skillList[i].BattleBeginCoolDown;
			}
		}
		if (finalSkill != null)
		{
			finalSkill.CoolDownNow = finalSkill.BattleBeginCoolDown;
		}
		CurChangeFighter = null;
		curState = new AIStatePreMove(this);
		curState.OnBeginState();
	}

	public void UpDate(float deltaTime, bool issilent)
	{
		slient = issilent;
		if (finalSkill != null)
		{
			// Cooldowns fall by deltaTime / ActionSpeed, are rounded to 4 places and are clamped
			// at 0. With delta 0.1 and ActionSpeed 0.5, a cooldown of 1 falls to 0.8.
			finalSkill.CoolDownNow -= deltaTime / fighter.ActionSpeed;
			finalSkill.CoolDownNow = LJMath.Round(finalSkill.CoolDownNow, 4);
			if (finalSkill.CoolDownNow < 0f)
			{
				finalSkill.CoolDownNow = 0f;
			}
		}
		for (int i = 0; i < skillList.Count; i++)
		{
			if (skillList[i] != null)
			{
				skillList[i].CoolDownNow -= deltaTime / fighter.ActionSpeed;
				skillList[i].CoolDownNow = LJMath.Round(skillList[i].CoolDownNow, 4);
				if (skillList[i].CoolDownNow < 0f)
				{
					skillList[i].CoolDownNow = 0f;
				}
			}
		}
		// A left fighter outside PVP and auto battle fires its final skill only when bit Index of
		// PlayerInput is set; Index 2 tests mask 4. All other fighters decide through
		// CheckUseFinalSkill.
		if (fighter.IsLeft && fighter.BattleInstance.BattleType != BattleType.PVP && !fighter.BattleInstance.IsAutoBattle)
		{
			if ((fighter.BattleInstance.PlayerInput & (1 << fighter.Index)) > 0)
			{
				UseSkill(finalSkill);
			}
		}
		else if (CheckUseFinalSkill())
		{
			UseSkill(finalSkill);
		}
		// A successful final skill has already replaced curState, so this tick runs the new Skill
		// state.
		if (curState.OnUpdate(deltaTime))
		{
			curState = curState.OnEndState();
			if (!(curState is AIStateSkill))
			{
				curState.OnBeginState();
			}
		}
	}

	public void UseSkill(LogicSkill skill)
	{
		if (skill != null)
		{
			LogicFighter target = fighter.BattleInstance.FindTarget(fighter, skill.SkillMainTarget);
			if (CanUseSkill(skill, target))
			{
				ushort energy = 0;
				// A skill with negative Ep drains all of the fighter's energy. The drained amount
				// goes to AIStateSkill to scale CostEnergyLevel.
				if (skill.Ep < 0)
				{
					energy = (ushort)fighter.Ep;
					fighter.Ep = 0;
					fighter.FighterEnergyChange();
				}
				MainTarget = target;
				curSkill = skill;
				curState = new AIStateSkill(this, energy);
				curState.OnBeginState();
				// Final skills stop time for StopTime * ActionSpeed in PVP or for left fighters.
				// In other battles a right-side boss calls UseBossSkill instead.
				if (skill.SkillUseType == SkillType.FINAL_SKILL)
				{
					if (fighter.BattleInstance.BattleType == BattleType.PVP || fighter.IsLeft)
					{
						fighter.BattleInstance.TimeStop(skill.StopTime * fighter.ActionSpeed, fighter.Index, fighter.IsLeft);
					}
					if (fighter.BattleInstance.BattleType != BattleType.PVP && !fighter.IsLeft && fighter.IsBoss)
					{
						fighter.BattleInstance.UseBossSkill(skill.StopTime * fighter.ActionSpeed);
					}
				}
				fighter.LastPosition = fighter.Position;
			}
		}
	}

	public bool CanUseFinalSkill()
	{
		return CanUseSkill(finalSkill);
	}

	public bool CanUseSkill(LogicSkill skill)
	{
		if (skill != null)
		{
			LogicFighter target = fighter.BattleInstance.FindTarget(fighter, skill.SkillMainTarget);
			return CanUseSkill(skill, target);
		}
		return false;
	}

	/// <summary>
	/// These gates are checked in order. Silence and taunt allow only normal attacks, and during a
	/// time stop only the side that stopped time may act. Reach is computed as in Move, always from
	/// Range.
	/// </summary>
	private bool CanUseSkill(LogicSkill skill, LogicFighter target)
	{
		if (skill == null)
		{
			return false;
		}
		if (slient && skill.SkillUseType != SkillType.NORMAL_ATTACK)
		{
			return false;
		}
		if (skill.SkillUseType != SkillType.NORMAL_ATTACK && fighter.TauntTarget != null)
		{
			return false;
		}
		if (fighter.BattleInstance.IsTimeStop && fighter.IsLeft != fighter.BattleInstance.IsLeftTimeStop)
		{
			return false;
		}
		if (!fighter.CanAction)
		{
			return false;
		}
		if (target == null)
		{
			return false;
		}
		float reach = LJMath.Round(skill.Range + target.bodyRadius, 4);
		if (fighter.fighterStandType == FighterStandType.Middle && fighter.SummonMaster == null)
		{
			reach += (float)(fighter.Index - 2) * 0.5f;
			if (LJMath.IsALessThanB(reach, 0.5f))
			{
				reach = 0.5f;
			}
		}
		if (LJMath.IsAGreatThanB((target.Position - fighter.Position).SqrLength(), reach * reach))
		{
			return false;
		}
		// The fighter needs at least -Ep energy. For example, Ep -100 needs 100.
		if (skill.Ep < 0 && fighter.Ep < -skill.Ep)
		{
			return false;
		}
		return true;
	}

	public void AddSpecialSkill(LogicSkill skill)
	{
		specialSkill = skill;
	}

	/// <summary>
	/// Damage arrives negative, so 0 - demage is its size. With demage -300, AttributeFinal[11]
	/// 1000 and InterruptDemage 0.2, 300 &gt; 200 interrupts a damage-interruptible skill. An
	/// interrupting incoming skill stops an interruptible one regardless of amount.
	/// </summary>
	public void OnDemage(LogicSkill skill, float demage)
	{
		if (curSkill != null && isUsingSkill && ((skill.IsInterrupt && curSkill.IsInterrupted) || (curSkill.IsDemageInterrupted && 0f - demage > (float)fighter.AttributeFinal[11] * LogicBattle.BattleTool.InterruptDemage)))
		{
			StopSkillNow();
		}
	}

	/// <summary>
	/// LastPosition is recorded even when no skill is running.
	/// </summary>
	public void StopSkill()
	{
		fighter.LastPosition = fighter.Position;
		if (curSkill != null && isUsingSkill)
		{
			StopSkillNow();
		}
	}

	/// <summary>
	/// Replaces every skill with Id skill1, including the final skill, by skill2 at the old level.
	/// The count lets ReChangeSkill know whether a stop is needed.
	/// </summary>
	public void ChangeSkill(int skill1, int skill2)
	{
		StopSkill();
		changeSkillCount++;
		if (finalSkill != null && finalSkill.Id == skill1)
		{
			finalSkill = LogicBattle.BattleTool.LoadSkill(skill2, finalSkill.Level, null);
		}
		for (int i = 0; i < skillList.Count; i++)
		{
			if (skillList[i] != null && skillList[i].Id == skill1)
			{
				skillList[i] = LogicBattle.BattleTool.LoadSkill(skill2, skillList[i].Level, null);
			}
		}
		ReFindSkill();
	}

	/// <summary>
	/// The level comes from fighterSkillLevels[index], or 0 if the index is out of range.
	/// </summary>
	public void ChangeSkill(int skill1, int skill2, int index)
	{
		int skillLevel = 0;
		if (index >= 0 && index < fighter.fighterSkillLevels.Count)
		{
			skillLevel = fighter.fighterSkillLevels[index];
		}
		StopSkill();
		changeSkillCount++;
		if (finalSkill != null && finalSkill.Id == skill1)
		{
			finalSkill = LogicBattle.BattleTool.LoadSkill(skill2, skillLevel, null);
		}
		for (int i = 0; i < skillList.Count; i++)
		{
			if (skillList[i] != null && skillList[i].Id == skill1)
			{
				skillList[i] = LogicBattle.BattleTool.LoadSkill(skill2, skillLevel, null);
			}
		}
		ReFindSkill();
	}

	public void ReChangeSkill()
	{
		if (changeSkillCount > 0)
		{
			StopSkill();
		}
		changeSkillCount = 0;
		finalSkill = baseFinalSkill;
		// Restores by index, offset by the skills AddSkill inserted at the front, so the base
		// skills are matched at the end of skillList.
		int insertedCount = skillList.Count - baseSkillList.Count;
		for (int i = 0; i < baseSkillList.Count; i++)
		{
			skillList[i + insertedCount] = baseSkillList[i];
		}
		ReFindSkill();
	}

	/// <summary>
	/// Restores only the entries whose base Id is skill1, so skill1 is the original Id rather than
	/// the replacement.
	/// </summary>
	public void ReChangeSkill(int skill1)
	{
		changeSkillCount--;
		StopSkill();
		if (baseFinalSkill != null && baseFinalSkill.Id == skill1)
		{
			finalSkill = baseFinalSkill;
		}
		int insertedCount = skillList.Count - baseSkillList.Count;
		for (int i = 0; i < baseSkillList.Count; i++)
		{
			if (baseSkillList[i] != null && baseSkillList[i].Id == skill1)
			{
				skillList[i + insertedCount] = baseSkillList[i];
			}
		}
		ReFindSkill();
	}

	/// <summary>
	/// Inserting at index 0 gives the new skill first pick in FindSkill.
	/// </summary>
	public void AddSkill(int id, int level)
	{
		StopSkill();
		skillList.Insert(0, LogicBattle.BattleTool.LoadSkill(id, level, null));
		ReFindSkill();
	}

	/// <summary>
	/// Only the last matching entry is removed.
	/// </summary>
	public void RemoveSkill(int id)
	{
		int foundIndex = -1;
		for (int i = 0; i < skillList.Count; i++)
		{
			if (skillList[i].Id == id)
			{
				foundIndex = i;
			}
		}
		if (foundIndex > -1)
		{
			skillList.RemoveAt(foundIndex);
		}
	}

	public void RefreshSkillCd(int id)
	{
		if (finalSkill != null && finalSkill.Id == id)
		{
			finalSkill.CoolDownNow = 0f;
		}
		for (int i = 0; i < skillList.Count; i++)
		{
			if (skillList[i].Id == id)
			{
				skillList[i].CoolDownNow = 0f;
			}
		}
	}

	/// <summary>
	/// Cuts the running skill and sends the fighter back to Move with a wait, as if the skill had
	/// ended.
	/// </summary>
	private void StopSkillNow()
	{
		isUsingSkill = false;
		curState = new AIStateMove(this, true);
		curState.OnBeginState();
		fighter.FighterSkillEnd();
	}

	/// <summary>
	/// Fires at most once per AddSpecialSkill. It queues one damage event per DemageTime index,
	/// with targets resolved from DemageTarget right now.
	/// </summary>
	public void UseSpecialSkill()
	{
		if (specialSkill != null)
		{
			fighter.FighterSkillBegin(specialSkill);
			for (int i = 0; i < specialSkill.DemageTime.Count; i++)
			{
				fighter.BattleInstance.DemageManager.AddDemageEvent(specialSkill, fighter, fighter.BattleInstance.FindTarget(fighter, specialSkill.DemageTarget[i]), i);
			}
			specialSkill = null;
		}
	}

	/// <summary>
	/// Returns the first skill in list order whose cooldown is below 0.01, skipping non-normal
	/// skills while silenced. A taunted fighter, or one with nothing ready, gets the last entry.
	/// </summary>
	private LogicSkill FindSkill()
	{
		if (fighter.TauntTarget == null)
		{
			for (int i = 0; i < skillList.Count; i++)
			{
				if (skillList[i] != null && skillList[i].CoolDownNow < 0.01f && (skillList[i].SkillUseType == SkillType.NORMAL_ATTACK || !slient))
				{
					return skillList[i];
				}
			}
		}
		return skillList[skillList.Count - 1];
	}

	/// <summary>
	/// The fighter needs at least -Ep energy. The final skill with Id 24 also waits until
	/// MainTarget's Hp is below 0.3 * AttributeFinal[11].
	/// </summary>
	private bool CheckUseFinalSkill()
	{
		if (finalSkill != null && fighter.Ep >= -finalSkill.Ep)
		{
			if (finalSkill.Id == 24)
			{
				if (MainTarget != null && (float)MainTarget.Hp < (float)MainTarget.AttributeFinal[11] * 0.3f)
				{
					return true;
				}
				return false;
			}
			return true;
		}
		return false;
	}

	private void ReFindSkill()
	{
		curSkill = FindSkill();
	}

	/// <summary>
	/// During a skill the swap is only recorded, and AIStateSkill.OnEndState starts AIStateOut when
	/// the skill finishes.
	/// </summary>
	public void ChangeFighter(LogicFighter f)
	{
		CurChangeFighter = f;
		if (!(curState is AIStateSkill))
		{
			curState = new AIStateOut(this);
			curState.OnBeginState();
		}
	}

	/// <summary>
	/// Calling this again while dead does nothing, so the Dead state is not restarted.
	/// </summary>
	public void SetFighterDead()
	{
		if (!(curState is AIStateDead))
		{
			curState = new AIStateDead(this);
			curState.OnBeginState();
		}
	}

	/// <summary>
	/// Only a dead fighter is revived. It re-enters through PreMove.
	/// </summary>
	public void SetFighterRevival()
	{
		if (curState is AIStateDead)
		{
			curState = new AIStatePreMove(this);
			curState.OnBeginState();
		}
	}
}
