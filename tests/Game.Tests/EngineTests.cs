using Cymevel.Mercenary2;
using Cymevel.Mercenary2.Data;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Jobs that rest on the engine's frame loop, coroutines and scene: the game's coroutine host
	/// (LJCoroutiner on the root LJGame) runs the player setting's timed copy.
	/// </summary>
	public class EngineTests
	{
		// The setting screen's close button starts SetLastAniAliasing through LJCoroutiner; the copy
		// waits 0.1 s of game time, i.e. three frames at the host's 1/30 s.
		static LJPlayerSetting StartAliasingCopy()
		{
			GameRun.Start();
			GameRun.Frames(1);
			LJPlayerSetting setting = LJPlayerSetting.Instance;
			setting.ToggleAniAliasing = true;
			setting.lastAniAliasing = false;
			LJCoroutiner.StartCoroutine(setting.SetLastAniAliasing());
			return setting;
		}

		[Fact]
		public void TheSettingCopiesTheAliasingToggleOnlyAfterItsWait()
		{
			LJPlayerSetting setting = StartAliasingCopy();

			GameRun.Frames(2);
			Assert.False(setting.lastAniAliasing);
			GameRun.Frames(2);
			Assert.True(setting.lastAniAliasing);
		}

		[Fact]
		public void TheCopyOutlivesALevelLoadBecauseTheRootIsKept()
		{
			LJPlayerSetting setting = StartAliasingCopy();

			Application.LoadLevel("Loading");
			GameRun.Frames(4);

			Assert.True(setting.lastAniAliasing);
			Assert.True(LJGame.Instance != null);
		}
	}
}
