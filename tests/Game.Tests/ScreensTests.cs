using System.IO;
using Cymevel.Mercenary2;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Manager;
using Cymevel.Mercenary2.UI.Utils;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ScreensTests
	{
		/// <summary>
		/// Starts the game as a player whose resources are up to date (the update flow's version
		/// file is in the data folder) and runs it until the login screen shows.
		/// </summary>
		private static void StartToLogin()
		{
			GameRun.Start();
			File.WriteAllText(Path.Combine(Application.persistentDataPath, "ResVersion"), "1");
			Assert.True(GameRun.FramesUntil(() => View("LJUIPanelLoginMain") != null && IsShown(LJUIDefine.PanelId.LoginMain), 300));
		}

		private static GameObject View(string name)
		{
			return GameObject.Find(name);
		}

		private static GameObject Child(string view, string name)
		{
			return View(view).transform.Find(name).gameObject;
		}

		private static bool IsShown(LJUIDefine.PanelId id)
		{
			return LJUIManager.IsPanelShow((int)id);
		}

		private static void Show(LJUIDefine.PanelId id)
		{
			LJGame.Instance.SendMessage(LJGame.Instance, MsgTarget.UI, new LJMsgUIShow((int)id, new LJMsgUIShow.MsgArg()));
		}

		private static void Hide(LJUIDefine.PanelId id)
		{
			LJGame.Instance.SendMessage(LJGame.Instance, MsgTarget.UI, new LJMsgUIHide((int)id));
		}

		[Fact]
		public void TheStartOpensTheLoginScreenWithTheServerOfTheConfiguration()
		{
			StartToLogin();
			UILabel server = Child("LJUIPanelLoginMain", "LJUILabelServers").GetComponent<UILabel>();
			// The login logic fills it from the game configuration's server list (name, status 1).
			Assert.True(GameRun.FramesUntil(() => server.text.StartsWith("Local"), 60));
			Assert.Contains(server.text, new[] { "Local 繁忙", "Local Busy" });
		}

		[Fact]
		public void TheDialogShowsItsDataAndItsOkButtonAnswersTheCaller()
		{
			StartToLogin();
			object answered = null;
			LJUIUtils.Instance.ShowUIDialog("Server closed", "", "", DialogStyle.OK, data => answered = data);
			UILabel info = Child("LJUIPanelDialog", "LJUILabelInfo").GetComponent<UILabel>();
			// The panel's logic fills it once its show effect has played.
			Assert.True(GameRun.FramesUntil(() => info.text == "Server closed", 30));

			Assert.True(IsShown(LJUIDefine.PanelId.Dialog));
			GameObject ok = Child("LJUIPanelDialog", "LJUIButtonOk");
			Assert.True(ok.activeSelf);
			Assert.False(Child("LJUIPanelDialog", "LJUIButtonClose").activeSelf);
			// The OK caption left empty comes from the language table (Chinese or English).
			Assert.Contains(ok.GetComponentInChildren<UILabel>().text, new[] { "确定", "OK" });

			UICamera.Notify(ok, "OnClick", null);

			Assert.Same(LJUIDataDialog.Instance, answered);
			Assert.Equal(OperateType.Ok, LJUIDataDialog.Instance.operate);
			Assert.False(IsShown(LJUIDefine.PanelId.Dialog));
			Assert.True(GameRun.FramesUntil(() => View("LJUIPanelDialog") == null, 30));
		}

		[Fact]
		public void TheServerListHidesTheLoginScreenWhileItShows()
		{
			StartToLogin();
			Show(LJUIDefine.PanelId.LoginServer);
			GameRun.Frames(1);
			Assert.True(IsShown(LJUIDefine.PanelId.LoginServer));
			Assert.False(IsShown(LJUIDefine.PanelId.LoginMain));

			Hide(LJUIDefine.PanelId.LoginServer);
			GameRun.Frames(1);
			Assert.False(IsShown(LJUIDefine.PanelId.LoginServer));
			Assert.True(IsShown(LJUIDefine.PanelId.LoginMain));
		}
	}
}
