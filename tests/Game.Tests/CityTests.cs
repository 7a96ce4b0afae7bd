using Cymevel.Mercenary2;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.MercenarySoldier2.Protocols;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The city and its common screens, from the city against the server stand-in.
	/// </summary>
	public class CityTests
	{
		private const byte Main = (byte)LJUIDefine.PanelId.Main;
		private const byte Hud = (byte)LJUIDefine.PanelId.Hud;
		private const byte Setting = (byte)LJUIDefine.PanelId.Setting;
		private const byte Photo = (byte)LJUIDefine.PanelId.Photo;
		private const byte GameSetting = (byte)LJUIDefine.PanelId.GameSetting;
		private const byte Vip = (byte)LJUIDefine.PanelId.Vip;

		private static void Open(byte from, string button, byte panel)
		{
			FlowTests.Click(from, button);
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(panel)), "panel " + panel + " did not open");
		}

		private static string Text(byte panel, string label)
		{
			return FlowTests.Widget(panel, label).GetComponent<UILabel>().text;
		}

		private static LJDtPlayerMe Me()
		{
			return NetRun.Query<LJDtPlayerMe>(LJDataGlobal.IdDtPlayerMe, new LJDtPlayer.QPBase());
		}

		/// <summary>
		/// The main screen's toggle opens its menu; the head bar's head opens the player screen with
		/// the character's name and id; its icon button lists the heroes' portraits, and picking
		/// one makes the hero's icon (Hero table, 150001 for hero 1001) the head icon.
		/// </summary>
		[Fact]
		public void TheHeadBarOpensThePlayerScreenWhosePortraitBecomesTheHeadIcon()
		{
			using (GameServerProcess server = new GameServerProcess())
			{
				try
				{
					FlowTests.NewAccountToCity(server.Port, "header", "Header");
					FlowTests.Click(Main, "LJUIButtonMainControl");
					Assert.True(LJUIDataUIMain.Instance.IsCurMenuOpen);

					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Hud)), "no head bar");
					Open(Hud, "LJUIButtonHeadInfo", Setting);
					Assert.Equal("Header", Text(Setting, "LJUILabelPeopleName"));
					Assert.Equal(Me().CharId, Text(Setting, "LJUILabelGameIdInfo"));

					Open(Setting, "LJUIButtonChangeIcon", Photo);
					// the first portrait of the list, once the heroes are in: hero 1001's
					Assert.True(NetRun.FramesUntil(() => GameObject.Find("LJUIHerosIcon0") != null), "no portraits");
					UICamera.Notify(GameObject.Find("LJUIHerosIcon0").transform.Find("LJUIButtonHeros").gameObject, "OnClick", null);
					Assert.True(NetRun.FramesUntil(() => Me().HeadIconResId == 150001), "the icon did not change");
					Assert.False(FlowTests.Shown(Photo));
				}
				finally
				{
					LJGame.Instance.ReLogin();
				}
			}
		}
	}
}
