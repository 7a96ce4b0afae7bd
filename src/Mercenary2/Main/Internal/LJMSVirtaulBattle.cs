/*
 * Runs the virtual battle: an analytics event is logged, the battle is created and loaded, and
 * then mission id 10000 is set on the map manager. Leaving tears it down like the other battle
 * states.
 */
using Cymevel.Mercenary2.Logic.Battle;
using Cymevel.Mercenary2.TalkingDataShareSdk;
using Cymevel.Mercenary2.Effect;
using Cymevel.Mercenary2.Sound;

namespace Cymevel.Mercenary2.Main.Internal
{
	/// <summary>
	/// 战斗
	/// </summary>
	public class LJMSVirtaulBattle : LJMainState
	{
		protected LJVirtaulBattle battle;

		public override void Enter()
		{
            LJTalkingDataShareSdkScript.Instance.OnEvent("400001-开始加载虚拟战斗", null);

			battle = new LJVirtaulBattle();
			battle.Load();

            LJMapManager.Instance.SetMissionId(10000);
		}
		public override void Update()
		{
			battle.Update();
		}
		public override void Leave()
		{
			battle.Unload();
			battle = null;
			
			LJEffect.CacheManager().ClearCacheEffect();
			LJSound.CacheManager().ClearCacheSound();
			
			UnityEngine.Resources.UnloadUnusedAssets();
			System.GC.Collect();
		}
	}
}
