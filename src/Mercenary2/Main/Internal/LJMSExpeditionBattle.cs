/*
 * Runs an expedition battle for the lifetime of this state, loading it on entry and updating it
 * each frame.
 */
using Cymevel.Mercenary2.Logic.Battle;
using Cymevel.Mercenary2.Effect;
using Cymevel.Mercenary2.Sound;

namespace Cymevel.Mercenary2.Main.Internal
{
    /// <summary>
    /// 战斗
    /// </summary>
    public class LJMSExpeditionBattle : LJMainState
    {
        protected LJExpeditionBattle battle;

        public override void Enter()
        {
            battle = new LJExpeditionBattle();
            battle.Load();
        }
        public override void Update()
        {
            battle.Update();
        }
        public override void Leave()
        {
            // Teardown order: unload the battle, drop it, clear the effect and sound caches, then
            // release unused assets and force a collection.
            battle.Unload();
            battle = null;
           
            LJEffect.CacheManager().ClearCacheEffect();
            LJSound.CacheManager().ClearCacheSound();

            UnityEngine.Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }
    }
}
