using System;
using System.Collections.Generic;
using Cymevel.Mercenary2;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Alliances against the server stand-in, the other members being second accounts. Nothing in
	/// the city opens the alliance screens (the city's alliance building has no click handler), so
	/// each test shows the begin or main screen as a caller would.
	/// </summary>
	public class AllianceTests
	{
		private const byte Begin = (byte)LJUIDefine.PanelId.AllianceBegin;
		private const byte Main = (byte)LJUIDefine.PanelId.AllianceMain;
		private const byte Manager = (byte)LJUIDefine.PanelId.AllianceManager;
		private const byte Dialog = (byte)LJUIDefine.PanelId.Dialog;

		private readonly List<string> tips = new List<string>();

		/// <summary>
		/// Alice names her alliance on the begin screen's create tab and confirms: it costs the
		/// table's 150 diamonds, and the main screen shows it with her as its leader.
		/// </summary>
		[Fact]
		public void AnAllianceIsCreatedOnTheBeginScreenAndShownOnTheMainScreen()
		{
			Run("alice", "Alice", port =>
			{
				Create("Wolves");
				Assert.Equal(LJUIUtils.Instance.GetString("E_C57"), Tip());
				LJDtPlayerMe me = NetRun.Query<LJDtPlayerMe>(LJDataGlobal.IdDtPlayerMe, new LJDtPlayer.QPBase());
				Assert.Equal(200 - 150, me.Diamond);
				Assert.Equal("Wolves", me.AllianceName);
				Assert.Equal("1/30", Label(Main, "LJUILabelAllianceNumValue"));
				Assert.Equal(me.AllianceId.ToString(), Label(Main, "LJUILabelAllianceIdValue"));
				Assert.Equal("Alice", Label(Main, "Item10", "LJUILabelArmyName"));
				Assert.Equal("Leader", Label(Main, "Item10", "LJUILabelLimit"));
			});
		}

		/// <summary>
		/// An empty name shows its message and sends nothing; a name another alliance has is
		/// refused by the server, which takes no diamonds.
		/// </summary>
		[Fact]
		public void AnEmptyOrTakenNameMakesNoAlliance()
		{
			Run("alice", "Alice", port =>
			{
				using (RawClient bob = new RawClient(port, "bob", "Bob"))
				{
					bob.Send(LJProtocolCode.LJAllianceCreateCmd, new LJAllianceCreateProtocol { Name = "Wolves", LogoId = 150001 });
					bob.Receive<LJAllianceCreateResultProtocol>(LJProtocolCode.LJAllianceCreateResultCmd);
					OpenBegin();
					FlowTests.Click(Begin, "Tab1");
					FlowTests.Click(Begin, "LJUIButtonCreate");
					Assert.Equal(LJUIUtils.Instance.GetString("E_C48"), Tip());
					Assert.False(FlowTests.Shown(Dialog));

					Create("Wolves", false);
					NetRun.FramesUntil(() => false, 1);
					Assert.False(FlowTests.Shown(Main));
					LJDtPlayerMe me = NetRun.Query<LJDtPlayerMe>(LJDataGlobal.IdDtPlayerMe, new LJDtPlayer.QPBase { Refresh = true });
					Assert.Equal(200, me.Diamond);
					Assert.Equal(0, me.AllianceId);
				}
			});
		}

		private void Run(string account, string name, Action<int> body)
		{
			using (GameServerProcess server = new GameServerProcess())
			{
				try
				{
					FlowTests.NewAccountToCity(server.Port, account, name);
					LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtError, null, new LJData.QPAll()));
					LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtError, (data, changes) =>
					{
						foreach (LJDtOperationParam change in changes)
						{
							if (change is LJDtError.OPErrorNotice)
							{
								tips.Add(((LJDtError.OPErrorNotice)change).Content);
							}
						}
					}));
					body(server.Port);
				}
				finally
				{
					LJGame.Instance.ReLogin();
				}
			}
		}

		private string Tip()
		{
			Assert.True(NetRun.FramesUntil(() => tips.Count > 0), "no tip");
			string tip = tips[tips.Count - 1];
			tips.Clear();
			return tip;
		}

		/// <summary>
		/// The text of a label of a shown panel, or of a label under a row of it.
		/// </summary>
		private static string Label(byte panelId, string name, string child = null)
		{
			GameObject go = FlowTests.Widget(panelId, name);
			if (child != null)
			{
				go = go.transform.Find(child).gameObject;
			}
			return go.GetComponent<UILabel>().text;
		}

		/// <summary>
		/// A widget under one of a panel's parts, where the parts repeat names.
		/// </summary>
		private static GameObject Under(byte panelId, string part, string name)
		{
			return FlowTests.Widget(panelId, part).transform.Find(name).gameObject;
		}

		private static void OpenBegin()
		{
			LJUIUtils.Instance.ShowPanel(Begin);
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Begin) && Label(Begin, "LJUILabelSpendValue") != string.Empty), "no begin screen");
		}

		/// <summary>
		/// Names an alliance on the begin screen's create tab and confirms it.
		/// </summary>
		private static void Create(string name, bool created = true)
		{
			OpenBegin();
			FlowTests.Click(Begin, "Tab1");
			UICamera.Notify(Under(Begin, "LJUICreate", "LJUIInputAllianceID"), "OnInput", name + "\n");
			FlowTests.Click(Begin, "LJUIButtonCreate");
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Dialog)), "no dialog");
			FlowTests.Click(Dialog, "LJUIButtonOk");
			if (created)
			{
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Main) && Label(Main, "LJUILabelAllianceName") == name), "no main screen");
			}
		}
	}
}
