/*
 * Byte ids naming the game's data tables: configuration tables prefixed IdDtCfg, and runtime data
 * such as login, player, fight, shop and alliance data prefixed IdDt.
 */
using Cymevel.Mercenary2.Resource.Internal;

namespace Cymevel.Mercenary2.Data
{
	/// <summary>
	/// All the ids form one const byte declaration, so each must fit 0 to 255. Config ids run from
	/// 1 to 66 and runtime ids from 181 to 204, and declaration order does not follow value order:
	/// 31, 32 and 33 appear before 28. No two shown ids share a value, and 42, 55 to 65 and 196 are
	/// unassigned; check a new id against every existing one, because the compiler accepts two
	/// constants with the same value.
	/// </summary>
	public static class LJDataGlobal
	{
		// 配置数据
		public const byte
			IdDtCfgGameMaster					= 1,
			IdDtCfgScene						= 2,
			IdDtCfgUI							= 3,
			
			IdDtCfgSkill						= 4,
			IdDtCfgBattleSkill					= 5,
			IdDtCfgSkillAction					= 6,
			
			IdDtCfgBuff							= 7,
			IdDtCfgMap							= 8,
			IdDtCfgMission						= 9,
			
			IdDtCfgHero							= 10,
			IdDtCfgHeroLevel					= 11,
			IdDtCfgEquipment					= 12,
			IdDtCfgMail							= 13,
			IdDtCfgMonster						= 14,
			IdDtCfgMonsterTeam					= 15,
			IdDtCfgItem							= 16,
        
			IdDtCfgLanguage						= 17,

			IdDtCfgNumber						= 18,

			IdDtCfgCharLevelSetting				= 19,
			IdDtCfgUIMutex						= 20,
			IdDtCfgCalculate					= 21,
			IdDtCfgCharFace						= 22,
        
			IdDtCfgShopGoods					= 23,
			IdDtCfgShopMatchs					= 24,
			IdDtCfgShopExpedition				= 25,
			IdDtCfgShopSetting					= 26,
			IdDtCfgSign							= 27,
			IdDtCfgArenaRobot					= 31,
			IdDtCfgArenaReward					= 32,
			IdDtCfgBox							= 33,

			IdDtCfgActivityMission				= 28,

			IdDtCfgVipPay						= 29,
			IdDtCfgVip							= 30,
			// 任务数据
			IdDtCfgTaskMain						= 34,
			IdDtCfgTaskDaily					= 35,
			IdDtCfgDropBag						= 36,

			// 功能开启表
			IdDtCfgFunctionOpen					= 37,
			IdDtCfgGuideTrigger					= 38,
			// 探险
			IdDtCfgExpedition					= 39,
			// 特别商店
			IdDtCfgShopSpecial					= 40,
			// 剧情
			IdDtCfgStory						= 41,

			IdDtCfgAllianceMaster				= 43,
			IdDtCfgAllianceIcon					= 44,
			IdDtCfgModel						= 45,
			IdDtCfgReplaceWorld					= 46,
			IdDtCfgRandomName					= 47,
			IdDtCfgCreateCharSetting			= 48,
			IdDtCfgMysticCastle					= 49,
			IdDtCfgPlatform						= 50,
			IdDtCfgShopMysticCastle				= 51,

			IdDtCfgLanguageEN                   = 52,
			
			IdDtCfgFontSetting					= 53,
	        IdDtCfgHeroStarPiece                = 54,   				// 英雄碎片

			IdDtCfgShopAlliance					= 66,
            // 资源版本
            IdDtLevelLoading                    = 181,

			// 游戏信息表
			IdDtGameInfo						= 182,
			// 登陆相关
			IdDtLogin							= 183,
			// 玩家信息表
			IdDtPlayerMe						= 184,
			// pve战斗
			IdDtPVEFight						= 185,
			
			// 自定义的错误数据
			IdDtError							= 186,

			// 商店
			IdDtShop							= 187,
			// 竞技场
			IdDtArena							= 188,
			// 支线任务
			IdDtTask							= 189,
			// 探险
			IdDtExpediton						= 190,
			// 引导
			IdDtGuide							= 191,
			// 剧情表
			IdDtStory							= 192,
			// 基础面板信息
			IdDtPan								= 193,
			// 功能开启表
			IdDtFunctionTips					= 194,

			// 公会
			IdDtAlliance						= 195,
			IdDtVipPay							= 197,
			IdDtTestCommand						= 198,
			IdDtMazeLogic						= 199,
			// 好友
			IdDtFriends							= 200,
			// 竞技场
			IdDtArenaFight						= 201,
			// 公会突袭
			IdDtAllianceTuitu					= 202,
			
			// 掠夺
			IdDtPlunder							= 203,

			// 切换平台
			IdDtSwitchPlatform					= 204;
	}
}
