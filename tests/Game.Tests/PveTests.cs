using Cymevel.Mercenary2;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Main.Internal;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Manager;
using Cymevel.MercenarySoldier2.Protocols;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// A PVE battle from the city against the server stand-in.
	/// </summary>
	public class PveTests
	{
		private const int TrialMap = 9;
		private const int TrialMission = 901;

		/// <summary>
		/// The city starts mission 901 (one goblin) with the saved lineup, as the fight screen's
		/// start button does: the fight-prepare answer starts the battle, the battle runs on the
		/// frames to its end, the fight-end request carries the result to the server, which
		/// records it on the mission, and the result screen's quit button leaves for the city.
		/// </summary>
		[Fact]
		public void APveBattleFromTheCityRunsToItsEndAndTheServerRecordsItsResult()
		{
			using (GameServerProcess server = new GameServerProcess())
			{
				try
				{
					FlowTests.NewAccountToCity(server.Port, "fighter", "Fighter");
					LJPlayerSetting.Instance.SaveFightHeroId(1001, -1, -1, -1, -1);
					LJUIHelperFight.Instance.FightType = LJFightType.PveFight;
					LJMapManager.Instance.SetMissionId(TrialMission);
					LJUIHelperFight.Instance.OnFightBegin();
					Assert.True(NetRun.FramesUntil(() => GameRun.State is LJMSPveBattle, 20), "no battle");

					LJDtPVEFight fight = null;
					LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtPVEFight, d => fight = (LJDtPVEFight)d, new LJDtPVEFight.QPBegin()));
					Assert.Equal(TrialMission, fight.MissionId);
					byte win = (byte)LJUIDefine.PanelId.PanelFightWin;
					byte lose = (byte)LJUIDefine.PanelId.PanelFightLose;
					Assert.True(NetRun.FramesUntil(() => LJUIManager.IsPanelShow(win) || LJUIManager.IsPanelShow(lose), 120), "no result screen");

					// the hero (496 health, 54 a strike) beats the goblin (200 health, 31 a strike)
					// without dying: three stars, sent as rank Three and recorded so by the server
					Assert.True(LJUIManager.IsPanelShow(win));
					Assert.Equal(LJWarResult.Success, fight.WarResult);
					Assert.Equal(3, fight.StarCount);
					LJDtPlayerMe me = NetRun.Query<LJDtPlayerMe>(LJDataGlobal.IdDtPlayerMe, new LJDtPlayerMe.QPPVEMap());
					LJDtMission mission = me.GetMission(TrialMap, TrialMission);
					Assert.Equal(1, mission.DayFightCount);
					Assert.True(mission.IsPass);
					Assert.Equal(3, mission.StarCount);

					UICamera.Notify(GameObject.Find("LJUIButtonQuit"), "OnClick", null);
					Assert.True(NetRun.FramesUntil(() => GameRun.State is LJMSCity, 20), "still in the battle");
				}
				finally
				{
					// the account's state in the game's singletons goes, as at a log-out, and the
					// battle's screen handlers with it
					LJGame.Instance.ReLogin();
					LJUIDataFight.Instance.Reset();
				}
			}
		}
	}
}
