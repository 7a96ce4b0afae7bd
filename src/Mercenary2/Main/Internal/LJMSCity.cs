/*
 * Holds one LJCity while the city state runs: it is created and loaded on entry, ticked each
 * frame, and unloaded on leaving.
 */
using Cymevel.Mercenary2.Logic.City;
using Cymevel.Mercenary2.Sound;
using Cymevel.Mercenary2.Effect;

namespace Cymevel.Mercenary2.Main.Internal
{
	/// <summary>
	/// 城镇
	/// </summary>
	public class LJMSCity : LJMainState
	{
		protected LJCity city;

		public override void Enter()
		{
			city = new LJCity();
			city.Load();
		}
		public override void Update()
		{
			city.Update();
		}
		public override void Leave()
		{
			city.Unload();
			// Dropping the reference lets the unloaded city be reclaimed by the forced collection
			// below.
			city = null;

			LJEffect.CacheManager().ClearCacheEffect();
			LJSound.CacheManager().ClearCacheSound();
			
			UnityEngine.Resources.UnloadUnusedAssets();
			System.GC.Collect();
		}
	}
}
