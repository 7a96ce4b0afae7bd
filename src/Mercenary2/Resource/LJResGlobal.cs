/*
 * Resource ids in two levels, packet ids and resource ids, plus common, scene and character
 * resource ids.
 */
namespace Cymevel.Mercenary2.Resource
{
	public static class LJResGlobal
	{
		//1级：不同设备规格和包
		public const byte
			IdPktGameInfo	= 0,
			IdPktCfgPacket	= 1,
			IdPktCfgResource= 2;
		
		//2级：不同功能的资源类型
		public const int
			IdResGameConfig	= 0;
		/// <summary>
		/// These byte ids reuse the values 1 and 2 of the packet ids above, so an id means nothing
		/// unless its level is known.
		/// </summary>
		public const byte
			IdResCfgPacket	= 1,
			IdResCfgResource= 2,
			IdResCfgConfig	= 3,
			
			IdResUIRoot		= 10;
		
		// 公共资源
		public const int	IdCityBg = 159991;
		public const int	IdCityBgNight = 159992;
		
		public const int	IdShadow = 159807;

		// 场景资源
		public const int
			IdSceneLogin	= 1000,
			IdSceneCity		= 1001,
			IdSceneBattle	= 1002;
		
		public const int	IdCharacterRenleinan7 = 10000;
	}
}
