using System;
using System.IO;
using Cymevel.Mercenary2.Main.Internal;
using Cymevel.Mercenary2.UI;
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

		/// <summary>
		/// The host's look: signing in with an empty account raises the login screen's dialog, and
		/// the listing shows its text under the shown panels.
		/// </summary>
		[Fact]
		public void LookListsTheShownPanelsAndTheDialogText()
		{
			FlowTests.StartToLoginScreen(1);
			FlowTests.Click((byte)LJUIDefine.PanelId.LoginMain, "LJUIButtonStart");
			byte account = (byte)LJUIDefine.PanelId.LoginAccount;
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(account)), "no account screen");
			FlowTests.Type(account, "LJUIInputAccount", "");
			FlowTests.Click(account, "LJUIButtonSignIn");
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown((byte)LJUIDefine.PanelId.Dialog)), "no dialog");

			// half a second, as the host waits before it looks
			NetRun.FramesUntil(() => false, 0.5);
			TextWriter console = Console.Out;
			StringWriter shown = new StringWriter();
			Console.SetOut(shown);
			try
			{
				Host.Program.Look();
			}
			finally
			{
				Console.SetOut(console);
			}
			Assert.Contains("  LJUIInputAccount", shown.ToString());
			Assert.Contains("\"Please enter your account and password\"", shown.ToString());
		}
	}
}
