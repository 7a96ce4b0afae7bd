/*
 * Drives the chest-lottery main screen: it shows how many chests and keys the player holds, opens
 * the buy-confirm dialog for either, and plays the chest-opening animation. When three data
 * queries have all answered, FillData refreshes the counts and reloads the special-offer state in
 * ShopDiscount. The companion open panel sets LJUIDataLottery.Instance.IsHappenOpen and
 * MallBoxOpenCount. OnUpdate consumes that flag, runs the animation and then sends the use-item
 * operation for item 21002. The result comes back through OnDataChange, which stores the drawn
 * items and shows the award panel. ShopDiscount parses an operate's '|'-separated Contents and
 * answers whether a good is discounted.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelLotteryMain : LJUIPanel
    {
        /// <summary>
        /// Effect object that OnUpdate switches on late in the opening animation;
        /// OnClickBtnOpenLottery switches it off so the next animation can show it again.
        /// </summary>
        private Transform _goBoxEffect;
        private LJUILabel _labelBoxNum;
        private LJUILabel _labelKeyNum;

        private Animation _animation;
        private AnimationClip _animClip;

        private Mercenary2.Sound.LJSound _soundBox;

        /// <summary>
        /// The three cached data objects are filled one by one by OnDataQuery; FillData runs only
        /// once all three are set.
        /// </summary>
        private LJDtShop _shop;
        private LJDtShopSpecialCfg _shopSpecialCfg;
        private LJDtPlayerMe _dtPlayer;
        private ShopDiscount shopDiscount = new ShopDiscount();

        /// <summary>
        /// True from the moment an open request is picked up until the animation has finished;
        /// _timer counts seconds since then.
        /// </summary>
        private bool _isGain;
        private float _timer;

        public LJUIPanelLotteryMain(int id)
            : base(id)
        {

        }

        /// <summary>
        /// Finds the widgets, wires the buttons and registers OnDataChange for player and shop
        /// data; Destroy unregisters the same two handlers. The chest animation is set to not
        /// autoplay, play once and stop, so it stays idle until OnUpdate starts it. The clip is
        /// kept only for its length.
        /// </summary>
        public override void IntialValues()
        {
            _goBoxEffect = FindChild("bao_pp_01", cachedTransform);
            Transform transBox = FindChild("SG_XiangziYaoshi_01", cachedTransform);
            _animation = transBox.GetComponent<Animation>();
            _animation.playAutomatically = false;
            _animation.wrapMode = WrapMode.Once;
            _animation.Stop();
            _animClip = _animation.GetClip("SG_baoxiang_Animation");

            _labelBoxNum = FindWidget<LJUILabel>("LJUILabelQuantity");
            _labelKeyNum = FindWidget<LJUILabel>("LJULabelCount");

            LJUIButton btnClose = FindWidget<LJUIButton>("LJUIButtonClose");
            LJUIButton btnLookUp = FindWidget<LJUIButton>("LJUIButtonLookUp");
            LJUIButton btnOpen = FindWidget<LJUIButton>("LJUIButtonOpen");
            btnClose.AddMsgHandler(OnClickBtnBack);
            btnLookUp.AddMsgHandler(OnClickBtnShowList);
            btnOpen.AddMsgHandler(OnClickBtnOpenLottery);

            LJUIButton btnBuyKey = FindWidget<LJUIButton>("LJUIButtonBuyKey");
            LJUIButton btnBuyBox = FindWidget<LJUIButton>("LJUIButtonBuyCase");
            btnBuyKey.AddMsgHandler(OnClickBtnKeyBuy);
            btnBuyBox.AddMsgHandler(OnClickBtnBoxBuy);

            _soundBox = new Mercenary2.Sound.LJSound();
            _soundBox.Load(170031, null);

            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtPlayerMe, OnDataChange));

            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtShop, OnDataChange));
        }

        /// <summary>
        /// Each showing asks again for player base and bag data, the special-shop config and mall
        /// info. The answers arrive in OnDataQuery in any order.
        /// </summary>
        public override void OnPanelShow()
        {
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnDataQuery, new LJDtPlayer.QPBase(), new LJDtPlayerMe.QPBag()));
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                  new LJMsgDtQuery(LJDataGlobal.IdDtCfgShopSpecial, OnDataQuery, new LJData.QPAll()));
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtQuery(LJDataGlobal.IdDtShop, OnDataQuery, new LJDtShop.QPMallInfo()));

            // When the mall reset state is set, a second mall query with Refresh = true follows
            // the plain one. Both answers go to OnDataQuery.
            if (LJResetManager.Instance.GetState(LJResetManager.ResetType.Mall))
            {
                LJDtShop.QPMallInfo qp = new LJDtShop.QPMallInfo();
                qp.Refresh = true;

                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                        new LJMsgDtQuery(LJDataGlobal.IdDtShop, OnDataQuery, qp));
            }
        }

        /// <summary>
        /// While the panel's scale animation is unfinished, this only sets delayDestroy and
        /// returns. Handlers are unregistered and fields cleared only on a call made after
        /// isScaleDone is true.
        /// </summary>
        public override void Destroy()
        {
            //清理工作
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }

            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtPlayerMe, OnDataChange));

            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtShop, OnDataChange));

            _labelBoxNum = null;
            _labelKeyNum = null;
            _animation = null;
            _dtPlayer = null;
            _soundBox = null;

            base.Destroy();

        }

        /// <summary>
        /// Polls the shared lottery flag each frame. Example with a 3-second clip: the effect and
        /// sound start at 1.7 s, and at 3 s the UI is re-enabled and the open request is sent.
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();
            if (LJUIDataLottery.Instance.IsHappenOpen)
            {
                // Clearing the flag at once means one open request starts exactly one animation;
                // Stop before Play restarts it from the beginning.
                LJUIDataLottery.Instance.IsHappenOpen = false;
                _animation.Stop();
                _animation.Play();
                _isGain = true;
                _timer = 0;
            }

            if (_isGain)
            {
                _timer += Time.deltaTime;
                if (_timer >= (_animClip.length - 1.3f))//播放特效
                {
                    // The threshold check is true on every later frame, so the activeSelf test
                    // keeps the effect and sound to one start per animation.
                    if (_goBoxEffect.gameObject.activeSelf == false)
                    {
                        NGUITools.SetActiveSelf(_goBoxEffect.gameObject, true);
                        _soundBox.Play();
                    }
                }

                if (_timer >= _animClip.length)
                {
                    _isGain = false;
                    // Pairs with the DisableUI call the open panel makes when the player confirms,
                    // so input stays blocked for the whole animation.
                    LJUIUtils.Instance.EnableUI();

                    //打开
                    LJDtPlayerMe.OPUseBagItem op = new LJDtPlayerMe.OPUseBagItem();
                    op.ItemId = 21002;
                    // The count comes from the open panel, which clamps it to at most 10, so the
                    // ushort cast has room.
                    op.Count = (ushort)LJUIDataLottery.Instance.MallBoxOpenCount;
                    LJGame.Instance.SendMessage(this, MsgTarget.Data,
                            new LJMsgDtOperation(LJDataGlobal.IdDtPlayerMe, op));
                }
            }
        }

        /// <summary>
        /// Returns early once cachedTransform is gone, because the handler can still fire while the
        /// panel is being torn down. A use-item result stores the drawn items for the award panel
        /// and opens it. A bag-change notice redraws the counts.
        /// </summary>
        private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            if (cachedTransform == null)
            {
                return;
            }

            if (data is LJDtPlayerMe)
            {
                for (int i = 0; i < changeParams.Count; ++i)
                {
                    LJDtOperationParam dtParam = changeParams[i];
                    if (dtParam is LJDtPlayerMe.OPUseBagItemRes)
                    {
                        LJDtPlayerMe.OPUseBagItemRes opRes = dtParam as LJDtPlayerMe.OPUseBagItemRes;
                        LJUIDataLottery.Instance.MallBoxRewardItems = opRes.Res.DrownItems;

                        LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.LotteryAward, true, true);

                    }
                    else if (dtParam is LJDtPlayerMe.OPBagChangeNotice)
                    {
                        FillData();
                    }
                }
            }
            else if (data is LJDtShop)
            {
                for (int i = 0; i < changeParams.Count; ++i)
                {
                    LJDtOperationParam dtParam = changeParams[i];
                    if (dtParam is LJDtShop.OPMallBuyRes)
                    {
                        LJDtShop.OPMallBuyRes op = dtParam as LJDtShop.OPMallBuyRes;
                        if (op.Res.GoodId == 1)
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Caches whichever data object answered. FillData runs only when all three are present,
        /// and it runs again on each later answer, such as the refreshed mall query.
        /// </summary>
        private void OnDataQuery(LJData data)
        {
            if (data is LJDtPlayerMe)
            {
                _dtPlayer = data as LJDtPlayerMe;
            }
            else if (data is LJDtShop)
            {
                _shop = data as LJDtShop;
            }
            else if (data is LJDtShopSpecialCfg)
            {
                _shopSpecialCfg = data as LJDtShopSpecialCfg;
            }

            if (_shopSpecialCfg != null && _shop != null && _dtPlayer != null)
            {
                FillData();
            }
        }

        /// <summary>
        /// 页面显示刷新数据和UI
        /// </summary>
        private void FillData()
        {
            if (cachedTransform == null)
            {
                return;
            }

            // A missing bag entry shows as "0" instead of being treated as an error; the key count
            // below follows the same rule.
            LJDtBagItem boxItem = _dtPlayer.GetBagItem(21002);
            if (boxItem == null)
            {
                _labelBoxNum.SetText("0");
            }
            else
            {
                _labelBoxNum.SetText(boxItem.Number.ToString());
            }

            LJDtBagItem keyItem = _dtPlayer.GetBagItem(21001);
            if (keyItem == null)
            {
                _labelKeyNum.SetText("0");
            }
            else
            {
                _labelKeyNum.SetText(keyItem.Number.ToString());
            }

            // Rebuilds the discount lists from the current special-shop operate, so a later
            // BuyItem works from the latest offer.
            shopDiscount.InitDiscount(_dtPlayer.GetOnlineOperate(LJOptTypeEnum.ShopSpecial));
        }

        public void OnClickBtnBack(object data)
        {
            LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.LotteryMain);
        }

        public void OnClickBtnShowList(object data)
        {
            LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.LotteryReward,true,true);
        }

        /// <summary>
        /// The chest check comes first, so a player with neither item sees only the chest error.
        /// Both counts are read from _dtPlayer, so this expects player data to have arrived
        /// already.
        /// </summary>
        public void OnClickBtnOpenLottery(object data)
        {
            if (CheckBoxKeepNum() == 0)
            {
                LJUIUtils.Instance.ShowUIErrorInfo(142);
                return;
            }
            else if (CheckKeyKeepNum() == 0)
            {
                LJUIUtils.Instance.ShowUIErrorInfo(143);
                return;
            }
            LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.LotteryOpen, true, true);
            NGUITools.SetActiveSelf(_goBoxEffect.gameObject, false);
        }

        public void OnClickBtnBoxBuy(object data)
        {
            // The chest button buys special-shop good 1, and the key button below buys good 2.
            UpsightSDK.Instance.lastDiaChangeType = "- ancient chest";
            BuyItem(1);
        }

        public void OnClickBtnKeyBuy(object data)
        {
            UpsightSDK.Instance.lastDiaChangeType = "- ancient chest key";
            BuyItem(2);
        }

        /// <summary>
        /// Folds a missing entry and a non-positive count into 0, so callers need only test for
        /// zero; CheckKeyKeepNum does the same for item 21001.
        /// </summary>
        private int CheckBoxKeepNum()
        {
            LJDtBagItem boxItem = _dtPlayer.GetBagItem(21002);
            if (boxItem == null || boxItem.Number <= 0)
            {
                return 0;
            }
            return boxItem.Number;
        }

        private int CheckKeyKeepNum()
        {
            LJDtBagItem keyItem = _dtPlayer.GetBagItem(21001);
            if (keyItem == null || keyItem.Number <= 0)
            {
                return 0;
            }
            return keyItem.Number;
        }

        /// <summary>
        /// Copies one special-shop good into the shared LJUIDataMall for the buy-confirm panel,
        /// then shows that panel. It does nothing if the config has no tab for goodsId.
        /// </summary>
        private void BuyItem(int goodsId)
        {
            LJDtShopSpecialTab _goodsTab = _shopSpecialCfg.GetTab(goodsId) as LJDtShopSpecialTab;
            if (_goodsTab == null)
            {
                return;
            }

            //已经购买的数量
            int alreadyBuyCount;
            // -1 marks a good with no purchase record; as the comment below says, the confirm
            // panel then shows no count.
            if(!_shop.Mall.BoxItemNums.TryGetValue(goodsId, out alreadyBuyCount))
            {
                alreadyBuyCount = -1;
            }

            // BuyMoney must hold at least two '|'-separated integers: cost type first, then
            // amount, e.g. "2|50" gives costType 2 and costValue 50.
            string[] moneyStr = _goodsTab.BuyMoney.Split('|');
            int costType = Convert.ToInt32(moneyStr[0]);
            int costValue = Convert.ToInt32(moneyStr[1]);

            //是否有特价
            LJOperate OnlineOperate = _dtPlayer.GetOnlineOperate(LJOptTypeEnum.ShopSpecial);
            float discount = shopDiscount.GetDiscount(OnlineOperate, goodsId, _goodsTab.ItemId, (LJItemTypeEnum)_goodsTab.ItemType);

            LJUIDataMall.Instance.ItemId = _goodsTab.ItemId;
            LJUIDataMall.Instance.ItemType = _goodsTab.ItemType;
            LJUIDataMall.Instance.BuyGoodsId = goodsId;       //购买项的唯一性
            LJUIDataMall.Instance.AlreadyBuyNum = alreadyBuyCount;       //已购买数量   -1 不显示数量  大于等于0 客户端显示可购买的数量 小于显示已购买数量
            LJUIDataMall.Instance.BuyCostType = costType;
            LJUIDataMall.Instance.BuyCostValue = costValue;

            LJUIDataMall.Instance.BuyIconId = _goodsTab.IconId;
            LJUIDataMall.Instance.BuyQuality = _goodsTab.Quality;
            LJUIDataMall.Instance.BuyName = _goodsTab.Name;
            LJUIDataMall.Instance.BuyDesc = _goodsTab.Desc;
            LJUIDataMall.Instance.ShopTab = _goodsTab;

            // Shown as modal and set to close automatically.
            LJMsgUIShow.MsgArg msgArg = new LJMsgUIShow.MsgArg();
            msgArg.IsModel = true;
            msgArg.IsCloseAuto = true;
            LJGame.Instance.SendMessage(this, MsgTarget.UI,
                                        new LJMsgUIShow((int)LJUIDefine.PanelId.BuyItemConfirm, msgArg));
        }
    }

    /// <summary>
    /// Records which goods a special-offer operate covers. InitDiscount must run on an operate
    /// before GetDiscount is asked about that same operate, because GetDiscount reads only the
    /// stored lists.
    /// </summary>
    public class ShopDiscount
    {
        private List<int> _discountTypes;
        private List<int> _discountItemIds;

        private List<int> _discountGoodsIndex; 

        public ShopDiscount()
        {
            _discountTypes = new List<int>();
            _discountItemIds = new List<int>();
            _discountGoodsIndex = new List<int>();
        }

        /// <summary>
        /// Always clears first, so null, empty or one-field Contents leave no discount targets.
        /// Otherwise the first field picks a list: 3 fills the item-id list, 5 the item-type list
        /// and 6 the goods-index list; any other value fills none. Example: "5|4|7" makes item
        /// types 4 and 7 eligible.
        /// </summary>
        public void InitDiscount(LJOperate onlineOperate)
        {
            _discountTypes.Clear();
            _discountItemIds.Clear();
            _discountGoodsIndex.Clear();

            if (onlineOperate == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(onlineOperate.Contents))
            {
                return;
            }

            string[] conents = onlineOperate.Contents.Split('|');
            if (conents.Length < 2)
            {
                return;
            }

            // Every field goes through Convert.ToInt32, so a non-numeric field throws after the
            // lists have already been cleared.
            int discountType = Convert.ToInt32(conents[0]);
            if (discountType == 3)
            {
                for (int i = 1; i < conents.Length; ++i)
                {
                    int itemType = Convert.ToInt32(conents[i]);
                    _discountItemIds.Add(itemType);
                }
            }
            if (discountType == 5)
            {
                for (int i = 1; i < conents.Length; ++i)
                {
                    int itemType = Convert.ToInt32(conents[i]);
                    _discountTypes.Add(itemType);
                }
            }

            if (discountType == 6)
            {
                for (int i = 1; i < conents.Length; ++i)
                {
                    int goodIndex = Convert.ToInt32(conents[i]);
                    _discountGoodsIndex.Add(goodIndex);
                }
            }
        }

        /// <summary>
        /// Returns the operate's Rate only while server time is strictly between BeginTime and
        /// EndTime. Outside that window, or with a null operate, it returns 0, meaning no discount.
        /// </summary>
        public float GetDiscount(LJOperate onlineOperate,int goodsIndex, int itemId, LJItemTypeEnum itemType)
        {
            if (onlineOperate == null)
            {
                return 0;
            }
            if (LJTime.ServerTime > onlineOperate.BeginTime && LJTime.ServerTime < onlineOperate.EndTime)
            {
                // Null Contents means the offer covers every good; an empty string is not null and
                // falls through to the list checks.
                if (onlineOperate.Contents == null)
                {
                    return onlineOperate.Rate;
                }

                // A match in any one of the three lists is enough.
                if (_discountTypes.Contains((int)itemType) ||
                    _discountItemIds.Contains(itemId) ||
                    _discountGoodsIndex.Contains(goodsIndex))
                {
                    return onlineOperate.Rate;
                }
                return 0;
            }
            return 0;
        }
    }
}
