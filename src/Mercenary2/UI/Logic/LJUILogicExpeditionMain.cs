/*
 * Builds and refreshes the expedition main panel from several data sources. Initial queries VIP
 * config, the player's heroes, hero config and mission config, and subscribes to expedition and
 * player changes; each PanelShow also queries expedition info. Every answer lands in OnDataQuery,
 * which caches it and, only once all five objects are present, fills the shared LJUIDataExpedition
 * singleton and passes it to the panel. Change callbacks either feed back into OnDataQuery or
 * re-query after a reset. On destroy, the panel and four cached data references are cleared and
 * both change handlers are removed.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Logic.Battle;
using Cymevel.Mercenary2.Main;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Logic
{
    /// <summary>
    /// 远 征主场景
    /// </summary>
    public class LJUILogicExpeditionMain : LJUILogic
    {
        private LJUIPanelExpeditionMain expeditionPanel = null;
        private LJDtVipCfg vidCfg = null;
        /// <summary>
        /// Taken from the VIP tab for the player's VIP level in UpdateData and used by FillDatas to
        /// compute the remaining reset count.
        /// </summary>
        private byte MaxResetCount;
        private LJDtPlayerMe pdt = null;
        private LJDtExpedition dte = null;
        private LJDtExpeditionMissionCfg expeditionCfg = null;
        private LJDtHeroCfg heroCfg = null;

        /// <summary>
        /// Set by FillDatas: true only when the expedition has an enemy fighter with player data.
        /// OnStartClick refuses to start while it is false.
        /// </summary>
        bool isNoEnemy;
        //是否已发送刷新请求
        private bool isSendRefresh;

        public LJUILogicExpeditionMain(byte id, LJUIPanel panel) : base(id, panel)
        {

        }

        protected override bool Initial()
        {
            if (base.Initial())
            {
                expeditionPanel = (LJUIPanelExpeditionMain)Panel;//先初始化界面，不然OnDataQuery里面有错误
                //获取VIP表
                var msg = new LJMsgDtQuery(LJDataGlobal.IdDtCfgVip, OnDataQuery, new LJData.QPAll());
                LJGame.Instance.SendMessage(this, MsgTarget.Data, msg);
                //获得我的信息
                var qp = new LJDtPlayer.QPHero();
                // Queries the player's own data with the hero query parameter; the answer fills
                // pdt, which reward, item-count and hero calculations all read.
                msg = new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnDataQuery, qp);
                LJGame.Instance.SendMessage(this, MsgTarget.Data, msg);
                //监听远征信息改变
                var addHeroChange = new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtExpediton, OnDataChange);
                LJGame.Instance.SendMessage(this, MsgTarget.Data, addHeroChange);
                msg = new LJMsgDtQuery(LJDataGlobal.IdDtCfgHero, OnDataQuery, new LJData.QPAll());
                LJGame.Instance.SendMessage(this, MsgTarget.Data, msg);
                //监听玩家信息改变
                addHeroChange = new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtPlayerMe, OnDataChange);
                LJGame.Instance.SendMessage(this, MsgTarget.Data, addHeroChange);
                //远征配置
                msg = new LJMsgDtQuery(LJDataGlobal.IdDtCfgExpedition, OnDataQuery, new LJData.QPAll());
                LJGame.Instance.SendMessage(this, MsgTarget.Data, msg);

                // The panel handler is added after all queries are sent, so data answers may
                // arrive before any panel event.
                Panel.AddMsgHandler(OnPanelMsgHandler);
                return true;
            }
            return false;
        }

        private void OnPanelMsgHandler(object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)//基础事件
            {
                var e = (LJUIDefine.PanelBaseMessage)obj;
                if (e == LJUIDefine.PanelBaseMessage.PanelShow)
                {
                    // Each show re-queries expedition info, so the panel is rebuilt from current
                    // expedition data through OnDataQuery.
                    var msg = new LJMsgDtQuery(LJDataGlobal.IdDtExpediton, OnDataQuery, new LJDtExpedition.QPExpeditionInfo());
                    LJGame.Instance.SendMessage(this, MsgTarget.Data, msg);
                }
                else if (e == LJUIDefine.PanelBaseMessage.PanelDestory)
                {
                    // heroCfg is not cleared here, so after a destroy the hero config stays
                    // cached.
                    expeditionPanel = null;
                    vidCfg = null;
                    pdt = null;
                    dte = null;
                    expeditionCfg = null;
                    //取消远征数据变化监听
                    var del = new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtExpediton, OnDataChange);
                    // Both change subscriptions made in Initial are removed, so OnDataChange stops
                    // firing once the panel is gone.
                    LJGame.Instance.SendMessage(this, MsgTarget.Data, del);
                    //取消BagItems、VipLevel变化监听
                    del = new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtPlayerMe, OnDataChange);
                    LJGame.Instance.SendMessage(this, MsgTarget.Data, del);
                }
            }
            else if (obj is string)//自定义事件
            {
                switch ((string)obj)
                {
                    case "StartFightEvent":
                        OnStartClick();//开始远征
                        break;
                    case "ResetBtnEvent":
                        OnResetClick();//重置远征
                        break;
                    case "RuleBtnEvent":
                        OnRuleClick();
                        break;
                    case "ExchangeBtnEvent":
                        OnExchangeClick();//兑换远征红点币
                        break;
                    case "CloseBtnEvent":
                        CloseBtnClick();//关闭按钮
                        break;
                }
            }
        }


        //根据数据类型更新数据
        private void OnDataQuery(LJData data)
        {
            // The type checks are independent, so each call caches whichever data object it
            // receives and then falls through to the common completeness check.
            if (data is LJDtVipCfg)
                vidCfg = data as LJDtVipCfg;
            if (data is LJDtPlayerMe)
                pdt = data as LJDtPlayerMe;
            if (data is LJDtExpedition)
                dte = data as LJDtExpedition;
            if (data is LJDtExpeditionMissionCfg)
                expeditionCfg = data as LJDtExpeditionMissionCfg;
            if (data is LJDtHeroCfg)
            {
                heroCfg = data as LJDtHeroCfg;
                // The icon map is rebuilt from scratch whenever hero config arrives, keyed by each
                // hero's icon id with its grey icon id as value; Add throws if two hero tabs share
                // the same IconResId.
                LJUIDataExpedition.Instance.HeroIcon = new Dictionary<int, int>();
                List<int> list = heroCfg.GetTabKeys();
                for (int i = 0; i < list.Count; i++)
                {
                    LJDtHeroTab item = (heroCfg.GetTab(list[i])) as LJDtHeroTab;
                    LJUIDataExpedition.Instance.HeroIcon.Add(item.IconResId, item.IconGrayResId);
                }
            }
            // Nothing is computed until all five data objects have arrived, whatever order the
            // queries answer in.
            if (vidCfg == null || pdt == null || dte == null || expeditionCfg == null || heroCfg == null)
                return;
            //玩家身上的重置远征道具数量
            int rebornItemCount = GetItemCount(LJUIUtils.Instance.GetGameMasterTab().ReviveSpend[0]);
            // ReviveSpend[0] is used as an item id whose held count is summed. When the player
            // holds none, both the count and the cost are zeroed; otherwise the cost comes from
            // ReviveSpend[1].
            if (rebornItemCount != 0)
            {
                LJUIDataExpedition.Instance.RebornItemCount = (ushort)rebornItemCount;//需要的重置道具的个数
                LJUIDataExpedition.Instance.RebornCost = (ushort)LJUIUtils.Instance.GetGameMasterTab().ReviveSpend[1];//需要红钻的个数
            }
            else
            {
                LJUIDataExpedition.Instance.RebornItemCount = 0;//需要的重置道具的个数
                LJUIDataExpedition.Instance.RebornCost = 0;//需要红钻的个数
            }
            // UpdateData returns false when a refresh query is pending or no enemy exists, and
            // then the panel keeps its previous display.
            bool show = UpdateData();
            if (show)
            {
                ShowUI();
            }
        }
        //获取玩家身上的重置券个数
        private int GetItemCount(int itemId)
        {
            int count = 0;//玩家身上的重置远征道具数量
            // Counts are summed across every bag stack with the same item id; for example, stacks
            // of 3 and 2 give 5.
            var items = pdt.BagItems.FindAll(item => item.ItemId == itemId);
            if (items == null)
                return count;
            foreach (var item in items)
                count += item.Number;
            return count;
        }

        //更新数据
        private bool UpdateData()
        {
            LJUIDataExpedition.Instance.Edt = dte;//远征信息

            // The VIP tab is looked up by the player's VIP level cast to byte, and it supplies
            // both the reset limit and the reward ratio.
            LJDtVipTab vipTab = (LJDtVipTab)vidCfg.GetTab((byte)pdt.VipLevel);
            MaxResetCount = vipTab.ExpeditionResetTimes;//VIP可重置次数

            //远征第1到15个奖励
            LJUIDataExpedition.Instance.Rewards = new List<LJUIDataExpedition.ExpeditionReward>();
            LJDtExpeditionMissionTab exMissionTab = null;
            // Missions 1 to 15 inclusive are read, so Rewards[0] holds mission 1. Gold is
            // GoldNumber times player level times RewardRatio; for example, 100, level 20 and
            // ratio 2 give 4000.
            for (int i = 1; i <= 15; i++)
            {
                LJUIDataExpedition.ExpeditionReward er = new LJUIDataExpedition.ExpeditionReward();
                exMissionTab = expeditionCfg.GetTab(i) as LJDtExpeditionMissionTab;
                er.Gold = (int)(exMissionTab.GoldNumber * pdt.Level * vipTab.RewardRatio);//远征金币	
                er.ECoin = exMissionTab.ExpeditionNumber;//红点币
                LJUIDataExpedition.Instance.Rewards.Add(er);
            }
            return FillDatas();

        }

        //显示数据
        private void ShowUI()
        {
            // The panel receives the whole singleton, so every field filled above must be set
            // before this call.
            expeditionPanel.SetData(LJUIDataExpedition.Instance);
        }

        /***********************************点击事件回调**************************************************************/

        //开始远征
        private void OnStartClick()
        {
            // With no enemy, error 27 is shown and the state is not changed.
            if (!isNoEnemy)
            {
                LJUIUtils.Instance.ShowUIErrorInfo(27, string.Empty);
                return;
            }
            // The main panel is hidden first, and then the main state machine is switched to the
            // expedition battle state.
            var msgHide = new LJMsgUIHide((byte)LJUIDefine.PanelId.ExpeditionMain);//发送关闭本面板消息
            LJGame.Instance.SendMessage(this, MsgTarget.UI, msgHide);
            var msg = new LJMsgMainChangeState { NextState = MainStateEnum.ExpeditionBattle };
            LJGame.Instance.SendMessage(this, MsgTarget.Main, msg);
        }

        //重置远征
        private void OnResetClick()
        {
            // With no resets left, error 55 is shown and no dialog opens.
            if (LJUIDataExpedition.Instance.LeftTimes == 0)
            {
                LJUIUtils.Instance.ShowUIErrorInfo(55, string.Empty);
                return;
            }
            string title = LJUIUtils.Instance.GetString("ExpeditionReset");
            string yes = LJUIUtils.Instance.GetString("Yes");
            string no = LJUIUtils.Instance.GetString("No");
            // The callback reads the choice from the LJUIDataDialog singleton rather than its
            // argument. Only Ok sends the reset operation, whose result returns through
            // OnDataChange as OPExpeditionResetRes.
            LJUIUtils.Instance.ShowUIDialogYesNo(title, yes, no, data =>
            {
                if (LJUIDataDialog.Instance.operate == OperateType.Ok)
                {
                    var op = new LJDtExpedition.OPExpeditionReset();
                    var msg = new LJMsgDtOperation(LJDataGlobal.IdDtExpediton, op);
                    LJGame.Instance.SendMessage(this, MsgTarget.Data, msg);
                }
            });
        }

        //数据改变回调
        private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            if (data is LJDtExpedition)
            {
                // Each reset result in the change list triggers its own hero restore and refresh
                // query.
                foreach (var vc in changeParams)
                {
                    if (vc is LJDtExpedition.OPExpeditionResetRes)
                    {                       
                        // All heroes' current HP and MP are reset first, and then expedition info
                        // is re-queried with Refresh set, which feeds OnDataQuery again.
                        pdt.ResetAllHeroCurHpMp();
                        //没错，重置成功后刷新了远征怪物信息
                        LJDtExpedition.QPExpeditionInfo qp = new LJDtExpedition.QPExpeditionInfo() { Refresh = true };
                        var msg = new LJMsgDtQuery(LJDataGlobal.IdDtExpediton, OnDataQuery, qp);
                        LJGame.Instance.SendMessage(this, MsgTarget.Data, msg);
                    }
                }
            }
            else if (data is LJDtPlayerMe)
            {
                // the bag's revive items or the VIP level changed
                OnDataQuery(data);
            }
        }

        private void OnRuleClick()
        {
            // The tips type is written to the shared LJUIDataSign data before the words-tips panel
            // show message is sent.
            LJUIDataSign.Instance.wordsTipsType = WordsTipsType.ExpeditionMainTips;
            LJMsgUIShow.MsgArg _arg = new LJMsgUIShow.MsgArg();
            // The tips panel opens as modal and is set to close automatically.
            _arg.IsModel = true;
            _arg.IsCloseAuto = true;
            var msg = new LJMsgUIShow((byte)LJUIDefine.PanelId.Def_WordsTips, _arg);
            LJGame.Instance.SendMessage(this, MsgTarget.UI, msg);
        }

        //兑换点点币
        private void OnExchangeClick()
        {
            LJUIDataShop.Instance.GoToShop(LJShopType.ShopExpedition);
        }

        /// <summary>
        /// 获取远征数据
        /// </summary> 
        private bool FillDatas()
        {
            // Remaining resets are the VIP limit minus resets used; for example, 3 allowed and 1
            // used give 2. The result is cast to byte.
            LJUIDataExpedition.Instance.LeftTimes = (byte)(MaxResetCount - dte.ResetTimes); //剩余重置次数
            // When the player has a refresh time and the reset manager reports an expedition
            // reset, a refresh query is sent once. Every such call returns false, so the panel is
            // not shown until a call finds no reset state.
            if (pdt.RefreshTime.HasValue)
            {
                bool reset_expedition = LJResetManager.Instance.GetState(LJResetManager.ResetType.Expedition);
                if (reset_expedition)
                {
                    if (!isSendRefresh)
                    {
                        LJDtExpedition.QPExpeditionInfo qp = new LJDtExpedition.QPExpeditionInfo() { Refresh = true };
                        var msg = new LJMsgDtQuery(LJDataGlobal.IdDtExpediton, OnDataQuery, qp);
                        LJGame.Instance.SendMessage(this, MsgTarget.Data, msg);
                        isSendRefresh = true;
                    }
                    return false;
                }
            }
            // The current mission number is cast to byte for the level index.
            LJUIDataExpedition.Instance.LevelIndex = (byte)dte.CurrentMission; //当前关卡

            // The hero list is replaced before the enemy check, so with no enemy it stays empty
            // and the panel is not refreshed.
            LJUIDataExpedition.Instance.Hero = new List<LJUIDataExpedition.EHeroInfo>();
            if (dte.EnemyFighter == null || dte.EnemyFighter._player == null)
            {
                isNoEnemy = false;
                return false;//没有找到敌人，不能开启远征
            }
                isNoEnemy = true;
            // The enemy alliance is read from the enemy's player data, which the check above
            // guarantees is present.
            LJUIDataExpedition.Instance.EnemyAlliance = dte.EnemyFighter._player.Player.Alliance;//敌方联盟
            //填充我方双方数据，HP，SP
            FillHeroData(dte.MyFightedHeros);
            FillEnemyData(dte.EnemyFighter);
            return true;
        }

        /// <summary>
        /// Lists every hero the player owns. A hero found among the already-fought fighters by Id
        /// takes its current HP ratio, for example 300 of 1200 gives 0.25, along with its energy
        /// ratio and reborn flag. A hero not found there is shown at full HP and energy.
        /// </summary>
        private void FillHeroData(List<LJFighterInfo> fHeros)//远征已挑战的武将信息
        {
            if (pdt != null)
            {
                LJDtHero hero;
                foreach (LJDtHero item in pdt.Heros)
                {
                    hero = item;
                    LJUIDataExpedition.EHeroInfo expeditionHero = new LJUIDataExpedition.EHeroInfo()
                    {
                        Hero = hero
                    };
                    // Find returns null when this hero has not fought in the current expedition.
                    LJFighterInfo fighter = fHeros.Find(delegate (LJFighterInfo info) { return info.Id == hero.Id; });
                    expeditionHero.IsLineUp = false; //远征没有上阵信息
                    if (fighter != null)
                    {
                        //剩余血量/总血量
                        expeditionHero.Hp = ((float)fighter.CurHealth) / hero.HealthTotal;
                        // Energy is shown as a fraction of the energy the final skill needs, so a
                        // value of 1 means the final skill is ready.
                        expeditionHero.Power = ((float)fighter.CurEnergy) / LogicBattleTool.BattleTool.Instance.FinalSkillEnergy;
                        expeditionHero.IsReborn = fighter.IsReborn;
                    }
                    else
                    {
                        //新解锁的武将，必定是满状态的
                        expeditionHero.Hp = 1f;
                        expeditionHero.Power = 1f;
                        expeditionHero.IsReborn = false;
                    }
                    LJUIDataExpedition.Instance.Hero.Add(expeditionHero);
                }
            }
        }
        private void FillEnemyData(LJDtExpedition.LJEnemyData enemy)//远征敌人信息
        {
            // _player.Heroes and _heros are read as parallel lists by position, so _heros must
            // hold at least as many entries, in the same order, or the index throws.
            LJUIDataExpedition.Instance.EnemyHeros = new List<LJUIDataExpedition.EHeroInfo>();
            List<LJParseHero> heros = enemy._player.Heroes;
            List<LJDtHero> enemys = enemy._heros;
            int index = 0;
            foreach (var item in heros)
            {
                LJUIDataExpedition.EHeroInfo ecm = new LJUIDataExpedition.EHeroInfo();
                // Enemy HP and energy ratios use the same formulas as the player's heroes, with
                // the total taken from the matching _heros entry.
                ecm.Hp = ((float)item.CurHealth) / enemys[index].HealthTotal;
                ecm.Power = ((float)item.CurEnergy) / LogicBattleTool.BattleTool.Instance.FinalSkillEnergy;
                ecm.Hero = enemys[index];
                LJUIDataExpedition.Instance.EnemyHeros.Add(ecm);
                index++;
            }
        }

        private void CloseBtnClick()
        {
            // Closing only hides the panel; it is not destroyed, so the cached data and change
            // handlers remain.
            LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.ExpeditionMain);
        }
    }
}
