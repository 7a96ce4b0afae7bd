/*
 * A single shared instance holds player-tracking state: the player level, the last currency change
 * types, the stored guid progress list and cached mission configuration. GetGuidList restores the
 * progress list from PlayerPrefs, and OnDataQuery caches whichever mission configuration object it
 * receives. The public tracking methods, from Init through CustomEvent, have empty bodies, so
 * calling them reads or changes none of this state.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpsightSDK
{
    /// <summary>
    /// PlayerPrefs key under which the guid progress list is stored as a single string.
    /// </summary>
    private const string UpsightGuidListKey = "UpsightGuidListKey";

    private static UpsightSDK instatnce;
    public static UpsightSDK Instance
    {
        get
        {
            // The instance is created on the first read of Instance, and later reads return that
            // same object.
            if (instatnce == null)
            {
                instatnce = new UpsightSDK();
            }
            return instatnce;
        }
    }

    //APIKEY
    public static string APIKEYFORIOSQA = "YOUR_IOS_QA_API_KEY";
    public static string APIKEYFORANDROIDQA = "YOUR_ANDROID_QA_API_KEY";
    public static string APIKEYFORIOSPRO = "YOUR_IOS_PRODUCTION_API_KEY";
    public static string APIKEYFORANDROIDPRO = "YOUR_ANDROID_PRODUCTION_API_KEY";

    private Cymevel.Mercenary2.Data.LJDtMissionCfg missionCfg;
    private Cymevel.Mercenary2.Data.LJDtExpeditionMissionCfg expeditionMissionCfg;

    public string lastGoldChangeType = string.Empty;
    public string lastDiaChangeType  = string.Empty;
    
    private List<int> guidList = new List<int>();
    private string strGuidList = string.Empty;

    private string strAppsFlyerConversion = string.Empty;

    /* 玩家等级 */
    public int playerLevel = 0;

    public static string FBAppId;

    private int UserId = 0;
    private bool init = false;
    private string CharId;

    public UpsightSDK()
    {
    }

    public void Init(string charId)
    {
    }

    /* 获取已记录的进度guid */
    private void GetGuidList()
    {
        // PlayerPrefs returns an empty string when the key has never been saved. The check below
        // then leaves guidList as the empty list from its initializer.
        strGuidList = PlayerPrefs.GetString(UpsightGuidListKey);
        if (!string.IsNullOrEmpty(strGuidList))
        {
            // The parsed list replaces guidList entirely rather than merging with entries already
            // in memory.
            guidList = Cymevel.Mercenary2.LJStringConverter.StringToList<int>(strGuidList);
        }
    }

    /* 监听数据查询 */
    private void OnDataQuery(Cymevel.Mercenary2.Data.LJData data)
    {
        // Only the two mission configuration types are kept, and any other LJData is ignored. A
        // later object of the same type overwrites the earlier cached one.
        if (data is Cymevel.Mercenary2.Data.LJDtMissionCfg)
        {
            this.missionCfg = data as Cymevel.Mercenary2.Data.LJDtMissionCfg;
        }
        else if (data is Cymevel.Mercenary2.Data.LJDtExpeditionMissionCfg)
        {
            this.expeditionMissionCfg = data as Cymevel.Mercenary2.Data.LJDtExpeditionMissionCfg;
        }
    }

    private void StartSession()
    {
    }

    public void StopSession()
    {
    }

    public void OnApplicationPause(bool pause)
    {
    }

    public void RevenueTracking(string productId, float cents)
    {
    }

    public void HeroLevelUp(int heroId, int heroLevel, int teamLevel)
    {
    }

    public void SkillLevelUp(int skillCfgId, int skillLevel, int teamLevel)
    {
    }

    public void HeroPromotion(int heroID, string quality, int teamLevel)
    {
    }

    public void HeroEvolution(int heroID, int star, int teamLevel)
    {
    }

    public void HeroSummons(int heroID, int star, int teamLevel)
    {
    }

    /// <summary>
    /// Failure categories that a caller passes to ErrorUpload along with the error text.
    /// </summary>
    public enum CrashType 
    {
        out_of_sync_battle_result,
        crash_code,
        biller_not_ready,
        billing_unavailable,
        cannot_repurchase_non_consumable,
        item_unavailable,
        signature_invalid,
        user_cancelled,
        payment_declined,
        unknown,
        bill_polling_failed
    }

    public void ErrorUpload(string errorMsg, CrashType type)
    {
    }

    public void GuidPush(int guidStep, bool force)
    {
    }

    public void OnMissionComplete(Cymevel.Mercenary2.LJFightType type, string fightRes, int missionId, bool isDataID = false)
    {
    }


    public void PlayerLevelUp(int teamLevel, int goldNum, int diamondNum, int raidTickets, int expeditionCoins, int arenaCoins)
    {
    }

    public void GoldChange(int changedGoldNum)
    {
    }

    public void DiamondChange(int changedDiaNum)
    {
    }

    public void SpecialCurrency(int changedCoinsNum, string coinType)
    {
    }

    public void SendAppsFlyerConversion(string token)
    {
    }
    public void CustomEvent(string eventName, Dictionary<string, string> paramEvt)
    {
    }
}
