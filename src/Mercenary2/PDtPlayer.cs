/*
 * Keeps the local player's protected data in step with the server by routing each query and
 * operation parameter type to one handler part. The constructor fills the inherited `parts` map,
 * and the public Query, Change and Set…Result methods forward to inherited counterparts. Query and
 * Change handlers mostly build a `Net.LJNetReq…` object and send it through `netMgr`. The matching
 * Set…Result handlers write the reply into fields of the enclosing `LJPDtPlayerMe`, which every
 * part reaches through its `data` reference, and then report through `OnSetQueryResult` or
 * `OnSetChangeResult`. Parts that rebuild hero, mail, map, bag, fight or box collections create
 * every entry first and then call Prepare on each with a callback. They report only once every
 * entry says Prepared. `SetNetManager` has to run before any part sends a request, because the
 * parts use `netMgr` without checking it.
 */
using System;
using System.Collections.Generic;

using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Guide;
using Cymevel.Mercenary2.UI.Manager;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2
{
namespace Data.ProtectedData
{
/// <summary>
/// Player data for the local character. It carries the network, query and protected-data contracts
/// and keeps its per-area logic in the nested Part classes below.
/// </summary>
public class LJPDtPlayerMe : LJDtPlayerMe, LJIPDtNet, LJIProtectedData
{
/// <summary>
/// Builds the type-to-part routing table. Each braced block creates one part object and registers
/// it under every query, request, response and notice type it serves. State a part keeps in fields,
/// such as pending notice lists, is therefore shared across all of its keys. If a type were
/// assigned twice, the later assignment would replace the earlier one.
/// </summary>
public LJPDtPlayerMe()
{
	// The catch-all `QPAll` query goes to its own `PartBlank` instance rather than to any of the
	// parts built below.
	parts[typeof(QPAll)]	= new PartBlank(this);
	{
	// A single `PartBase` takes the character-wide types: login data, money, rename, photo,
	// sign-in, currency exchange, alliance, VIP, month card, strength and stamina, city box, gift
	// code, share, language, maintenance, exclusive materials, defend end time and operating
	// activities.
	PartBase objLogin		= new PartBase(this);
	parts[typeof(QPBase)]	= objLogin;
	parts[typeof(OPBaseRes)]	= objLogin;

	parts[typeof(OpMoney)]	= objLogin;
	parts[typeof(OPCharInfoChangeRes)]	= objLogin;

	parts[typeof(OPCharRename)]	= objLogin;
	parts[typeof(OPCharRenameRes)]	= objLogin;

	parts[typeof(OPCharChangePhoto)]	= objLogin;
	parts[typeof(OPCharChangePhotoRes)]	= objLogin;
	parts[typeof(OPTeamLevelUpNotice)]	= objLogin;
	
	parts[typeof(OPSign)]	= objLogin;
	parts[typeof(OPSignRes)]	= objLogin;
	parts[typeof(OPExchangeMoney)]	= objLogin;
	parts[typeof(OPExchangeMoneyRes)]	= objLogin;
	parts[typeof(OPRefreshTimeChangeNotice)]	= objLogin;


	parts[typeof(OPAllianceQuitRes)]	= objLogin;
	parts[typeof(OPAllianceDisbandRes)]	= objLogin;

	parts[typeof(OPAllianceJoinRes)]	= objLogin;
	parts[typeof(OPAllianceCreateRes)]	= objLogin;

	parts[typeof(OPVipChange)]	= objLogin;

	parts[typeof(OPChangeMonthCardRes)]	= objLogin;
	
	parts[typeof(OPChangeStrengthRes)]	= objLogin;
	parts[typeof(OPChangeStaminaPointRes)]	= objLogin;
	parts[typeof(OPOnlineOperateUpdateRes)]	= objLogin;

	parts[typeof(OPCityBoxNumRes)]	= objLogin;
	parts[typeof(OPNewFriendRes)]	= objLogin;
	parts[typeof(OPGetCityBoxInfo)]	= objLogin;
	parts[typeof(OPGetCityBoxInfoRes)]	= objLogin;
	parts[typeof(OPDrawGift)]	= objLogin;
	parts[typeof(OPDrawGiftRes)]	= objLogin;
	parts[typeof(OPCharShare)]	= objLogin;
	parts[typeof(OPChangeLanguage)]	= objLogin;
	parts[typeof(OPMaintenanceRes)]	= objLogin;
	
	parts[typeof(OPSigninTimesChange)]	= objLogin;
	
	// 专属装备及材料加成
        parts[typeof(OPExclusiveMaterialDetail)] = objLogin;

        parts[typeof(OPUpdateDefendEndTime)] = objLogin;
        parts[typeof(OPOperatingActivity)] = objLogin;
        parts[typeof(OPOperatingActivityReward)] = objLogin;
	}
	{
	// A single `PartHero` takes hero query and hero change types. It keeps pending notice lists in
	// fields until every rebuilt hero is prepared.
	PartHero objHero		= new PartHero(this);
	parts[typeof(QPHero)]	= objHero;
	parts[typeof(OPHeroRes)]	= objHero;

	parts[typeof(OPHeroImproveStar)]	= objHero;
	parts[typeof(OPHeroImproveStarRes)]	= objHero;
	parts[typeof(OPHeroImproveStarNotice)]	= objHero;

	parts[typeof(OPHeroImproveStarPiece)]	= objHero;
	parts[typeof(OPHeroImproveStarPieceRes)]	= objHero;
	parts[typeof(OPHeroImproveStarPieceNotice)]	= objHero;

	parts[typeof(OPHeroImproveQuality)]	= objHero;
	parts[typeof(OPHeroImproveQualityRes)]	= objHero;
	parts[typeof(OPHeroImproveQualityNotice)]	= objHero;

	parts[typeof(OPPutOnEquip)]	= objHero;
	parts[typeof(OPPutOnEquipRes)]	= objHero;
	parts[typeof(OPPutOnEquipNotice)]	= objHero;

	parts[typeof(OPEquipStrength)]	= objHero;
	parts[typeof(OPEquipStrengthRes)]	= objHero;
	parts[typeof(OPEquipStrengthNotice)]	= objHero;
	
	parts[typeof(OPSkillLevelUp)]	= objHero;
	parts[typeof(OPSkillLevelUpRes)]	= objHero;
	parts[typeof(OPSkillLevelUpNotice)]	= objHero;
	parts[typeof(OPCallHero)]	= objHero;
	parts[typeof(OPCallHeroRes)]	= objHero;
	parts[typeof(OPCallHeroNotice)]	= objHero;
	parts[typeof(OPHeroExpChangeRes)]	= objHero;
	parts[typeof(OPBuySkillPoint)]	= objHero;
	parts[typeof(OPBuySkillPointRes)]	= objHero;
	parts[typeof(OPEquipShortCut)]	= objHero;
	parts[typeof(OPEquipShortCutRes)]	= objHero;
	parts[typeof(OPEquipShortCutNotice)]	= objHero;
	parts[typeof(OPHeroChangeNotice)]	= objHero;
	parts[typeof(OPHeroToFrag)]	= objHero;
	parts[typeof(OPSkillPointUpNotice)]	= objHero;
	parts[typeof(OPExclusiveUpStar)] = objHero;
        parts[typeof(OPExclusiveUpStarRes)] = objHero;
        parts[typeof(OPExclusiveUpStarNotice)] = objHero;
        parts[typeof(OPExclusiveImprove)] = objHero;
        parts[typeof(OPExclusiveImproveRes)] = objHero;
        parts[typeof(OPExclusiveImproveNotice)] = objHero;
        parts[typeof(OPHeroLevelUpRes)] = objHero;
	
	}
	{
	// `PartMail` takes the mail list query, read and receive requests, and mail add and delete
	// results.
	PartMail objMail		= new PartMail(this);
	parts[typeof(QPMail)]	= objMail;
	parts[typeof(OPMailRes)]	= objMail;
	parts[typeof(OPMailRead)]	= objMail;
	parts[typeof(OPMailReceive)]	= objMail;
	parts[typeof(OPMailAdd)]	= objMail;
	parts[typeof(OPMailAddNotice)]	= objMail;
	parts[typeof(OPMailDel)]	= objMail;
	parts[typeof(OPMailDelNotice)]	= objMail;
	}
	{
	// `PartPVEMap` takes the PVE map list, per-mission results, sweeps, star gifts and mission
	// resets.
	PartPVEMap objPVEMap		= new PartPVEMap(this);
	parts[typeof(QPPVEMap)]	= objPVEMap;
	parts[typeof(OPPVEMapRes)]	= objPVEMap;

	parts[typeof(OPPVEMapAdd)]	= objPVEMap;
	parts[typeof(OPWipeOut)]	= objPVEMap;
	parts[typeof(OPWipeOutRes)]	= objPVEMap;
	parts[typeof(OPStarGiftGet)]	= objPVEMap;
	parts[typeof(OPStarGiftGetRes)]	= objPVEMap;
	parts[typeof(OPResetMission)]	= objPVEMap;
	parts[typeof(OPResetMissionRes)]	= objPVEMap;
	}
	{
	// `PartBag` takes the bag query, sell, compose and use requests, and bag change results.
	PartBag objBag		= new PartBag(this);
	parts[typeof(QPBag)]	= objBag;
	parts[typeof(OPBagRes)]	= objBag;
	parts[typeof(OPBagSell)]	= objBag;
	parts[typeof(OPBagChangeRes)]	= objBag;

	parts[typeof(OPComposeEquip)]	= objBag;
	parts[typeof(OPUseBagItem)]	= objBag;
	parts[typeof(OPUseBagItemRes)]	= objBag;
	}
	
	{
	// The daily-fight part is registered under the `QPGetEveryDayFightRes` reply type as well as
	// the query, since its `SetQueryResultImp` tests for that type.
	PartEveryDayFight objEveryDayFight		= new PartEveryDayFight(this);
	parts[typeof(QPGetEveryDayFight)]	= objEveryDayFight;
	parts[typeof(QPGetEveryDayFightRes)]	= objEveryDayFight;

	parts[typeof(OPActivityFightEndRes)]	= objEveryDayFight;
	parts[typeof(OPActivityFightEndNotice)]	= objEveryDayFight;
	}
	{
	// `PartBox` handles box info, draws and pickups. The `QPBoxInfoRes` reply type is registered
	// here so `SetQueryResultImp` can receive it.
	PartBox objBox		= new PartBox(this);
	parts[typeof(QPBoxInfo)]	= objBox;
	parts[typeof(QPBoxInfoRes)]	= objBox;

	parts[typeof(OPBoxDraw)]	= objBox;
	parts[typeof(OPBoxDrawRes)]	= objBox;
	parts[typeof(OPBoxDrawNotice)]	= objBox;

	parts[typeof(OPBoxPickup)]	= objBox;
	parts[typeof(OPBoxPickupSuccessRes)]	= objBox;
	}
	{
	// `PartChat` handles chat info, channel subscription, messages, blacklist edits, and sharing
	// or fetching battle reports.
	PartChat objChat		= new PartChat(this);
	parts[typeof(QPChatInfo)]	= objChat;
	parts[typeof(OPChatInfoRes)]	= objChat;

	parts[typeof(OPSubscribeChannel)]	= objChat;
	parts[typeof(OPSubscribeChannelRes)]	= objChat;
	
	parts[typeof(OPChatSendMessage)]	= objChat;
	parts[typeof(OPChatSendMessageNotify)]	= objChat;
	
	parts[typeof(OPAddBlackList)]	= objChat;
	parts[typeof(OPAddBlackListRes)]	= objChat;
	parts[typeof(OPRemoveBlackList)]	= objChat;
	parts[typeof(OPRemoveBlackListRes)]	= objChat;
	parts[typeof(OPReportShare)]	= objChat;
	parts[typeof(OPReportShareRes)]	= objChat;
	parts[typeof(OPReportGet)]	= objChat;
	parts[typeof(OPReportGetResult)]	= objChat;
	}
	{
	// `PartPlunder` is reached through the material bag query and the exclusive compose, refresh
	// and open-defend types.
	PartPlunder objPlunder		= new PartPlunder(this);
	parts[typeof(QPPlunderMaterialBag)]	= objPlunder;
	parts[typeof(OPPlunderMaterialBagRes)]	= objPlunder;
	
	parts[typeof(OPExclusiveCompose)]	= objPlunder;
	parts[typeof(OPExclusiveComposeRes)]	= objPlunder;
	parts[typeof(OPExclusiveComposeNotice)]	= objPlunder;

	parts[typeof(OPExclusiveRefresh)]	= objPlunder;
	parts[typeof(OPExclusiveRefreshRes)]	= objPlunder;
	parts[typeof(OPExclusiveRefreshNotice)]	= objPlunder;
	
	parts[typeof(OPExclusiveOpenDefend)]	= objPlunder;
	parts[typeof(OPExclusiveOpenDefendRes)]	= objPlunder;
	parts[typeof(OPExclusiveOpenDefendNotice)]	= objPlunder;
	}
	{
	// `PartActivity` is reached through the activity info query, activity change notices and
	// reward collection.
	PartActivity objActivity		= new PartActivity(this);
	parts[typeof(QPActivityInfo)]	= objActivity;
	parts[typeof(OPActivityInfoChange)]	= objActivity;
	parts[typeof(OPActivityCollectRewards)]	= objActivity;
	parts[typeof(OPActivitCollectRewardsResult)]	= objActivity;
	}
}

/// <summary>
/// Stores the network manager that every part's request-sending branch uses as `netMgr`. Call it
/// before any Query or Change, because those paths use the field without a null check.
/// </summary>
public void SetNetManager(Net.LJNetManager netMgr)
{
	this.netMgr = netMgr;
}

#region Query Change
/// <summary>
/// Each public entry point in this region forwards unchanged to its inherited `…Imp` counterpart.
/// The per-type behaviour comes from the parts registered in the constructor.
/// </summary>
public void Query(List<LJDtQueryParam> queryParams, DataQueryHandler queryHandler)
{
	QueryImp(queryParams, queryHandler);
}

public void SetQueryResult(List<LJDtOperationParam> operationParams)
{
	SetQueryResultImp(operationParams);
}

public void Change(List<LJDtOperationParam> operationParams)
{
	ChangeImp(operationParams);
}

public void SetChangeResult(List<LJDtOperationParam> operationParams)
{
	SetChangeResultImp(operationParams);
}

public void AddChangeHandler(DataChangeHandler handler)
{
	AddChangeHandlerImp(handler);
}

public void DelChangeHandler(DataChangeHandler handler)
{
	DelChangeHandlerImp(handler);
}
#endregion

/// <summary>
/// Handles login-time character data and most single-value character changes. Many branches also
/// push values to analytics, SDK and UI singletons as side effects.
/// </summary>
protected class PartBase : LJData.Part
{
    const string VipTrigger = "VipTrigger";
    const string LevelTrigger = "LevelTrigger";
    /// <summary>
    /// Name of a per-character player setting. `OnCallBackDialogChangeLanguage` saves it as "1"
    /// when the language prompt is closed, and `SetQueryResultImp` shows the prompt only while the
    /// setting is absent.
    /// </summary>
    const string ChangeLanguageKey = "ChangeLanguageKey";//是否已弹出过修改语言提示

    /// <summary>
    /// Money type codes compared with the parsed keys of `OpMoney.ChangeMoney`. A key matching none
    /// of them is skipped without error.
    /// </summary>
    const int MoneyDiamond = 4;
    const int MoneyGold = 10;
    const int MoneyStrength = 11;
    const int MoneyStaminaPoint = 12;
    const int MoneyDragonCoin = 13;
    const int MoneyRacePoint = 14;
    const int MoneyMysticCastleCoin = 15;
    const int MoneyAllianceCoin = 16;
    const int MoneyContribution = 17;
    const int MoneyExp = 21;

    /// <summary>
    /// Levels at which guide or story events fire. When a list is null or empty, the matching
    /// `OnCheck…Guide` method returns at once.
    /// </summary>
    List<int> vipGuideTrigerList;
    List<int> levelGuideTrigerList;

    public PartBase(LJData data) : base(data)
    {
        IntialGuideTriger();
    }

    /// <summary>
    /// Ignores any parameter that is not a `QPBase` and otherwise sends a character info request.
    /// Player fields are filled only later, when an `OPBaseRes` reaches `SetQueryResultImp`.
    /// </summary>
    protected override void QueryImp(LJDtQueryParam param)
    {
        QPBase query = param as QPBase;
        if (query == null)
            return;

        Net.LJNetReqCharInfo req = new Net.LJNetReqCharInfo();
        LJPDtPlayerMe dt = data as LJPDtPlayerMe;
        dt.netMgr.SendRequest(req);
    }

    //Guide
    void IntialGuideTriger()
    {
    }

     /// <summary>
     /// Applies the full character snapshot at login. `OnSetQueryResult` is not called here. It
     /// runs from `OnCharLevelQueryOk`, after the level config query below, so callers see the
     /// result only once level caps are known. A parameter that is not an `OPBaseRes`, or one with
     /// a null `Res`, does nothing and reports nothing.
     /// </summary>
     protected override void SetQueryResultImp(LJDtOperationParam param)
    {
        LJPDtPlayerMe pdt = data as LJPDtPlayerMe;
        
        if (param is OPBaseRes)
        {
            OPBaseRes op = param as OPBaseRes;
            if (op == null || op.Res == null)
                return;
			
            // Both singletons are initialised with this character before anything reads
            // per-character settings. The `HasFields` check on `ChangeLanguageKey` further down
            // depends on `LJPlayerSetting` already being bound to this character.
            LJPlayerSetting.Instance.InitOnLogin(op.Res.CharId);
            LJResetManager.Instance.InitOnLogin(op.Res.NextResetTime);

            pdt.CharId = op.Res.CharId;
            pdt.Name = op.Res.Name;
            // `HeadIcon` arrives as text. `int.Parse` throws a `FormatException` if it is not
            // integer text, and an `ArgumentNullException` if it is null.
            pdt.HeadIconResId = int.Parse(op.Res.HeadIcon);	
            pdt.Level = op.Res.Level;
            pdt.Exp = op.Res.Exp;
            // `MaxHeroLevel` is fixed at 100 here, and `MaxStrength` (100) and `StaminaPointMax`
            // (16) below work the same way. `OnCharLevelQueryOk` overwrites all three from the
            // level table once it finds a row for the current level. Until then, and whenever no
            // row is found, these fixed values stand.
            pdt.MaxHeroLevel = 100;
			
            pdt.AllianceId = op.Res.AllianceId;
            pdt.AllianceName = op.Res.AllianceName;
			
            pdt.Diamond = op.Res.Diamond;
            pdt.Gold = op.Res.Gold;
            pdt.CurStrength = op.Res.CurStrength;
            pdt.RacePoint = op.Res.RacePoint;
            pdt.DragonMoney = op.Res.DragonCoin;
            pdt.MazeMoney = op.Res.MysticCastleCoin;

            pdt.MaxStrength = 100;
            pdt.VipLevel = (LJVipRankEnum)op.Res.VipLevel;
            pdt.VipExp = op.Res.VipExp;
            pdt.MonthCards = op.Res.MonthCards;
			
			pdt.RefreshTime = op.Res.NextResetTime;
            pdt.guideSwitch = op.Res.IsOpenGuide;
            pdt.virtualBattleSwitch = op.Res.IsOpenBogusWar;

			pdt.OnlineOperateList = op.Res.OperateList;
			pdt.LastSigninTime = op.Res.LastSigninTime;
			pdt.SigninDouble = op.Res.SigninDouble;
			pdt.SigninTimes = op.Res.SigninTimes;
                                    pdt.GuideFinishList = op.Res.GuideFinishList;

            // 系统维护截止时间(nullable)
            pdt.maintenanceTime = op.Res.MaintenanceTime;
            
            // 下载文件标记
            pdt.UpdateFileState = string.IsNullOrEmpty(op.Res.UpdateFileState) ? ",," : op.Res.UpdateFileState;

            // 运营推广活动
            pdt.OperatingActivities = op.Res.OperatingActivities;
            // Runs after `OperatingActivities` is assigned on the line above, so the activity
            // state is computed from this login's list.
            pdt.UpdateActivityState();

            // 净泥泞渊面板截止时间
            pdt.DefendEndTime = op.Res.DefendEndTime;

            // 体力
            pdt.StaminaPoint = op.Res.StaminaPoint;
            // `CurStrength` is assigned a second time with the same reply value it received
            // earlier, so the result does not change.
            pdt.CurStrength = op.Res.CurStrength;
            pdt.StaminaPointMax = 16;

			// 每日贡献值
			pdt.DayContribution = op.Res.Contribution;
			pdt.AllianceCoin = op.Res.AllianceCoin;
			
			UpsightSDK.Instance.Init(op.Res.CharId);
			// `createRoleStat` is reported only when `GuideFinishList` is null or empty.
			// `enterGameStat` is reported on every login. Both receive the level as a decimal
			// string.
			if( string.IsNullOrEmpty(op.Res.GuideFinishList))
				SDKScript.createRoleStat(op.Res.CharId,op.Res.Name,op.Res.Level.ToString());
			SDKScript.enterGameStat(op.Res.CharId,op.Res.Name,op.Res.Level.ToString());

            pdt.StoryFinishList = op.Res.StoryFinishList;
            
            LJCatchCrash.IsCollectError = op.Res.IsCollectError;
			UpsightSDK.Instance.playerLevel = op.Res.Level;
			Recharge.LJRechargeManager.Instance.Init(LJGame.Instance.ServerID, op.Res.CharId, "00");
			LJAppsFlyer.Instance.SetUserId(op.Res.CharId);
			//检验服务器和本地存储的语言一致
			int serverLanguage = (int)op.Res.Language;
			int localLanguage = (int)LJLanguageSetting.Instance.GetLanguage();
			// Three cases. If the global init flag is set, the local language is pushed to the
			// server and the flag is cleared, with no prompt. Otherwise, if the server and local
			// codes differ and the per-character setting is absent, the server code is kept in
			// `LanguageType` and a restart prompt opens. Otherwise nothing happens. Example:
			// server 2, local 1, no saved setting → prompt.
			if (LJGlobal.IsInitLanguageSetting)
			{
				//发送当前语言类型
				Net.LJNetReqChangeLanguage req = new Net.LJNetReqChangeLanguage();
				req.Language = LJLanguageSetting.Instance.GetLanguage();
				pdt.netMgr.SendRequest(req);
				LJGlobal.IsInitLanguageSetting = false;
			}
			else if (serverLanguage != localLanguage)
            {
				if (!LJPlayerSetting.Instance.HasFields(ChangeLanguageKey,true))
				{
					pdt.LanguageType = serverLanguage;
					//提示玩家需要重启
					LJUIUtils.Instance.ShowUIDialog(LJUIUtils.Instance.GetString("ChangeLanguageTips"),LJUIUtils.Instance.GetString("Yes"),LJUIUtils.Instance.GetString("No"),
					                                DialogStyle.OK_CLOSE,OnCallBackDialogChangeLanguage,false);
					// Stays true until `OnCallBackDialogChangeLanguage` clears it, whichever
					// button the player chose.
					LJGlobal.IsChangeLanguageShow = true;
				}
            }
			
			//check sign data
			CheckSignPoint(pdt);
			
			// 调用手游平台SDK统计接口
			SDKScript.charId = pdt.CharId;
			// The character id and name are copied onto `SDKScript` only after `CheckSignPoint`
			// has run on the complete snapshot. `CheckSignPoint` reads `RefreshTime`,
			// `LastSigninTime`, `SigninTimes`, `SigninDouble` and `VipLevel`, all of which are
			// assigned earlier in this method.
			SDKScript.charName = pdt.Name;
			SDKScript.charId = pdt.CharId;
			SDKScript.charName = pdt.Name;
			
			// 购买记录(换帐号时)
			pdt.payTimes.Clear();
			// `payTimes` is cleared first, so after a switch of account only the new account's
			// purchase records remain. A null `PayTimes` in the reply makes this `foreach` throw.
			foreach(KeyValuePair<string, LJPayProduction> kvp in op.Res.PayTimes)
			{
				pdt.payTimes.Add(kvp.Key, kvp.Value);
			}
			// `firstPay` is true exactly when the reply listed no purchase records.
			if(pdt.payTimes.Count==0)
			{
				LJUIDataVip.Instance.firstPay = true;
			}
			else
			{
				LJUIDataVip.Instance.firstPay = false;
			}
			
			// 钻石兑换信息
			if(!string.IsNullOrEmpty(op.Res.ExchangeMoney))
			{
				// `ExchangeMoney` is a comma-separated list of `type|times|lastTime` entries. For
				// example, "2|5|" yields Type 2, ExchangeTimes 5 and a default LastExchangeTime.
				// An empty or null string skips this block and leaves the previous `exchangeItems`
				// in place. An entry with fewer than three pipe-separated fields throws an
				// `IndexOutOfRangeException`.
				string[] exchangeMoneyInfos = op.Res.ExchangeMoney.Split(',');
				pdt.exchangeItems.Clear();
				foreach(string emoneyString in exchangeMoneyInfos)
				{
					//create new exchange item
					string[] emoneyItemInfo = emoneyString.Split('|');
					LJPDtPlayerMe.LJExchangeItem item = new LJExchangeItem();
					// Each field is parsed only when non-empty, so a blank field leaves that
					// property at its default value.
					if(emoneyItemInfo[0].Length>0)
						item.Type = (LJExchangeMoneyTypeEnum)LJStringConverter.StringToValue<int>(emoneyItemInfo[0]);
					if(emoneyItemInfo[1].Length>0)
						item.ExchangeTimes = LJStringConverter.StringToValue<int>(emoneyItemInfo[1]);
					if(emoneyItemInfo[2].Length>0)
						item.LastExchangeTime = Convert.ToDateTime(emoneyItemInfo[2]);
					pdt.exchangeItems.Add(item);
				}
			}
						
            // The reply's skill point count is narrowed to a byte. The skill point reset time is
            // taken from the same `NextResetTime` used for the daily refresh.
            pdt.SkillPoint=(byte)op.Res.SkillPoint;
            pdt.SkillPointRecoveryTime=op.Res.SkillPointRecoveryTime;
            pdt.SkillPointRestTime= op.Res.NextResetTime;
            pdt.BuySkillPointTimes= op.Res.BuySkillPointTimes;

            pdt.cityBoxNum = op.Res.CityBoxCount;

            // The resource updater gets the same `UpdateFileState` stored on the player, including
            // the ",," default used when the reply's value is empty.
            LJGame.Instance.ResUpdateManager.UpdateStat = pdt.UpdateFileState;
            LJGame.Instance.ResUpdateManager.IsOldPlayer = op.Res.IsDownSource;
            // If the account has downloaded resources and the portrait priority set is not done
            // yet, the level config query and the TalkingData setup wait until the update panel
            // invokes this delegate. Otherwise they run at once. In both cases `OnSetQueryResult`
            // is reached only through `OnCharLevelQueryOk`.
            if (op.Res.IsDownSource && !LJGame.Instance.ResUpdateManager.IsPriorityDone(LJResUpdatePriorityType.Portrait))
            {
                LJGame.Instance.ResUpdateManager.ShowUpdatePanelWithPriority(LJResUpdatePriorityType.Portrait,
                                    delegate()
                                    {
                                        LJGame.Instance.SendMessage(this, Message.MsgTarget.Data,
                                                        new Message.LJMsgDtQuery(LJDataGlobal.IdDtCfgCharLevelSetting, OnCharLevelQueryOk,
                                                                new QPAll()));
										TalkingDataShareSdk.LJTalkingDataShareSdkScript.Instance.IsOpenTD = op.Res.IsOpenTalkingData;
										TalkingDataShareSdk.LJTalkingDataShareSdkScript.Instance.SetLevel(pdt.Level);
                                    });
            }
            else
			{
                LJGame.Instance.SendMessage(this, Message.MsgTarget.Data,
                                                        new Message.LJMsgDtQuery(LJDataGlobal.IdDtCfgCharLevelSetting, OnCharLevelQueryOk,
                                                                new QPAll()));
				TalkingDataShareSdk.LJTalkingDataShareSdkScript.Instance.IsOpenTD = op.Res.IsOpenTalkingData; 
				TalkingDataShareSdk.LJTalkingDataShareSdkScript.Instance.SetLevel(pdt.Level);
				}
        }
    }

    /// <summary>
    /// Runs when the language prompt closes. OK applies the server language saved in `LanguageType`
    /// and calls `ReLogin`. Close saves "1" under `ChangeLanguageKey`, so the prompt stays hidden
    /// on later logins. Any other choice changes neither. In every case the shown flag is cleared
    /// and the game notice check runs once.
    /// </summary>
    void OnCallBackDialogChangeLanguage(System.Object obj)
    {
		LJPDtPlayerMe pdt = data as LJPDtPlayerMe;
		if(LJUIDataDialog.Instance.operate == OperateType.Ok)
		{
			LJLanguageSetting.Instance.SetLanguage((LJLanguageSetting.Language)pdt.LanguageType);
			LJGame.Instance.ReLogin();
		}else if(LJUIDataDialog.Instance.operate == OperateType.Close)
		{
			LJPlayerSetting.Instance.SaveField(ChangeLanguageKey,"1",true);
		}
		LJGlobal.IsChangeLanguageShow = false;
		//检测是否要弹出游戏公告
		if (!LJUIDataGameNotice.Instance.alreadyStart)
		{
			// `alreadyStart` is set before the check runs, so a later call of this callback does
			// not start the notice check again.
			LJUIDataGameNotice.Instance.alreadyStart = true;
			LJUIDataGameNotice.Instance.CheckToShowGameNoticeAtCity();
		}

    }

    /// <summary>
    /// Fires the VIP guide only when the new level is in the list and the old level was lower.
    /// Example with list {3,5}: old 2 → new 3 fires; old 3 → new 3 does not; old 2 → new 4 does
    /// not, because level 3 was skipped.
    /// </summary>
    void OnCheckVipGuide(byte oldLevel, byte curLevel)
    {
        if (vipGuideTrigerList == null || vipGuideTrigerList.Count == 0)
            return;

        // `Exists` stops at the first matching entry, so a repeated level in the list fires only
        // one message.
        bool isTriger = vipGuideTrigerList.Exists(vLevel =>
                                                {
                                                    return vLevel == curLevel && oldLevel < vLevel;
                                                });

        if (isTriger)
            LJUIUtils.Instance.SendMsgToGuideManager(GuideTriggerType.OnVipLevelUp, curLevel.ToString());
    }

    /// <summary>
    /// Same exact-level rule as `OnCheckVipGuide`. A match sends the story trigger with the new
    /// level and then checks for a function unlocked at that level.
    /// </summary>
    void OnCheckLevelGuide(byte oldLevel, byte curLevel)
    {
        if (levelGuideTrigerList == null || levelGuideTrigerList.Count == 0)
            return;

        bool isTriger = levelGuideTrigerList.Exists(vLevel =>
        {
            return vLevel == curLevel && oldLevel < vLevel;
        });

        if (isTriger)
        {
            LJUIUtils.Instance.SendMsgToStoryManager(StoryTriggerType.OnPlayerLevelUp, curLevel);
            
            OnCheckFunctionIsOpen(curLevel);
        }
    }
    /// <summary>
    /// 功能开启配置表
    /// </summary>
    /// <param name="level"></param>
    void OnCheckFunctionIsOpen(int level)
    {
        // The guide manager's answer of 0 means no function opens at this level, so nothing is
        // sent.
        int id = LJUIGuideManager.Instance.CheckFunctionIsOpen(level);
        if (id == 0)
            return;

        LJUIUtils.Instance.SendMsgToGuideManager(GuideTriggerType.FunctionOpen, id.ToString());
    }

    /// <summary>
    /// Callback for the level config query sent from login and from level changes. When the config
    /// and the row for the current level exist, it overwrites the strength, hero level, level-up
    /// experience and stamina caps. It then calls `OnSetQueryResult` either way, so the
    /// level-change path reports through it too.
    /// </summary>
    void OnCharLevelQueryOk(LJData data)
    {
		LJPDtPCharLevelSettingCfg charLevelCfg = data as LJPDtPCharLevelSettingCfg;
		LJPDtPlayerMe pdt = this.data as LJPDtPlayerMe;
		if (charLevelCfg != null)
		{
			LJDtPCharLevelSettingTab charLevelTab = charLevelCfg.GetTab(pdt.Level) as LJDtPCharLevelSettingTab;
			if (charLevelTab != null)
			{
			    // Only this path sets `LevelUpExp`. If no row exists for the level, `LevelUpExp`
			    // keeps its previous value.
			    pdt.MaxStrength = charLevelTab.Physical;
			    pdt.MaxHeroLevel = charLevelTab.HeroLevel;
				pdt.LevelUpExp = (uint)charLevelTab.Exp;
			    pdt.StaminaPointMax = charLevelTab.VigourCount;
			}
		}		
        OnSetQueryResult();
    }

    /// <summary>
    /// Turns a request parameter into the matching network request. Except for the city box count,
    /// no local state changes here; the server's replies are applied in `SetChangeResultImp`. A
    /// null parameter or an unknown type does nothing.
    /// </summary>
    protected override void ChangeImp(LJDtOperationParam param)
    {
        if (param == null)
            return;

        LJPDtPlayerMe pdt = data as LJPDtPlayerMe;
        if (param is OPCharRename)
        {
            OPCharRename qp = param as OPCharRename;

            Net.LJNetReqCharRename req = new Net.LJNetReqCharRename();
            req.Name = qp.Name;
            pdt.netMgr.SendRequest(req);
        }
        else if (param is OPCharChangePhoto)
        {
            OPCharChangePhoto qp = param as OPCharChangePhoto;

            Net.LJNetReqCharChangePhoto req = new Net.LJNetReqCharChangePhoto();
            req.HeroId = qp.HeroId;
            pdt.netMgr.SendRequest(req);
        }
        else if (param is OPSign)
        {
			// The tag is left on `UpsightSDK` for the diamond change that follows. The `OpMoney`
			// branch of `SetChangeResultImp` clears `lastDiaChangeType` after applying money
			// values.
			UpsightSDK.Instance.lastDiaChangeType = "- daily login";
            OPSign qp = param as OPSign;
            Net.LJNetReqSign req = new Net.LJNetReqSign();
            req.SignTimes = qp.SignTimes;
            pdt.netMgr.SendRequest(req);
        }
        else if (param is OPExchangeMoney)
        {
            OPExchangeMoney qp = param as OPExchangeMoney;
            Net.LJNetReqExchangeMoney req = new Net.LJNetReqExchangeMoney();
            req.type = qp.type;
            req.Times = qp.Times;
            pdt.netMgr.SendRequest(req);
        }
        else if (param is OPGetCityBoxInfo)
        {
            // `cityBoxNum` is lowered as soon as the request is sent, before any reply. The
            // `OPGetCityBoxInfoRes` branch lowers it once more, and an `OPCityBoxNumRes` sets it
            // outright.
            pdt.cityBoxNum--;
            Net.LJNetReqCityBox req = new Net.LJNetReqCityBox();
            pdt.netMgr.SendRequest(req);
        }
        else if (param is OPDrawGift)
        {
            OPDrawGift qp = param as OPDrawGift;
            Net.LJNetReqDrawGift req = new Net.LJNetReqDrawGift();
            req.GiftCode = qp.GiftCode;
            req.fReConnect = -1;
            pdt.netMgr.SendRequest(req);
        }
        else if (param is OPCharShare)
        {
            OPCharShare qp = param as OPCharShare;
            Net.LJNetReqShare req = new Net.LJNetReqShare();
            req.fReConnect = -1;
            pdt.netMgr.SendRequest(req);
        }
		else if (param is OPChangeLanguage)
        {
            OPChangeLanguage qp = param as OPChangeLanguage;
            Net.LJNetReqChangeLanguage req = new Net.LJNetReqChangeLanguage();
           	req.Language = qp.Language;
            pdt.netMgr.SendRequest(req);
        }
    }
	
	/// <summary>
	/// Recomputes the `HeroCanSign` notice. The notice is switched off first and switched on only
	/// by one of two rules: the player has not signed since the current refresh window began, or a
	/// double reward is still open to this VIP level. A null `RefreshTime` returns before the
	/// notice is touched.
	/// </summary>
	private void CheckSignPoint(LJPDtPlayerMe pdt)
	{
		if (pdt.RefreshTime == null )
			return;

		//init sign refresh time,
		LJUIDataSign.Instance.refreshTime = (System.DateTime)pdt.RefreshTime;
		// If server time has already passed the refresh time, the stored time moves 24 hours ahead
		// once. A refresh time more than a day old therefore stays in the past.
		if (LJTime.ServerTime.Ticks-((System.DateTime)LJUIDataSign.Instance.refreshTime).Ticks>0)
			LJUIDataSign.Instance.refreshTime += new System.TimeSpan(24,0,0);
		//if hero canot sign, return;
		LJUIDataMain.Instance.SetNoticeType(LJUIDataMain.NoticeType.HeroCanSign, false);
		// Example: with the refresh time 25 hours after the last sign-in, the gap exceeds
		// `TicksPerDay`, the notice turns on and the method stops. With a 23-hour gap, the
		// double-reward check below decides.
		if (((System.DateTime)LJUIDataSign.Instance.refreshTime - pdt.LastSigninTime).Ticks > System.TimeSpan.TicksPerDay)
		{
			LJUIDataMain.Instance.SetNoticeType(LJUIDataMain.NoticeType.HeroCanSign, true);
			return;
		}

		//if current month hero max sign times less than current user hero sign times, return;
		int ind = (LJTime.ServerTime.Month-1)*31 + pdt.SigninTimes;
		// The sign table index is (server month − 1) × 31 + sign count, so the fifth sign-in in
		// March looks up 2 × 31 + 5 = 67. A missing row returns with the notice still off.
		LJDtSignTab signTab = LJUIUtils.Instance.GetSignTab(ind);
		if (signTab == null)
			return;
		//if current vip level can double sign
		int doubleLv = signTab.DoubleLevel;
		// Example: `DoubleLevel` 3, VIP 4, `SigninTimes` 7 and `SigninDouble` 6 turn the notice
		// on. A `DoubleLevel` of 0 never does, and neither do equal counts.
		if ((pdt.SigninTimes != pdt.SigninDouble) && ((ushort)pdt.VipLevel >= doubleLv) && (doubleLv != 0))
		{
			LJUIDataMain.Instance.SetNoticeType(LJUIDataMain.NoticeType.HeroCanSign, true);
			return;
		}	
	}

    /// <summary>
    /// Applies server-side changes to player fields and collects the parameters to publish. The
    /// closing `OnSetChangeResult` runs for every type. Some branches add nothing, so the list can
    /// be empty: alliance quit, disband, join and create, month card, defend end time, operating
    /// activity, and unmatched types.
    /// </summary>
    protected override void SetChangeResultImp(LJDtOperationParam param)
    {
        LJPDtPlayerMe pdt = data as LJPDtPlayerMe;
        List<LJDtOperationParam> changeParams = new List<LJDtOperationParam>();

        if (param is OpMoney)
        {
            // Values are new totals, not deltas. Analytics gets the difference computed before
            // assignment: gold going from 500 to 650 reports +150. `int.Parse` throws on a key
            // that is not integer text.
            Dictionary<string, int> changeMoney = ((OpMoney)param).ChangeMoney;
            foreach (KeyValuePair<string, int> kvp in changeMoney)
            {
                int moneyType = int.Parse(kvp.Key);
                int value = kvp.Value;
                if (moneyType == MoneyExp)
                {
                    pdt.Exp = (uint)value;
                }
                else if (moneyType == MoneyDragonCoin)
                {
                    UpsightSDK.Instance.SpecialCurrency(value - pdt.DragonMoney, "- expedition");
                    pdt.DragonMoney = value;
                }
                else if (moneyType == MoneyGold)
                {
                    UpsightSDK.Instance.GoldChange(value - pdt.Gold);
                    pdt.Gold = value;
                }
                else if (moneyType == MoneyRacePoint)
                {
                    UpsightSDK.Instance.SpecialCurrency(value - pdt.RacePoint, "- arena");
                    pdt.RacePoint = value;
                }
                else if (moneyType == MoneyStrength)
                {
                    pdt.CurStrength = value;
                }
                else if (moneyType == MoneyDiamond)
                {
                    UpsightSDK.Instance.DiamondChange(value - pdt.Diamond);
                    pdt.Diamond = value;
                }
                else if (moneyType == MoneyMysticCastleCoin)
                {
                    UpsightSDK.Instance.SpecialCurrency(value - pdt.MazeMoney, "- dungeon");
                    pdt.MazeMoney = value;
                }
                else if (moneyType == MoneyContribution)
                {
                    pdt.DayContribution = value;
                }
                else if (moneyType == MoneyAllianceCoin)
                {
                    pdt.AllianceCoin = value;
                }
                else if (moneyType == MoneyStaminaPoint)
                {
                    pdt.StaminaPoint = value;
                }
            }
            // After the money update, a gold tag of "- campaign" is kept and any other gold tag is
            // cleared. The diamond tag is always cleared.
            if (!UpsightSDK.Instance.lastGoldChangeType.Equals("- campaign"))
                UpsightSDK.Instance.lastGoldChangeType = string.Empty;
            UpsightSDK.Instance.lastDiaChangeType = string.Empty;
            changeParams.Add(param);
        }
        else if (param is OPCharInfoChangeRes)
        {
            // Level and experience change. The old values are captured before the config query
            // refreshes the caps, so the level-up notice can show before and after figures.
            OPCharInfoChangeRes op = (OPCharInfoChangeRes)param;
            int oldLevel = pdt.Level;
            int newLevel = op.Level;
            bool isLevelUp = oldLevel != newLevel;
            // Both the strengthen limit and the hero level limit read `MaxHeroLevel`, both before
            // and after. The notice therefore carries the same pair in two fields.
            int oldMaxStrength = pdt.MaxStrength;
            int oldStrengthenLimit = pdt.MaxHeroLevel;
            int oldHeroLevelLimit = pdt.MaxHeroLevel;
            pdt.Level = (ushort)op.Level;
            pdt.Exp = (uint)op.Exp;
            // Requests the level table again. `OnCharLevelQueryOk` updates the caps for the new
            // level and then calls `OnSetQueryResult`.
            LJGame.Instance.SendMessage(this, Message.MsgTarget.Data,
                                        new Message.LJMsgDtQuery(LJDataGlobal.IdDtCfgCharLevelSetting, OnCharLevelQueryOk,
                                                new QPAll()));
            changeParams.Add(param);
            if (isLevelUp)
            {
                // Counts sweep tickets for the level-up analytics event. If several bag entries
                // match the ticket id, the last one wins. The count stays 0 when there is no match
                // or no game master table.
                int sweepTicketNum = 0;
                for (int i = 0; i < pdt.BagItems.Count; i++)
                {
                    LJDtBagItem item = pdt.BagItems[i];
                    if (LJUIUtils.Instance.GetGameMasterTab() != null && item.ItemId == LJUIUtils.Instance.GetGameMasterTab().SweepTicketId)
                        sweepTicketNum = item.Number;
                }
                UpsightSDK.Instance.PlayerLevelUp(pdt.Level, pdt.Gold, pdt.Diamond, sweepTicketNum, pdt.DragonMoney, pdt.RacePoint);
                // The notice fields below read `MaxStrength` and `MaxHeroLevel` right after the
                // config query was sent. They reflect whatever caps `OnCharLevelQueryOk` has set
                // by that point.
                LJUIUtils.Instance.ShowPanel((byte)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.TeamLevelUp, true, true, false);

                OPTeamLevelUpNotice notice = new OPTeamLevelUpNotice();
                notice.LevelBefor = oldLevel;
                notice.ChickenBefor = pdt.CurStrength;
                notice.ChickenLimitBefor = oldMaxStrength;
                notice.QiangHuaLimitBefor = oldStrengthenLimit;
                notice.HeroLevelLimitBefor = oldHeroLevelLimit;
                notice.LevelAfter = pdt.Level;
                notice.ChickenAfter = pdt.CurStrength;
                notice.ChickenLimitAfter = pdt.MaxStrength;
                notice.QiangHuaLimitAfter = pdt.MaxHeroLevel;
                notice.HeroLevelLimitAfter = pdt.MaxHeroLevel;
                changeParams.Add(notice);

                // Sent as a change result back to this same player data, where `PartHero`'s
                // `OPHeroLevelUpRes` branch handles it. When the new level equals the exclusive
                // equipment open level, that branch gives eligible heroes an exclusive slot.
                OPHeroLevelUpRes levelUpRes = new OPHeroLevelUpRes();
                levelUpRes.LevelUp = newLevel;
                LJGame.Instance.SendMessage(this, Message.MsgTarget.Data,
                                            new Message.ProtectedData.LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtPlayerMe, levelUpRes));
            }
            // Runs even when the level is unchanged. The level guide check fires only when the old
            // level is lower than a listed level equal to the new one.
            OnCheckLevelGuide((byte)oldLevel, (byte)newLevel);
        }
        else if (param is OPCharRenameRes)
        {
            OPCharRenameRes op = param as OPCharRenameRes;
            pdt.Name = op.Res.NewName;
            changeParams.Add(param);
        }
        else if (param is OPCharChangePhotoRes)
        {
            OPCharChangePhotoRes op = param as OPCharChangePhotoRes;
            pdt.HeadIconResId = op.Res.NewIconId;
            changeParams.Add(param);
        }
        else if (param is OPSignRes)
        {
            OPSignRes op = param as OPSignRes;
            pdt.SigninDouble = op.Res.SigninDouble;
            pdt.SigninTimes = op.Res.SigninTimes;
            pdt.LastSigninTime = op.Res.LastSigninTime;
            CheckSignPoint(pdt);
            changeParams.Add(param);
        }
        else if (param is OPExchangeMoneyRes)
        {
            OPExchangeMoneyRes op = param as OPExchangeMoneyRes;
            foreach (LJExchangeItem item in pdt.exchangeItems)
            {
                // Every stored exchange entry whose type matches the reply is updated. A type not
                // already in `exchangeItems` is not added.
                if (op.Res.type == item.Type)
                {
                    item.ExchangeTimes = op.Res.ExchangeTimes;
                    item.LastExchangeTime = op.Res.LastExchangeTime;
                }
            }
            changeParams.Add(param);
        }
        else if (param is OPRefreshTimeChangeNotice)
        {
            OPRefreshTimeChangeNotice op = param as OPRefreshTimeChangeNotice;
            pdt.RefreshTime = op.RefreshTime;
            changeParams.Add(param);
        }
        else if (param is OPAllianceQuitRes)
        {
            // Quitting or a disband clears the alliance fields. No parameter is published for
            // either.
            pdt.AllianceId = 0;
            pdt.AllianceName = string.Empty;
        }
        else if (param is OPAllianceDisbandRes)
        {
            pdt.AllianceId = 0;
            pdt.AllianceName = string.Empty;
        }
        else if (param is OPAllianceJoinRes)
        {
            OPAllianceJoinRes op = param as OPAllianceJoinRes;
            pdt.AllianceId = op.AllianceId;
            pdt.AllianceName = op.AllianceName;
        }
        else if (param is OPAllianceCreateRes)
        {
            OPAllianceCreateRes op = param as OPAllianceCreateRes;
            pdt.AllianceId = op.AllianceId;
            pdt.AllianceName = op.AllianceName;
        }
        else if (param is OPVipChange)
        {
            // The new VIP level feeds both the double-sign rule in `CheckSignPoint` and the VIP
            // guide check. The old level is captured first so the guide can compare the two.
            OPVipChange op = (OPVipChange)param;
            byte oldVipLevel = (byte)pdt.VipLevel;
            pdt.VipLevel = (LJVipRankEnum)op.Res.CharVipChange.VipRank;
            pdt.VipExp = op.Res.CharVipChange.VipTotalExp;
            CheckSignPoint(pdt);
            OnCheckVipGuide(oldVipLevel, (byte)pdt.VipLevel);

            // Asks the shop data to refresh the mall, with no callback, since mall offers may
            // depend on VIP level.
            LJDtShop.QPMallInfo mallQuery = new LJDtShop.QPMallInfo();
            mallQuery.Refresh = true;
            LJGame.Instance.SendMessage(this, Message.MsgTarget.Data,
                                        new Message.LJMsgDtQuery(LJDataGlobal.IdDtShop, null, mallQuery));
            changeParams.Add(param);
        }
        else if (param is OPChangeStrengthRes)
        {
            OPChangeStrengthRes op = param as OPChangeStrengthRes;
            pdt.CurStrength = op.TheStrength;
            changeParams.Add(param);
        }
        else if (param is OPChangeStaminaPointRes)
        {
            OPChangeStaminaPointRes op = param as OPChangeStaminaPointRes;
            pdt.StaminaPoint = op.StaminaPoint;
            changeParams.Add(param);
        }
        else if (param is OPOnlineOperateUpdateRes)
        {
            OPOnlineOperateUpdateRes op = param as OPOnlineOperateUpdateRes;
            // Each updated operation in the reply goes to `UpdateOnlineOperate` in reply order.
            for (int i = 0; i < op.updatedOperates.Count; i++)
            {
                pdt.UpdateOnlineOperate(op.updatedOperates[i]);
            }
            changeParams.Add(param);
        }
        else if (param is OPCityBoxNumRes)
        {
            pdt.cityBoxNum = ((OPCityBoxNumRes)param).cityBoxNum;
            changeParams.Add(param);
        }
        else if (param is OPGetCityBoxInfoRes)
        {
            // This is the second decrement for one city box fetch; the first happened when the
            // `OPGetCityBoxInfo` request was sent.
            pdt.cityBoxNum--;
            changeParams.Add(param);
        }
        else if (param is OPDrawGiftRes)
        {
            changeParams.Add(param);
        }
        else if (param is OPNewFriendRes)
        {
            changeParams.Add(param);
        }
        else if (param is OPChangeMonthCardRes)
        {
            OPChangeMonthCardRes op = (OPChangeMonthCardRes)param;
            pdt.MonthCards = op.MonthCard;
        }
        else if (param is OPMaintenanceRes)
        {
            OPMaintenanceRes op = (OPMaintenanceRes)param;
            pdt.maintenanceTime = op.Res.MaintenanceTime;
            changeParams.Add(param);
        }
        else if (param is OPSigninTimesChange)
        {
            OPSigninTimesChange op = (OPSigninTimesChange)param;
            pdt.SigninTimes = op.SigninTimes;
            changeParams.Add(param);
        }
        else if (param is OPExclusiveMaterialDetail)
        {
            OPExclusiveMaterialDetail op = (OPExclusiveMaterialDetail)param;
            // Merge, not replace: a known material key gets only its `Number` updated, and a new
            // key stores the reply's object itself. `PartPlunder`'s query result instead replaces
            // the whole dictionary.
            foreach (KeyValuePair<string, LJMaterialDetail> kvp in op.MaterialDetail)
            {
                if (pdt.MaterialDetails.ContainsKey(kvp.Key))
                    pdt.MaterialDetails[kvp.Key].Number = kvp.Value.Number;
                else
                    pdt.MaterialDetails[kvp.Key] = kvp.Value;
            }
            changeParams.Add(param);
        }
        else if (param is OPUpdateDefendEndTime)
        {
            // Defend end time and the level operating activity fields are stored without adding a
            // parameter to publish.
            OPUpdateDefendEndTime op = (OPUpdateDefendEndTime)param;
            pdt.DefendEndTime = op.DefendEndTime;
        }
        else if (param is OPOperatingActivity)
        {
            OPOperatingActivity op = (OPOperatingActivity)param;
            pdt.LevelOperatingActivity = op.LevelOperatingActivity;
        }
        else if (param is OPOperatingActivityReward)
        {
            OPOperatingActivityReward op = (OPOperatingActivityReward)param;
            pdt.LevelOperatingActivityReward = op.LevelOperatingActivityReward;
            changeParams.Add(param);
        }
        // Publishes whatever the branch collected, possibly an empty list.
        OnSetChangeResult(changeParams);
    }
}

/// <summary>
/// Handles the hero roster. A change never edits a hero in place: the dictionary entry is swapped
/// for a fresh `LJPDtHero`, prepared from the old hero's `ToHeroInfo()` with the changed fields.
/// Each kind of change parks its notice in a field until `OnHeroChangePrepared` sees every hero
/// prepared.
/// </summary>
protected class PartHero : LJData.Part
{
    /// <summary>
    /// Pending notice lists, one per kind of change. Each new change of a kind replaces its list
    /// instead of appending to it. If two changes of one kind arrive before preparation finishes,
    /// only the later notice is published. `OnHeroChangePrepared` publishes non-null lists and
    /// resets them to null.
    /// </summary>
    protected List<LJDtOperationParam> changeExclusiveParams;
	protected List<LJDtOperationParam> changeStarParams;
	protected List<LJDtOperationParam> changeQualityParams;
	protected List<LJDtOperationParam> changeEquipParams;
	protected List<LJDtOperationParam> equipStrengthenParams;
	protected List<LJDtOperationParam> skillLevelUpParams;
	protected List<LJDtOperationParam> callHeroParams;
	protected List<LJDtOperationParam> skillPointChangeParams;
	protected List<LJDtOperationParam> expChangeParams;
	protected List<LJDtOperationParam> equipShortcutParams;
	
	public PartHero(LJData data) : base(data)
    {
    }
	
	/// <summary>
	/// True while newly gained heroes are waiting to be shown. It is reset at the start of every
	/// `SetChangeResultImp` call and by `OnGainNewHeroCb` when its queue empties.
	/// </summary>
	private bool IsGainNewHero { get; set; }
	
	/// <summary>
	/// Queue of hero ids for the summon panel. `OnGainNewHeroCb` consumes it from the front.
	/// </summary>
	private List<int> GainHeroList { get; set; }
	
    protected override void QueryImp(LJDtQueryParam param)
    {
        LJDtPlayer.QPHero query = param as LJDtPlayer.QPHero;
        if (query == null)
            return;

        Net.LJNetReqHeroInfo req = new Net.LJNetReqHeroInfo();
        LJPDtPlayerMe dt = data as LJPDtPlayerMe;
        dt.netMgr.SendRequest(req);
    }
    
    /// <summary>
    /// Replaces the hero dictionary with the server's list. All entries are created before any
    /// Prepare runs. If a Prepare finished at once and called back, `OnHeroPrepared` would
    /// otherwise see an incomplete dictionary and report too early. With no heroes, the result is
    /// reported at once.
    /// </summary>
    protected override void SetQueryResultImp(LJDtOperationParam param)
    {
        OPHeroRes op = param as OPHeroRes;
        if (op == null || op.Res == null)
            return;

        LJPDtPlayerMe tdt = data as LJPDtPlayerMe;
        tdt.heros = new Dictionary<ushort, LJPDtHero>();

        if (op.Res.HeroInfos == null || op.Res.HeroInfos.Count < 1)
        {
            OnSetQueryResult();
            return;
        }

		// If the reply repeats a hero id, the later entry wins in both dictionaries, and that hero
		// is prepared once.
		Dictionary<int, LJHeroInfo> heroInfoDict = new Dictionary<int, LJHeroInfo>();
        for (int i = 0, cnt = op.Res.HeroInfos.Count; i < cnt; ++i)
        {
			LJHeroInfo heroInfo = op.Res.HeroInfos[i];
			heroInfoDict[heroInfo.HeroId] = heroInfo;
            tdt.heros[(ushort)heroInfo.HeroId] = new LJPDtHero();
        }

        foreach (KeyValuePair<ushort, LJPDtHero> kvp in tdt.heros)
        {
            kvp.Value.Prepare(heroInfoDict[kvp.Key], OnHeroPrepared);
        }
    }

    /// <summary>
    /// Called once per hero. Every call except the one that finds all heroes prepared returns
    /// early. That last call reports the query result and then refreshes the equipment notice.
    /// </summary>
    protected void OnHeroPrepared()
    {
        LJPDtPlayerMe tdt = data as LJPDtPlayerMe;
        foreach (KeyValuePair<ushort, LJPDtHero> kvp in tdt.heros)
        {
            if (!kvp.Value.Prepared)
                return;
        }

        OnSetQueryResult();
		CheckEquipNotice();
    }

    /// <summary>
    /// Sends the network request for each hero action. Hero data stays unchanged until the reply
    /// reaches `SetChangeResultImp`. Skill upgrade, summon, evolve and skill point purchase also
    /// set an analytics tag first.
    /// </summary>
    protected override void ChangeImp(LJDtOperationParam param)
    {
        if (param == null)
            return;

        LJPDtPlayerMe pdt = data as LJPDtPlayerMe;
        if (param is OPHeroImproveStar)
        {
            OPHeroImproveStar invalidQP = param as OPHeroImproveStar;

            Net.LJNetReqHeroImproveStar req = new Net.LJNetReqHeroImproveStar();
            req.HeroId = invalidQP.HeroId;
            pdt.netMgr.SendRequest(req);
        }
        else if (param is OPHeroImproveQuality)
        {
            OPHeroImproveQuality invalidQP = param as OPHeroImproveQuality;

            Net.LJNetReqHeroImproveQuality req = new Net.LJNetReqHeroImproveQuality();
            req.HeroId = invalidQP.HeroId;
            pdt.netMgr.SendRequest(req);
        }
        else if (param is OPPutOnEquip)
        {
            OPPutOnEquip invalidQP = param as OPPutOnEquip;

            Net.LJNetReqPutOnEquip req = new Net.LJNetReqPutOnEquip();
            req.HeroId = invalidQP.HeroId;
            req.EquipPos = (LJEquipmentPositionEnum)invalidQP.Pos;
            req.ItemId = invalidQP.EquipId;
            
            pdt.netMgr.SendRequest(req);
        }
        else if (param is OPEquipStrength)
        {
            OPEquipStrength invalidQP = (OPEquipStrength)param;

            Net.LJNetReqStrengthEqiup req = new Net.LJNetReqStrengthEqiup();
            req.HeroId = invalidQP.HeroId;
            // The slot index goes through byte before the enum cast, so only its low 8 bits reach
            // the request.
            byte b = (byte)invalidQP.Pos;
            req.EquipPos = (LJEquipmentPositionEnum)(b);
            req.EnhanceStuff = invalidQP.EnhanceStuff;

            pdt.netMgr.SendRequest(req);
        }
        else if (param is OPSkillLevelUp)
        {
			UpsightSDK.Instance.lastGoldChangeType = "- skill upgrade";
            OPSkillLevelUp invalidQP = (OPSkillLevelUp)param;

            Net.LJNetReqSkillLevelUp req = new Net.LJNetReqSkillLevelUp();
            req.HeroId = invalidQP.HeroId;
            req.SkillType = invalidQP.SkillType;

            pdt.netMgr.SendRequest(req);
        }
        else if (param is OPCallHero)
        {
			UpsightSDK.Instance.lastGoldChangeType = "- summon hero";
            OPCallHero invalidQP = (OPCallHero)param;

            Net.LJNetReqCallHero req = new Net.LJNetReqCallHero();
            req.HeroId = invalidQP.HeroId;

            pdt.netMgr.SendRequest(req);
        }
        else if (param is OPBuySkillPoint)
        {
			UpsightSDK.Instance.lastDiaChangeType = "- skill points";
            Net.LJNetReqBuySkillPoint req = new Net.LJNetReqBuySkillPoint();
            pdt.netMgr.SendRequest(req);
        }
        else if (param is OPEquipShortCut)
        {
            OPEquipShortCut invalidQP = (OPEquipShortCut)param;
            Net.LJNetReqEquipShortCut req = new Net.LJNetReqEquipShortCut();
            req.HeroId = invalidQP.HeroId;
            pdt.netMgr.SendRequest(req);
        }
        else if (param is OPHeroImproveStarPiece)
        {
			UpsightSDK.Instance.lastGoldChangeType = "- evolve hero";
            OPHeroImproveStarPiece invalidQP = param as OPHeroImproveStarPiece;

            Net.LJNetReqHeroImproveStarPiece req = new Net.LJNetReqHeroImproveStarPiece();
            req.HeroId = invalidQP.HeroId;
            pdt.netMgr.SendRequest(req);
        }
        else if (param is OPExclusiveUpStar)
        {
            OPExclusiveUpStar invalidQP = param as OPExclusiveUpStar;

            Net.LJNetReqLJExclusiveUpStar req = new Net.LJNetReqLJExclusiveUpStar();
            req.HeroConfigId = invalidQP.HeroID;
            pdt.netMgr.SendRequest(req);
        }
        else if (param is OPExclusiveImprove)
        {
            OPExclusiveImprove invalidQP = param as OPExclusiveImprove;

            Net.LJNetReqLJExclusiveImprove req = new Net.LJNetReqLJExclusiveImprove();
            req.HeroConfigId = invalidQP.HeroID;
            pdt.netMgr.SendRequest(req);
        }
    }

    /// <summary>
    /// Applies a hero reply. The first group is an if/else chain ending at `OPSkillPointUpNotice`.
    /// The star piece, exclusive star, exclusive improve and hero level-up checks after it are
    /// separate ifs. A hero id not in the dictionary ends the call with no notice.
    /// </summary>
    protected override void SetChangeResultImp(LJDtOperationParam param)
    {
        if (param == null)
            return;

        LJPDtPlayerMe pdt = data as LJPDtPlayerMe;
		// Cleared on every non-null call, so the flag is true only after a summon or a hero-change
		// notice in this same call.
		IsGainNewHero = false;
        if (param is OPHeroImproveStarRes)
        {
            OPHeroImproveStarRes op = param as OPHeroImproveStarRes;
            LJPDtHero oldHero = null;

            // The dictionary key is the id narrowed to ushort, matching how the query result
            // stored it.
            if (!pdt.heros.TryGetValue((ushort)op.Res.HeroId, out oldHero))
                return;

            LJPDtHero newHero = new LJPDtHero();
            pdt.heros[oldHero.Id] = newHero;

            LJHeroInfo info = oldHero.ToHeroInfo();
            info.Star = op.Res.Star;
            
            LJDtPlayer.OPHeroImproveStarNotice starParam = new LJDtPlayer.OPHeroImproveStarNotice()
            {
                OldHero = oldHero,
                NewHero = newHero
            };
            
            // The list is filled before Prepare is called. A Prepare that completes at once will
            // still find the notice pending.
            changeStarParams = new List<LJDtOperationParam>();
            changeStarParams.Add(starParam);
        
            newHero.Prepare(info, OnHeroChangePrepared);
			Singleton<Logic.Guide.LJGuideEventManager>.GetSingleton.OnHeroCanStar();
        }
        else if (param is OPHeroImproveQualityRes)
        {
			
            OPHeroImproveQualityRes op = param as OPHeroImproveQualityRes;
            LJPDtHero oldHero = null;

            if (!pdt.heros.TryGetValue((ushort)op.Res.HeroId, out oldHero))
                return;

            LJPDtHero newHero = new LJPDtHero();
            pdt.heros[oldHero.Id] = newHero;

            LJHeroInfo info = oldHero.ToHeroInfo();
            info.Quality =op.Res.Quality;
            // A hero without exclusive equipment gets a slot during promotion only if three
            // conditions hold: the function config exists, the player level reaches its open
            // level, and the new quality is at least `EffectQuality`. The chosen slot is the first
            // `ExclusiveEquipment` entry met whose list has two or more ids, and the id comes from
            // index 1. Example: [x] under key 2 is skipped; [a, b] under key 3 gives quality 3 and
            // id b.
            if (oldHero.ExclusiveEquipID == 0)
            {
                LJDtFunctionOpenTab LJDtWingOpenTab = LJUIUtils.Instance.GetFunctionOpenCfg((int)LJFunTypeEnum.ExclusiveEquipment);
                if (LJDtWingOpenTab != null && pdt.Level >= LJDtWingOpenTab.OpenLevel && (int)info.Quality >= LJUIUtils.Instance.GetGameMasterTab().EffectQuality)
                {
                    foreach (KeyValuePair<int, List<int>> kvp in oldHero.Tab.ExclusiveEquipment)
                    {
                        if (kvp.Value != null && kvp.Value.Count > 1)
                        {
                            // These writes go to `oldHero`, the object passed as `OldHero` in the
                            // quality notice, as well as to the new hero's info.
                            oldHero.EquipmentQuality = (LJEquipmentEnum)kvp.Key;
                            oldHero.ExclusiveEquipID = kvp.Value[1];
                            info.ExclusiveInfo = new LJHeroExclusiveInfo();
                            info.ExclusiveInfo.EquipEnum = (LJEquipmentEnum)kvp.Key;
                            info.ExclusiveInfo.StrengthRank = 0;
                            break;
                        }
                    }

                }
            }

            UpsightSDK.Instance.HeroPromotion(op.Res.HeroId, info.Quality.ToString(), pdt.Level);

            LJDtPlayer.OPHeroImproveQualityNotice qualityParam = new LJDtPlayer.OPHeroImproveQualityNotice()
            {
                OldHero = oldHero,
                NewHero = newHero
            };

            // Equipment info is cleared before the promoted hero is prepared, so it starts with no
            // equipped items.
            info.EquipInfos.Clear();
            changeQualityParams = new List<LJDtOperationParam>();
            changeQualityParams.Add(qualityParam);

            newHero.Prepare(info, OnHeroChangePrepared);
        }
        else if (param is OPPutOnEquipRes)
        {
            OPPutOnEquipRes op = param as OPPutOnEquipRes;
            LJPDtHero oldHero = null;

            if (!pdt.heros.TryGetValue((ushort)op.HeroId, out oldHero))
                return;

            LJDtEquipment oldEquip = null;
            if(!oldHero.Eqipments.TryGetValue(op.Pos, out oldEquip))
                return;

            // The equip goes through only when the slot's state is `CanEquip`. In any other state
            // nothing changes and no notice is queued. Four properties not set from the info
            // object are copied across by hand.
            if (oldEquip.EquipState == EquipStateEnum.CanEquip)
            {
                LJPDtHero newHero = new LJPDtHero()
                {
                    StarPiece = oldHero.StarPiece,
                    EquipmentQuality = oldHero.EquipmentQuality,
                    ExclusiveEquipID = oldHero.ExclusiveEquipID,
                    EngraveLevel = oldHero.EngraveLevel
                };
                pdt.heros[oldHero.Id] = newHero;

                LJHeroInfo info = oldHero.ToHeroInfo();
                LJHeroEquipInfo equipInfo = new LJHeroEquipInfo();
                equipInfo.Config = op.EquipId;
                equipInfo.Position = (LJEquipmentPositionEnum)op.Pos;
                equipInfo.EnhanceExp = 0;

                // `EquipInfos` is keyed by the slot number as a decimal string, so slot 3 uses
                // "3".
                string s = ((byte)op.Pos).ToString();
                info.EquipInfos[s] = equipInfo;

                LJDtPlayer.OPPutOnEquipNotice putOnParam = new LJDtPlayer.OPPutOnEquipNotice()
                {
                    OldHero = oldHero,
                    NewHero = newHero
                };
                changeEquipParams = new List<LJDtOperationParam>();
                changeEquipParams.Add(putOnParam);

                newHero.Prepare(info, OnHeroChangePrepared);
				Singleton<Logic.Guide.LJGuideEventManager>.GetSingleton.OnEquips(newHero,oldEquip);
            }
        }
        else if (param is OPEquipStrengthRes)
        {
            OPEquipStrengthRes op = param as OPEquipStrengthRes;
            LJPDtHero oldHero = null;

            if (!pdt.heros.TryGetValue((ushort)op.HeroId, out oldHero))
                return;

            LJDtEquipment oldEquip = null;
            if (!oldHero.Eqipments.TryGetValue(op.Pos, out oldEquip))
                return;

            LJPDtHero newHero = new LJPDtHero();
            pdt.heros[oldHero.Id] = newHero;

            LJHeroInfo info = oldHero.ToHeroInfo();
            string s = ((byte)op.Pos).ToString();
            // The slot must already have an entry in `EquipInfos`. If it does not, the indexer
            // throws a `KeyNotFoundException`.
            info.EquipInfos[s].EnhanceExp = op.MagicExp;

            LJDtPlayer.OPEquipStrengthNotice strengthParam = new LJDtPlayer.OPEquipStrengthNotice()
            {
                OldHero = oldHero,
                NewHero = newHero
            };
            equipStrengthenParams = new List<LJDtOperationParam>();
            equipStrengthenParams.Add(strengthParam);

            newHero.Prepare(info, OnHeroChangePrepared);
        }
        else if (param is LJDtPlayerMe.OPSkillLevelUpRes)
        {
			TalkingDataShareSdk.LJTalkingDataShareSdkScript.Instance.SetLevel(pdt.Level);
            LJDtPlayerMe.OPSkillLevelUpRes op = param as LJDtPlayerMe.OPSkillLevelUpRes;
            LJPDtHero oldHero = null;

            if (!pdt.heros.TryGetValue((ushort)op.HeroId, out oldHero))
                return;

            LJPDtHero newHero = new LJPDtHero();
            pdt.heros[oldHero.Id] = newHero;

            LJHeroInfo info = oldHero.ToHeroInfo();
            // Skill entries are keyed the same way as equipment, by the skill type byte as a
            // decimal string. A missing key throws.
            string skillType = ((byte)op.SkillType).ToString();
            info.SkillInfos[skillType].Level = op.SkillLevel;
            info.SkillInfos[skillType].ConfigId = op.SkillId;
			
			UpsightSDK.Instance.SkillLevelUp(info.SkillInfos[skillType].ConfigId, op.SkillLevel, pdt.Level);	

            pdt.SkillPoint = op.SkillPoint;
            pdt.SkillPointRecoveryTime = op.RecoveryTime;

            LJDtPlayerMe.OPSkillLevelUpNotice skillParam = new LJDtPlayerMe.OPSkillLevelUpNotice()
            {
                OldHero = oldHero,
                NewHero = newHero
            };
            skillLevelUpParams = new List<LJDtOperationParam>();
            skillLevelUpParams.Add(skillParam);

            newHero.Prepare(info, OnHeroChangePrepared);
        }
        else if (param is LJDtPlayerMe.OPCallHeroRes)
        {
			// Summon flow. The gain flag and the UI summon state are set before the ownership
			// check below. For a hero already owned, they stay set, but no hero is added and no
			// notice is queued.
			IsGainNewHero = true;
			LJUIDataGainNewHero.Instance.IsChangeToHeroFrag = false;
			LJUIDataGainNewHero.Instance.IsFromBox = false;
			LJUIDataGainNewHero.Instance.ChangeFragHeroIds = null;
			GainHeroList = new List<int>();
			LJDtPlayerMe.OPCallHeroRes op = param as LJDtPlayerMe.OPCallHeroRes;
            LJHeroInfo info = op.Hero;
            LJPDtHero orgHero = null;

            if (pdt.heros.TryGetValue((ushort)info.HeroId, out orgHero))
                return;

			UpsightSDK.Instance.HeroSummons(info.HeroId, (int)info.Star, pdt.Level);	
			
            LJPDtHero hero = new LJPDtHero();
            pdt.heros.Add((ushort)info.HeroId, hero);
			GainHeroList.Add(info.HeroId);
			
			callHeroParams = new List<LJDtOperationParam>();
			callHeroParams.Add(new LJDtPlayerMe.OPCallHeroNotice());
			
            hero.Prepare(info, OnHeroChangePrepared);
        }
		else if (param is LJDtPlayerMe.OPHeroChangeNotice)
        {
			IsGainNewHero = true;
			LJUIDataGainNewHero.Instance.IsChangeToHeroFrag = false;
			LJUIDataGainNewHero.Instance.IsFromBox = false;
			LJUIDataGainNewHero.Instance.ChangeFragHeroIds = null;
			GainHeroList = new List<int>();
			LJDtPlayerMe.OPHeroChangeNotice op = param as LJDtPlayerMe.OPHeroChangeNotice;
			// Adds every hero in the notice that is not already owned and queues each one for the
			// summon panel. `callHeroParams` is recreated on every addition, so at most one
			// call-hero notice is pending for the whole batch.
			foreach(KeyValuePair<String,LJHeroInfo> kvp in op.Res)
			{
				LJHeroInfo info = kvp.Value;
				LJPDtHero orgHero = null;
	
	            if (pdt.heros.TryGetValue((ushort)info.HeroId, out orgHero))
	                continue;
	
				UpsightSDK.Instance.HeroSummons(info.HeroId, (int)info.Star, pdt.Level);	
				
	            LJPDtHero hero = new LJPDtHero();
	            pdt.heros.Add((ushort)info.HeroId, hero);
				GainHeroList.Add(info.HeroId);
				
				callHeroParams = new List<LJDtOperationParam>();
				callHeroParams.Add(new LJDtPlayerMe.OPCallHeroNotice());
				
	            hero.Prepare(info, OnHeroChangePrepared);

				// 暂时上去是为了绕开打boss碎片数量变化时会打开招募面板，原因是2张卡牌的时候只有hero变化时会打开，碎片更新打开修改HeroList.mFourthIndex，mFifthIndex
				if (pdt.heros.Count == 4)
					LJUIDataHeroList.Instance.mFourthIndex = info.HeroId;
				// These checks use the dictionary size right after each addition. A hero that
				// becomes the fourth or fifth entry has its id stored in the matching index.
				if (pdt.heros.Count == 5)
					LJUIDataHeroList.Instance.mFifthIndex = info.HeroId;
			}
			Singleton<Logic.Guide.LJGuideEventManager>.GetSingleton.OnHeroAdd();
        }
		else if (param is OPHeroExpChangeRes)
        {
			OPHeroExpChangeRes op = param as OPHeroExpChangeRes;
			
			// Rebuilds every hero named in the reply with the new experience, level and star
			// pieces, and logs an analytics level-up when the level changed. A hero id not found
			// returns from the whole method. Heroes after it are skipped and no notice is queued.
			foreach(KeyValuePair<String, LJHeroInfoBase> kvp in op.HeroInfos)
			{
				LJPDtHero oldHero = null;
	
	            if (!pdt.heros.TryGetValue((ushort)kvp.Value.HeroId, out oldHero))
	                return;
				
	            if(oldHero.Level != kvp.Value.Level)
					UpsightSDK.Instance.HeroLevelUp(kvp.Value.HeroId, kvp.Value.Level, pdt.Level);
				
	            LJPDtHero newHero = new LJPDtHero();
	            newHero.StarPiece = oldHero.StarPiece;
	            newHero.EquipmentQuality = oldHero.EquipmentQuality;
	            newHero.ExclusiveEquipID = oldHero.ExclusiveEquipID;
	            newHero.EngraveLevel = oldHero.EngraveLevel;
	            pdt.heros[oldHero.Id] = newHero;
	
	            LJHeroInfo info = oldHero.ToHeroInfo();
				info.Exp = kvp.Value.Exp;
				info.Level = kvp.Value.Level;
				info.StarPiece = kvp.Value.StarPiece;
				
	            newHero.Prepare(info, OnHeroChangePrepared);
			}

            expChangeParams = new List<LJDtOperationParam>();
            expChangeParams.Add(param);
			
			// The notice list is set only after the Prepare calls, and a reply with no heroes
			// starts no Prepare at all. This direct call makes sure the pending notice is
			// published once every hero is prepared.
			OnHeroChangePrepared();
        }
        else if (param is LJDtPlayerMe.OPBuySkillPointRes)
        {
            OPBuySkillPointRes op = param as OPBuySkillPointRes;
            if(op == null || op.Res == null)
                return;
			
			pdt.SkillPoint = (byte)op.Res.SkillPoint;
			pdt.SkillPointRecoveryTime = op.Res.SkillPointRecoveryTime;
			pdt.BuySkillPointTimes = op.Res.BuySkillPointTimes;

            skillPointChangeParams = new List<LJDtOperationParam>();
            skillPointChangeParams.Add(param);

            // No hero is rebuilt here, so no Prepare callback would run, and the direct call
            // publishes the skill point change.
            OnHeroChangePrepared();
        }
        else if (param is OPEquipShortCutRes)
        {
            OPEquipShortCutRes op = param as OPEquipShortCutRes;
            LJPDtHero oldHero = null;
            if (!pdt.heros.TryGetValue((ushort)op.res.HeroId, out oldHero))
                return;
            LJPDtHero newHero = new LJPDtHero();
            pdt.heros[oldHero.Id] = newHero;
            LJHeroInfo info = oldHero.ToHeroInfo();

            Dictionary<string, int> itemInfos = op.res.AddEquipments;
            foreach (KeyValuePair<string, int> kvp in itemInfos)
            {
                byte pos = byte.Parse(kvp.Key);
                EquipPosEnum posEnum1 = (EquipPosEnum)pos;
                LJDtEquipment oldEquip = null;
                if (!oldHero.Eqipments.TryGetValue(posEnum1, out oldEquip))
                    continue;

                // Only a slot whose state is neither 0 nor `NoEquip` receives the shortcut item.
                // Other slots keep their current equipment info.
                if ((byte)oldEquip.EquipState != 0 && oldEquip.EquipState != EquipStateEnum.NoEquip)
                {
                    LJHeroEquipInfo equipInfo = new LJHeroEquipInfo();
                    equipInfo.Config = kvp.Value;
                    equipInfo.Position = (LJEquipmentPositionEnum)posEnum1;
                    equipInfo.EnhanceExp = 0;
                    info.EquipInfos[kvp.Key] = equipInfo;
                }
            }
            LJDtPlayerMe.OPEquipShortCutNotice shortcutParam = new LJDtPlayerMe.OPEquipShortCutNotice();
            shortcutParam.OldHero = oldHero;
            shortcutParam.NewHero = newHero;
            equipShortcutParams = new List<LJDtOperationParam>();
            equipShortcutParams.Add(shortcutParam);
            newHero.Prepare(info, OnHeroChangePrepared);
			Singleton<Logic.Guide.LJGuideEventManager>.GetSingleton.OnShortCut();
        }
        else if (param is OPHeroToFrag)
        {
			// Heroes turned into fragments. `GainHeroList` becomes the reply's own list, which
			// `OnGainNewHeroCb` shortens as it goes, and the UI gets a separate copy. The summon
			// panel chain starts now only if that panel is not already open.
			LJUIDataGainNewHero.Instance.IsChangeToHeroFrag = true;
			LJUIDataGainNewHero.Instance.IsFromBox = false;
			OPHeroToFrag op = param as OPHeroToFrag;
			GainHeroList = op.HeroIds;
			LJUIDataGainNewHero.Instance.ChangeFragHeroIds = new List<int>(GainHeroList.ToArray());
			if (!LJUIManager.IsPanelShow((int)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.HeroSummon))
				OnGainNewHeroCb(null);
        }
        else if (param is OPSkillPointUpNotice)
        {
			skillPointChangeParams = new List<LJDtOperationParam>();
			OPSkillPointUpNotice op = param as OPSkillPointUpNotice;
			pdt.SkillPoint = op.NowSkillPoint;
			skillPointChangeParams.Add(param);
			OnHeroChangePrepared();
		}
        // Separate if: star piece evolution swaps in a rebuilt hero with the new star and star
        // piece values.
        if (param is OPHeroImproveStarPieceRes)
        {
            OPHeroImproveStarPieceRes op = param as OPHeroImproveStarPieceRes;
            LJPDtHero oldHero = null;

            if (!pdt.heros.TryGetValue((ushort)op.Res.HeroId, out oldHero))
                return;

            LJPDtHero newHero = new LJPDtHero();
            pdt.heros[oldHero.Id] = newHero;

            LJHeroInfo info = oldHero.ToHeroInfo();
            info.StarPiece = op.Res.StarPiece;
            info.Star = op.Res.Star;
            UpsightSDK.Instance.HeroEvolution(op.Res.HeroId, (int)op.Res.Star, pdt.Level);

            LJDtPlayer.OPHeroImproveStarPieceNotice starParam = new LJDtPlayer.OPHeroImproveStarPieceNotice()
            {
                OldHero = oldHero,
                NewHero = newHero
            };

            changeStarParams = new List<LJDtOperationParam>();
            changeStarParams.Add(starParam);

            newHero.Prepare(info, OnHeroChangePrepared);
        }
        // `ToHeroInfo` has to return a non-null `ExclusiveInfo` for this hero. This branch and the
        // next write into it directly.
        if (param is LJDtPlayerMe.OPExclusiveUpStarRes)
        {
            LJDtPlayerMe.OPExclusiveUpStarRes op = param as LJDtPlayerMe.OPExclusiveUpStarRes;
            LJPDtHero oldHero = null;
            if (!pdt.heros.TryGetValue((ushort)op.Res.HeroConfigId, out oldHero))
                return;
            LJPDtHero newHero = new LJPDtHero();
            pdt.heros[oldHero.Id] = newHero;
            LJHeroInfo info = oldHero.ToHeroInfo();
            // Only the strengthen rank changes. The improve branch below sets a new equipment
            // grade and resets the rank to 0.
            info.ExclusiveInfo.StrengthRank = op.Res.StrengthRank;
            LJDtPlayerMe.OPExclusiveUpStarNotice notice = new LJDtPlayerMe.OPExclusiveUpStarNotice();
            notice.HeroID = op.Res.HeroConfigId;
            notice.StrengthRank = op.Res.StrengthRank;//update星级
            notice.NewHero = newHero;
            changeExclusiveParams = new List<LJDtOperationParam>();
            changeExclusiveParams.Add(notice);
            newHero.Prepare(info, OnHeroChangePrepared);
        }
        if (param is LJDtPlayerMe.OPExclusiveImproveRes)
        {
            LJDtPlayerMe.OPExclusiveImproveRes op = param as LJDtPlayerMe.OPExclusiveImproveRes;
            LJPDtHero oldHero = null;
            if (!pdt.heros.TryGetValue((ushort)op.Res.HeroConfigId, out oldHero))
                return;
            LJPDtHero newHero = new LJPDtHero();
            pdt.heros[oldHero.Id] = newHero;
            LJHeroInfo info = oldHero.ToHeroInfo();
            info.ExclusiveInfo.EquipEnum = op.Res.EquipEnum;
            info.ExclusiveInfo.StrengthRank = 0;
            LJDtPlayerMe.OPExclusiveImproveNotice notice = new LJDtPlayerMe.OPExclusiveImproveNotice();
            notice.HeroID = op.Res.HeroConfigId;
            notice.EquipEnum = op.Res.EquipEnum;
            notice.NewHero = newHero;
            changeExclusiveParams = new List<LJDtOperationParam>();
            changeExclusiveParams.Add(notice);
            newHero.Prepare(info, OnHeroChangePrepared);
        }
        // When the player level reaches exactly the exclusive equipment open level, every hero is
        // rebuilt. Any eligible hero without exclusive equipment gets the first qualifying slot,
        // picked by the same rule as a quality promotion. No notice list is set, so the flush
        // publishes only notices already pending.
        if (param is LJDtPlayerMe.OPHeroLevelUpRes)
        {
            LJDtPlayerMe.OPHeroLevelUpRes levelup = param as LJDtPlayerMe.OPHeroLevelUpRes;
            LJDtFunctionOpenTab LJDtWingOpenTab = LJUIUtils.Instance.GetFunctionOpenCfg((int)LJFunTypeEnum.ExclusiveEquipment);//装备系统开启等级
            if (LJDtWingOpenTab != null && levelup.LevelUp == LJDtWingOpenTab.OpenLevel && pdt.heros != null)
            {
                // Ids, exclusive ids, quality and table rows are copied out first. The loops below
                // then read these copies while `pdt.heros` entries are swapped, and that
                // dictionary is never changed while it is being enumerated.
                List<ushort> leftHeroIDes = new List<ushort>();
                Dictionary<ushort, int> leftExclusiveEquipIDes = new Dictionary<ushort, int>();//英雄剩余装备ids
                Dictionary<ushort, LJHeroInfo> updatedHeroInfos = new Dictionary<ushort, LJHeroInfo>();
                Dictionary<ushort, QualityEnum> heroQualequipDict = new Dictionary<ushort, QualityEnum>();
                Dictionary<ushort, LJDtHeroTab> heroTabDict = new Dictionary<ushort, LJDtHeroTab>();
                foreach (KeyValuePair<ushort, LJPDtHero> kvp in pdt.heros)
                {
                    leftHeroIDes.Add(kvp.Key);
                    leftExclusiveEquipIDes[kvp.Key] = kvp.Value.ExclusiveEquipID;
                    heroQualequipDict[kvp.Key] = kvp.Value.Quality;
                    heroTabDict[kvp.Key] = kvp.Value.Tab;
                }
                foreach (ushort id in leftHeroIDes)
                {
                    LJHeroInfo tmpHero = pdt.heros[id].ToHeroInfo();
                    updatedHeroInfos[id] = tmpHero;
                    pdt.heros[id] = new LJPDtHero();//清除部分英雄属性，否则会随机到的属性编号相同的情况
                }
                foreach (KeyValuePair<ushort, LJPDtHero> kvp in pdt.heros)
                {
                    // Uses the snapshot values, because the fresh `LJPDtHero` objects now in the
                    // dictionary have not been prepared yet.
                    if (leftExclusiveEquipIDes[kvp.Key] == 0 && (byte)heroQualequipDict[kvp.Key] >= LJUIUtils.Instance.GetGameMasterTab().EffectQuality)//随机专属装备
                    {
                        foreach (KeyValuePair<int, List<int>> kvpList in heroTabDict[kvp.Key].ExclusiveEquipment)
                        {
                            if (kvpList.Value != null && kvpList.Value.Count > 1)
                            {
                                updatedHeroInfos[kvp.Key].ExclusiveInfo = new LJHeroExclusiveInfo();
                                updatedHeroInfos[kvp.Key].ExclusiveInfo.EquipEnum = (LJEquipmentEnum)kvpList.Key;
                                updatedHeroInfos[kvp.Key].ExclusiveInfo.StrengthRank = 0;
                                break;
                            }
                        }

                    }
                    kvp.Value.Prepare(updatedHeroInfos[kvp.Key], OnHeroChangePrepared);
                }


            }
        }
    }
	
	/// <summary>
	/// Shows one queued hero per call and subscribes itself to the panel's close callback, so each
	/// close shows the next hero. Example: queue [7, 9] shows 7, then 9 on the first close. The
	/// close after that finds the queue empty, unsubscribes and clears `IsGainNewHero`.
	/// </summary>
	void OnGainNewHeroCb(System.Object obj)
	{
		if (GainHeroList.Count > 0)
		{
			LJUIDataGainNewHero.Instance.OnCloseCB += OnGainNewHeroCb;
			LJUIDataGainNewHero.Instance.HeroId = GainHeroList[0];
			GainHeroList.RemoveAt(0);

			LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
			arg.IsModel = false;
			arg.IsCloseAuto = false;
			LJGame.Instance.SendMessage(this, Message.MsgTarget.UI, 
				new LJMsgUIShow((byte)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.HeroSummon, arg));
		}
		else
		{
			LJUIDataGainNewHero.Instance.OnCloseCB -= OnGainNewHeroCb;
			IsGainNewHero = false;
		}
	}
	
	/// <summary>
	/// Shared completion callback for every hero rebuild. Nothing happens until every hero reports
	/// Prepared. The last call refreshes the equipment and summon notices, starts the summon panel
	/// chain if needed, then publishes each pending list in a fixed order and clears it.
	/// </summary>
	protected void OnHeroChangePrepared()
	{
        LJPDtPlayerMe pdt = data as LJPDtPlayerMe;
        foreach (KeyValuePair<ushort, LJPDtHero> kvp in pdt.heros)
        {
            if (!kvp.Value.Prepared)
                return;
        }

        CheckEquipNotice();
		CheckCanCallHeros();
		// The chain starts only when the summon panel is not open. If it is open, the close
		// callback registered earlier continues the queue.
		if (IsGainNewHero && !LJUIManager.IsPanelShow((int)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.HeroSummon))
			OnGainNewHeroCb(null);
		
		if (IsGainNewHero)
		{
			//check new hero guide
			Singleton<Logic.Guide.LJGuideEventManager>.GetSingleton.OnHeroAdd();
		}
		
		//正常功能
		if (changeStarParams != null)
		{
	        OnSetChangeResult(changeStarParams);
			changeStarParams = null;
		}
		if (changeQualityParams != null)
		{
			OnSetChangeResult(changeQualityParams);
			changeQualityParams = null;
		}
		if (changeEquipParams != null)
		{
			OnSetChangeResult(changeEquipParams);
			changeEquipParams = null;
		}
		if (equipStrengthenParams != null)
		{
			OnSetChangeResult(equipStrengthenParams);
			equipStrengthenParams = null;
		}
		if (skillLevelUpParams != null)
		{
			OnSetChangeResult(skillLevelUpParams);
			skillLevelUpParams = null;
		}
		if (callHeroParams != null)
		{
			OnSetChangeResult(callHeroParams);
			callHeroParams = null;
		}
		if (skillPointChangeParams != null)
		{
			OnSetChangeResult(skillPointChangeParams);
			skillPointChangeParams = null;
		}
		if (expChangeParams != null)
		{
			OnSetChangeResult(expChangeParams);
			expChangeParams = null;
		}
		if (equipShortcutParams != null)
		{
			OnSetChangeResult(equipShortcutParams);
			equipShortcutParams = null;
		}
        if (changeExclusiveParams != null)
        {
            OnSetChangeResult(changeExclusiveParams);
            changeExclusiveParams = null;
        }
    }
    /// <summary>
    /// Asks for the hero config. The callback sets the `CanCallHero` notice from owned heroes and
    /// bag fragments.
    /// </summary>
    private void CheckCanCallHeros()
    {
		LJGame.Instance.SendMessage(this, Message.MsgTarget.Data, 
		    new Message.LJMsgDtQuery(LJDataGlobal.IdDtCfgHero, OnDataQuery, new QPAll() ));
    }
    
	/// <summary>
	/// Sets `CanCallHero` when at least one hero shown in the summon list is not owned and has
	/// enough fragments in the bag for its starting star. Example: the number table row for
	/// `InitStar` 3 has `HeroMerge` 30, and the bag holds 30 of that hero's fragments → notice on.
	/// The loop stops at the first match.
	/// </summary>
	void OnDataQuery(LJData data)
	{
		LJPDtPlayerMe pdt = this.data as LJPDtPlayerMe;
		bool isNeedTrigger = false;
		if (data is LJDtHeroCfg)
		{
			LJDtHeroCfg heroCfg = data as LJDtHeroCfg;
			List<int> keys = heroCfg.GetTabKeys();
			for (int i = 0; i < keys.Count; i++)
			{
				LJDtHeroTab heroTab = heroCfg.GetTab(keys[i]) as LJDtHeroTab;
				LJDtHero hero = ((List<LJDtHero>)pdt.Heros).Find(he => he.Id == heroTab.Id);
				if (hero != null)
					continue;
				
				if(heroTab.ShowInSummon)
				{
					LJDtBagItem item = pdt.BagItems.Find(bagItem => bagItem.ItemId == heroTab.FragId);
	                LJDtPNumberSettingTab CallHeroTab = LJUIUtils.Instance.GetNumberSettingTab((byte)heroTab.InitStar);
	                if (CallHeroTab != null && item != null && item.Number >= CallHeroTab.HeroMerge)
	                {
	                    isNeedTrigger = true;
	                    break;
	                }
				}
			}
		}
		LJUIDataMain.Instance.SetNoticeType(LJUIDataMain.NoticeType.CanCallHero, isNeedTrigger);
	}
	
    /// <summary>
    /// `IsEquipNotice` is true when any hero's `IsEquipPrepare` returns true at the current player
    /// level, and false otherwise.
    /// </summary>
    private void CheckEquipNotice()
    {
        LJPDtPlayerMe player = data as LJPDtPlayerMe;
        List<LJDtHero> heros = player.Heros;
        foreach (LJDtHero hero in heros)
        {
            if (hero.IsEquipPrepare(player.Level))
            {
                player.IsEquipNotice = true;
                return;
            }
        }
        player.IsEquipNotice = false;
    }

}

/// <summary>
/// Keeps the player's mailbox and the unread notice flag. Additions are prepared one by one, and a
/// single add notice is published once every mail is prepared.
/// </summary>
protected class PartMail : LJData.Part
{
    public PartMail(LJData data) : base(data)
    {
    }

    protected override void QueryImp(LJDtQueryParam param)
    {
        LJPDtPlayerMe.QPMail query = param as LJPDtPlayerMe.QPMail;
        if (query == null)
            return;

        Net.LJNetReqMailList req = new Net.LJNetReqMailList();
        LJPDtPlayerMe dt = data as LJPDtPlayerMe;
        dt.netMgr.SendRequest(req);
    }

    /// <summary>
    /// Replaces the mail list with the server's list. All mails are created before any Prepare, for
    /// the same early-report reason as the hero query. An empty list reports at once.
    /// </summary>
    protected override void SetQueryResultImp(LJDtOperationParam param)
    {
        OPMailRes op = param as OPMailRes;
        if (op == null || op.Res == null)
            return;

        LJPDtPlayerMe tdt = data as LJPDtPlayerMe;
        
        tdt.mails = new List<LJPDtMail>();

        if (op.Res.List == null || op.Res.List.Count < 1)
        {
            OnSetQueryResult();
            return;
        }

        for (int i = 0, cnt = op.Res.List.Count; i < cnt; ++i)
        {
            tdt.mails.Add(new LJPDtMail());
        }

        for (int i = 0, cnt = tdt.mails.Count; i < cnt; ++i)
        {
            tdt.mails[i].Prepare(op.Res.List[i], OnMailPrepared);
        }
    }
	
    /// <summary>
    /// The last mail to finish recomputes the unread flag and reports the query result. Earlier
    /// callbacks return early.
    /// </summary>
    protected void OnMailPrepared()
    {
        LJPDtPlayerMe tdt = data as LJPDtPlayerMe;
        for (int i = 0, cnt = tdt.mails.Count; i < cnt; ++i)
        {
            if (!tdt.mails[i].Prepared)
                return;
        }
		
		CheckMailNotice();
        OnSetQueryResult();
    }
        
	#region Change
    /// <summary>
    /// Mail actions. Reading marks the mail read locally right after sending the request, without
    /// waiting for a reply. An unknown id, or a mail already read, sends nothing.
    /// </summary>
    protected override void ChangeImp(LJDtOperationParam param)
    {
        LJPDtPlayerMe tdt = data as LJPDtPlayerMe;
        if (param is OPMailRead)
        {
            OPMailRead op = param as OPMailRead;

            LJPDtMail mail = tdt.mails.Find(mail_tmp =>
            {
                return mail_tmp.Id == op.Id;
            });

            if (mail == null || mail.IsReaded)
                return;

            Net.LJNetReqMailRead req = new Net.LJNetReqMailRead();
            req.MailId = op.Id;
            tdt.netMgr.SendRequest(req);

            mail.SetRead();
			
			CheckMailNotice();
        }
        else if (param is OPMailReceive)
        {
            OPMailReceive op = param as OPMailReceive;

            LJPDtMail mail = tdt.mails.Find(mail_tmp =>
            {
                return mail_tmp.Id == op.Id;
            });

            if (mail == null)
                return;

            Net.LJNetReqMailReceive req = new Net.LJNetReqMailReceive();
            req.MailId = op.Id;
            tdt.netMgr.SendRequest(req);
			// The unread flag is recomputed after a receive request, though this branch changes no
			// read state itself.
			CheckMailNotice();
        }
        else if (param is OPMailAdd)
        {
            // Mails in the list replace any stored mail with the same id. Each is appended as a
            // new entry and prepared. `OnMailReprepared` publishes one add notice once every mail
            // is prepared. An empty list prepares nothing and publishes nothing.
            OPMailAdd op = param as OPMailAdd;
            List<LJMailItemProtocol> mailProts = op.MailList;
            foreach (LJMailItemProtocol mail_tmp in mailProts)
            {
                LJPDtMail existMail = tdt.mails.Find(dtMail =>
                {
                    return dtMail.Id == mail_tmp.Id;
                });

                if (existMail != null)
                    tdt.mails.Remove(existMail);
            }

            for (int i = 0, cnt = mailProts.Count; i < cnt; ++i)
            {
                LJPDtMail newMail = new LJPDtMail();
                tdt.mails.Add(newMail);
                newMail.Prepare(mailProts[i], OnMailReprepared);
            }
        }
    }

    /// <summary>
    /// Waits for every mail in the list, old and new, to be prepared. It then recomputes the unread
    /// flag and publishes a single `OPMailAddNotice`.
    /// </summary>
    protected void OnMailReprepared()
    {
        LJPDtPlayerMe tdt = data as LJPDtPlayerMe;
        for (int i = 0, cnt = tdt.mails.Count; i < cnt; ++i)
        {
            if (!tdt.mails[i].Prepared)
                return;
        }

		CheckMailNotice();

        List<LJDtOperationParam> operationParams = new List<LJDtOperationParam>();
        LJDtPlayerMe.OPMailAddNotice notice = new LJDtPlayerMe.OPMailAddNotice();
        operationParams.Add(notice);

        OnSetChangeResult(operationParams);
    }
	
	/// <summary>
	/// `IsMailNotice` is true while at least one stored mail is unread.
	/// </summary>
	private void CheckMailNotice()
	{
		LJPDtPlayerMe player = data as LJPDtPlayerMe;
        List<LJDtMail> mails = player.Mails;
		foreach(LJDtMail mail in mails)
		{
		    if (!mail.IsReaded)
		    {
		        player.IsMailNotice = true;
		        return;
		    }
		}
		player.IsMailNotice = false;
	}

    /// <summary>
    /// Server-side mail changes. An add is handled the same way as in `ChangeImp`. A delete removes
    /// each listed id and always publishes a delete notice; ids not found are skipped.
    /// </summary>
    protected override void SetChangeResultImp(LJDtOperationParam param)
    {
        if (param == null)
            return;
		
		LJPDtPlayerMe player = data as LJPDtPlayerMe;
        if (param is OPMailAdd)
        {
            OPMailAdd op = param as OPMailAdd;
            List<LJMailItemProtocol> mailProts = op.MailList;
            foreach (LJMailItemProtocol mail_tmp in mailProts)
            {
                LJPDtMail existMail = player.mails.Find(dtMail =>
                {
                    return dtMail.Id == mail_tmp.Id;
                });

                if (existMail != null)
                    player.mails.Remove(existMail);
            }

            for (int i = 0, cnt = mailProts.Count; i < cnt; ++i)
            {
                LJPDtMail newMail = new LJPDtMail();
                player.mails.Add(newMail);
                newMail.Prepare(mailProts[i], OnMailReprepared);
            }
        }
        else if (param is OPMailDel)
        {
            OPMailDel op = param as OPMailDel;
            List<string> mailIds = op.Mail; 
            foreach (string mailId in mailIds)
            {
                LJPDtMail existMail = player.mails.Find(dtMail =>
                {
                    return dtMail.Id == mailId;
                });

                if (existMail != null)
                    player.mails.Remove(existMail);
            }
            CheckMailNotice();
            List<LJDtOperationParam> operationParams = new List<LJDtOperationParam>();
            LJDtPlayerMe.OPMailDelNotice delNotice = new LJDtPlayerMe.OPMailDelNotice();
            operationParams.Add(delNotice);
            OnSetChangeResult(operationParams);
        }

    }
	#endregion
}

/// <summary>
/// Holds the PVE map list and the set of passed mission ids. Mission results update a map by
/// rebuilding its whole info object and preparing the map again.
/// </summary>
protected class PartPVEMap : LJData.Part
{
    /// <summary>
    /// The notice list published by `OnMapChangePrepared`. It is recreated on every
    /// `SetChangeResultImp` call, so a newer call replaces a list still waiting on preparation.
    /// </summary>
    protected List<LJDtOperationParam> changeMapParams;
	
    public PartPVEMap(LJData data) : base(data)
    {
    }

    protected override void QueryImp(LJDtQueryParam param)
    {
        LJPDtPlayerMe.QPPVEMap query = param as LJPDtPlayerMe.QPPVEMap;
        if (query == null)
            return;

        Net.LJNetReqPVEMapList req = new Net.LJNetReqPVEMapList();
        LJPDtPlayerMe dt = data as LJPDtPlayerMe;
        dt.netMgr.SendRequest(req);
    }

    protected override void SetQueryResultImp(LJDtOperationParam param)
    {
        LJPDtPlayerMe.OPPVEMapRes op = param as LJPDtPlayerMe.OPPVEMapRes;
        if (op == null || op.Res == null)
            return;

        LJPDtPlayerMe tdt = data as LJPDtPlayerMe;
        tdt.pveMaps = new List<LJPDtPVEMap>();
        // `PassMission` is rebuilt from scratch, listing every mission marked passed in any map,
        // each id once.
        tdt.PassMission.Clear();
        // 更新（客户端状态存储任务Id）
        if (op.Res.MapInfos != null)
        {
            for (int i = 0; i < op.Res.MapInfos.Count; i++)
            {
                for (int j = 0; j < op.Res.MapInfos[i].MissionInfos.Count; j++)
                {
                    if (op.Res.MapInfos[i].MissionInfos[j].IsPass)
                    {
                        int missionID = op.Res.MapInfos[i].MissionInfos[j].MissionId;
                        if (!tdt.PassMission.Contains(missionID))
                        {
                            tdt.PassMission.Add(missionID);
                        }
                    }
                }
            }
        }

        // With no maps, the result is reported at once after `PassMission` has been cleared.
        if (op.Res.MapInfos == null || op.Res.MapInfos.Count < 1)
        {
            OnSetQueryResult();
            return;
        }

        for (int i = 0, cnt = op.Res.MapInfos.Count; i < cnt; ++i)
        {
            tdt.pveMaps.Add(new LJPDtPVEMap());
        }

        for (int i = 0, cnt = tdt.pveMaps.Count; i < cnt; ++i)
        {
            tdt.pveMaps[i].Prepare(op.Res.MapInfos[i], OnMapsPrepared);
        }
    }
	
    protected void OnMapsPrepared()
    {
        LJPDtPlayerMe tdt = data as LJPDtPlayerMe;
        for (int i = 0, cnt = tdt.pveMaps.Count; i < cnt; ++i)
        {
            if (!tdt.pveMaps[i].Prepared)
                return;
        }

        OnSetQueryResult();
    }	

    /// <summary>
    /// Requests and replies share a single handler. Request types such as sweep, star gift and
    /// reset mission are sent from inside `SetChangeResultImp`.
    /// </summary>
    protected override void ChangeImp(LJDtOperationParam param)
    {
        SetChangeResultImp(param);
    }

    protected override void SetChangeResultImp(LJDtOperationParam param)
    {
        if (param == null)
            return;

        LJPDtPlayerMe tdt = data as LJPDtPlayerMe;
        changeMapParams = new List<LJDtOperationParam>();

        // Records one mission result. A passed mission is added to `PassMission`. The map is found
        // by id, or created and appended when missing. A full `LJMapInfo` is built from the new
        // result plus every other stored mission, and the map is prepared from it again. This
        // branch adds no parameter, so `OnMapChangePrepared` publishes an empty list.
        if (param is LJPDtPlayerMe.OPPVEMapAdd)
        {
            LJPDtPlayerMe.OPPVEMapAdd op = param as LJPDtPlayerMe.OPPVEMapAdd;
            
            LJPDtPVEMap map = null;
            
            // 更新
            if (op.MissionInfo.IsPass)
            {
                if (!tdt.PassMission.Contains(op.MissionInfo.MissionId))
                {
                    tdt.PassMission.Add(op.MissionInfo.MissionId);
                }
            }
            
            for (int i = 0, cnt = tdt.pveMaps.Count; i < cnt; ++i)
            {
                if (tdt.pveMaps[i].Id == op.PVEMapId )
                {
                    map = tdt.pveMaps[i];
                    break;
                }
            }
            if (map != null)
            {
                for (int i = 0; i < map.Missions.Count; i++)
                {
                    if (map.Missions[i].Id == op.MissionInfo.MissionId)
                    {
                        // Keeps the best star count. Example: stored 3 stars and a new rank of Two
                        // gives `newStar` 3, and the incoming `WarRank` is rewritten to Three, so
                        // the stored result never goes down.
                        byte newStar = 0;
                        if (op.MissionInfo.WarRank == LJWarRankEnum.One)
                            newStar = 1;
                        if (op.MissionInfo.WarRank == LJWarRankEnum.Two)
                            newStar = 2;
                        if (op.MissionInfo.WarRank == LJWarRankEnum.Three)
                            newStar = 3;
                        if (newStar < map.Missions[i].StarCount)
                        {
                            newStar = map.Missions[i].StarCount;
                            if (newStar == 0)
                                op.MissionInfo.WarRank = LJWarRankEnum.None;
                            if (newStar == 1)
                                op.MissionInfo.WarRank = LJWarRankEnum.One;
                            if (newStar == 2)
                                op.MissionInfo.WarRank = LJWarRankEnum.Two;
                            if (newStar == 3)
                                op.MissionInfo.WarRank = LJWarRankEnum.Three;
                        }
                        break;
                    }
                }

            }
            LJMapInfo getNewMapInfo=new LJMapInfo();
            // A map first seen here starts with 1 fight today, and 1 win unless the rank is None.
            // An existing map adds 1 to its fight count and, for a rank other than None, 1 to its
            // win count.
            if (map == null)
            {

                map = new LJPDtPVEMap();
                tdt.pveMaps.Add(map);
                
                getNewMapInfo.MapId = op.PVEMapId;
                getNewMapInfo.IsPass = false;
                getNewMapInfo.LastFightTime = op.MissionInfo.LastFightTime;
                getNewMapInfo.DayFightCount = 1;//初始创建map变量一次
                getNewMapInfo.LastWinFightTime = op.MissionInfo.LastWinFightTime;
                getNewMapInfo.DayWinFightCount = (int)op.MissionInfo.WarRank == (int)LJWarRankEnum.None? 0:1;
            }
            else 
            {
                getNewMapInfo.MapId = map.Id;
                getNewMapInfo.IsPass = map.IsPass;
                getNewMapInfo.LastFightTime = op.MissionInfo.LastFightTime;
                getNewMapInfo.DayFightCount = map.DayFightCount + 1;
                getNewMapInfo.LastWinFightTime = op.MissionInfo.LastWinFightTime;
                getNewMapInfo.DayWinFightCount = map.DayWinFightCount + ((int)op.MissionInfo.WarRank == (int)LJWarRankEnum.None? 0:1);
            }
            // The new result comes first in `MissionInfos`, followed by every other stored
            // mission.
            getNewMapInfo.MissionInfos = new List<LJMissionInfo>();
            getNewMapInfo.MissionInfos.Add(op.MissionInfo);
            foreach (LJDtMission mission in map.Missions)
            {
                if (mission.Id != op.MissionInfo.MissionId)
                {
                    LJMissionInfo restMisInfo = new LJMissionInfo();

                    restMisInfo.MissionId =mission.Id ;
                    restMisInfo.LastFightTime = mission.LastFightTime;
                    restMisInfo.LastWinFightTime = mission.LastWinFightTime;
                    restMisInfo.DayFightCount = mission.DayFightCount;
                    restMisInfo.DayWinFightCount = mission.DayWinFightCount;
                    restMisInfo.ResetNumber = mission.ResetNumber;
                    // Turns a star count back into a rank. 0 gives None; n gives One plus n − 1,
                    // so 3 gives One + 2.
                    restMisInfo.WarRank = mission.StarCount==0?LJWarRankEnum.None:(LJWarRankEnum)((int)(mission.StarCount-1)+(int)LJWarRankEnum.One);
                    restMisInfo.IsPass = mission.IsPass;
                    getNewMapInfo.MissionInfos.Add(restMisInfo);
                }
            }

            map.Prepare(getNewMapInfo, OnMapChangePrepared);
        }
        else if (param is LJPDtPlayerMe.OPWipeOut)
        {
            LJDtPlayerMe.OPWipeOut putOnParam = (LJDtPlayerMe.OPWipeOut)param;
            Net.LJNetReqWipeOut req = new Net.LJNetReqWipeOut();
            req.MissionId = putOnParam.MissionId;
            req.SweepType = putOnParam.SweepType;
            tdt.netMgr.SendRequest(req);
        }
        else if (param is LJPDtPlayerMe.OPWipeOutRes)
        {
            // Sweep results and the items gained are stored and published at once, with no
            // preparation step.
            LJPDtPlayerMe.OPWipeOutRes op = param as LJPDtPlayerMe.OPWipeOutRes;
            tdt.sweepResults = op.Res.SweepResults;
            tdt.addItems = op.Res.AddItemd;
            changeMapParams.Add(param);
            OnSetChangeResult(changeMapParams);
        }
        else if (param is LJPDtPlayerMe.OPStarGiftGet)
        {
            LJPDtPlayerMe.OPStarGiftGet op = param as LJPDtPlayerMe.OPStarGiftGet;
            Net.LJNetReqStarGiftGet req = new Net.LJNetReqStarGiftGet();
            req.MapId = op.MapId;
            req.Index = op.GiftIndex;
            tdt.netMgr.SendRequest(req);
        }
        else if (param is LJPDtPlayerMe.OPStarGiftGetRes)
        {
            // The gift index is recorded on the map if that map is known. The notice and the guide
            // event go out either way.
            LJPDtPlayerMe.OPStarGiftGetRes op = param as LJPDtPlayerMe.OPStarGiftGetRes;
            LJDtPVEMap map = tdt.GetMap(op.MapId);
            if (map != null)
            {
                map.AlreadyGetedGift.Add(op.GiftIndex);
            }
            changeMapParams.Add(param);
            OnSetChangeResult(changeMapParams);
			
			Singleton<Logic.Guide.LJGuideEventManager>.GetSingleton.OnGiftGet();
        }
		else if (param is OPResetMission)
		{
			OPResetMission op = (OPResetMission)param;
			Net.LJNetReqResetMission req = new Net.LJNetReqResetMission();
			req.MissionId = op.MissionId;
			tdt.netMgr.SendRequest(req);
		}
		else if (param is OPResetMissionRes)
		{
			// The map is found by the map manager's current map id, not by a value in the reply.
			// Only that map's mission with the reply's id gets the new reset count, and nothing is
			// published.
			OPResetMissionRes op = param as OPResetMissionRes;
	        LJPDtPVEMap map = null;
	        for (int i = 0, cnt = tdt.pveMaps.Count; i < cnt; ++i)
	        {
				if (tdt.pveMaps[i].Id == LJMapManager.Instance.GetCurMapId())
				{
					map = tdt.pveMaps[i];
					break;
				}
			}
	        for (int i = 0; i < map.Missions.Count; i++)
	        {
				if (map.Missions[i].Id == op.Res.MissionId)
				{
					map.Missions[i].ChangeResetNum(op.Res.ResetNum);
					break;
				}
	        }
		}
    }

    /// <summary>
    /// Publishes and clears the pending map list once every map is prepared. Earlier callbacks
    /// return early.
    /// </summary>
    protected void OnMapChangePrepared()
    {
        LJPDtPlayerMe tdt = data as LJPDtPlayerMe;
        for (int i = 0, cnt = tdt.pveMaps.Count; i < cnt; ++i)
        {
            if (!tdt.pveMaps[i].Prepared)
                return;
        }
		
        if (changeMapParams != null)
        {
            OnSetChangeResult(changeMapParams);
            changeMapParams = null;
        }
    }
}

/// <summary>
/// Holds bag items. Changes are keyed by bag position. Items whose id changes, and new items, are
/// prepared again before the combined change notice is published.
/// </summary>
protected class PartBag : LJData.Part
{
    /// <summary>
    /// Shared between `SetChangeResultImp` and `OnItemPrepareOk`, so the notice built on a change
    /// survives until preparation finishes. It is replaced on every `SetChangeResultImp` call.
    /// </summary>
    private List<LJDtOperationParam> changeParams;

    public PartBag(LJData data) : base(data)
    {
    }

    protected override void QueryImp(LJDtQueryParam param)
    {
        LJPDtPlayerMe.QPBag query = param as LJPDtPlayerMe.QPBag;
        if (query == null)
            return;

        Net.LJNetReqBagInfo req = new Net.LJNetReqBagInfo();
        LJPDtPlayerMe dt = data as LJPDtPlayerMe;
        dt.netMgr.SendRequest(req);
    }

    /// <summary>
    /// Replaces the bag with the server's items. All entries are created before any Prepare, and an
    /// empty bag reports at once.
    /// </summary>
    protected override void SetQueryResultImp(LJDtOperationParam param)
    {
        LJPDtPlayerMe.OPBagRes op = param as LJPDtPlayerMe.OPBagRes;
        if (op == null || op.Res == null)
            return;

        LJPDtPlayerMe tdt = data as LJPDtPlayerMe;
        tdt.bagItems = new List<LJPDtBagItem>();

        if (op.Res.Items == null || op.Res.Items.Count < 1)
        {
            OnSetQueryResult();
            return;
        }

        for (int i = 0, cnt = op.Res.Items.Count; i < cnt; ++i)
        {
            tdt.bagItems.Add(new LJPDtBagItem());
        }

        for (int i = 0, cnt = tdt.bagItems.Count; i < cnt; ++i)
        {
            tdt.bagItems[i].Prepare(op.Res.Items[i], OnItemPrepared);
        }
    }
	
    /// <summary>
    /// The last item to finish recomputes the summon notice and reports the query result.
    /// </summary>
    protected void OnItemPrepared()
    {
        LJPDtPlayerMe tdt = data as LJPDtPlayerMe;
        for (int i = 0, cnt = tdt.bagItems.Count; i < cnt; ++i)
        {
            if (!tdt.bagItems[i].Prepared)
                return;
        }
		CheckCanCallHeros();
        OnSetQueryResult();
    }
	
	/// <summary>
	/// Sort order by ascending `ItemId`. `List.Sort` is not stable, so items with equal ids can
	/// change places.
	/// </summary>
	private int Compare(LJPDtBagItem item1, LJPDtBagItem item2)
	{
		if(item1.ItemId < item2.ItemId)
			return -1;
		else if(item1.ItemId > item2.ItemId)
			return 1;
		else
			return 0;
	}

	#region Change
    protected override void ChangeImp(LJDtOperationParam param)
    {
    	LJPDtPlayerMe tdt = data as LJPDtPlayerMe;
    	
    	if (param is LJDtPlayerMe.OPBagSell)
    	{
			UpsightSDK.Instance.lastGoldChangeType = "- sell items";
    		LJDtPlayerMe.OPBagSell castParam = param as LJDtPlayerMe.OPBagSell;
    		Net.LJNetReqWareHouseChange req = new Net.LJNetReqWareHouseChange();
    		req.ConfigId = castParam.ItemId;
    		req.Num = castParam.Count;
			tdt.netMgr.SendRequest(req);
    	}
    	else if (param is LJDtPlayerMe.OPComposeEquip)
    	{
			UpsightSDK.Instance.lastGoldChangeType = "- item lab";
			UpsightSDK.Instance.lastDiaChangeType = "- item lab";
    		LJDtPlayerMe.OPComposeEquip castParam = param as LJDtPlayerMe.OPComposeEquip;
    		Net.LJNetReqComposeEquip req = new Net.LJNetReqComposeEquip();
    		req.EquipId = castParam.EquipId;
			tdt.netMgr.SendRequest(req);
    	}
    	else if (param is LJDtPlayerMe.OPUseBagItem)
    	{
    		LJDtPlayerMe.OPUseBagItem castParam = param as LJDtPlayerMe.OPUseBagItem;
    		Net.LJNetReqUseBagItem req = new Net.LJNetReqUseBagItem();
			req.Param = castParam.Param;
    		req.ItemId = castParam.ItemId;
    		req.Num = castParam.Count;
			tdt.netMgr.SendRequest(req);
    	}
    }

    /// <summary>
    /// Applies bag changes keyed by position. A null value deletes that position. Equal item ids
    /// only sync `Number`. A different id re-prepares the existing item, and an unknown position
    /// adds a new item. With nothing to prepare, the notices and the publish run at once; otherwise
    /// `OnItemPrepareOk` runs them. The mall box notice is checked either way.
    /// </summary>
    protected override void SetChangeResultImp(LJDtOperationParam param)
    {
        LJPDtPlayerMe tdt = data as LJPDtPlayerMe;
        changeParams = new List<LJDtOperationParam>();
		
		if (param is LJDtPlayerMe.OPBagChangeRes)
		{
			LJDtPlayerMe.OPBagChangeRes op = param as LJDtPlayerMe.OPBagChangeRes;
			
			List<LJDtBagItem> changedItems = new List<LJDtBagItem>();
            List<LJBagItemDetailResult> addItemInfos = new List<LJBagItemDetailResult>();
            Dictionary<LJPDtBagItem, LJBagItemDetailResult> changePos = new Dictionary<LJPDtBagItem, LJBagItemDetailResult>();
			// Example: {"5": null, "6": same id 10 with Number 3, "9": new item} removes position
			// 5, sets position 6 to 3, and prepares a new item for position 9.
			foreach(KeyValuePair<string, LJBagItemDetailResult> pair in op.ChangeBags)
			{
                    // The key is parsed inside the predicate, once per item compared. A key that
                    // is not integer text throws a `FormatException`.
                    LJPDtBagItem objModel = tdt.bagItems.Find(item =>
                                                                {
                                                                    return (item.Pos == Int32.Parse(pair.Key));
                                                                });
                    //Delete
                    if (pair.Value == null)
                    {
                        // The deleted item's `Number` is set to 0 after removal. It still goes
                        // into `changedItems`, so listeners see it with a count of zero.
                        tdt.bagItems.Remove(objModel);
                        objModel.Number = 0;
                    }
                    //Update or Change
                    else if (objModel != null)
                    {
                        if (objModel.ItemId == pair.Value.ItemId)//Number sync only
                            objModel.Number = pair.Value.Number;
                        else
                            changePos.Add(objModel, pair.Value);
                    }
                    //Add
                    else
                        addItemInfos.Add(pair.Value);//If not found exist info, new one

                    // `changedItems` gets deleted, synced and re-prepared items, but not the newly
                    // added ones.
                    if (objModel != null)
                        changedItems.Add(objModel);
			}
			
			LJDtPlayerMe.OPBagChangeNotice notice = new LJDtPlayerMe.OPBagChangeNotice()
			{
				ChangeBags = changedItems
			};
			changeParams.Add(notice);
			
			if (addItemInfos.Count != 0)
			{
                foreach(LJBagItemDetailResult bagInfo in addItemInfos)
				{
					LJPDtBagItem item = new LJPDtBagItem();
					tdt.bagItems.Add(item);
					item.Prepare(bagInfo, OnItemPrepareOk);
				}
			}

            if (changePos.Count != 0)
            {
                foreach (KeyValuePair<LJPDtBagItem, LJBagItemDetailResult> pair in changePos)
                    pair.Key.Prepare(pair.Value, OnItemPrepareOk);
            }
			
			// When nothing needed preparing, `OnItemPrepareOk` will not run, so the hero recheck,
			// notices and publish happen here.
			if(addItemInfos.Count == 0 && changePos.Count == 0)
			{
				OnRecheckHeroItem();
				CheckEquipNotice();
				CheckCanCallHeros();
				OnSetChangeResult(changeParams);
			}
			tdt.CheckMallBoxNotice();
		}

        // Separate if: the use-item reply is published only when it lists dropped items. The chest
        // flag is set either way.
        if (param is LJDtPlayerMe.OPUseBagItemRes)
        {
            LJDtPlayerMe.OPUseBagItemRes op = param as LJDtPlayerMe.OPUseBagItemRes;
            if (op.Res.DrownItems != null)
            {
                changeParams.Add(op);
                OnSetChangeResult(changeParams);
            }
            LJUIDataBag.Instance.IsUseBaoXiang = true;
        }
    }
	
    /// <summary>
    /// Runs after each prepared item, and only the call that finds every item ready continues. It
    /// sorts the bag by item id, rechecks hero equipment and the notices, and publishes the list
    /// built in `SetChangeResultImp`.
    /// </summary>
    private void OnItemPrepareOk()
    {
        LJPDtPlayerMe tdt = data as LJPDtPlayerMe;
        for (int i = 0, cnt = tdt.bagItems.Count; i < cnt; ++i)
        {
            if (!tdt.bagItems[i].Prepared)
                return;
        }
		// Sorting waits until every item is prepared, so it compares final item ids.
		tdt.bagItems.Sort(Compare);
		
		OnRecheckHeroItem();
		CheckEquipNotice();
		CheckCanCallHeros();
        OnSetChangeResult(changeParams);
    }
    
    private void CheckCanCallHeros()
    {
		LJGame.Instance.SendMessage(this, Message.MsgTarget.Data, 
		    new Message.LJMsgDtQuery(LJDataGlobal.IdDtCfgHero, OnDataQuery, new QPAll() ));
    }
    
    /// <summary>
    /// Same summon rule as `PartHero.OnDataQuery`. In addition, it raises a guide event whenever
    /// the notice turns on.
    /// </summary>
    void OnDataQuery(LJData data)
    {
	    LJPDtPlayerMe pdt = this.data as LJPDtPlayerMe;
	    bool isNeedTrigger = false;
		if (data is LJDtHeroCfg)
			{
				LJDtHeroCfg heroCfg = data as LJDtHeroCfg;
				List<int> keys = heroCfg.GetTabKeys();
				for(int i = 0; i < keys.Count; i++)
				{
					LJDtHeroTab heroTab = heroCfg.GetTab(keys[i]) as LJDtHeroTab;
		            LJDtHero hero = ((List<LJDtHero>)pdt.Heros).Find(he => he.Id == heroTab.Id);
		
		            if (hero != null)
		                continue;
			
					if(heroTab.ShowInSummon)
					{
			            LJDtBagItem item = pdt.BagItems.Find(bagItem => bagItem.ItemId == heroTab.FragId);
			            LJDtPNumberSettingTab CallHeroTab = LJUIUtils.Instance.GetNumberSettingTab((byte)heroTab.InitStar);
			
			            if (CallHeroTab != null && item != null && item.Number >= CallHeroTab.HeroMerge)
			            {
			                isNeedTrigger = true;
			                break;
			            }
					}
				}			
			}
            LJUIDataMain.Instance.SetNoticeType(LJUIDataMain.NoticeType.CanCallHero, isNeedTrigger);
            if (isNeedTrigger)
                Singleton<Logic.Guide.LJGuideEventManager>.GetSingleton.OnNoticeShow();
    }
	
    /// <summary>
    /// 当背包内存有英雄碎片的时候，如果在开始时未收集材料，那么会没有碎片可收集，当收集部分材料后，背包数据更新，需要重新检测下有没有可以碎片收集的英雄
    /// 装备变化，碎片变化时都要更新
    /// </summary>
    private void OnRecheckHeroItem()
    {
        // Each hero rechecks its equipment against the updated bag, and then the equipment notice
        // is recomputed. Callers run `CheckEquipNotice` once more right after this.
        LJPDtPlayerMe pdt = data as LJPDtPlayerMe;
        Dictionary<ushort, LJPDtHero> tmpHeros = pdt.heros;
        foreach (KeyValuePair<ushort, LJPDtHero> kvp in tmpHeros)
        {
            kvp.Value.ReCheckEquips();
        }
		CheckEquipNotice();
    }
	
    /// <summary>
    /// Same rule as `PartHero.CheckEquipNotice`: true if any hero's `IsEquipPrepare` is true at the
    /// player's level.
    /// </summary>
    private void CheckEquipNotice()
    {
        LJPDtPlayerMe player = data as LJPDtPlayerMe;
        List<LJDtHero> heros = player.Heros;
        foreach (LJDtHero hero in heros)
        {
            if (hero.IsEquipPrepare(player.Level))
            {
                player.IsEquipNotice = true;
                return;
            }
        }
        player.IsEquipNotice = false;
    }
	#endregion
}
#region 每日活动
/// <summary>
/// Holds the list of daily fight activities. A fight end reply rebuilds, or removes, the activity
/// of that fight type.
/// </summary>
protected class PartEveryDayFight : LJData.Part
{
	private List<LJDtOperationParam> changeParams;
    public PartEveryDayFight(LJData data) : base(data)
    {
    }

    protected override void QueryImp(LJDtQueryParam param)
    {
        LJPDtPlayerMe.QPGetEveryDayFight query = param as LJPDtPlayerMe.QPGetEveryDayFight;
        if (query == null)
            return;

        Net.LJNetReqEveryDayFight req = new Net.LJNetReqEveryDayFight();
        LJPDtPlayerMe dt = data as LJPDtPlayerMe;
        dt.netMgr.SendRequest(req);
    }

    /// <summary>
    /// Only a `QPGetEveryDayFightRes` with a non-null `Res` is applied. It replaces the list,
    /// creates every entry before any Prepare, and reports at once when the list is empty.
    /// </summary>
    protected override void SetQueryResultImp(LJDtOperationParam param)
    {
		if (param is LJDtPlayerMe.QPGetEveryDayFightRes)
		{
			LJDtPlayerMe.QPGetEveryDayFightRes op = param as LJDtPlayerMe.QPGetEveryDayFightRes;
	        if (op == null || op.Res == null)
	            return;
	
	        LJPDtPlayerMe tdt = data as LJPDtPlayerMe;
	        tdt.everyDayFights = new List<LJPDtEveryDayFight>();
	
	        if (op.Res.ActivityInfos == null || op.Res.ActivityInfos.Count < 1)
	        {
	            OnSetQueryResult();
	            return;
	        }
	
	        for (int i = 0, cnt = op.Res.ActivityInfos.Count; i < cnt; ++i)
	        {
	            tdt.everyDayFights.Add(new LJPDtEveryDayFight());
	        }
	
	        for (int i = 0, cnt = tdt.everyDayFights.Count; i < cnt; ++i)
	        {
	            tdt.everyDayFights[i].Prepare(op.Res.ActivityInfos[i], OnItemPrepared);
	        }
		}
    }
	
    /// <summary>
    /// The last activity to finish reports the query result.
    /// </summary>
    private void OnItemPrepared()
    {
        LJPDtPlayerMe tdt = data as LJPDtPlayerMe;
        for (int i = 0, cnt = tdt.everyDayFights.Count; i < cnt; ++i)
        {
            if (!tdt.everyDayFights[i].Prepared)
                return;
        }
		
        OnSetQueryResult();
    }
    
    protected override void ChangeImp(LJDtOperationParam param)
    {
    
    }

    /// <summary>
    /// Finds the stored activity whose type matches the reply. An unknown type returns with nothing
    /// published.
    /// </summary>
    protected override void SetChangeResultImp(LJDtOperationParam param)
    {
        LJPDtPlayerMe tdt = data as LJPDtPlayerMe;
        changeParams = new List<LJDtOperationParam>();
		
		if (param is LJDtPlayerMe.OPActivityFightEndRes)
		{
			LJDtPlayerMe.OPActivityFightEndRes op = param as LJDtPlayerMe.OPActivityFightEndRes;
			LJDtEveryDayFight.FightType fightType = (LJDtEveryDayFight.FightType)op.Res.Type;
			LJPDtEveryDayFight everyFight = tdt.everyDayFights.Find(fight => fight.Type == fightType);
			if (everyFight == null)
				return;
			
			LJDtPlayerMe.OPActivityFightEndNotice notice = new LJDtPlayerMe.OPActivityFightEndNotice();
			changeParams.Add(notice);
			
			// A null activity info in the reply means the activity is gone. It is removed and the
			// notice is published at once.
			if (op.Res.ActivityInfo == null)
			{
				tdt.everyDayFights.Remove(everyFight);
				OnSetChangeResult(changeParams);
				return;
			}

			// Otherwise the same object is prepared again from the reply, and `OnReItemPrepared`
			// publishes once every activity is ready.
			everyFight.Prepare(op.Res.ActivityInfo, OnReItemPrepared);
		}
    }
	
    private void OnReItemPrepared()
    {
        LJPDtPlayerMe tdt = data as LJPDtPlayerMe;
        for (int i = 0, cnt = tdt.everyDayFights.Count; i < cnt; ++i)
        {
            if (!tdt.everyDayFights[i].Prepared)
                return;
        }

		OnSetChangeResult(changeParams);
    }
}
#endregion
#region 宝箱
/// <summary>
/// Holds the player's boxes and the pending goods of the last draw. Draw replies re-prepare the
/// drawn box, and pickups blank out goods slots until none are left to take.
/// </summary>
protected class PartBox : LJData.Part
{
    private List<LJDtOperationParam> changeParams;
	
    public PartBox(LJData data) : base(data)
    {
    }

    /// <summary>
    /// Only a `QPBoxInfo` sends the box info request. Other query types do nothing.
    /// </summary>
    protected override void QueryImp(LJDtQueryParam param)
    {
		if (param is LJDtPlayerMe.QPBoxInfo)
		{
	        LJDtPlayerMe.QPBoxInfo query = param as LJDtPlayerMe.QPBoxInfo;
	        if (query == null)
	            return;
	
	        Net.LJNetReqBox req = new Net.LJNetReqBox();
	        LJPDtPlayerMe dt = data as LJPDtPlayerMe;
	        dt.netMgr.SendRequest(req);
		}
    }

    /// <summary>
    /// Replaces the box list. With no boxes, the query reports at once and the goods block is
    /// skipped. Goods are replaced only when the reply carries some, so an empty goods list leaves
    /// the previous `GoodsInfos` in place.
    /// </summary>
    protected override void SetQueryResultImp(LJDtOperationParam param)
    {
		if (param is LJDtPlayerMe.QPBoxInfoRes)
		{
	        LJDtPlayerMe.QPBoxInfoRes op = param as LJDtPlayerMe.QPBoxInfoRes;
	        if (op == null || op.Res == null)
	            return;
	
	        LJPDtPlayerMe tdt = data as LJPDtPlayerMe;
	        tdt.boxes = new List<LJPDtBox>();
	
	        if (op.Res.CharBoxInfos == null || op.Res.CharBoxInfos.Count < 1)
	        {
	            OnSetQueryResult();
	            return;
	        }
	
			if (op.Res.GoodsInfos != null && op.Res.GoodsInfos.Count > 0)
			{
				tdt.DropBoxType = (LJDtBox.LJBoxTypeEnum)op.Res.DropBoxType;
				tdt.AcquiredGoodsIndex = op.Res.AcquiredGoodsIndex;
				tdt.GoodsInfos = new List<LJDtBox.LJGoodsInfo>();
				
				List<LJGoodsInfo> goodsInfos = op.Res.GoodsInfos;
				foreach(LJGoodsInfo goodsInfo in goodsInfos)
				{
					LJDtBox.LJGoodsInfo tGoodsInfo = new LJDtBox.LJGoodsInfo();
					tGoodsInfo.Id = goodsInfo.ConfigId;
					tGoodsInfo.TypeEnum = goodsInfo.TypeEnum;
					tGoodsInfo.Num = goodsInfo.Num;
					tdt.GoodsInfos.Add(tGoodsInfo);
				}
				
			}
	        for (int i = 0, cnt = op.Res.CharBoxInfos.Count; i < cnt; ++i)
	        {
	            tdt.boxes.Add(new LJPDtBox());
	        }
	
	        for (int i = 0, cnt = tdt.boxes.Count; i < cnt; ++i)
	        {
	            tdt.boxes[i].Prepare(op.Res.CharBoxInfos[i], OnItemPrepared);
	        }
		}
		else if (param is LJDtPlayerMe.OPBoxDrawRes)
		{
		}
    }
	
    /// <summary>
    /// The last box to finish reports the query result.
    /// </summary>
    private void OnItemPrepared()
    {
        LJPDtPlayerMe tdt = data as LJPDtPlayerMe;
        for (int i = 0, cnt = tdt.boxes.Count; i < cnt; ++i)
        {
            if (!tdt.boxes[i].Prepared)
                return;
        }
		
        OnSetQueryResult();
    }
    
    /// <summary>
    /// Sends draw or pickup requests. Analytics tags are set only for silver or gold draws of
    /// exactly 1 or 10. Other counts are sent without a tag.
    /// </summary>
    protected override void ChangeImp(LJDtOperationParam param)
    {
		if (param is LJDtPlayerMe.OPBoxDraw)
		{
	        LJDtPlayerMe.OPBoxDraw castParam = param as LJDtPlayerMe.OPBoxDraw;
	        if (castParam == null)
	            return;
	        if (castParam.Type == LJDtBox.LJBoxTypeEnum.BoxSilver && castParam.Count == 1)
	       	{
				UpsightSDK.Instance.lastGoldChangeType = "- silver chest (1)";
	       	}
	        else if (castParam.Type == LJDtBox.LJBoxTypeEnum.BoxSilver && castParam.Count == 10)
			{
				UpsightSDK.Instance.lastGoldChangeType = "- silver chest (10)";
			}
			else if (castParam.Type == LJDtBox.LJBoxTypeEnum.BoxGold && castParam.Count == 1)
			{
				UpsightSDK.Instance.lastDiaChangeType = "- gold chest (1)";
			}
			else if (castParam.Type == LJDtBox.LJBoxTypeEnum.BoxGold && castParam.Count == 10)
			{
				UpsightSDK.Instance.lastDiaChangeType = "- gold chest (10)";
			}
			
	        Net.LJNetReqBoxDraw req = new Net.LJNetReqBoxDraw();
	        req.BoxType = (LJBoxTypeEnum)castParam.Type;
			req.Times = castParam.Count;
	
	        LJPDtPlayerMe pdt = data as LJPDtPlayerMe;
	        pdt.netMgr.SendRequest(req);
		}
		else if (param is LJDtPlayerMe.OPBoxPickup)
		{
	        LJDtPlayerMe.OPBoxPickup castParam = param as LJDtPlayerMe.OPBoxPickup;
	        if (castParam == null)
	            return;
			
	        Net.LJNetReqDrawBoxPickup req = new Net.LJNetReqDrawBoxPickup();
			req.Index = castParam.PickUpIndex;
	
	        LJPDtPlayerMe pdt = data as LJPDtPlayerMe;
	        pdt.netMgr.SendRequest(req);
		}
    }

    /// <summary>
    /// A draw reply finds the stored box of the same type; an unknown type returns with nothing
    /// published. It builds a notice with the box, its type and the drawn goods, then prepares that
    /// box again. `OnReItemPrepared` publishes once all boxes are ready.
    /// </summary>
    protected override void SetChangeResultImp(LJDtOperationParam param)
    {
		if (param is LJDtPlayerMe.OPBoxDrawRes)
		{
	        LJPDtPlayerMe tdt = data as LJPDtPlayerMe;
			LJDtPlayerMe.OPBoxDrawRes castParam = param as LJDtPlayerMe.OPBoxDrawRes;
			Net.LJNetResBoxDraw res = castParam.Res;
	        LJPDtBox oldBox = tdt.boxes.Find(box => (int)box.BoxType == (int)res.CharBoxInfo.BoxType);
	        if (oldBox == null)
	            return;
			
	        changeParams = new List<LJDtOperationParam>();
	        LJDtPlayerMe.OPBoxDrawNotice notice = new LJDtPlayerMe.OPBoxDrawNotice();
	        notice.ChangeBox = oldBox;
			notice.LastBoxType = (LJDtBox.LJBoxTypeEnum)res.CharBoxInfo.BoxType;

			List<LJGoodsInfo> goodsInfos = castParam.Res.GoodsInfos;
			List<LJDtBox.LJGoodsInfo> goods = new List<LJDtBox.LJGoodsInfo>();
			foreach(LJGoodsInfo goodsInfo in goodsInfos)
			{
				LJDtBox.LJGoodsInfo tGoodsInfo = new LJDtBox.LJGoodsInfo();
				tGoodsInfo.Id = goodsInfo.ConfigId;
				tGoodsInfo.TypeEnum = goodsInfo.TypeEnum;
				tGoodsInfo.Num = goodsInfo.Num;
				goods.Add(tGoodsInfo);
			}
			notice.Goods = goods;
			
	        changeParams.Add(notice);
	        oldBox.Prepare(res.CharBoxInfo, OnReItemPrepared);	
		}		
		else if (param is LJDtPlayerMe.OPBoxPickupSuccessRes)
		{
			LJDtPlayerMe.OPBoxPickupSuccessRes castParam = (LJDtPlayerMe.OPBoxPickupSuccessRes)param;
			//保存修改的数据
			LJPDtPlayerMe tdt = data as LJPDtPlayerMe;
			// A negative pickup id clears all pending goods. A valid index blanks that slot. When
			// the blank count equals `GoodsInfos.Count` minus `AcquiredGoodsIndex.Count`, the list
			// is dropped. Example: 10 goods with 2 already acquired are dropped after the eighth
			// blank. An index outside the list throws.
			if (castParam.PickupId < 0) 
			{
				//清除所有物品 - 可能的返回值
				if (tdt.GoodsInfos != null && tdt.GoodsInfos.Count > 0) 
				{
					tdt.GoodsInfos.Clear();
					tdt.GoodsInfos = null;
				}
			}
			else
			{
				//保存修改物品数据
				if (tdt.GoodsInfos != null && tdt.GoodsInfos.Count > 0) {
					tdt.GoodsInfos[castParam.PickupId] = null;
					List<LJDtBox.LJGoodsInfo> nullC = tdt.GoodsInfos.FindAll(good => good == null);
					if (nullC.Count == tdt.GoodsInfos.Count - tdt.AcquiredGoodsIndex.Count) {
						tdt.GoodsInfos = null;
					}
				}
			}
			
			// The pickup notice is published whatever happened to the goods list.
			List<LJDtOperationParam> operationParams = new List<LJDtOperationParam>();
			operationParams.Add(new LJDtPlayerMe.OPBoxPickupSuccessNotice());
			
			OnSetChangeResult(operationParams);
		}
    }
	
    /// <summary>
    /// Tolerates a missing player, a missing box list and null entries. It publishes the pending
    /// draw notice once every non-null box is prepared.
    /// </summary>
    private void OnReItemPrepared()
    {
        LJPDtPlayerMe tdt = data as LJPDtPlayerMe;
		if (tdt == null || tdt.boxes == null)
			return;
        for (int i = 0, cnt = tdt.boxes.Count; i < cnt; ++i)
        {
			if (tdt.boxes[i] == null)
				continue;
            if (!tdt.boxes[i].Prepared)
                return;
        }
        OnSetChangeResult(changeParams);
    }
}
#endregion	
#region 聊天
/// <summary>
/// Holds chat state: the blacklist, world chat usage, the last message received, the subscribed
/// channel and a cache of battle reports.
/// </summary>
protected class PartChat : LJData.Part
{
    public PartChat(LJData data) : base(data)
    {
    }

    protected override void QueryImp(LJDtQueryParam param)
    {
        LJPDtPlayerMe.QPChatInfo query = param as LJPDtPlayerMe.QPChatInfo;
        if (query == null)
            return;

        Net.LJNetReqChatInfo req = new Net.LJNetReqChatInfo();
        LJPDtPlayerMe dt = data as LJPDtPlayerMe;
        dt.netMgr.SendRequest(req);
    }

    /// <summary>
    /// Stores the blacklist and world chat count, then reports at once. It does not wait for the
    /// private channel subscription it may start.
    /// </summary>
    protected override void SetQueryResultImp(LJDtOperationParam param)
    {
        LJPDtPlayerMe tdt = data as LJPDtPlayerMe;
        if (param is LJPDtPlayerMe.OPChatInfoRes)
        {
            LJPDtPlayerMe.OPChatInfoRes op = param as LJPDtPlayerMe.OPChatInfoRes;
            if (op == null || op.Res == null)
                return;
            tdt.BlackList = op.Res.BlackList;
            tdt.WorldChatTimes = op.Res.WorldUsedTimes;
			
			string lastPrivateTime = LJPlayerSetting.Instance.LastViewPrivateTime;
			if (tdt.mIsNeedRequestChat) 
			{
				// While `mIsNeedRequestChat` is set, it subscribes to the private channel. History
				// starts from the last viewed time saved in settings, or -1 when none is saved.
				// The flag is cleared when the subscription reply arrives.
				Net.LJNetReqChatSubscribeChannel req = new Net.LJNetReqChatSubscribeChannel();
				req.Channel = LJChatChannelTypeEnum.Privacy;
				if (!string.IsNullOrEmpty(lastPrivateTime))
					req.HistoryTime = long.Parse(LJPlayerSetting.Instance.LastViewPrivateTime);
				else
					req.HistoryTime = -1;
				tdt.netMgr.SendRequest(req);
			}
			OnSetQueryResult();
        }
    }

    /// <summary>
    /// Sends chat requests. A battle report already in the cache is answered locally by passing a
    /// built result to `SetChangeResultImp`, with no network request.
    /// </summary>
    protected override void ChangeImp(LJDtOperationParam param)
    {
        if (param == null)
            return;

        LJPDtPlayerMe tdt = data as LJPDtPlayerMe;
        if (param is LJDtPlayerMe.OPSubscribeChannel)
        {
            LJDtPlayerMe.OPSubscribeChannel op = param as LJDtPlayerMe.OPSubscribeChannel;

            Net.LJNetReqChatSubscribeChannel req = new Net.LJNetReqChatSubscribeChannel();
            req.Channel = op.Channel;
            req.HistoryTime = op.HistoryTime;
            tdt.netMgr.SendRequest(req);
        }
        else if (param is LJDtPlayerMe.OPChatSendMessage)
        {
            LJDtPlayerMe.OPChatSendMessage op = param as LJDtPlayerMe.OPChatSendMessage;
            // The text is wrapped by `SetChatMsg` as a plain chat message, with the literal string
            // "null" for both name arguments.
            string str =LJUIDataChat.Instance.SetChatMsg(LJUIDataChat.ChatType.chat, "null" , "null" , op.Content);
            Net.LJNetReqChatSendMessage req = new Net.LJNetReqChatSendMessage();
            req.Content = str;
            req.PrivacyCharId = op.PrivacyCharId;
            req.PrivacyCharName = op.PrivacyCharName;

            tdt.netMgr.SendRequest(req);
        }
        else if (param is LJDtPlayerMe.OPAddBlackList)
        {
            LJDtPlayerMe.OPAddBlackList op = param as LJDtPlayerMe.OPAddBlackList;
            Net.LJNetReqChatAddBlacklist req = new Net.LJNetReqChatAddBlacklist();
            req.CharId = op.CharId;
            tdt.netMgr.SendRequest(req);
        }
        else if (param is LJDtPlayerMe.OPRemoveBlackList)
        {
            LJDtPlayerMe.OPRemoveBlackList op = param as LJDtPlayerMe.OPRemoveBlackList;
            Net.LJNetReqChatRemoveBlacklist req = new Net.LJNetReqChatRemoveBlacklist();
            req.CharId = op.CharId;
            tdt.netMgr.SendRequest(req);
        }
        else if (param is LJDtPlayerMe.OPReportShare)
        {
            LJDtPlayerMe.OPReportShare op = param as LJDtPlayerMe.OPReportShare;
            Net.LJNetReqReportShare req = new Net.LJNetReqReportShare();
            req.Type = op.Type;
            req.Id = op.DataId;
            req.ChannelType = op.ReportChannel;
            
            req.Content =LJUIDataChat.Instance.SetChatMsg(LJUIDataChat.ChatType.warReport,
                                                                          op.UserNameAttack,
                                                                          op.UserNameDefense,
                                                                          op.ChatContent
                                                          );
            
            tdt.netMgr.SendRequest(req);
        }
        else if (param is LJDtPlayerMe.OPReportGet)
        {
            LJDtPlayerMe.OPReportGet op = param as LJDtPlayerMe.OPReportGet;
            if (tdt.Reports.ContainsKey(op.ReportId))
            {
				LJDtPlayerMe.OPReportGetResult getResult = new LJDtPlayerMe.OPReportGetResult();
				getResult.Res = new Net.LJNetResReportGet();
				getResult.Res.BattleReportInfo = tdt.Reports[op.ReportId];
				SetChangeResultImp(getResult);
            }
            else
            {
                Net.LJNetReqReportGet req = new Net.LJNetReqReportGet();
                req.Id = op.ReportId;
                tdt.netMgr.SendRequest(req);
            }
        }
    }

    /// <summary>
    /// Applies chat replies, then publishes whatever was collected. An unrecognised type publishes
    /// an empty list.
    /// </summary>
    protected override void SetChangeResultImp(LJDtOperationParam param)
    {
        LJPDtPlayerMe tdt = data as LJPDtPlayerMe;
        List<LJDtOperationParam> changeParams = new List<LJDtOperationParam>();

        if (param is LJDtPlayerMe.OPSubscribeChannelRes)
        {
            LJDtPlayerMe.OPSubscribeChannelRes op = param as LJDtPlayerMe.OPSubscribeChannelRes;
            tdt.Channel = op.Res.Channel;
            tdt.HistoryMessage = op.Res.HistoryMessage;
            changeParams.Add(op);
			// The first subscription reply after the flag is set decides the new chat notice: on
			// if history came back, off if not. The flag is then cleared, so later replies leave
			// the notice alone.
			if (tdt.mIsNeedRequestChat)
			{
				if (op.Res.HistoryMessage != null && op.Res.HistoryMessage.Count > 0)
			    {
                    LJUIDataMain.Instance.SetNoticeType(LJUIDataMain.NoticeType.HasNewChat, true);
                }
                else
                {
                    LJUIDataMain.Instance.SetNoticeType(LJUIDataMain.NoticeType.HasNewChat, false);
                }
				tdt.mIsNeedRequestChat = false;
			}
        }
        else if (param is LJDtPlayerMe.OPChatSendMessageNotify)
        {
            LJDtPlayerMe.OPChatSendMessageNotify op = param as LJDtPlayerMe.OPChatSendMessageNotify;
            tdt.MessageChannel = op.Res.Channel;
            tdt.Content = op.Res.Content;
            tdt.Sender = op.Res.Sender;
            tdt.SendTime = op.Res.SendTime;
            tdt.TargetInfo = op.Res.TargetInfo;
            changeParams.Add(op);
            // A private message turns the notice on only when the private channel is not open and
            // the sender is someone else.
            if (op.Res.Channel == LJChatChannelTypeEnum.Privacy)
            {
                if (!LJUIDataChat.Instance.inPrivaceChannel && tdt.CharId != tdt.Sender.CharId)
                {
                    LJUIDataMain.Instance.SetNoticeType(LJUIDataMain.NoticeType.HasNewChat, true);
                }
            }
        }
        else if (param is LJDtPlayerMe.OPAddBlackListRes)
            changeParams.Add(param);
        else if (param is LJDtPlayerMe.OPRemoveBlackListRes)
            changeParams.Add(param);
        else if (param is LJDtPlayerMe.OPReportGetResult)
        {
            // A fetched report is cached once per id and forwarded to the arena data as a replay
            // operation. This also runs for cache hits that `ChangeImp` passes in directly.
            LJDtPlayerMe.OPReportGetResult op = param as LJDtPlayerMe.OPReportGetResult;

            if (!tdt.Reports.ContainsKey(op.Res.BattleReportInfo.Id))
            {
                tdt.Reports.Add(op.Res.BattleReportInfo.Id, op.Res.BattleReportInfo);
            }
            LJDtArena.OPArenaReplayReport report = new LJDtArena.OPArenaReplayReport();
            report.ReportInfo = op.Res.BattleReportInfo;
            LJGame.Instance.SendMessage(this, Message.MsgTarget.Data, new Message.LJMsgDtOperation(LJDataGlobal.IdDtArena, report));
            changeParams.Add(param);
        }
        else if (param is LJDtPlayerMe.OPReportShareRes)
        {
            // Sharing a report counts as one use of world chat. The count and the time are
            // mirrored into the chat UI data.
            tdt.WorldChatTimes += 1;
            LJUIDataChat.Instance.oldWorldTime = LJTime.ServerTime;
            LJUIDataChat.Instance.worldChatUseNum = tdt.WorldChatTimes;
            changeParams.Add(param);
        }
        OnSetChangeResult(changeParams);
    }
}
#endregion
#region 剥夺
/// <summary>
/// Handles the exclusive equipment material bag plus compose and open-defend actions. Each action
/// turns its reply into a notice.
/// </summary>
protected class PartPlunder : LJData.Part
{
	private List<LJDtOperationParam> changeParams;
	
	public PartPlunder(LJData data) : base(data)
	{
	}
	
	protected override void QueryImp(LJDtQueryParam param)
	{
	    LJDtPlayerMe.QPPlunderMaterialBag query = param as LJDtPlayerMe.QPPlunderMaterialBag;
	    if (query == null)
	        return;
	
	    Net.LJNetReqLJExclusiveGetMaterialDetails req = new Net.LJNetReqLJExclusiveGetMaterialDetails();
	    LJPDtPlayerMe dt = data as LJPDtPlayerMe;
	    dt.netMgr.SendRequest(req);
	}
	
	protected override void SetQueryResultImp(LJDtOperationParam param)
	{
		if (param is LJDtPlayerMe.OPPlunderMaterialBagRes)
		{
			LJDtPlayerMe.OPPlunderMaterialBagRes op = param as LJDtPlayerMe.OPPlunderMaterialBagRes;
			if (op == null || op.Res == null)
			    return;
			
			LJPDtPlayerMe tdt = data as LJPDtPlayerMe;
			// The query result replaces `MaterialDetails` with the reply's dictionary, unlike the
			// per-key merge done by `PartBase`.
			tdt.MaterialDetails = op.Res.MaterialDetails;
			
			OnSetQueryResult();
		}
	} 
	
	/// <summary>
	/// Compose and open-defend are separate ifs. Each sends its request when the parameter has that
	/// type.
	/// </summary>
	protected override void ChangeImp(LJDtOperationParam param)
	{
		LJPDtPlayerMe tdt = data as LJPDtPlayerMe;
        if (param is LJDtPlayerMe.OPExclusiveCompose)
        {
            LJDtPlayerMe.OPExclusiveCompose op = param as LJDtPlayerMe.OPExclusiveCompose;

            Net.LJNetReqLJExclusiveCompose req = new Net.LJNetReqLJExclusiveCompose();
            req.MaterialId = op.MaterialId;
            tdt.netMgr.SendRequest(req);
		}
        if (param is LJDtPlayerMe.OPExclusiveOpenDefend)
        {
            LJDtPlayerMe.OPExclusiveOpenDefend op = param as LJDtPlayerMe.OPExclusiveOpenDefend;

            Net.LJNetReqLJExclusiveOpenDefend req = new Net.LJNetReqLJExclusiveOpenDefend();
            tdt.netMgr.SendRequest(req);
		}
	}
	
	/// <summary>
	/// Each reply becomes a notice and is published at once. The open-defend reply also stores the
	/// new defend end time on the player.
	/// </summary>
	protected override void SetChangeResultImp(LJDtOperationParam param)
	{
		LJPDtPlayerMe tdt = data as LJPDtPlayerMe;
		changeParams = new List<LJDtOperationParam>();
		if (param is LJDtPlayerMe.OPExclusiveComposeRes)
		{
			LJDtPlayerMe.OPExclusiveComposeRes op = param as LJDtPlayerMe.OPExclusiveComposeRes;

			LJDtPlayerMe.OPExclusiveComposeNotice notice = new LJDtPlayerMe.OPExclusiveComposeNotice();
			notice.MaterialId = op.Res.MaterialId;
			changeParams.Add(notice);
			OnSetChangeResult(changeParams);
		}
		if (param is LJDtPlayerMe.OPExclusiveOpenDefendRes)
		{
			LJDtPlayerMe.OPExclusiveOpenDefendRes op = param as LJDtPlayerMe.OPExclusiveOpenDefendRes;

			LJDtPlayerMe.OPExclusiveOpenDefendNotice notice = new LJDtPlayerMe.OPExclusiveOpenDefendNotice();
			notice.DefendEndTime = op.Res.DefendEndTime;
			tdt.DefendEndTime = op.Res.DefendEndTime;
			changeParams.Add(notice);
			OnSetChangeResult(changeParams);
		}
	}
}
#endregion
#region 活动
/// <summary>
/// Keeps the operating activity list in step with change messages and reward collection replies.
/// </summary>
protected class PartActivity : LJData.Part
{
	public PartActivity(LJData data) : base(data)
	{ }

	/// <summary>
	/// No request is sent for activity info. Both query paths report at once, and the data comes
	/// from the login snapshot and later change messages.
	/// </summary>
	protected override void QueryImp(LJDtQueryParam param)
	{
		OnSetQueryResult();
	}

	protected override void SetQueryResultImp(LJDtOperationParam param)
	{
		OnSetQueryResult();
	}

	/// <summary>
	/// Only reward collection sends a request, carrying the activity id and reward index.
	/// </summary>
	protected override void ChangeImp(LJDtOperationParam param)
	{
		if (param is LJDtPlayerMe.OPActivityCollectRewards)
		{
			LJDtPlayerMe.OPActivityCollectRewards cr = param as LJDtPlayerMe.OPActivityCollectRewards;
			Net.LJNetReqCollectActivityRewards req = new Net.LJNetReqCollectActivityRewards();
			req.Id = cr.id;
			req.Index = cr.index;
		    LJPDtPlayerMe dt = data as LJPDtPlayerMe;
		    dt.netMgr.SendRequest(req);
		}
	}

	/// <summary>
	/// An info change applies news, deletions and content changes. When content changes are
	/// present, it also publishes a collect-rewards result with id 0. A change object that is null
	/// returns before the notice is touched.
	/// </summary>
	protected override void SetChangeResultImp(LJDtOperationParam param)
	{
		if (param is LJDtPlayerMe.OPActivityInfoChange)
		{
			LJDtPlayerMe.OPActivityInfoChange op = param as LJDtPlayerMe.OPActivityInfoChange;

			if (op.changes == null)
				return;

			ActivityChange(op.changes);
			// This flips the current `ActivityChange` notice state rather than setting it on, so
			// two changes in a row leave it where it started.
			LJUIDataMain.Instance.SetNoticeType(LJUIDataMain.NoticeType.ActivityChange, !LJUIDataMain.Instance.GetNoticeTypeState(LJUIDataMain.NoticeType.ActivityChange));

			if (op.changes.Changes != null && op.changes.Changes.Count > 0)
            {
                LJDtPlayerMe.OPActivitCollectRewardsResult result = new LJDtPlayerMe.OPActivitCollectRewardsResult();
                result.id = 0;

                List<LJDtOperationParam> operationParams = new List<LJDtOperationParam>();
                operationParams.Add(result);
                OnSetChangeResult(operationParams);
			}
		}
		else if (param is LJDtPlayerMe.OPActivitCollectRewardsResult)
		{
			// A collect reply applies any changes it carries and is always published.
			LJDtPlayerMe.OPActivitCollectRewardsResult result = param as LJDtPlayerMe.OPActivitCollectRewardsResult;
			LJPDtPlayerMe player = data as LJPDtPlayerMe;

			if (result.Changes != null)
				ActivityChange(result.Changes);

		    List<LJDtOperationParam> operationParams = new List<LJDtOperationParam>();
		    operationParams.Add(result);
		    OnSetChangeResult(operationParams);
		}
	}
	
	//find activity
	private LJOperatingActivity FindActivity(long act_id)
	{
		// Linear search by id; null when no activity matches.
		LJPDtPlayerMe player = data as LJPDtPlayerMe;
		foreach (LJOperatingActivity act in player.OperatingActivities)
		{
			if (act.Id == act_id)
				return act;
		}
		return null;
	}

	//change indicate activity's state
	private void ActivityChange(LJOperatingActivityChange changes)
	{
		// Applies one batch in three steps. News replaces any activity with the same id and
		// appends the new one. Deletes removes every listed id. Changes writes new content by id.
		// `UpdateActivityState` runs afterwards, even if the batch was empty.
		LJPDtPlayerMe player = data as LJPDtPlayerMe;

		if (changes.News != null && changes.News.Count > 0)
		{
			foreach(LJOperatingActivity newAct in changes.News)
			{
				LJOperatingActivity oldAct = FindActivity(newAct.Id);
				if (oldAct != null)
					player.OperatingActivities.Remove(oldAct);
				player.OperatingActivities.Add(newAct);
			}
		}

		if (changes.Deletes != null && changes.Deletes.Count > 0)
		{
			// Matches are gathered first and removed in a second loop, so the list is not changed
			// while it is being enumerated.
			List<LJOperatingActivity> f = new List<LJOperatingActivity>();
			foreach(LJOperatingActivity act in player.OperatingActivities)
			{
				if (changes.Deletes.Contains(act.Id))
					f.Add(act);
			}

			foreach(LJOperatingActivity act in f)
			{
				player.OperatingActivities.Remove(act);
			}
		}

		// Keys are activity ids as text, and `long.Parse` throws on text that is not a number. Ids
		// with no stored activity are skipped.
		if (changes.Changes != null && changes.Changes.Count > 0)
		{
			foreach(KeyValuePair<string, string> kv in changes.Changes)
			{
				DoActivityChange(long.Parse(kv.Key), kv.Value);
			}
		}

		player.UpdateActivityState();
	}

	//change one activity's state
	private void DoActivityChange(long id, string change)
	{
		// Overwrites `Content` of the first activity with the given id. An unknown id returns
		// without a change.
		LJOperatingActivity act = null;
		LJPDtPlayerMe player = data as LJPDtPlayerMe;
		foreach (LJOperatingActivity a in player.OperatingActivities)
		{
			if (a.Id == id)
			{
				act = a;
				break;
			}
		}

		if (act == null)
			return;

		act.Content = change;
	}
}
#endregion
}
} // End of namespace Data.ProtectedData
} // End of namespace Cymevel.Mercenary2
