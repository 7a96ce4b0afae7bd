/*
 * Fills the shared hero-gain data for the item in flagId and hands it to the panel. Initial caches
 * localized source texts, subscribes to panel messages and sends two data queries. Every reply,
 * including the one sent when the panel is shown, arrives at OnDataQuery. OnDataQuery caches each
 * reply and rebuilds once both the item config and the mission config are present. initData reads
 * the item's DropMaps: ids of 100 or more become mission rows with the player's PVE progress, and
 * smaller values become lines of source text. Back and tip events from the panel become hide and
 * error-info calls.
 */
using System.Collections.Generic;
using System.Text;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Utils;
namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicHeroGain : LJUILogic
    {
        //==================================================================
        // 数据配置
        //==================================================================
        public const string CaseBuy = "CaseBuy";
        /// <summary>
        /// These are keys for LJUIUtils.GetString in Initial, and each text field below holds the
        /// resolved string for one of them.
        /// </summary>
        public const string ArenaGain = "ArenaGain";
        public const string ExpeditionGain = "ExpeditionGain";
        public const string GeneralShopGain = "ShopGain";
        public const string PassCaseAward = "PassCaseAward";
        public const string SpecialShopGain = "SpecialShopGain";
        public const string PveGain = "PveGain";        
        public const string ActivityGain = "SpecialShopGain";
        public const string MasterTaskGain = "MasterTaskGain";
        public const string ActivityBusiness = "OperateActivity";
        public const string SignGain = "SignAward";

        LJUIPanelHeroGain heroGainPanel;
        /// <summary>
        /// This is the shared singleton that the panel also reads, so flagId must be set on it
        /// before initData runs.
        /// </summary>
        LJUIDataHeroGain _heroGainData = LJUIDataHeroGain.Instance;
        LJDtPItemCfg itemCfg;
        LJDtMissionCfg missionCfg;
        LJDtPlayerMe playerMe;

        private string CaseBuyText = string.Empty;
        private string GeneralShopText = string.Empty;
        private string ArenaGainText = string.Empty;
        private string ExpeditionGainText = string.Empty;
        private string RewardGainText = string.Empty;
        private string SpecialShopGainText = string.Empty;
        private string PveGainText = string.Empty;
        private string ActivityGainText = string.Empty;
        private string MasterTaskGainText = string.Empty;
        private string ActivityBusinessText = string.Empty;
        private string PassCaseAwardText = string.Empty;
        private string SignText = string.Empty;

        /// <summary>
        /// This stays null until a player reply arrives, and until then setMissionTab builds rows
        /// from config only.
        /// </summary>
        private List<LJDtPVEMap> _pveMaps;
        public LJUILogicHeroGain(byte id, LJUIPanel panel)
            : base(id, panel)
        {
        }
        protected override bool Initial()
        {
            if (base.Initial())
            {
                heroGainPanel = (LJUIPanelHeroGain)Panel;
                // Base show and hide messages and the panel's string button events both arrive at
                // OnPanelMsgHandler.
                Panel.AddMsgHandler(OnPanelMsgHandler);
                CaseBuyText = LJUIUtils.Instance.GetString(CaseBuy);
                ArenaGainText = LJUIUtils.Instance.GetString(ArenaGain);
                ExpeditionGainText = LJUIUtils.Instance.GetString(ExpeditionGain);
                GeneralShopText = LJUIUtils.Instance.GetString(GeneralShopGain);
                SpecialShopGainText = LJUIUtils.Instance.GetString(SpecialShopGain);
                PassCaseAwardText = LJUIUtils.Instance.GetString(PassCaseAward);
                PveGainText = LJUIUtils.Instance.GetString(PveGain);                
                ActivityGainText = LJUIUtils.Instance.GetString(ActivityGain);
                MasterTaskGainText = LJUIUtils.Instance.GetString(MasterTaskGain);
                ActivityBusinessText = LJUIUtils.Instance.GetString(ActivityBusiness);
                SignText = LJUIUtils.Instance.GetString(SignGain);
                //添加数据请求缓存
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(16, OnDataQuery, new LJData.QPAll()));
                // Nothing is drawn until OnDataQuery has cached both configs it checks for.
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(9, OnDataQuery, new LJData.QPAll()));
                return true;
            }
            return false;
        }
        //================================================
        // 控件消息处理
        //================================================
        private void OnPanelMsgHandler(object obj)
        {
            // Base panel messages go to ProcessPanelBaseMessage, and string messages are button
            // events sent by the panel.
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)obj);
            }
            else if (obj is string)
            {
                string msg = (string)obj;
                switch (msg)
                {
                    case LJUIPanelHeroGain.EventBackBtnClick:
                        OnBackBtnClick();
                        break;
                    case LJUIPanelHeroGain.EventItemBtnClick:
                        OnItemBtnClick();
                        break;
                    // The panel sends this when a row for a mission not yet passed is clicked.
                    case LJUIPanelHeroGain.OnTipsBtnClickEvent:
                        OnTipsBtnClick();

                        break;
                    default:
                        break;
                }
            }   

        }
        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            if (message == LJUIDefine.PanelBaseMessage.PanelShow)
            {
                // Each show asks for the player's PVE maps again, so the reply rebuilds rows with
                // current pass state and daily counts.
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(184, OnDataQuery, new LJDtPlayerMe.QPPVEMap()));
            }
            else if (message == LJUIDefine.PanelBaseMessage.PanelAutoHide)
            {
                LJUIUtils.Instance.HidePanel(55);
            }
        }

        private void OnBackBtnClick()
        {
            // The back button hides the same panel id that auto hide closes.
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide(55));
        }

        private void OnItemBtnClick()
        {
        }

        private void OnTipsBtnClick()
        {
            LJUIUtils.Instance.ShowUIErrorInfo(35, string.Empty);
        }

        private HeroGainItem getItem(int _id) {
            return null;
        }
        //==================================================================
        // 数据处理
        //==================================================================
        private void OnDataQuery(LJData _data)
        {
            // Each reply replaces only its own cache. Once both configs exist, every later reply
            // rebuilds, so a player reply refreshes rows already shown.
            if (_data is LJDtPItemCfg)
            {
                itemCfg = _data as LJDtPItemCfg;
            }
            else if (_data is LJDtPlayerMe)
            {
                LJDtPlayerMe tempPlayer = _data as LJDtPlayerMe;
                _pveMaps = tempPlayer.PVEMaps;

            }
            else if (_data is LJDtMissionCfg)
            {
                missionCfg = _data as LJDtMissionCfg;
            }
            
            if (itemCfg != null && missionCfg != null)
            {
                initData();
            }
        }

        private void initData()
        {
            // If GetTab does not return an LJDtPItemTab, itemTab is null and the next line throws.
            var itemTab = (itemCfg.GetTab(_heroGainData.flagId) as LJDtPItemTab);            
            _heroGainData.flagName = itemTab.Name;
            _heroGainData.quality = (byte)itemTab.Quality;
            _heroGainData.iconId = itemTab.IconResId;
            _heroGainData.heroGainOtherText = string.Empty;
            LJHeroGainDropType dropType = LJHeroGainDropType.NONE;
            int mapCount = itemTab.DropMaps.Count;
            int mapIndex = -1;
            // Only the first entry chooses the branch: below 100 it is cast to LJHeroGainDropType,
            // otherwise it is taken as a mission id. For example, [1203, 1204] gives two mission
            // rows. With empty DropMaps the type stays NONE, the list ends empty and the text
            // stays empty.
            if (mapCount > 0)
            {
                mapIndex = itemTab.DropMaps[0];
                if (mapIndex < 100) //枚举值小于100
                {
                    dropType = (LJHeroGainDropType)mapIndex;
                }
                else
                {
                    dropType = LJHeroGainDropType.DROPTYPE_MISSION;
                }
            }
            // The list is cleared because initData runs again on each later reply, and without
            // this rows would pile up.
            _heroGainData._itemList.Clear();
            if (itemTab.DropMaps.Count != 0)
            {
                switch (dropType)
                {
                    case LJHeroGainDropType.DROPTYPE_MISSION:
                        _heroGainData.heroGainOtherText = string.Empty;
                        fillMissionData(itemTab);
                        break;
                    case LJHeroGainDropType.DROPTYPE_CASEBUY:
                    case LJHeroGainDropType.DROPTYPE_ARENAGAIN:
                    case LJHeroGainDropType.DROPTYPE_EXPEDITIONGAIN:
                    case LJHeroGainDropType.DROPTYPE_SHOPGAIN:
                    case LJHeroGainDropType.DROPTYPE_PASSCASEAWARD:
                    case LJHeroGainDropType.DROPTYPE_SPECIALSHOPGAIN:
                    case LJHeroGainDropType.DROPTYPE_ACTIVITYGAIN:
                    case LJHeroGainDropType.DROPTYPE_PVEGAIN:
                    case LJHeroGainDropType.DROPTYPE_MASTERTASKGAIN:
                    case LJHeroGainDropType.DROPTYPE_ACTIVITYBUSINESS:
                    case LJHeroGainDropType.DROPTYPE_SIGN:
                        // Every entry is cast to a drop type and its text is added with a trailing
                        // newline, so two entries give "A\nB\n".
                        for (int i = 0; i < itemTab.DropMaps.Count; i++)
                        {
                            _heroGainData.heroGainOtherText += shopTypeText((LJHeroGainDropType)(itemTab.DropMaps[i]));
                            _heroGainData.heroGainOtherText += "\n";
                        }
                        break;
                    default:
                        _heroGainData.heroGainOtherText = string.Empty;
                        break;
                }
            }
            // The panel is updated even when no rows or text were produced, so its old content is
            // replaced.
            heroGainPanel.SetData(_heroGainData);

        }
        /// <summary>
        /// Maps a drop type to the localized text cached in Initial, and unlisted types give an
        /// empty string.
        /// </summary>
        private string shopTypeText(LJHeroGainDropType textType)
        { 
            switch (textType)
            {
                case LJHeroGainDropType.DROPTYPE_ARENAGAIN:         return ArenaGainText;
                case LJHeroGainDropType.DROPTYPE_ACTIVITYGAIN:      return ActivityGainText;
                case LJHeroGainDropType.DROPTYPE_CASEBUY:           return CaseBuyText;
                case LJHeroGainDropType.DROPTYPE_EXPEDITIONGAIN:    return ExpeditionGainText;
                case LJHeroGainDropType.DROPTYPE_PASSCASEAWARD:     return PassCaseAwardText;
                case LJHeroGainDropType.DROPTYPE_SPECIALSHOPGAIN:   return SpecialShopGainText;
                case LJHeroGainDropType.DROPTYPE_PVEGAIN:           return PveGainText;
                case LJHeroGainDropType.DROPTYPE_MASTERTASKGAIN:    return MasterTaskGainText;
                case LJHeroGainDropType.DROPTYPE_SHOPGAIN:          return GeneralShopText;
                case LJHeroGainDropType.DROPTYPE_ACTIVITYBUSINESS:  return ActivityBusinessText;
                case LJHeroGainDropType.DROPTYPE_SIGN:              return SignText;
                 
                default: _heroGainData.heroGainOtherText = string.Empty; break;
            }
            return string.Empty;
        }
        private void fillMissionData(LJDtPItemTab _itemtab)
        {
            for (int i = 0; i < _itemtab.DropMaps.Count; i++)
            {
                setMissionTab(_itemtab.DropMaps[i]);
            }
        }
        /// <summary>
        /// Builds one row per mission id: mission config values first, with mapId -1, isPass false
        /// and daily counts 0. If a PVE map contains a mission with this id, its map id, pass state
        /// and counts overwrite them. If several maps match, the last one wins.
        /// </summary>
        private void setMissionTab(int _id)
        {
            var _pMission = missionCfg.GetTab(_id) as LJDtMissionTab;
            HeroGainItem item = new HeroGainItem();

            item.chaptersName = _pMission.Chapters;
            item.missionId = _pMission.MissionId;
            item.mapId = -1;
            item.missionName = _pMission.MissionName;
            item.isPass = false;
            if (_pveMaps != null)
            {
                foreach (var _pve in _pveMaps)
                {
                    foreach (var mission in _pve.Missions)
                    {
                        if (mission.Id == _id)
                        {
                            item.chaptersName = mission.Tab.Chapters;
                            item.missionId = mission.Tab.MissionId;
                            item.mapId = _pve.Id;
                            item.missionName = mission.Tab.MissionName;
                            item.isPass = mission.IsPass;
                            // The result is the fights left today: the limit minus the wins not
                            // covered by resets. For example, limit 5, 7 wins and 1 reset gives 5
                            // - (7 - 1*5) = 3.
                            item.dayFightCount = mission.Tab.FightLimitTimesEveryDay - (mission.DayWinFightCount - mission.ResetNumber * mission.Tab.FightLimitTimesEveryDay);
                            item.dayFightLimit = mission.Tab.FightLimitTimesEveryDay;

                        }
                    }
                }
            }
            _heroGainData._itemList.Add(item);
        }
    }
}
