/*
 * Drives an in-game activity screen: a scrolling list of operating activities, plus one detail
 * page per activity type (recharge, VIP or team tiers, spend goals, hero power). Startup queries
 * fill the player and config data that the pages read. Show builds one row controller per
 * activity, sorts the rows by OrderId and selects the first. Clicking a row hides every page,
 * shows the page for that activity's type, and turns its JSON Content and reward strings into
 * widgets. Collects and purchases go out as messages, and a data-change callback rebuilds the list
 * and reopens the activity when a collect result comes back.
 */
namespace Cymevel.Mercenary2.UI.Show.Panel
{
    using JsonFx.Json;
    using Cymevel.Mercenary2.Character;
    using Cymevel.Mercenary2.Character.UI;
    using Cymevel.Mercenary2.Data;
    using Cymevel.Mercenary2.Data.ProtectedData;
    using Cymevel.Mercenary2.Main.Internal;
    using Cymevel.Mercenary2.Message;
    using Cymevel.Mercenary2.UI.Data;
    using Cymevel.Mercenary2.UI.Show.Widget;
    using Cymevel.Mercenary2.UI.Utils;
    using Cymevel.MercenarySoldier2.Protocols;
    using LogicBattleTool.Math;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class LJUIPanelActivityMain : LJUIPanel
    {
        /// <summary>
        /// Left-hand activity list. InitActivityCtrls looks its rows up by name as LJUIButtonTask
        /// plus a zero-based index.
        /// </summary>
        private LJUIScrollist activity_scrolList;
        /// <summary>
        /// One controller per list row, in ascending OrderId order after InitActivityCtrls.
        /// FindActivityCtrl, FindActivity and ShowActivity(long) all search it by activity id.
        /// </summary>
        private List<ActivityCtrl> activityCtrls = new List<ActivityCtrl>();
        /// <summary>
        /// Detail pages, one per activity type plus an empty-state page. CloseAllPages deactivates
        /// all five before any single page is shown.
        /// </summary>
        private GameObject m_ChargePage;
        private GameObject m_VipTeamPage;
        private GameObject m_SpendPage;
        private GameObject m_HeroPowerPage;
        private GameObject m_EmptyActivityPage;
        /// <summary>
        /// Controllers for the tier rows of the VIP or team page currently built. CloseAllPages
        /// clears it on every page change.
        /// </summary>
        private List<VipTeamCtrl> vipCtrls = new List<VipTeamCtrl>();
        /// <summary>
        /// Preview model of the first hero reward on the recharge page. It is unloaded each time
        /// that page is rebuilt, and in Destroy.
        /// </summary>
        private LJUICharacter m_HeroModel;
        /// <summary>
        /// Rewards of the page built last. Each item holds its button and this panel, so a click on
        /// it can place an item tip.
        /// </summary>
        private List<ActivityRewardItem> m_SavedRewardItems = new List<ActivityRewardItem>();
        /// <summary>
        /// Drag controller on the recharge page's model scene. While subscribed, its control-change
        /// event switches _DoAutoTurn on and off.
        /// </summary>
        private LJBhvModelController m_ModelController;
        /// <summary>
        /// Player data set by OnDataQuery. InitActivityCtrls and the hero power page dereference
        /// it, so it has to be set before Show runs.
        /// </summary>
        private LJPDtPlayerMe pdtData;
        /// <summary>
        /// Config tables kept by OnDataQuery according to their runtime type. SetQuality reads
        /// itemCfg and then equipCfg, and RandomDoSkill reads the two skill tables.
        /// </summary>
        private LJDtBattleSkillCfg _cfgBattleSkill;
        private LJDtSkillActionCfg _cfgSkillAction;
        private LJDtEquipCfg equipCfg;
        private LJDtPItemCfg itemCfg;
        /// <summary>
        /// Id of the turning timer started in OnHeroLoaded. Zero means no timer, and CloseAllPages
        /// uses that to decide whether to cancel.
        /// </summary>
        private int m_TimerID;
        /// <summary>
        /// Hero previewed on the recharge page: its id, model resource id, resource packet id and
        /// table row. Destroy and CloseAllPages use the packet id to remove the pending download
        /// callback.
        /// </summary>
        private int _CurHeroID;
        private int _CurHeroResID;
        private int _CurHeroPacketID;
        private LJDtHeroTab _CurHeroTab;
        private List<HeroCtrl> heroCtrls = new List<HeroCtrl>();
        /// <summary>
        /// Product id and price of the recharge activity shown last. ShowChargePage copies them
        /// from the activity content and OnChargePageBuy sends them. USD is divided by 100 for
        /// display.
        /// </summary>
        private string goodsid;
        private int USD;
        /// <summary>
        /// True from OnChargePageBuy until the purchase overlay closes, through failure, a
        /// 20-second timeout or a recharge update in OnDataChange. Each of those paths checks this
        /// flag first, so only one of them closes the overlay.
        /// </summary>
        private bool _ChargePurchasePanelOn;
        private float _PurchaseTime;
        private int _PurchaseTimerID;
        /// <summary>
        /// Activity id and tier index that OnChargePageGetReward sends. They are set by whichever
        /// page last attached a collect handler for a state-3 reward.
        /// </summary>
        private long m_CollectAwardID;
        private int m_CollectAwardIndex;
        /// <summary>
        /// Activity whose page is open. ShowActivity(LJOperatingActivity) reads the old value to
        /// unhighlight the previous row before replacing it.
        /// </summary>
        private long _CurActivityID;
        /// <summary>
        /// _SkillCount advances in OnTimer and wraps at _SkillCD. _DoAutoTurn is false while the
        /// player drags the model. RandomDoSkill steps _LastSkill.
        /// </summary>
        private float _SkillCD;
        private float _SkillCount;
        private bool _DoAutoTurn;
        private SkillTypeEnum _LastSkill;

        /// <summary>
        /// Starts the skill counter at its full period of 5 and turns auto-turn on. goodsid stays
        /// empty until a recharge page is shown.
        /// </summary>
        public LJUIPanelActivityMain(int id) : base(id)
        {
            this.goodsid = string.Empty;
            this._SkillCD = 5f;
            this._SkillCount = 5f;
            this._DoAutoTurn = true;
            this._LastSkill = SkillTypeEnum.Normal;
        }

        /// <summary>
        /// Requests collection of reward tier index for activity id through data operation 184.
        /// OnDataChange, added for the same data id in IntialValues, handles the
        /// OPActivitCollectRewardsResult entries that come through that handler.
        /// </summary>
        public void CollectReward(long id, int index)
        {
            LJDtPlayerMe.OPActivityCollectRewards collectParam = new LJDtPlayerMe.OPActivityCollectRewards {
                id = id,
                index = index
            };
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(184, new LJDtOperationParam[] { collectParam }));
        }

        /// <summary>
        /// Plays one random pose on the hero model, but only while no animation runs, so repeated
        /// calls never cut an animation short. Value 1 plays the victory animation and 2 to 5 play
        /// the four fight animations. Any other value plays nothing.
        /// </summary>
        private void DoAction()
        {
            if (!this.m_HeroModel.IsAnyAnimPlaying())
            {
                switch (NGUITools.RandomRange(1, 5))
                {
                    case 1:
                        this.m_HeroModel.PlayAnimVicotry();
                        break;

                    case 2:
                        this.m_HeroModel.PlayAnimFight1();
                        break;

                    case 3:
                        this.m_HeroModel.PlayAnimFight2();
                        break;

                    case 4:
                        this.m_HeroModel.PlayAnimFight3();
                        break;

                    case 5:
                        this.m_HeroModel.PlayAnimFight4();
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Tears down what setup created: it drops widget references, detaches from the model
        /// controller, unloads the hero model, and removes the callbacks added in IntialValues and
        /// ShowChargePage.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            this.activity_scrolList = null;
            this.m_ChargePage = null;
            this.m_VipTeamPage = null;
            this.m_SpendPage = null;
            this.m_HeroPowerPage = null;
            this.m_EmptyActivityPage = null;
            this.activityCtrls.Clear();
            this.pdtData = null;
            if (this.m_ModelController != null)
            {
                // The handler removed here is a new delegate instance. C# event removal matches
                // delegates by target and method, so this still detaches the one added in
                // ShowChargePage.
                this.m_ModelController.ControlChangeEvent -= new LJBhvModelController.OnControlStateChange(this.OnModelControlChange);
                this.m_ModelController = null;
            }
            this.vipCtrls.Clear();
            if (this.m_HeroModel != null)
            {
                this.m_HeroModel.Unload();
                this.m_HeroModel = null;
            }
            this.m_SavedRewardItems.Clear();
            this.heroCtrls.Clear();
            LJUIDataMain.Instance.UnRegister(LJUIDataMain.NoticeType.ActivityChange, new LJUIData.UICallBack(this.OnActivitiesChange));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(184, new DataChangeHandler(this.OnDataChange)));
            LJGame.Instance.ResUpdateManager.UnRegDownloadedEvent(this._CurHeroPacketID, new OnResDownloaded(this.OnHeroResLoaded));
        }

        /// <summary>
        /// Linear search by activity id. It returns null when no row holds the id, for example for
        /// the initial _CurActivityID of zero unless some activity has that id.
        /// </summary>
        private LJUIPanelActivityMain.ActivityCtrl FindActivityCtrl(long id)
        {
            foreach (LJUIPanelActivityMain.ActivityCtrl ctrl in this.activityCtrls)
            {
                if (ctrl.m_Activity.Id == id)
                {
                    return ctrl;
                }
            }
            return null;
        }

        /// <summary>
        /// Rebuilds the list rows from pdtData.OperatingActivities. Rows are created and wired
        /// first, in server order. The activities are then sorted by OrderId and handed to the
        /// rows, so row j shows the j-th lowest OrderId. Each row's click handler uses whatever
        /// activity FillData gave it. With no activities, the empty page is shown instead.
        /// </summary>
        private void InitActivityCtrls()
        {
            // Clearing both the scroll rows and the controller list keeps them index-aligned when
            // this runs again after a collect result.
            this.activity_scrolList.ClearItem();
            this.activityCtrls.Clear();
            if ((this.pdtData.OperatingActivities != null) && (this.pdtData.OperatingActivities.Count > 0))
            {
                // list is empty at this point, so exactly one row is created per activity.
                List<int> list = new List<int>();
                this.activity_scrolList.CreateItems(this.pdtData.OperatingActivities.Count - list.Count, "LJUIButtonTask");
                List<LJOperatingActivity> activities = new List<LJOperatingActivity>();
                int index = 0;
                for (int i = 0; i < this.pdtData.OperatingActivities.Count; i++)
                {
                    ActivityCtrl item = new ActivityCtrl();
                    // index advances in step with i, so the names run from LJUIButtonTask0 upward
                    // and match the rows just created.
                    string rowName = "LJUIButtonTask" + index.ToString();
                    item.m_Panel = this.activity_scrolList.cachedTransform.Find(rowName).gameObject;
                    item.m_RedPointImage = this.activity_scrolList.FindWidget<LJUIImage>(rowName, "LJUIImageRedPoint");
                    item.m_ActivityIcon = this.activity_scrolList.FindWidget<LJUIImage>(rowName, "LJUIImageTaskMap");
                    item.m_ActivityLabel = this.activity_scrolList.FindWidget<LJUILabel>(rowName, "LJUILabelActivityTitle");
                    item.m_ActivityEndTime = this.activity_scrolList.FindWidget<LJUILabel>(rowName, "LJUILabelOverTime");
                    item.m_ActivityTimeLabel = this.activity_scrolList.FindWidget<LJUILabel>(rowName, "LJUILabelOver");
                    item.m_NormalBG = this.activity_scrolList.FindWidget<LJUIImage>(rowName, "LJUIImageTopRankBg");
                    item.m_HighlightBG = this.activity_scrolList.FindWidget<LJUIImage>(rowName, "LJUIImageTopRankBg1");
                    // ClearMessage before AddMsgHandler keeps click handlers from piling up when
                    // the same row is rebuilt.
                    this.activity_scrolList.FindWidget<LJUIButton>(rowName, rowName).ClearMessage();
                    this.activity_scrolList.FindWidget<LJUIButton>(rowName, rowName).AddMsgHandler(new LJUIEventWidget.MessageListener(item.OnButtonClick));
                    item.m_MainPanel = this;
                    this.activityCtrls.Add(item);
                    activities.Add(this.pdtData.OperatingActivities[i]);
                    index++;
                }
                // Sorts by OrderId, ascending. For example, activities with OrderIds 3, 1, 2 end
                // up on rows 0, 1, 2 as 1, 2, 3.
                activities.Sort(new Comparison<LJOperatingActivity>(this.SortActivities));
                for (int j = 0; j < activities.Count; j++)
                {
                    this.activityCtrls[j].FillData(activities[j]);
                }
                // Opens the activity with the lowest OrderId. Passing null is fine because
                // OnButtonClick never reads its argument.
                this.activityCtrls[0].OnButtonClick(null);
            }
            else
            {
                this.ShowEmptyActivity();
            }
        }

        /// <summary>
        /// Finds the list, the close button and the five pages by path. It then subscribes to
        /// activity notices and to changes of data 184, and queries data sets 4, 5, 6, 12, 16 and
        /// 184. Every query answers into OnDataQuery.
        /// </summary>
        public override void IntialValues()
        {
            base.IntialValues();
            this.activity_scrolList = base.FindWidget<LJUIScrollist>("LJUIScrollPanelActivityDraw", (UnityEngine.Transform)null, true);
            base.FindWidget<LJUIButton>("LJUIButtonClose", (UnityEngine.Transform)null, true).AddMsgHandler(new LJUIEventWidget.MessageListener(this.OnClose));
            this.m_ChargePage = cachedTransform.Find("LJUIContent/LJUIActivityGroup").gameObject;
            this.m_VipTeamPage = cachedTransform.Find("LJUIContent/LJUIVIPDrawGroup").gameObject;
            this.m_SpendPage = cachedTransform.Find("LJUIContent/LJUIActivityAwardGrop").gameObject;
            this.m_HeroPowerPage = cachedTransform.Find("LJUIContent/LJUIHeroActivityGroup").gameObject;
            this.m_EmptyActivityPage = cachedTransform.Find("LJUIContent/LJUIEmpty").gameObject;
            LJUIDataMain.Instance.Register(LJUIDataMain.NoticeType.ActivityChange, new LJUIData.UICallBack(this.OnActivitiesChange));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(184, new DataChangeHandler(this.OnDataChange)));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(4, new DataQueryHandler(this.OnDataQuery), new LJDtQueryParam[] { new LJData.QPAll() }));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(5, new DataQueryHandler(this.OnDataQuery), new LJDtQueryParam[] { new LJData.QPAll() }));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(6, new DataQueryHandler(this.OnDataQuery), new LJDtQueryParam[] { new LJData.QPAll() }));
            // Only the query for 184 asks for activity info. The others use QPAll.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(184, new DataQueryHandler(this.OnDataQuery), new LJDtQueryParam[] { new LJDtPlayerMe.QPActivityInfo() }));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(12, new DataQueryHandler(this.OnDataQuery), new LJDtQueryParam[] { new LJData.QPAll() }));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(16, new DataQueryHandler(this.OnDataQuery), new LJDtQueryParam[] { new LJData.QPAll() }));
        }

        /// <summary>
        /// Reward types drawn from a named money sprite rather than an item icon. SetIcon switches
        /// on the same eight values, so the two lists have to change together.
        /// </summary>
        private bool IsSpriteImage(LJDropDownEnum type)
        {
            switch (type)
            {
                case LJDropDownEnum.Gold:
                case LJDropDownEnum.Diamond:
                case LJDropDownEnum.XDL:
                case LJDropDownEnum.DragonCoin:
                case LJDropDownEnum.RacePoint:
                case LJDropDownEnum.Diamond2:
                case LJDropDownEnum.CharExp:
                case LJDropDownEnum.MysticCastleCoin:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Only ever turns the fragment badge on, for an Item reward whose item table type is Frag
        /// or HeroFrag. Every caller hides the badge first, so every other reward keeps it hidden.
        /// </summary>
        private void JudgeShowFragIcon(LJUIImage icon, LJDropDownEnum rewardType, int id)
        {
            if (rewardType == LJDropDownEnum.Item)
            {
                LJDtPItemTab itemTab = LJUIUtils.Instance.GetItemTab(id);
                if (itemTab != null)
                {
                    LJItemTypeEnum type = (LJItemTypeEnum) itemTab.Type;
                    if ((type == LJItemTypeEnum.Frag) || (type == LJItemTypeEnum.HeroFrag))
                    {
                        icon.SetVisible(true);
                    }
                }
            }
        }

        private void OnActivitiesChange(object obj)
        {
        }

        /// <summary>
        /// Recharge failure callback passed with the order request. It closes overlay 0xbd,
        /// re-enables input and stops the timeout timer. The flag check makes a second call, or a
        /// call after the timeout, do nothing.
        /// </summary>
        private void OnChargeFailed()
        {
            if (this._ChargePurchasePanelOn)
            {
                this._ChargePurchasePanelOn = false;
                LJUIUtils.Instance.HidePanel(0xbd);
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIDisable(false, false));
                base.CancelTimer(this._PurchaseTimerID);
            }
        }

        /// <summary>
        /// Starts a purchase of the recharge product shown last. It sends an order with the stored
        /// goodsid and USD, shows overlay panel 0xbd, disables UI input, and starts a one-second
        /// timer that OnPurchaseTimer uses to give up after 20 seconds.
        /// </summary>
        private void OnChargePageBuy(object obj)
        {
            GenerateOrderArg data = new GenerateOrderArg {
                productCount = 1,
                productId = this.goodsid,
                totalDollar = this.USD,
                uuid = LJUIDataLoginAccount.Instance.account,
                deviceId = SystemInfo.deviceUniqueIdentifier,
                showChargePanel = false,
                rechargeFailCB = new OnRechargeFail(this.OnChargeFailed)
            };
            LJMsgGenerateOrder message = new LJMsgGenerateOrder(data);
            LJGame.Instance.SendMessage(this, MsgTarget.Regcharge, message);
            LJUIUtils.Instance.ShowPanel(0xbd, true, false, false);
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIDisable(true, false));
            // The flag and timestamp are set before the timer starts, so the timer, the failure
            // callback and OnDataChange all see a pending purchase.
            this._ChargePurchasePanelOn = true;
            this._PurchaseTime = Time.time;
            this._PurchaseTimerID = base.SetTimer(1f, new LJUIEventWidget.MessageListener(this.OnPurchaseTimer), false);
        }

        /// <summary>
        /// Shared by the collect buttons of every page. m_CollectAwardID and m_CollectAwardIndex
        /// must already hold the values set by the page that attached this handler.
        /// </summary>
        private void OnChargePageGetReward(object obj)
        {
            this.CollectReward(this.m_CollectAwardID, this.m_CollectAwardIndex);
        }

        /// <summary>
        /// Hides panel 0xba and inverts the stored ActivityChange notice state, so each close flips
        /// that state once.
        /// </summary>
        private void OnClose(object obj)
        {
            LJUIUtils.Instance.HidePanel(0xba);
            LJUIDataMain.Instance.SetNoticeType(LJUIDataMain.NoticeType.ActivityChange, !LJUIDataMain.Instance.GetNoticeTypeState(LJUIDataMain.NoticeType.ActivityChange));
        }

        /// <summary>
        /// Handles collect results for data 184. A non-zero result id rebuilds the list and reopens
        /// that activity. It also shows the received goods in panel 190, but only if there is at
        /// least one good and none of them is a hero. A zero id re-shows the current activity
        /// instead, first closing the purchase overlay if that activity is a recharge one and a
        /// purchase is pending.
        /// </summary>
        private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            foreach (LJDtOperationParam param in changeParams)
            {
                if (param is LJDtPlayerMe.OPActivitCollectRewardsResult)
                {
                    LJDtPlayerMe.OPActivitCollectRewardsResult result = param as LJDtPlayerMe.OPActivitCollectRewardsResult;
                    // The rebuild reselects the lowest-OrderId row. The ShowActivity calls below
                    // then move back to the activity concerned.
                    this.InitActivityCtrls();
                    if (result.id != 0L)
                    {
                        this.ShowActivity(result.id);
                        if ((result.GoodsInfo != null) && (result.GoodsInfo.Count > 0))
                        {
                            List<LJGoodsInfo> goods = new List<LJGoodsInfo>();
                            // Any hero among the goods suppresses the popup. For example, Gold and
                            // Diamond give a two-item popup, while Gold and Hero give none.
                            bool noHero = true;
                            foreach (LJGoodsInfo info in result.GoodsInfo)
                            {
                                if (info.TypeEnum != LJDropDownEnum.Hero)
                                {
                                    goods.Add(info);
                                }
                                else
                                {
                                    noHero = false;
                                }
                            }
                            if ((goods.Count > 0) && noHero)
                            {
                                LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg {
                                    IsModel = true,
                                    IsCloseAuto = false,
                                    IsShowBlurBg = false,
                                    obj = goods
                                };
                                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow(190, arg));
                            }
                        }
                    }
                    else
                    {
                        // FindActivity searches the rebuilt rows. If the current activity is no
                        // longer listed, it returns null, the overlay is left as it is, and
                        // ShowActivity below finds nothing to open.
                        LJOperatingActivity activity = this.FindActivity(this._CurActivityID);
                        if (((activity != null) && (activity.TypeEnum == LJOperatingActivityTypeEnum.Rechage)) && this._ChargePurchasePanelOn)
                        {
                            LJUIUtils.Instance.HidePanel(0xbd);
                            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIDisable(false, false));
                            this._ChargePurchasePanelOn = false;
                            base.CancelTimer(this._PurchaseTimerID);
                        }
                        this.ShowActivity(this._CurActivityID);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps each query answer in the field that matches its runtime type. Answers of any other
        /// type are ignored.
        /// </summary>
        private void OnDataQuery(LJData data)
        {
            if (data is LJDtBattleSkillCfg)
            {
                this._cfgBattleSkill = data as LJDtBattleSkillCfg;
            }
            if (data is LJDtSkillActionCfg)
            {
                this._cfgSkillAction = data as LJDtSkillActionCfg;
            }
            if (data is LJPDtPlayerMe)
            {
                this.pdtData = data as LJPDtPlayerMe;
            }
            if (data is LJDtEquipCfg)
            {
                this.equipCfg = data as LJDtEquipCfg;
            }
            if (data is LJDtPItemCfg)
            {
                this.itemCfg = data as LJDtPItemCfg;
            }
        }

        /// <summary>
        /// Runs once the hero model has loaded. It parents the model under BindPoint, strips its
        /// colliders, then places it using ModelUIZoom read as scale, x, y. For example, 1.5, 10,
        /// -40 gives scale (1.5, 1.5, 1.5) and position (10, -40) with z unchanged. It then hands
        /// the transform to the drag controller and starts the turning timer, so m_ModelController
        /// must still be set from ShowChargePage.
        /// </summary>
        private void OnHeroLoaded()
        {
            base.AddChild("BindPoint", this.m_HeroModel.GameObj.transform);
            UIUtils.ClearTranformCollider(this.m_HeroModel.GameObj.transform, false);
            NGUITools.SetActive(this.m_HeroModel.GameObj, true);
            float scale = this._CurHeroTab.ModelUIZoom[0];
            float posX = this._CurHeroTab.ModelUIZoom[1];
            float posY = this._CurHeroTab.ModelUIZoom[2];
            this.m_HeroModel.GameObj.transform.localPosition = new Vector3(posX, posY, this.m_HeroModel.GameObj.transform.localPosition.z);
            this.m_HeroModel.GameObj.transform.localScale = new Vector3(scale, scale, scale);
            this.m_ModelController.SetControlObject(this.m_HeroModel.GameObj.transform);
            this.m_TimerID = base.SetTimer(0.01f, new LJUIEventWidget.MessageListener(this.OnTimer), false);
        }

        /// <summary>
        /// Download callback for the hero's packet. The model loads only on success. The callback
        /// is removed and the loading label hidden either way, so after a failed download the hero
        /// area stays without a model.
        /// </summary>
        private void OnHeroResLoaded(int packet_id, bool suc)
        {
            if (suc)
            {
                this.m_HeroModel.Load(this._CurHeroResID, new CharacterLoadedHandler(this.OnHeroLoaded));
            }
            LJGame.Instance.ResUpdateManager.UnRegDownloadedEvent(this._CurHeroPacketID, new OnResDownloaded(this.OnHeroResLoaded));
            base.FindWidget<LJUILabel>("LJUILabelModelLoading", (UnityEngine.Transform)null, true).SetVisible(false);
        }

        /// <summary>
        /// While the player holds the model, auto-turn stops. On release it resumes and one random
        /// pose is played.
        /// </summary>
        private void OnModelControlChange(bool isControl)
        {
            this._DoAutoTurn = !isControl;
            if (!isControl)
            {
                this.DoAction();
            }
        }

        /// <summary>
        /// Called by the purchase timer. Once more than 20 seconds have passed since
        /// OnChargePageBuy with the overlay still up, it closes the overlay, restores input and
        /// cancels its own timer. For example, a buy at Time.time 100 is given up on the first tick
        /// after 120.
        /// </summary>
        private void OnPurchaseTimer(object o)
        {
            if (this._ChargePurchasePanelOn && ((Time.time - this._PurchaseTime) > 20f))
            {
                this._ChargePurchasePanelOn = false;
                LJUIUtils.Instance.HidePanel(0xbd);
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIDisable(false, false));
                base.CancelTimer(this._PurchaseTimerID);
            }
        }

        private void OnTargetlLoaded()
        {
        }

        /// <summary>
        /// On each tick while auto-turn is on, it turns the model's parent 0.5 degrees about Y and
        /// advances _SkillCount by 0.01, wrapping to 0 at _SkillCD. From 0 with a period of 5, that
        /// is about 500 ticks per wrap, during which the model turns about 250 degrees.
        /// </summary>
        private void OnTimer(object o)
        {
            if ((this.m_HeroModel != null) && this._DoAutoTurn)
            {
                Vector3 localEulerAngles = this.m_HeroModel.GameObj.transform.parent.localEulerAngles;
                this.m_HeroModel.GameObj.transform.parent.localEulerAngles = new Vector3(localEulerAngles.x, localEulerAngles.y + 0.5f, localEulerAngles.z);
                this._SkillCount += 0.01f;
                if (this._SkillCount >= this._SkillCD)
                {
                    this._SkillCount = 0f;
                }
            }
        }

        /// <summary>
        /// Same search as FindActivityCtrl, but it returns the activity data. It returns null when
        /// the id is not in the current list.
        /// </summary>
        private Cymevel.MercenarySoldier2.Protocols.LJOperatingActivity FindActivity(long id)
        {
            foreach (LJUIPanelActivityMain.ActivityCtrl ctrl in this.activityCtrls)
            {
                if (ctrl.m_Activity.Id == id)
                {
                    return ctrl.m_Activity;
                }
            }
            return null;
        }

        /// <summary>
        /// Parses comma-separated entries of the form type|id|num, all integers. Entries with fewer
        /// than three parts are skipped, extra parts are ignored, and an entry whose numbers fail
        /// to parse is dropped by the empty catch. For example, "5|0|100,4|2001|3,bad" gives two
        /// items. Split is called on reward directly, so it must be non-null.
        /// </summary>
        private List<ActivityRewardItem> ParseReward(string reward)
        {
            List<ActivityRewardItem> rewards = new List<ActivityRewardItem>();
            string[] entries = reward.Split(new char[] { ',' });
            foreach (string entry in entries)
            {
                string[] parts = entry.Split(new char[] { '|' });
                if (parts.Length > 2)
                {
                    try
                    {
                        ActivityRewardItem item = new ActivityRewardItem();
                        item.TypeEnum = (LJDropDownEnum) int.Parse(parts[0]);
                        item.Id = int.Parse(parts[1]);
                        item.Num = int.Parse(parts[2]);
                        rewards.Add(item);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return rewards;
        }

        /// <summary>
        /// Steps _LastSkill to the next SkillTypeEnum value, replacing Skill3 with Active whenever
        /// the step reaches it. It then resolves that skill through the hero table (second argument
        /// 1), the skill table, the battle skill table and the skill action table. A missing row at
        /// any step ends the chain. _cfgBattleSkill and _cfgSkillAction must already be set.
        /// </summary>
        private void RandomDoSkill()
        {
            LJDtHeroTab heroTab = LJUIUtils.Instance.GetHeroTab(this._CurHeroID);
            if (heroTab != null)
            {
                this._LastSkill = (SkillTypeEnum) (this._LastSkill + 1);
                if (this._LastSkill == SkillTypeEnum.Skill3)
                {
                    this._LastSkill = SkillTypeEnum.Active;
                }
                ushort skillId = heroTab.GetSkillByType((byte) this._LastSkill, 1);
                LJDtSkillTab heroSkillTab = LJUIUtils.Instance.GetHeroSkillTab(skillId);
                if (heroSkillTab != null)
                {
                    LJDtBattleSkillTab battleSkillTab = this._cfgBattleSkill.GetTab(heroSkillTab.BattleSkillId) as LJDtBattleSkillTab;
                    if (battleSkillTab != null)
                    {
                        LJDtSkillActionTab skillActionTab = this._cfgSkillAction.GetTab(battleSkillTab.ActionId) as LJDtSkillActionTab;
                        if (skillActionTab != null)
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows the panel and rebuilds the list, which opens the first activity. If arg.obj
        /// carries an id, that activity is opened instead. arg.obj must be a boxed long, because
        /// the unboxing cast fails for any other type. An id missing from the list leaves the first
        /// activity open.
        /// </summary>
        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (!base.Show(arg))
            {
                return false;
            }
            this.InitActivityCtrls();
            if (arg.obj != null)
            {
                this.ShowActivity((long) arg.obj);
            }
            return true;
        }

        /// <summary>
        /// Opens an activity by id by simulating a click on its row, so the red dot, the read
        /// record and the highlight update as for a real click. An unknown id does nothing.
        /// </summary>
        private void ShowActivity(long id)
        {
            foreach (LJUIPanelActivityMain.ActivityCtrl ctrl in this.activityCtrls)
            {
                if (ctrl.m_Activity.Id == id)
                {
                    ctrl.OnButtonClick(null);
                    return;
                }
            }
        }

        /// <summary>
        /// Opens the page for act. CloseAllPages runs first, so only one page is active and the
        /// previous page's timer and controller subscription are released. The previous row is
        /// unhighlighted before _CurActivityID changes, since afterwards that row could no longer
        /// be found. Types without a page leave every page hidden.
        /// </summary>
        public void ShowActivity(LJOperatingActivity act)
        {
            this.CloseAllPages();
            LJUIPanelActivityMain.ActivityCtrl activityCtrl = this.FindActivityCtrl(this._CurActivityID);
            if (activityCtrl != null)
            {
                activityCtrl.Highlight(false);
            }
            this._CurActivityID = act.Id;
            switch (act.TypeEnum)
            {
                case LJOperatingActivityTypeEnum.Rechage:
                    this.ShowChargePage(act);
                    return;

                case LJOperatingActivityTypeEnum.Vip:
                case LJOperatingActivityTypeEnum.Team:
                    this.ShowVipTeamPage(act);
                    return;

                case LJOperatingActivityTypeEnum.Spend:
                    this.ShowSpendPage(act);
                    return;

                case LJOperatingActivityTypeEnum.HeroPower:
                    this.ShowHeroPowerPage(act);
                    return;

                default:
                    return;
            }
        }

        /// <summary>
        /// Orders by OrderId, ascending, for List.Sort. Equal OrderIds compare as 0, and List.Sort
        /// keeps no fixed order among them.
        /// </summary>
        private int SortActivities(LJOperatingActivity l, LJOperatingActivity r)
        {
            if (l.OrderId < r.OrderId)
            {
                return -1;
            }
            if (l.OrderId == r.OrderId)
            {
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// Orders by Power, descending, so the strongest hero takes slot 1. For example, powers
        /// 800, 1200, 1000 sort to 1200, 1000, 800.
        /// </summary>
        private int SortHeroPower(LJHeroPowerItem l, LJHeroPowerItem r)
        {
            if (l.Power > r.Power)
            {
                return -1;
            }
            if (l.Power == r.Power)
            {
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// Deactivates every page and releases per-page state: the VIP controllers, the turning
        /// timer, the model controller subscription and any pending hero download callback. The
        /// hero model itself is not unloaded here; ShowChargePage and Destroy do that.
        /// </summary>
        private void CloseAllPages()
        {
            if (this.m_ChargePage != null)
            {
                this.m_ChargePage.SetActive(false);
            }
            if (this.m_EmptyActivityPage != null)
            {
                this.m_EmptyActivityPage.SetActive(false);
            }
            if (this.m_HeroPowerPage != null)
            {
                this.m_HeroPowerPage.SetActive(false);
            }
            if (this.m_SpendPage != null)
            {
                this.m_SpendPage.SetActive(false);
            }
            if (this.m_VipTeamPage != null)
            {
                this.m_VipTeamPage.SetActive(false);
            }
            this.vipCtrls.Clear();
            if (this.m_TimerID != 0)
            {
                base.CancelTimer(this.m_TimerID);
                this.m_TimerID = 0;
            }
            if (this.m_ModelController != null)
            {
                this.m_ModelController.ControlChangeEvent -= new LJBhvModelController.OnControlStateChange(this.OnModelControlChange);
                this.m_ModelController = null;
            }
            LJGame.Instance.ResUpdateManager.UnRegDownloadedEvent(this._CurHeroPacketID, new OnResDownloaded(this.OnHeroResLoaded));
        }

        /// <summary>
        /// Builds the recharge page from act.Content, deserialized as LJOperatingActivityRecharge.
        /// If there is a hero reward, the page switches to a rotating 3D preview with stars and the
        /// amount of the other reward. Otherwise each reward becomes a scroll row. State 3 makes
        /// the button collect and state 2 makes it buy, with the price shown.
        /// </summary>
        private void ShowChargePage(LJOperatingActivity act)
        {
            this.m_ChargePage.SetActive(true);
            JsonReader reader = new JsonReader(act.Content);
            LJOperatingActivityRecharge recharge = reader.Deserialize(typeof(LJOperatingActivityRecharge)) as LJOperatingActivityRecharge;
            base.FindWidget<LJUILabel>("LJUILabelActivityContent", this.m_ChargePage.transform, true).SetText(LJUIUtils.Instance.ConvertSpecialChar(recharge.Content), 0);
            // These are stored before the early return below, so a later buy uses this product
            // even when it has no rewards.
            this.goodsid = recharge.GoodId;
            this.USD = recharge.USD;
            List<ActivityRewardItem> rewards = this.ParseReward(recharge.Rewards);
            // With no parsed rewards the method returns here, before the model, reward rows, price
            // label and purchase button are set.
            if (rewards.Count == 0)
            {
                return;
            }
            bool hasHero = false;
            ActivityRewardItem heroReward = null;
            // Only the first hero reward is previewed.
            foreach (ActivityRewardItem reward in rewards)
            {
                if (reward.TypeEnum == LJDropDownEnum.Hero)
                {
                    hasHero = true;
                    heroReward = reward;
                    break;
                }
            }
            // Any earlier preview model is unloaded before a new one may be created, whether or
            // not this activity has a hero.
            if (this.m_HeroModel != null)
            {
                this.m_HeroModel.Unload();
                this.m_HeroModel = null;
            }
            if (hasHero)
            {
                this.m_ChargePage.transform.Find("LJUIGroupMoney").gameObject.SetActive(false);
                this.m_ChargePage.transform.Find("LJUIImageHeroShow").gameObject.SetActive(true);
                this.m_ModelController = this.m_ChargePage.transform.Find("LJUIImageHeroShow/3DTexture/ModelScene").gameObject.GetComponent<LJBhvModelController>();
                // This subscription is paired with the unsubscribe in CloseAllPages, which runs on
                // every page change, so only one handler is attached at a time.
                this.m_ModelController.ControlChangeEvent += new LJBhvModelController.OnControlStateChange(this.OnModelControlChange);
                LJDtHeroTab tab = LJUIUtils.Instance.GetHeroTab(heroReward.Id);
                if (tab != null)
                {
                    // The table gets as many columns as the hero's InitStar. Stars 1 to InitStar
                    // are shown and the rest of the five are hidden; for example, InitStar 3 shows
                    // stars 1 to 3 and hides 4 and 5.
                    this.m_ChargePage.transform.Find("LJUIImageHeroShow/LJUIModelShow/LJUISmallStar").gameObject.GetComponent<UITable>().columns = tab.InitStar;
                    for (int i = 1; i <= 5; i++)
                    {
                        if (i <= tab.InitStar)
                        {
                            this.m_ChargePage.transform.Find("LJUIImageHeroShow/LJUIModelShow/LJUISmallStar/LJUIImageQStar" + i.ToString()).gameObject.SetActive(true);
                        }
                        else
                        {
                            this.m_ChargePage.transform.Find("LJUIImageHeroShow/LJUIModelShow/LJUISmallStar/LJUIImageQStar" + i.ToString()).gameObject.SetActive(false);
                        }
                    }
                    base.FindWidget<LJUILabel>("LJUILabelActivityName", this.m_ChargePage.transform, true).SetText(LJUIUtils.Instance.GetString(tab.Name), 0);
                    this.m_HeroModel = new LJUICharacter();
                    this._CurHeroID = heroReward.Id;
                    this._CurHeroResID = tab.ModelResId;
                    // Whether the model's resource packet is downloaded decides the path. If it
                    // is, the model loads now. If not, a priority download is requested, the
                    // loading label is shown, and OnHeroResLoaded loads the model when the packet
                    // arrives.
                    int packetId = LJGame.Instance.ResMgr().GetPacketIdByResId(tab.ModelResId);
                    this._CurHeroPacketID = packetId;
                    this._CurHeroTab = tab;
                    if (LJGame.Instance.ResUpdateManager.IsPacketDownloaded(packetId))
                    {
                        this.m_HeroModel.Load(tab.ModelResId, new CharacterLoadedHandler(this.OnHeroLoaded));
                        base.FindWidget<LJUILabel>("LJUILabelModelLoading", (UnityEngine.Transform)null, true).SetVisible(false);
                    }
                    else
                    {
                        LJGame.Instance.ResUpdateManager.PriDownloadRes(packetId);
                        LJGame.Instance.ResUpdateManager.RegDownloadedEvent(packetId, new OnResDownloaded(this.OnHeroResLoaded));
                        base.FindWidget<LJUILabel>("LJUILabelModelLoading", (UnityEngine.Transform)null, true).SetVisible(true);
                    }
                }
                // The diamond group appears only if some non-hero reward exists, and its label
                // ends with the Num of the last such reward. For example, Hero, Diamond x50 and
                // Gold x1000 display x1000.
                this.m_ChargePage.transform.Find("LJUIDiamondGroup").gameObject.SetActive(false);
                foreach (ActivityRewardItem current in rewards)
                {
                    if (current.TypeEnum != LJDropDownEnum.Hero)
                    {
                        this.m_ChargePage.transform.Find("LJUIDiamondGroup").gameObject.SetActive(true);
                        base.FindWidget<LJUILabel>("LJUILabelSendDiamond", (UnityEngine.Transform)null, true).SetText("x" + current.Num.ToString(), 0);
                    }
                }
            }
            else
            {
                this.m_ChargePage.transform.Find("LJUIGroupMoney").gameObject.SetActive(true);
                this.m_ChargePage.transform.Find("LJUIImageHeroShow").gameObject.SetActive(false);
                LJUIScrollist rewardList = base.FindWidget<LJUIScrollist>("LJUIScrollPanel", this.m_ChargePage.transform, true);
                rewardList.ClearItem();
                // One LJUIProp row per reward, addressed below as LJUIProp plus the reward's
                // index.
                rewardList.CreateItems(rewards.Count, "LJUIProp");
                this.m_SavedRewardItems = rewards;
                for (int j = 0; j < rewards.Count; j++)
                {
                    string key = "LJUIProp" + j.ToString();
                    // Money-type rewards use the LJUIImageMoney sprite. All other rewards use
                    // LJUIImageMoneyNew with an item icon.
                    if (this.IsSpriteImage(rewards[j].TypeEnum))
                    {
                        rewardList.FindWidget<LJUIImage>(key, "LJUIImageMoney").SetVisible(true);
                        rewardList.FindWidget<LJUIImage>(key, "LJUIImageMoneyNew").SetVisible(false);
                        this.SetIcon(rewardList.FindWidget<LJUIImage>(key, "LJUIImageMoney"), rewards[j].TypeEnum, rewards[j].Id);
                    }
                    else
                    {
                        rewardList.FindWidget<LJUIImage>(key, "LJUIImageMoney").SetVisible(false);
                        rewardList.FindWidget<LJUIImage>(key, "LJUIImageMoneyNew").SetVisible(true);
                        this.SetIcon(rewardList.FindWidget<LJUIImage>(key, "LJUIImageMoneyNew"), rewards[j].TypeEnum, rewards[j].Id);
                    }
                    rewardList.FindWidget<LJUILabel>(key, "LJUILabelMoneyQuantity").SetText(rewards[j].Num.ToString(), 0);
                    rewardList.FindWidget<LJUIButton>(key, "LJUIButtonMoney").ClearMessage();
                    rewardList.FindWidget<LJUIButton>(key, "LJUIButtonMoney").AddMsgHandler(new LJUIEventWidget.MessageListener(rewards[j].OnClicked));
                    rewards[j].Parent = this;
                    rewards[j].ButtonGO = rewardList.FindWidget<LJUIButton>(key, "LJUIButtonMoney");
                }
            }
            bool flag2 = false;
            LJUILabel priceLabel = base.FindWidget<LJUILabel>("LJUILabelPurchaseMoney", this.m_ChargePage.transform, true);
            if (priceLabel != null)
            {
                // State 3 clears the price and labels the button GainAward. State 2 labels it
                // Purchase. Any other state leaves both labels as they were.
                if (recharge.State == 3)
                {
                    priceLabel.SetText(string.Empty, 0);
                    base.FindWidget<LJUILabel>("LJUILabelPurchase", this.m_ChargePage.transform, true).SetText(LJUIUtils.Instance.GetString("GainAward"), 0);
                }
                else if (recharge.State == 2)
                {
                    base.FindWidget<LJUILabel>("LJUILabelPurchase", this.m_ChargePage.transform, true).SetText(LJUIUtils.Instance.GetString("Purchase"), 0);
                }
            }
            // Handlers are cleared first, so the button never carries both collect and buy from
            // earlier activities. States other than 2 and 3 leave it with no handler.
            base.FindWidget<LJUIButton>("LJUIButtonPurchase", this.m_ChargePage.transform, true).ClearMessage();
            if (recharge.State == 3)
            {
                // Recharge rewards are always collected with tier index 0.
                this.m_CollectAwardID = act.Id;
                this.m_CollectAwardIndex = 0;
                base.FindWidget<LJUIButton>("LJUIButtonPurchase", this.m_ChargePage.transform, true).AddMsgHandler(new LJUIEventWidget.MessageListener(this.OnChargePageGetReward));
            }
            else if (recharge.State == 2)
            {
                this.goodsid = recharge.GoodId;
                this.USD = recharge.USD;
                if (!flag2)
                {
                    // The price is USD in hundredths, rounded to two places and preceded by the
                    // RMB string. For example, USD 648 shows as that string followed by 6.48.
                    priceLabel.SetText(string.Format("{0} {1}", LJUIUtils.Instance.GetString("RMB"), LJMath.Round(this.USD / 100f, 2)), 0);
                }
                base.FindWidget<LJUIButton>("LJUIButtonPurchase", this.m_ChargePage.transform, true).AddMsgHandler(new LJUIEventWidget.MessageListener(this.OnChargePageBuy));
            }
        }

        /// <summary>
        /// Hides the list child named LJUIButtonTask, closes every page and shows the empty page.
        /// </summary>
        private void ShowEmptyActivity()
        {
            this.activity_scrolList.cachedTransform.Find("LJUIButtonTask").gameObject.SetActive(false);
            this.CloseAllPages();
            this.m_EmptyActivityPage.SetActive(true);
        }

        /// <summary>
        /// Builds the hero power page from act.Content as LJHeroPower. It shows a header with the
        /// required count and power, up to eight hero slots filled from the listed heroes in power
        /// order, up to four reward slots, and a collect button enabled only in state 3. When Heros
        /// is null or empty, only the header is updated.
        /// </summary>
        private void ShowHeroPowerPage(LJOperatingActivity act)
        {
            this.m_HeroPowerPage.SetActive(true);
            JsonReader reader = new JsonReader(act.Content);
            LJHeroPower power = reader.Deserialize(typeof(LJHeroPower)) as LJHeroPower;
            base.FindWidget<LJUILabel>("LJUILabelHeroState", this.m_HeroPowerPage.transform, true).SetText(string.Format(LJUIUtils.Instance.GetString("Herostate"), power.Count, power.Power), 0);
            if ((power.Heros != null) && (power.Heros.Count != 0))
            {
                power.Heros.Sort(new Comparison<LJHeroPowerItem>(this.SortHeroPower));
                this.m_HeroPowerPage.transform.Find("LJUIHeroShow/1LJUIHeroIcon").gameObject.SetActive(true);
                this.m_HeroPowerPage.transform.Find("LJUIHeroShow/2LJUIHeroIcon").gameObject.SetActive(true);
                this.heroCtrls.Clear();
                // All eight slots are hidden first and then the first power.Count are shown, so
                // slots from an earlier activity don't stay visible.
                for (int i = 0; i < 8; i++)
                {
                    base.FindWidget<LJUIButton>("LJUIButtonSelectHero" + (i + 1).ToString(), (UnityEngine.Transform)null, true).Visible = false;
                }
                for (int j = 0; j < power.Count; j++)
                {
                    base.FindWidget<LJUIButton>("LJUIButtonSelectHero" + (j + 1).ToString(), (UnityEngine.Transform)null, true).Visible = true;
                    // Slots past the listed heroes show an empty placeholder with the base quality
                    // frame, no power bar, no gain mark and no click handler.
                    if (j >= power.Heros.Count)
                    {
                        base.FindWidget<LJUIButton>("LJUIButtonSelectHero" + (j + 1).ToString(), (UnityEngine.Transform)null, true).ClearMessage();
                        base.FindWidget<LJUIImage>("LJUIImageNulNew" + (j + 1).ToString(), (UnityEngine.Transform)null, true).SetVisible(true);
                        base.FindWidget<LJUIImage>("LJUIImageSide" + (j + 1).ToString(), (UnityEngine.Transform)null, true).SetSpriteByName("UINewIconHeroQuality1");
                        base.FindWidget<LJUIProgressBar>("LJUIProgressHeroHp" + (j + 1).ToString(), (UnityEngine.Transform)null, true).Visible = false;
                        base.FindWidget<LJUIImage>("LJUIImageHeroGain" + (j + 1).ToString(), (UnityEngine.Transform)null, true).Visible = false;
                        base.FindWidget<LJUILabel>("LJUILabelHeroLevel" + (j + 1).ToString(), (UnityEngine.Transform)null, true).SetText(" ", 0);
                        base.FindWidget<LJUIImage>("LJUIImageHeroIcon" + (j + 1).ToString(), (UnityEngine.Transform)null, true).SetVisible(false);
                    }
                    else
                    {
                        LJDtHero hero = this.pdtData.GetHero(power.Heros[j].HeroId);
                        // A listed hero that the player data lacks skips the rest of its slot,
                        // which was already made visible, so the slot's other widgets keep their
                        // earlier content.
                        if (hero == null)
                        {
                            continue;
                        }
                        HeroCtrl item = new HeroCtrl {
                            HeroID = power.Heros[j].HeroId,
                            ActivityID = act.Id,
                            HeroInfo = hero
                        };
                        base.FindWidget<LJUILabel>("LJUILabelHeroLevel" + (j + 1).ToString(), (UnityEngine.Transform)null, true).SetText(string.Format("{0}", power.Heros[j].Power), 0);
                        // The gain mark shows when the hero meets the required power. The bar is
                        // hero power divided by required power, so 1500 against 3000 sets it to
                        // 0.5.
                        base.FindWidget<LJUIImage>("LJUIImageHeroGain" + (j + 1).ToString(), (UnityEngine.Transform)null, true).Visible = power.Heros[j].Power >= power.Power;
                        base.FindWidget<LJUIProgressBar>("LJUIProgressHeroHp" + (j + 1).ToString(), (UnityEngine.Transform)null, true).Visible = true;
                        base.FindWidget<LJUIProgressBar>("LJUIProgressHeroHp" + (j + 1).ToString(), (UnityEngine.Transform)null, true).SetValue(((float) power.Heros[j].Power) / ((float) power.Power));
                        base.FindWidget<LJUIImage>("LJUIImageHeroIcon" + (j + 1).ToString(), (UnityEngine.Transform)null, true).SetVisible(true);
                        this.SetIcon(base.FindWidget<LJUIImage>("LJUIImageHeroIcon" + (j + 1).ToString(), (UnityEngine.Transform)null, true), LJDropDownEnum.Hero, power.Heros[j].HeroId);
                        base.FindWidget<LJUIImage>("LJUIImageSide" + (j + 1).ToString(), (UnityEngine.Transform)null, true).SetSpriteByName(LJUIUtils.Instance.GetHeroIconSideByQuality(hero.Quality));
                        base.FindWidget<LJUIButton>("LJUIButtonSelectHero" + (j + 1).ToString(), (UnityEngine.Transform)null, true).ClearMessage();
                        base.FindWidget<LJUIButton>("LJUIButtonSelectHero" + (j + 1).ToString(), (UnityEngine.Transform)null, true).AddMsgHandler(new LJUIEventWidget.MessageListener(item.OnClickHero));
                        base.FindWidget<LJUIImage>("LJUIImageNulNew" + (j + 1).ToString(), (UnityEngine.Transform)null, true).SetVisible(false);
                        this.heroCtrls.Add(item);
                    }
                }
                // Every reward is parsed, but at most four slots are filled. All four slots are
                // hidden first, so unused ones stay hidden.
                this.m_SavedRewardItems = this.ParseReward(power.Rewards);
                for (int k = 1; k <= 4; k++)
                {
                    base.FindWidget<LJUIButton>("LJUIButtonAwardEquip" + k.ToString(), this.m_HeroPowerPage.transform, true).Visible = false;
                }
                for (int m = 0; m < Mathf.Min(4, this.m_SavedRewardItems.Count); m++)
                {
                    string slot = (m + 1).ToString();
                    base.FindWidget<LJUIButton>("LJUIButtonAwardEquip" + slot, this.m_HeroPowerPage.transform, true).Visible = true;
                    // Money-type rewards go to the New icon and all others to the plain icon. Both
                    // kinds also get a quality frame from SetQuality.
                    if (this.IsSpriteImage(this.m_SavedRewardItems[m].TypeEnum))
                    {
                        base.FindWidget<LJUIImage>("LJUIImageAwardIconEquip" + slot, this.m_HeroPowerPage.transform, true).SetVisible(false);
                        base.FindWidget<LJUIImage>("LJUIImageAwardIconEquipNew" + slot, this.m_HeroPowerPage.transform, true).SetVisible(true);
                        this.SetIcon(base.FindWidget<LJUIImage>("LJUIImageAwardIconEquipNew" + slot, this.m_HeroPowerPage.transform, true), this.m_SavedRewardItems[m].TypeEnum, this.m_SavedRewardItems[m].Id);
                        this.SetQuality(base.FindWidget<LJUIImage>("LJUIImageAwardSideEquip" + slot, this.m_HeroPowerPage.transform, true), this.m_SavedRewardItems[m].Id);
                    }
                    else
                    {
                        base.FindWidget<LJUIImage>("LJUIImageAwardIconEquip" + slot, this.m_HeroPowerPage.transform, true).SetVisible(true);
                        base.FindWidget<LJUIImage>("LJUIImageAwardIconEquipNew" + slot, this.m_HeroPowerPage.transform, true).SetVisible(false);
                        this.SetIcon(base.FindWidget<LJUIImage>("LJUIImageAwardIconEquip" + slot, this.m_HeroPowerPage.transform, true), this.m_SavedRewardItems[m].TypeEnum, this.m_SavedRewardItems[m].Id);
                        this.SetQuality(base.FindWidget<LJUIImage>("LJUIImageAwardSideEquip" + slot, this.m_HeroPowerPage.transform, true), this.m_SavedRewardItems[m].Id);
                    }
                    base.FindWidget<LJUIImage>("LJUIImageChipIcon" + slot, this.m_HeroPowerPage.transform, true).SetVisible(false);
                    this.JudgeShowFragIcon(base.FindWidget<LJUIImage>("LJUIImageChipIcon" + slot, this.m_HeroPowerPage.transform, true), this.m_SavedRewardItems[m].TypeEnum, this.m_SavedRewardItems[m].Id);
                    base.FindWidget<LJUILabel>("LJUILabelAwardNumEquip" + slot, this.m_HeroPowerPage.transform, true).SetText(this.m_SavedRewardItems[m].Num.ToString(), 0);
                    base.FindWidget<LJUIButton>("LJUIButtonAwardEquip" + slot, this.m_HeroPowerPage.transform, true).ClearMessage();
                    base.FindWidget<LJUIButton>("LJUIButtonAwardEquip" + slot, this.m_HeroPowerPage.transform, true).AddMsgHandler(new LJUIEventWidget.MessageListener(this.m_SavedRewardItems[m].OnClicked));
                    this.m_SavedRewardItems[m].ButtonGO = base.FindWidget<LJUIButton>("LJUIButtonAwardEquip" + slot, this.m_HeroPowerPage.transform, true);
                    this.m_SavedRewardItems[m].Parent = this;
                }
                // Only state 3 enables the collect button, with tier index 0.
                if (power.State == 3)
                {
                    base.FindWidget<LJUIButton>("LJUIButtonActivityAward", (UnityEngine.Transform)null, true).SetEnable(true);
                    base.FindWidget<LJUIButton>("LJUIButtonActivityAward", (UnityEngine.Transform)null, true).AddMsgHandler(new LJUIEventWidget.MessageListener(this.OnChargePageGetReward));
                    this.m_CollectAwardID = act.Id;
                    this.m_CollectAwardIndex = 0;
                }
                else
                {
                    base.FindWidget<LJUIButton>("LJUIButtonActivityAward", (UnityEngine.Transform)null, true).SetEnable(false);
                }
            }
        }

        /// <summary>
        /// Builds the spend page from act.Content as LJOperatingActivitySpends and picks one tier
        /// to show: the first collectable one (state 3), else the first in state 2, else the last.
        /// States 3, 2, 3 pick index 0; 1, 2, 2 pick index 1; 1, 1 pick the last. With no items,
        /// the page is shown without filling anything.
        /// </summary>
        private void ShowSpendPage(LJOperatingActivity act)
        {
            this.m_SpendPage.SetActive(true);
            JsonReader reader = new JsonReader(act.Content);
            LJOperatingActivitySpends spends = reader.Deserialize(typeof(LJOperatingActivitySpends)) as LJOperatingActivitySpends;
            if (spends.Items.Count != 0)
            {
                LJOperatingActivitySpendItem item = null;
                for (int i = 0; i < spends.Items.Count; i++)
                {
                    if (spends.Items[i].State == 3)
                    {
                        item = spends.Items[i];
                        break;
                    }
                }
                if (item == null)
                {
                    for (int j = 0; j < spends.Items.Count; j++)
                    {
                        if (spends.Items[j].State == 2)
                        {
                            item = spends.Items[j];
                            break;
                        }
                    }
                }
                if (item == null)
                {
                    item = spends.Items[spends.Items.Count - 1];
                }
                LJUIScrollist valueList = base.FindWidget<LJUIScrollist>("LJUIScrollPanelAwardDraw", (UnityEngine.Transform)null, true);
                valueList.ClearItem();
                // One row per money value the chosen tier tracks, each showing the amount spent
                // against its target.
                valueList.CreateItems(item.Values.Count, "LJUIAwardDraw");
                for (int k = 0; k < item.Values.Count; k++)
                {
                    LJMoneyTypeEnum moneyType = item.Values[k].MoneyType;
                    string key = "LJUIAwardDraw" + k.ToString();
                    // spends.Cur is keyed by the money type's integer value written as a string.
                    // With 300 spent toward a Total of 1000, the row reads 300/1000 and its bar is
                    // set to 0.3.
                    valueList.FindWidget<LJUILabel>(key, "LJUILabelNumberDiamond").SetText(string.Format("{0}/{1}", spends.Cur[((int) moneyType).ToString()], item.Values[k].Total), 0);
                    valueList.FindWidget<LJUIImage>(key, "LJUIImageDiamondAwardDiamond").SetSpriteByName(LJUIUtils.Instance.GetMoneySpriteName(moneyType));
                    valueList.FindWidget<LJUIProgressBar>(key, "LJUIProgresssDiamond").SetValue(((float) spends.Cur[((int) item.Values[k].MoneyType).ToString()]) / ((float) item.Values[k].Total));
                    LJUILabel label = valueList.FindWidget<LJUILabel>(key, "LJUILabelDiamondStateDiamond");
                    // label is the same widget that each case looks up again by name. For diamond
                    // and gold, the explain text written second is what stays shown.
                    switch (item.Values[k].MoneyType)
                    {
                        case LJMoneyTypeEnum.Diamond:
                        case LJMoneyTypeEnum.Diamond1:
                        case LJMoneyTypeEnum.Diamond2:
                        case LJMoneyTypeEnum.DiamondTotal:
                            label.SetText(LJUIUtils.Instance.GetString("Diamonds"), 0);
                            valueList.FindWidget<LJUIImage>(key, "LJUIImageForegroundDiamond").SetSpriteByName("UINewIconActivityDiamond");
                            valueList.FindWidget<LJUILabel>(key, "LJUILabelDiamondStateDiamond").SetText(LJUIUtils.Instance.GetString("DiamondExplain"), 0);
                            break;

                        case LJMoneyTypeEnum.Gold:
                            label.SetText(LJUIUtils.Instance.GetString("Gold"), 0);
                            valueList.FindWidget<LJUIImage>(key, "LJUIImageForegroundDiamond").SetSpriteByName("UINewIconActivityMoney");
                            valueList.FindWidget<LJUILabel>(key, "LJUILabelDiamondStateDiamond").SetText(LJUIUtils.Instance.GetString("MoneyExplain"), 0);
                            break;

                        default:
                            label.SetText("Unkown Money :" + item.Values[k].MoneyType.ToString(), 0);
                            break;
                    }
                }
                for (int m = 1; m <= 4; m++)
                {
                    base.FindWidget<LJUIButton>("LJUIButtonAward" + m.ToString(), this.m_SpendPage.transform, true).Visible = false;
                }
                // Rewards come from the chosen tier only. At most four are shown, in slots that
                // were hidden just above.
                List<ActivityRewardItem> rewards = this.ParseReward(item.Rewards);
                this.m_SavedRewardItems = rewards;
                for (int n = 0; n < Mathf.Min(4, rewards.Count); n++)
                {
                    string slot = (n + 1).ToString();
                    base.FindWidget<LJUIButton>("LJUIButtonAward" + slot, this.m_SpendPage.transform, true).Visible = true;
                    if (this.IsSpriteImage(rewards[n].TypeEnum))
                    {
                        base.FindWidget<LJUIImage>("LJUIImageAwardIconAward" + slot, this.m_SpendPage.transform, true).SetVisible(false);
                        base.FindWidget<LJUIImage>("LJUIImageAwardIconAwardNew" + slot, this.m_SpendPage.transform, true).SetVisible(true);
                        this.SetIcon(base.FindWidget<LJUIImage>("LJUIImageAwardIconAwardNew" + slot, this.m_SpendPage.transform, true), rewards[n].TypeEnum, rewards[n].Id);
                        this.SetQuality(base.FindWidget<LJUIImage>("LJUIImageAwardSideAward" + slot, this.m_SpendPage.transform, true), rewards[n].Id);
                    }
                    else
                    {
                        base.FindWidget<LJUIImage>("LJUIImageAwardIconAward" + slot, this.m_SpendPage.transform, true).SetVisible(true);
                        base.FindWidget<LJUIImage>("LJUIImageAwardIconAwardNew" + slot, this.m_SpendPage.transform, true).SetVisible(false);
                        this.SetIcon(base.FindWidget<LJUIImage>("LJUIImageAwardIconAward" + slot, this.m_SpendPage.transform, true), rewards[n].TypeEnum, rewards[n].Id);
                        this.SetQuality(base.FindWidget<LJUIImage>("LJUIImageAwardSideAward" + slot, this.m_SpendPage.transform, true), rewards[n].Id);
                    }
                    base.FindWidget<LJUIImage>("LJUIImageChipIconItem" + slot, this.m_SpendPage.transform, true).SetVisible(false);
                    this.JudgeShowFragIcon(base.FindWidget<LJUIImage>("LJUIImageChipIconItem" + slot, this.m_SpendPage.transform, true), rewards[n].TypeEnum, rewards[n].Id);
                    base.FindWidget<LJUILabel>("LJUILabelAwardNumAward" + slot, this.m_SpendPage.transform, true).SetText(rewards[n].Num.ToString(), 0);
                    base.FindWidget<LJUIButton>("LJUIButtonAward" + slot, this.m_SpendPage.transform, true).ClearMessage();
                    base.FindWidget<LJUIButton>("LJUIButtonAward" + slot, this.m_SpendPage.transform, true).AddMsgHandler(new LJUIEventWidget.MessageListener(rewards[n].OnClicked));
                    rewards[n].Parent = this;
                    rewards[n].ButtonGO = base.FindWidget<LJUIButton>("LJUIButtonAward" + slot, this.m_SpendPage.transform, true);
                }
                LJUIButton button = base.FindWidget<LJUIButton>("LJUIButtonAwardOpen", (UnityEngine.Transform)null, true);
                // Collect is enabled only when the chosen tier is in state 3. It then sends that
                // tier's Index, not 0.
                if (item.State == 3)
                {
                    button.SetEnable(true);
                    this.m_CollectAwardID = act.Id;
                    this.m_CollectAwardIndex = item.Index;
                    button.AddMsgHandler(new LJUIEventWidget.MessageListener(this.OnChargePageGetReward));
                }
                else
                {
                    button.SetEnable(false);
                }
            }
        }

        /// <summary>
        /// Builds the VIP or team tier list from act.Content as LJOperatingActivitySingleList.
        /// Between EndTime and ExpireTime, only collectable tiers (state 3) are listed. Each listed
        /// tier gets a row with up to three rewards, a state widget and a threshold label, plus a
        /// VipTeamCtrl holding its activity id, tier Index and rewards.
        /// </summary>
        private void ShowVipTeamPage(LJOperatingActivity act)
        {
            this.m_VipTeamPage.SetActive(true);
            JsonReader reader = new JsonReader(act.Content);
            LJOperatingActivitySingleList tierList = reader.Deserialize(typeof(LJOperatingActivitySingleList)) as LJOperatingActivitySingleList;
            List<int> hiddenTiers = new List<int>();
            int tierIndex = 0;
            // Both times must be present, and the window test is strict, so exactly at EndTime
            // every tier still shows. For example, inside the window five tiers in states 1, 3, 2,
            // 3, 1 hide tiers 0, 2 and 4, and two rows are created.
            if ((act.EndTime != null) && (act.ExpireTime != null))
            {
                if ((LJTime.ServerTime > act.EndTime.Value) && (LJTime.ServerTime < act.ExpireTime.Value))
                {
                    for (tierIndex = 0; tierIndex < tierList.Items.Count; tierIndex++)
                    {
                        if (tierList.Items[tierIndex].State != 3)
                        {
                            hiddenTiers.Add(tierIndex);
                        }
                    }
                }
            }
            LJUIScrollist rowList = base.FindWidget<LJUIScrollist>("LJUIScrollPanelDarw", this.m_VipTeamPage.transform, true);
            rowList.ClearItem();
            rowList.CreateItems(tierList.Items.Count - hiddenTiers.Count, "LJUIImageAward");
            // outIndex counts shown rows only, so row names stay contiguous when tiers are hidden.
            // In the example above, tiers 1 and 3 land in rows LJUIImageAward0 and
            // LJUIImageAward1.
            int outIndex = 0;
            for (int i = 0; i < tierList.Items.Count; i++)
            {
                if (!hiddenTiers.Contains(i))
                {
                    string rowName = "LJUIImageAward" + outIndex.ToString();
                    VipTeamCtrl ctrl = new VipTeamCtrl {
                        m_MainPanel = this,
                        ActivityID = act.Id,
                        Index = tierList.Items[i].Index,
                        m_Rewards = this.ParseReward(tierList.Items[i].Rewards)
                    };
                    for (int j = 1; j <= 3; j++)
                    {
                        rowList.FindWidget<LJUIButton>(rowName, "LJUIButtonEquip" + j.ToString()).Visible = false;
                    }
                    // At most three rewards per row. All three slots were hidden just above, so a
                    // tier with fewer rewards shows fewer slots.
                    for (int k = 0; k < Mathf.Min(ctrl.m_Rewards.Count, 3); k++)
                    {
                        int slotNumber = k + 1;
                        string slot = slotNumber.ToString();
                        rowList.FindWidget<LJUIButton>(rowName, "LJUIButtonEquip" + slot).Visible = true;
                        rowList.FindWidget<LJUILabel>(rowName, "LJUILabelAwardNum" + slot).SetText(ctrl.m_Rewards[k].Num.ToString(), 0);
                        if (this.IsSpriteImage(ctrl.m_Rewards[k].TypeEnum))
                        {
                            rowList.FindWidget<LJUIImage>(rowName, "LJUIImageEquipIconNew" + slot).SetVisible(true);
                            rowList.FindWidget<LJUIImage>(rowName, "LJUIImageEquipIcon" + slot).SetVisible(false);
                            this.SetIcon(rowList.FindWidget<LJUIImage>(rowName, "LJUIImageEquipIconNew" + slot), ctrl.m_Rewards[k].TypeEnum, ctrl.m_Rewards[k].Id);
                            this.SetQuality(rowList.FindWidget<LJUIImage>(rowName, "LJUIImageEquip" + slot), ctrl.m_Rewards[k].Id);
                        }
                        else
                        {
                            rowList.FindWidget<LJUIImage>(rowName, "LJUIImageEquipIconNew" + slot).SetVisible(false);
                            rowList.FindWidget<LJUIImage>(rowName, "LJUIImageEquipIcon" + slot).SetVisible(true);
                            this.SetIcon(rowList.FindWidget<LJUIImage>(rowName, "LJUIImageEquipIcon" + slot), ctrl.m_Rewards[k].TypeEnum, ctrl.m_Rewards[k].Id);
                            this.SetQuality(rowList.FindWidget<LJUIImage>(rowName, "LJUIImageEquip" + slot), ctrl.m_Rewards[k].Id);
                        }
                        rowList.FindWidget<LJUIImage>(rowName, "LJUIImageChipIconVip" + slot).SetVisible(false);
                        this.JudgeShowFragIcon(rowList.FindWidget<LJUIImage>(rowName, "LJUIImageChipIconVip" + slot), ctrl.m_Rewards[k].TypeEnum, ctrl.m_Rewards[k].Id);
                        rowList.FindWidget<LJUIButton>(rowName, "LJUIButtonEquip" + slot).ClearMessage();
                        rowList.FindWidget<LJUIButton>(rowName, "LJUIButtonEquip" + slot).AddMsgHandler(new LJUIEventWidget.MessageListener(ctrl.m_Rewards[k].OnClicked));
                        ctrl.m_Rewards[k].ButtonGO = rowList.FindWidget<LJUIButton>(rowName, "LJUIButtonEquip" + slot);
                        ctrl.m_Rewards[k].Parent = this;
                    }
                    rowList.FindWidget<LJUIButton>(rowName, "LJUIButtonGet").Visible = false;
                    rowList.FindWidget<LJUIButton>(rowName, "LJUIButtonPromote").Visible = false;
                    rowList.FindWidget<LJUILabel>(rowName, "LJUIILabelYetPromote").Visible = false;
                    // State 1 shows a static label, state 2 a promote button that opens panel 50,
                    // and state 3 a get button that collects this tier. Any other state shows none
                    // of the three.
                    switch (tierList.Items[i].State)
                    {
                        case 1:
                            rowList.FindWidget<LJUILabel>(rowName, "LJUIILabelYetPromote").Visible = true;
                            break;

                        case 2:
                            rowList.FindWidget<LJUIButton>(rowName, "LJUIButtonPromote").Visible = true;
                            rowList.FindWidget<LJUIButton>(rowName, "LJUIButtonPromote").AddMsgHandler(new LJUIEventWidget.MessageListener(ctrl.OnClickPromote));
                            break;

                        case 3:
                            rowList.FindWidget<LJUIButton>(rowName, "LJUIButtonGet").Visible = true;
                            rowList.FindWidget<LJUIButton>(rowName, "LJUIButtonGet").AddMsgHandler(new LJUIEventWidget.MessageListener(ctrl.OnClickCollectRewards));
                            break;
                    }
                    // Value 0 shows the Allplayer text. Otherwise the label is VIP or TEAM, then
                    // the value, then a plus sign, such as VIP5+ for value 5.
                    int minLevel = tierList.Items[i].Value;
                    if (minLevel == 0)
                    {
                        rowList.FindWidget<LJUILabel>(rowName, "LJUILabelVIPLevel").SetText(LJUIUtils.Instance.GetString("Allplayer"), 0);
                    }
                    else
                    {
                        if (act.TypeEnum == LJOperatingActivityTypeEnum.Vip)
                        {
                            rowList.FindWidget<LJUILabel>(rowName, "LJUILabelVIPLevel").SetText("VIP" + tierList.Items[i].Value + "+", 0);
                        }
                        if (act.TypeEnum == LJOperatingActivityTypeEnum.Team)
                        {
                            rowList.FindWidget<LJUILabel>(rowName, "LJUILabelVIPLevel").SetText("TEAM" + tierList.Items[i].Value + "+", 0);
                        }
                    }
                    this.vipCtrls.Add(ctrl);
                    outIndex++;
                }
            }
        }

        /// <summary>
        /// Money types get a named money sprite. Every other type, heroes included, is looked up as
        /// an item id, and an icon id of -1 leaves the image unchanged.
        /// </summary>
        private void SetIcon(LJUIImage image, LJDropDownEnum type, int id)
        {
            switch (type)
            {
                case LJDropDownEnum.Gold:
                case LJDropDownEnum.Diamond:
                case LJDropDownEnum.XDL:
                case LJDropDownEnum.DragonCoin:
                case LJDropDownEnum.RacePoint:
                case LJDropDownEnum.Diamond2:
                case LJDropDownEnum.CharExp:
                case LJDropDownEnum.MysticCastleCoin:
                    image.SetSpriteByName(LJUIUtils.Instance.GetMoneyIconByType(type));
                    break;

                default:
                {
                    int iconId = LJUIUtils.Instance.GetIconIDByItemID(id);
                    if (iconId != -1)
                    {
                        image.SetIcon(iconId);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Sets a quality frame for id. It tries the item table first and the equipment table only
        /// when the item table has no row; both use the Equip frame set. If neither table has a
        /// row, the image is unchanged. itemCfg and equipCfg must already be set by OnDataQuery.
        /// </summary>
        private void SetQuality(LJUIImage image, int id)
        {
            if (image != null)
            {
                LJDtPItemTab tab = this.itemCfg.GetTab(id) as LJDtPItemTab;
                if (tab != null)
                {
                    string itemFrame = LJUIUtils.Instance.GetItemBIconByQuality(LJItemTypeEnum.Equip, tab.Quality);
                    image.SetSpriteByName(itemFrame);
                }
                else
                {
                    LJDtEquipTab equipTab = this.equipCfg.GetTab(id) as LJDtEquipTab;
                    if (equipTab != null)
                    {
                        string equipFrame = LJUIUtils.Instance.GetItemBIconByQuality(LJItemTypeEnum.Equip, equipTab.Quality);
                        image.SetSpriteByName(equipFrame);
                    }
                }
            }
        }

        /// <summary>
        /// Asks the player data to recompute activity state, called after a row's red dot is
        /// cleared. Nothing happens while the player data has not arrived.
        /// </summary>
        public void UpdateActivityRedDotState()
        {
            if (this.pdtData != null)
            {
                this.pdtData.UpdateActivityState();
            }
        }


        /// <summary>
        /// One parsed reward entry plus the button it was bound to, so a click can place an item
        /// tip next to that button.
        /// </summary>
        private class ActivityRewardItem
        {
            public LJUIButton ButtonGO;
            public LJUIPanelActivityMain Parent;

            /// <summary>
            /// Toggles tip panel 0x36 for non-money rewards; money-type rewards do nothing. The
            /// item key, tip position, icon size and screen position are written before the toggle.
            /// TipsShow decides whether this click shows the tip or hides it.
            /// </summary>
            public void OnClicked(object obj)
            {
                if (!this.Parent.IsSpriteImage(this.TypeEnum))
                {
                    LJUIDataSign.Instance.itemKey = this.Id.ToString();
                    LJUIDataSign.Instance.TipsPosition = this.ButtonGO.cachedTransform.position;
                    LJUIDataSign.Instance.IconSize = NGUIMath.CalculateRelativeWidgetBounds(this.ButtonGO.cachedTransform).size;
                    LJUIDataSign.Instance.IconScreenPosition = UIUtils.ConvertLocationToScreen(this.Parent.cachedTransform, LJUIDataSign.Instance.TipsPosition, false);
                    LJUIDataMap.Instance.showTips = tipsType.FightTips;
                    if (LJUIDataSign.Instance.TipsShow)
                    {
                        LJUIDataSign.Instance.TipsShow = false;
                        LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide(0x36));
                    }
                    else
                    {
                        LJUIDataSign.Instance.TipsShow = true;
                        LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg {
                            IsModel = false,
                            IsCloseAuto = false
                        };
                        LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow(0x36, arg));
                    }
                }
            }

            public Cymevel.MercenarySoldier2.Protocols.LJDropDownEnum TypeEnum { get; set; }

            public int Id { get; set; }

            public int Num { get; set; }
        }

        private class HeroCtrl
        {
            public int HeroID;
            public long ActivityID;
            public LJDtHero HeroInfo;

            /// <summary>
            /// Sets the selected hero, hides panel 0xba (the one OnClose hides) and opens panel 13
            /// with the activity id as its argument.
            /// </summary>
            public void OnClickHero(object obj)
            {
                LJUIDataHero.Instance.heroInfo = this.HeroInfo;
                LJUIUtils.Instance.HidePanel(0xba);
                LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg {
                    IsModel = true,
                    IsCloseAuto = false,
                    obj = this.ActivityID
                };
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow(13, arg));
            }
        }

        private class VipTeamCtrl
        {
            public LJUIPanelActivityMain m_MainPanel;
            public long ActivityID;
            public int Index;
            public List<LJUIPanelActivityMain.ActivityRewardItem> m_Rewards;

            /// <summary>
            /// Collects through the main panel using the tier's Index from the content, not its row
            /// position, which can differ when tiers are hidden.
            /// </summary>
            public void OnClickCollectRewards(object obj)
            {
                this.m_MainPanel.CollectReward(this.ActivityID, this.Index);
            }

            /// <summary>
            /// Hides panel 0xba and opens panel 50 with this activity's id as its argument.
            /// </summary>
            public void OnClickPromote(object obj)
            {
                LJUIUtils.Instance.HidePanel(0xba);
                LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg {
                    IsModel = true,
                    IsCloseAuto = false,
                    obj = this.ActivityID
                };
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow(50, arg));
            }
        }

        /// <summary>
        /// One list row: its widgets, the activity FillData assigned to it, and the main panel,
        /// through which a click opens that activity's page.
        /// </summary>
        private class ActivityCtrl
        {
            public LJUIImage m_RedPointImage;
            public LJUIImage m_ActivityIcon;
            public LJUILabel m_ActivityLabel;
            public LJUILabel m_ActivityEndTime;
            public LJUILabel m_ActivityTimeLabel;
            public LJUIImage m_NormalBG;
            public LJUIImage m_HighlightBG;
            public GameObject m_Panel;
            public LJOperatingActivity m_Activity;
            public LJUIPanelActivityMain m_MainPanel;

            /// <summary>
            /// Shows the title, the red dot and a type icon, then a countdown. Before the start, it
            /// shows the BeginTime label and the time until begin. After the start with an EndTime,
            /// it shows GetTime and the time to expiry once past EndTime with an ExpireTime set,
            /// and overTime with the time to end otherwise. Without an EndTime, both labels are
            /// blanked.
            /// </summary>
            public void FillData(LJOperatingActivity act)
            {
                this.m_Activity = act;
                this.m_RedPointImage.SetVisible(act.ShowRedDot);
                this.m_ActivityLabel.SetText(act.Title, 0);
                switch (act.TypeEnum)
                {
                    case LJOperatingActivityTypeEnum.HeroPower:
                        this.m_ActivityIcon.SetSpriteByName("UINewIconFosteHero");
                        break;

                    case LJOperatingActivityTypeEnum.Rechage:
                        this.m_ActivityIcon.SetSpriteByName("UINewIconPurchase");
                        break;

                    case LJOperatingActivityTypeEnum.Spend:
                        this.m_ActivityIcon.SetSpriteByName("UINewIconConsume");
                        break;

                    case LJOperatingActivityTypeEnum.Team:
                        this.m_ActivityIcon.SetSpriteByName("UINewIconvipIconOmnipotent");
                        break;

                    case LJOperatingActivityTypeEnum.Vip:
                        this.m_ActivityIcon.SetSpriteByName("UINewIconvipIconOmnipotent");
                        break;

                    default:
                        this.m_ActivityIcon.SetSpriteByName("UINewIconActivity");
                        break;
                }
                if (act.BeginTime > LJTime.ServerTime)
                {
                    this.m_ActivityTimeLabel.SetText(LJUIUtils.Instance.GetString("BeginTime"), 0);
                    TimeSpan span = (TimeSpan) (act.BeginTime - LJTime.ServerTime);
                    // A span over one day shows days and hours; a shorter span shows hours and
                    // minutes. For example, 1 day 5 h 30 m reads 1d 5h, and 5 h 30 m reads 5h 30m.
                    if (span.Days > 0)
                    {
                        this.m_ActivityEndTime.SetText(string.Format("{0}d {1}h", span.Days, span.Hours), 0);
                    }
                    else
                    {
                        this.m_ActivityEndTime.SetText(string.Format("{0}h {1}m", span.Hours, span.Minutes), 0);
                    }
                }
                else if (act.EndTime.HasValue)
                {
                    TimeSpan remaining;
                    // The EndTime test repeats the branch condition; the deciding parts are
                    // ExpireTime being set and server time being past EndTime.
                    if (act.ExpireTime.HasValue && ((act.EndTime.HasValue && (LJTime.ServerTime > act.EndTime.Value))))
                    {
                        this.m_ActivityTimeLabel.SetText(LJUIUtils.Instance.GetString("GetTime"), 0);
                        remaining = (TimeSpan) (act.ExpireTime.Value - LJTime.ServerTime);
                    }
                    else
                    {
                        this.m_ActivityTimeLabel.SetText(LJUIUtils.Instance.GetString("overTime"), 0);
                        remaining = (TimeSpan) (act.EndTime.Value - LJTime.ServerTime);
                    }
                    if (remaining.Days > 0)
                    {
                        this.m_ActivityEndTime.SetText(string.Format("{0}d {1}h", remaining.Days, remaining.Hours), 0);
                    }
                    else
                    {
                        this.m_ActivityEndTime.SetText(string.Format("{0}h {1}m", remaining.Hours, remaining.Minutes), 0);
                    }
                }
                else
                {
                    this.m_ActivityTimeLabel.SetText(" ", 0);
                    this.m_ActivityEndTime.SetText(" ", 0);
                }
            }

            /// <summary>
            /// Shows one of the two backgrounds and hides the other. A background missing from the
            /// row is skipped.
            /// </summary>
            public void Highlight(bool is_highlight)
            {
                if (this.m_HighlightBG != null)
                {
                    this.m_HighlightBG.Visible = is_highlight;
                }
                if (this.m_NormalBG != null)
                {
                    this.m_NormalBG.Visible = !is_highlight;
                }
            }

            /// <summary>
            /// Opens this row's activity. If its red dot was showing, the dot is hidden and the id
            /// is appended to a PlayerPrefs record: PreActivityRead for activities not yet begun,
            /// ActivityRead otherwise. Then the page opens and red-dot state is recomputed. The row
            /// is highlighted last, after ShowActivity has unhighlighted the previous row, which is
            /// this same row when it is clicked twice.
            /// </summary>
            public void OnButtonClick(object data)
            {
                if (this.m_RedPointImage.Visible)
                {
                    this.m_RedPointImage.SetVisible(false);
                    if (this.m_Activity.BeginTime > LJTime.ServerTime)
                    {
                        string preReadIds = string.Empty;
                        if (PlayerPrefs.HasKey("PreActivityRead"))
                        {
                            // The first write stores the id with a trailing bar, and later writes
                            // add a bar and then the id. For example, ids 7 then 9 give 7| and
                            // then 7||9.
                            preReadIds = PlayerPrefs.GetString("PreActivityRead") + "|" + this.m_Activity.Id;
                        }
                        else
                        {
                            preReadIds = this.m_Activity.Id + "|";
                        }
                        PlayerPrefs.SetString("PreActivityRead", preReadIds);
                    }
                    else
                    {
                        string readIds = string.Empty;
                        if (PlayerPrefs.HasKey("ActivityRead"))
                        {
                            readIds = PlayerPrefs.GetString("ActivityRead") + "|" + this.m_Activity.Id;
                        }
                        else
                        {
                            readIds = this.m_Activity.Id + "|";
                        }
                        PlayerPrefs.SetString("ActivityRead", readIds);
                    }
                }
                this.m_MainPanel.ShowActivity(this.m_Activity);
                this.m_MainPanel.UpdateActivityRedDotState();
                this.Highlight(true);
            }
        }
    }
}
