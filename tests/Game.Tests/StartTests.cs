using Cymevel.Mercenary2.Main.Internal;
using Xunit;

namespace Game.Tests
{
	public class StartTests
	{
		[Fact]
		public void TheStartLeavesStartLoadingForTheServerInformation()
		{
			GameRun.Start();
			Assert.True(GameRun.FramesUntil(() => GameRun.State != null, 5));
			Assert.Equal("LJMSLoading", GameRun.State.GetType().Name);
			Assert.True(GameRun.FramesUntil(() => GameRun.State.GetType().Name != "LJMSLoading", 120));
			Assert.True(GameRun.State is LJMSGetInfomation || GameRun.State is LJMSCheckVersion);
		}
	}
}
