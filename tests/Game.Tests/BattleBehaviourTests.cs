using System.Collections.Generic;
using Cymevel.Mercenary2.Character.Mercenary.Fighter;
using Cymevel.Mercenary2.Logic.Battle;
using LogicBattleTool;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class BattleBehaviourTests
	{
		/// <summary>
		/// A battle scene's load puts the time stop manager on the main camera; a pause of the
		/// battle logic reaches it through the shown battle, darkens the view for the pause (fade
		/// in, hold, fade out) on the frame loop, and clears it.
		/// </summary>
		[Fact]
		public void ABattlesTimeStopDarkensTheViewForThePauseOnTheFrameLoop()
		{
			GameRun.Start();
			GameObject camera = new GameObject("Main Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			GameRun.Frames(1);
			Camera.main.gameObject.AddComponent<LJTimeStopManager>();
			GameObject plane = Camera.main.transform.Find("TimeStopPlane").gameObject;
			Assert.False(plane.activeSelf);
			LogicBattle logic = new LogicBattle(BattleType.NORMAL, new LogicBattleTool.Math.Random(1), BattleTool.Instance);
			logic.SetItem(0, 0);
			// the screens of earlier tests' battles stop listening, as at a fight's begin
			Cymevel.Mercenary2.UI.Data.LJUIDataFight.Instance.Reset();
			new LJSingleBattle(logic, new List<LJFighter>(), new List<LJFighter>(), new List<LJFighter>(), new GameObject("Node3.1").transform, false);

			float start = Time.time;
			logic.TimeStop(0.5f, 0, true);
			Assert.True(plane.activeSelf);
			Assert.True(GameRun.FramesUntil(() => Time.time - start > 0.6f, 100));
			Assert.True(plane.activeSelf);
			Assert.True(GameRun.FramesUntil(() => !plane.activeSelf, 100));
			Assert.InRange(Time.time - start, 0.7f, 0.8f);
		}
	}
}
