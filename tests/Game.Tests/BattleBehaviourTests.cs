using Cymevel.Mercenary2;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class BattleBehaviourTests
	{
		/// <summary>
		/// A battle scene's load puts the time stop manager on the main camera; the battle's time
		/// stop event then darkens the view for the pause (fade in, hold, fade out) and clears it.
		/// </summary>
		[Fact]
		public void TheTimeStopManagerOnTheBattleCameraDarkensTheViewForThePause()
		{
			GameRun.Start();
			GameObject camera = new GameObject("Main Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			GameRun.Frames(1);
			Camera.main.gameObject.AddComponent<LJTimeStopManager>();
			Assert.NotNull(LJTimeStopManager.Instance);
			GameObject plane = Camera.main.transform.Find("TimeStopPlane").gameObject;
			Assert.False(plane.activeSelf);

			float start = Time.time;
			LJTimeStopManager.Instance.TimeStop(0.5f);
			Assert.True(plane.activeSelf);
			Assert.True(GameRun.FramesUntil(() => Time.time - start > 0.6f, 100));
			Assert.True(plane.activeSelf);
			Assert.True(GameRun.FramesUntil(() => !plane.activeSelf, 100));
			Assert.InRange(Time.time - start, 0.7f, 0.8f);
		}
	}
}
