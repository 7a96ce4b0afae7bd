using Cymevel.Mercenary2.Logic.Login;
using Cymevel.Mercenary2.Effect;
using Cymevel.Mercenary2.Sound;
using UnityEngine;

namespace Cymevel.Mercenary2.Main.Internal
{
    /// <summary>
    /// 进入登录页状态
    /// </summary>
    public class LJMSLogin : LJMainState
    {
        protected LJHeroHouse login;
        public LJMSLogin()
        {

        }

        /// <summary>
        /// A new LJHeroHouse is made on each entry; Update relies on Enter having run first.
        /// </summary>
        public override void Enter()
        {
            login = new LJHeroHouse();
            login.Load();
        }

        public override void Update()
        {
            login.Update();
        }

        public override void Leave()
        {
            // Effect and sound caches are cleared before UnloadUnusedAssets, so assets held only
            // by those caches can be freed, and the collection then runs.
            login.Unload();
            login = null;
            LJEffect.CacheManager().ClearCacheEffect();
            LJSound.CacheManager().ClearCacheSound();
            Resources.UnloadUnusedAssets();
            System.GC.Collect();

        }
    }
}
