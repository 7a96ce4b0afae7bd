/*
 * Runs the battle logic without a battle scene, using the game's loaded tables. StartTool boots
 * the game to its version check, asks the resource layer to prepare, and polls frames until the
 * battle tool can load a monster. TwoOnTwo then builds a two-against-two battle from that tool
 * with a fixed seed. Each test drives the battle by calling Update with a result passed by
 * reference. It stops on a result or a frame cap and checks what fighters report through their
 * damage, skill and buff events.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2;
using Cymevel.Mercenary2.Main.Internal;
using Cymevel.Mercenary2.Message;
using LogicBattleTool;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class BattleTests
	{
		private const int Swordsman = 901;
		private const int Goblin = 902;
		private const int Faint = 901;

		/// <summary>
		/// Starts the game, lets it load its resource and config tables as the version check does
		/// once no update is needed (LJMsgResPrepare, in a scene with its main camera), and runs
		/// frames until the data layer has answered the battle tool's tables.
		/// </summary>
		private static BattleTool StartTool()
		{
			GameRun.Start();
			// The prepare message is sent only once the state is the version check; the 300-frame
			// cap fails the test instead of hanging.
			Assert.True(GameRun.FramesUntil(() => GameRun.State is LJMSCheckVersion, 300));
			GameObject camera = new GameObject("Main Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			try
			{
				LJGame.Instance.SendMessage(null, MsgTarget.Resource, new LJMsgResPrepare());
			}
			catch (NullReferenceException)
			{
				// The UI root built after the config tables still fails on the interface kit's
				// stand-in (not a battle part); the tables are already asked for by then.
			}
			BattleTool tool = BattleTool.Instance;
			// A non-null monster means the tables have been answered, so polling it replaces any
			// fixed frame count.
			Assert.True(GameRun.FramesUntil(() => tool.LoadMonster(Swordsman, 0) != null, 300));
			return tool;
		}

		private static LogicBattle TwoOnTwo(BattleTool tool)
		{
			LogicBattle battle = new LogicBattle(BattleType.PVP, new LogicBattleTool.Math.Random(1234), tool);
			// Left side (true) gets two swordsmen and right side (false) two goblins; SetItem is
			// called only after all four are added.
			battle.AddFighter(tool.LoadMonster(Swordsman, 0), true, AddFighterType.FIRST);
			battle.AddFighter(tool.LoadMonster(Swordsman, 0), true, AddFighterType.FIRST);
			battle.AddFighter(tool.LoadMonster(Goblin, 0), false, AddFighterType.FIRST);
			battle.AddFighter(tool.LoadMonster(Goblin, 0), false, AddFighterType.FIRST);
			battle.SetItem(0, 0);
			return battle;
		}

		/// <summary>
		/// The strike row: physical formula 1 with arguments 10|0|1, so a hit is
		/// -(10 + Attack) * 100 / (100 + target Armor), times 1.5 on a critical.
		/// </summary>
		private static int Strike(LogicFighter user, LogicFighter target)
		{
			float raw = 10f + user.AttributeFinal[(int)FighterAttribute.Attack];
			// Negative armor counts as zero, so it never raises damage above the unarmored value.
			float armor = System.Math.Max(0f, target.AttributeFinal[(int)FighterAttribute.Armor]);
			// Example: Attack 20 against Armor 50 gives raw 30, 30*100/150 = 20, returned as -20;
			// a -12.5 would round away from zero to -13.
			return (int)System.Math.Round(-(raw * 100f / (100f + armor)), MidpointRounding.AwayFromZero);
		}

		[Fact]
		public void TwoTeamsFromTheTablesFightToTheEndWithTheFormulasDamage()
		{
			BattleTool tool = StartTool();
			LogicBattle battle = TwoOnTwo(tool);
			List<int> onGoblins = new List<int>();
			List<bool> critical = new List<bool>();
			foreach (LogicFighter f in battle.RightFighters)
			{
				// Damage and critical flag are appended together, so the same index in both lists
				// describes one hit.
				f.OnFighterDemage += (d, c, t) => { onGoblins.Add(d); critical.Add(c); };
			}

			BattleResult result = BattleResult.NONE;
			int frames = 0;
			// At most 10000 updates; if no side has won by then, result stays NONE and the WIN
			// assertion fails.
			while (result == BattleResult.NONE && frames++ < 10000)
			{
				battle.Update(ref result);
			}

			Assert.Equal(BattleResult.WIN, result);
			Assert.All(battle.RightFighters, f => Assert.True(f.IsDead));
			Assert.Contains(battle.LeftFighters, f => !f.IsDead);
			int hit = Strike(battle.LeftFighters[0], battle.RightFighters[0]);
			Assert.True(hit < 0);
			Assert.Contains(hit, onGoblins);
			for (int i = 0; i < onGoblins.Count; i++)
			{
				// The critical value is truncated toward zero: hit -13 gives -19.5, expected -19.
				Assert.Equal(critical[i] ? (int)(hit * 1.5f) : hit, onGoblins[i]);
			}
		}
	
		[Fact]
		public void AFaintBuffStopsItsFightersActionsForItsTimeOnly()
		{
			BattleTool tool = StartTool();
			LogicBattle battle = TwoOnTwo(tool);
			BattleResult result = BattleResult.NONE;
			// One update runs before the handlers are attached, so nothing from that first frame
			// is recorded.
			battle.Update(ref result);
			LogicFighter fainted = battle.LeftFighters[0];
			List<float> actions = new List<float>();
			List<bool> buffEvents = new List<bool>();
			fainted.OnFighterSkillBegin += skill => actions.Add(battle.Time);
			fainted.OnFighterBuff += (buff, begin) => buffEvents.Add(begin);
			float start = battle.Time;
			fainted.AddBuff(Faint, battle.RightFighters[0], 1);

			bool stoppedMeanwhile = true;
			// 1.9 stays under the 2-second mark checked later, so every sampled frame falls inside
			// the faint.
			while (result == BattleResult.NONE && battle.Time < start + 1.9f)
			{
				battle.Update(ref result);
				stoppedMeanwhile &= !fainted.CanAction;
			}
			Assert.True(stoppedMeanwhile);
			Assert.Empty(actions);
			while (result == BattleResult.NONE && actions.Count == 0)
			{
				battle.Update(ref result);
			}

			Assert.True(fainted.CanAction);
			Assert.Single(actions);
			Assert.True(actions[0] >= start + 2f);
			// Exactly one begin event followed by one end event is expected.
			Assert.Equal(new[] { true, false }, buffEvents);
		}
	
		[Fact]
		public void APauseFreezesEveryFighterButTheFinalSkillCastersForItsLength()
		{
			BattleTool tool = StartTool();
			LogicBattle battle = TwoOnTwo(tool);
			BattleResult result = BattleResult.NONE;
			for (int i = 0; i < 20; i++)
			{
				battle.Update(ref result);
			}
			List<LogicFighter> all = new List<LogicFighter>(battle.LeftFighters);
			all.AddRange(battle.RightFighters);
			int hits = 0;
			all.ForEach(f => f.OnFighterDemage += (d, c, t) => hits++);
			// Position and hp are joined into strings so the whole list can be compared in one
			// equality check.
			List<string> before = all.ConvertAll(f => f.Position.x + "," + f.Position.y + "," + f.Hp);
			float time = battle.Time;

			battle.TimeStop(1f, 0, true);
			for (int i = 0; i < 29; i++)
			{
				battle.Update(ref result);
			}
			Assert.Equal(before, all.ConvertAll(f => f.Position.x + "," + f.Position.y + "," + f.Hp));
			Assert.Equal(0, hits);
			// An unchanged battle time shows the clock did not advance during the 29 paused
			// updates.
			Assert.Equal(time, battle.Time);

			// This loop ends on the first hit after the pause, or on a battle result, in which
			// case the hits assertion below fails.
			while (result == BattleResult.NONE && hits == 0)
			{
				battle.Update(ref result);
			}
			Assert.False(battle.IsTimeStop);
			Assert.True(hits > 0);
		}
}
}
