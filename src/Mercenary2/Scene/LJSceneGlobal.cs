/*
 * Byte scene ids 1 to 5, 7 and 8; no id takes 6.
 */
namespace Cymevel.Mercenary2.Scene
{
	public static class LJSceneGlobal
	{
		public const byte
			IdLogin = 1,
			IdCity = 2,//场景组ID
			IdMigongDay = 3,
			IdMigongNight = 4,
			IdHeroHouse = 5,
			IdNewCity = 7,
			IdNewCityNight = 8;
	}
}
