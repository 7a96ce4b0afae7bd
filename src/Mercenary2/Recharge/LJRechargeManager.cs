/*
 * Drives in-game purchases. An order-request message starts a payment through the login SDK, and
 * the SDK's success callback hands the order id to LJRechargeOrderManager, which keeps asking the
 * server to validate it. Product name, totals and good id from the last order request are kept in
 * fields that the success path later reads for analytics and for the pay-time notice, so each
 * purchase relies on HandleGenerateOrderMsg having run first for that product. The inited flag is
 * set only by the first HandleMsg call, and Update polls the order manager only after that. A
 * modal processing panel is shown while validation runs and is hidden by the result or failure
 * callback.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.TalkingDataShareSdk;
using UnityEngine;
using System;
using System.Collections.Generic;
namespace Cymevel.Mercenary2.Recharge
{
    /// <summary>
    /// 充值协助管理类
    /// </summary>
    public class LJRechargeManager : IMsgHandler
    {
        /// <summary>
        /// PlayerPrefs key under which GetMacAddress caches its value.
        /// </summary>
        private const string MacAddressPrefs="MacAddressPrefs";
		// 生成订单消息的日志参数
        private int mTDproductTotal;
        /// <summary>
        /// Taken from the order message; SendRechargeVaild reports it to Upsight unchanged and to
        /// AppsFlyer divided by 100.
        /// </summary>
        private float mDollarTotal;
        /// <summary>
        /// Good id of the order in progress; OnRechargeResult clears it after sending the pay-time
        /// notice once.
        /// </summary>
        private string mGoodID = String.Empty;
        private string mTDproductName = String.Empty;
        private string mCharId = String.Empty;
		OnRechargeFail mFailCB;
        
        private LJRechargeOrderManager orderManager;
        private bool inited;
        private LJDtPlayerMe playerMe;
        private LJRechargeManager()
        {
            orderManager = new LJRechargeOrderManager();
        }

        /// <summary>
        /// Created by Instance on first access; the private constructor means no other code can
        /// create a second manager.
        /// </summary>
        private static LJRechargeManager mHandler = null;

        public static LJRechargeManager Instance
        {
            get
            {
                if (mHandler == null)
                {
                    mHandler = new LJRechargeManager();
                }
                return mHandler;
            }
        }

		/// <summary>
		/// Returns the value cached under MacAddressPrefs when it is non-empty. Otherwise it asks
		/// LJAndroidUtil on Android and stores whatever comes back. On other platforms it stores
		/// and returns an empty string, so the lookup repeats on every call.
		/// </summary>
		public string GetMacAddress()
		{
			string result=string.Empty;
			result=PlayerPrefs.GetString(MacAddressPrefs);
			if(!string.IsNullOrEmpty(result))
			{
				return result;
			}
			if(Application.platform==RuntimePlatform.Android)
			{
            	result=LJAndroidUtil.GetMacAddress();
			}
			PlayerPrefs.SetString(MacAddressPrefs,result);
			return result;
		}

        /// <summary>
        /// Returns true whether or not inited is set, and never sets it.
        /// </summary>
        public bool Initialize()
        {
            if (inited)
            {
                return true;
            }


            return true;
        }

        /// <summary>
        /// The chanelId argument is overwritten with a fixed literal before use, so every caller
        /// ends up with the same channel. The order manager reloads its stored orders only when the
        /// server, char id or channel changes.
        /// </summary>
        public void Init(int serverId, string charId,  string chanelId)
        {
            mCharId = charId;
            chanelId = "213702000";
            orderManager.SetUserId(serverId, charId, chanelId);
        }

        /// <summary>
        /// Nothing is polled until the first HandleMsg call has set inited.
        /// </summary>
        public void Update()
        {
            if (inited)
            {
                orderManager.Update();
            }
        }

        /// <summary>
        /// Clears the order manager's user id, which makes its Update return early until Init runs
        /// again.
        /// </summary>
        public void Leave()
        {
            if (orderManager != null)
            {
                orderManager.Leave();
            }
        }



        
        /// <summary>
        /// The very first message only sets inited and is dropped, whatever its type. Later
        /// LJMsgGenerateOrder messages start a payment; every other type does nothing here.
        /// </summary>
        public void HandleMsg(object sender, LJMsgArgs arg)
        {
            if (!inited)
            {
                inited = true;
                return;
            }

            if (arg == null)
            {
                return;
            }

            if (arg is LJMsgGenerateOrder)
            {
                HandleGenerateOrderMsg(sender, arg as LJMsgGenerateOrder);
            }
            else if (arg is LJMsgRechargeVaild)
            {
            }
        }
        /// <summary>
        /// Product data is stored before the payment starts because OnBuySucess receives only an
        /// order id. It then relies on mGoodID and the totals kept here.
        /// </summary>
        private void HandleGenerateOrderMsg(object sender, LJMsgGenerateOrder arg)
        {
            if (arg.Msg == null)
            {
                return;
            }
		 	mTDproductName = arg.Msg.productName;
            mTDproductTotal = arg.Msg.total;
            mDollarTotal = arg.Msg.totalDollar;
            mGoodID = arg.Msg.productId;

            OnMface360Pay(arg);

            mGoodID = arg.Msg.productId;
            _ShowChargePanel = arg.Msg.showChargePanel;
        }
        /// <summary>
        /// Builds a pipe-separated passthrough string from the server id, channel, char id, a fixed
        /// literal and the device id, then calls SDKScript.pay with OnBuySucess as the callback. If
        /// there is no server data for the selected index it returns without paying, so the "1"
        /// default is never sent.
        /// </summary>
        private void OnAndroidPay(LJMsgGenerateOrder arg)
        {
            int index = LJUIDataLoginMain.Instance.selServerIndex;
            ServerData serverData = LJUIDataLoginServer.Instance.GetServerData(index);
            string serverId = "1";
            if (serverData != null)
            {
                serverId = serverData.Id.ToString();
            }
            else
            {
                return;
            }

            string cpprivate = serverId + "|" + SDKScript.Channel + "|" + SDKScript.charId + "|" + "192.168.0.1" + "|" + SystemInfo.deviceUniqueIdentifier;
            SDKScript.pay(
                        arg.Msg.productCount,		//购买数量
                        arg.Msg.total,		//总价格
                        arg.Msg.productId,		//产品ID
                        arg.Msg.productName,		    //物品名称
                        SDKScript.charId,		    //角色ID
                        SDKScript.charName,		//角色名
                        serverId,		//服务器ID
                        cpprivate,		//透传参数.
                        this.OnBuySucess
                    );

        }

        /// <summary>
        /// SDK 生成订单请求
        /// </summary>
        /// <param name="arg"></param>
        private void OnJoyoPay(LJMsgGenerateOrder arg)
        {
            // Looks for the SDK component on the UI camera; without it the method does nothing.
            // The success and failure callbacks are registered before the purchase so the SDK can
            // report back. The passthrough string has the same shape as in OnAndroidPay, but the
            // channel comes from the SDK's user info.
            LJJoyoShareSDK joyoSDK = UICamera.mainCamera.transform.GetComponent<LJJoyoShareSDK>();

            if (joyoSDK != null)
            {
                joyoSDK.setOnBuySuccessCallBack(OnBuySucess);
                joyoSDK.SetOnBuyFailedCallBack(SendRechargeFail);
                int index = LJUIDataLoginMain.Instance.selServerIndex;
                ServerData serverData = LJUIDataLoginServer.Instance.GetServerData(index);
                string serverId = "1";
                if (serverData != null)
                {
                    serverId = serverData.Id.ToString();
                }
                else
                {
                    return;
                }
                string cpprivate = serverId + "|" + LJJoyoShareSDK.userInfo.channelID + "|" + SDKScript.charId + "|" + "192.168.0.1" + "|" + SystemInfo.deviceUniqueIdentifier;
                LJJoyoShareSDK.BuyProduct(
                    arg.Msg.productId,                 //产品ID
                    arg.Msg.productName,            //物品名称
                    arg.Msg.productCount,           //购买数量
                    arg.Msg.total,                  //总价格
                    cpprivate                       //透传参数
                    );
            }
        }
        /// <summary>
        /// Does nothing when MfaceLoginMgr.Instance is null. The product id must be integer text,
        /// because int.Parse throws otherwise.
        /// </summary>
        private void OnMface360Pay(LJMsgGenerateOrder arg)
        {
            if (MfaceLoginMgr.Instance != null)
            {
                MfaceLoginMgr.Instance.SetOnPaySuccessCallBack(OnBuySucess);

                // Despite its name, this holds the value from GetMacAddress, and it becomes the
                // last field of the request string.
                string chanelId = GetMacAddress();
                string platformId = LJGlobal.SaveServerId.ToString();
                string charId = SDKScript.charId;
                mTDproductName = arg.Msg.productName;
                mTDproductTotal = arg.Msg.total;
                mGoodID = arg.Msg.productId;
                int goodId = int.Parse(mGoodID);
                string exParam = string.Empty;

                exParam = "213702000";
                string memberNum = LJUIDataLoginMain.Instance.mfaceAcount.data.MemberIDN;
                
                // A fresh GUID placed before the member number makes the user name field unique on
                // every request, even for repeated purchases by one member.
                string userName = Guid.NewGuid().ToString() + memberNum;

                // Pipe-separated fields in a fixed order: the leading literal, user name, good id,
                // member number, the reserve field and the cached device value.
                string purequest = string.Format("137|{0}|{1}|{2}|{3}|{4}",
                    userName,
                    mGoodID,
                    memberNum,
                    exParam,//备用字段
                    chanelId);
                MfaceLoginMgr.StartPay(platformId, charId, goodId, purequest);
            }
            
        }
        

        /// <summary>
        /// 充值成功回调
        /// </summary>
        /// <param name="order"></param>
        public void OnBuySucess(string order)
        {
            string chanelId = String.Empty;
            chanelId = "213702000";
            // Uses the good id of the last order request as the product id and an empty receipt;
            // only the order id comes from the SDK.
            SendRechargeVaild(chanelId, order, String.Empty, mGoodID);
        }

        private void OnGenerateOrderResult(LJData data)
        {
            if (data is LJDtVipPay)
            {
                LJDtVipPay mData = data as LJDtVipPay;
            }
        }

        public void OnDataQueried(LJData data)
        {
            if (data is LJDtVipPay)
            {
            }
            if (data is LJDtPlayerMe)
            {
            }
            if(playerMe!=null)
            {
            }
        }

        private bool _ShowChargePanel=true;
        /// <summary>
        /// Hands the order to the order manager, which polls the server. It calls OnRechargeResult
        /// on confirmation, or OnReachargeFail when a round of sends runs out. The analytics calls
        /// read the fields set by the last order request, and mTDproductTotal is sent as both the
        /// amount and the virtual currency amount.
        /// </summary>
        public void SendRechargeVaild(string channelId,string orderId, string receipt ="",string productId = "")
        {
            orderManager.AddOrderSucess(orderId, OnRechargeResult, OnReachargeFail, receipt, productId);

            LJTalkingDataShareSdkScript.Instance.OnChargeRequest(orderId, mTDproductName, mTDproductTotal, "CNY", mTDproductTotal, "支付平台");
			UpsightSDK.Instance.RevenueTracking(productId, mDollarTotal);
			// Example: mDollarTotal 499 is sent as "4.99".
			LJAppsFlyer.Instance.SetEvent("purchase", (mDollarTotal/100f).ToString());
            // Makes the result and fail callbacks hide the panel, whatever the order message asked
            // for.
            _ShowChargePanel=true;
            LJMsgUIShow.MsgArg ms = new LJMsgUIShow.MsgArg();
            ms.IsModel = true;
			// The processing panel stays up until OnRechargeResult or OnReachargeFail hides it.
			LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((int)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.ProcessUI, ms));
        }

        public void SendRechargeFail()
        {
        }


        /// <summary>
        /// Linear search over the VIP pay items; an unknown good id is logged and gives 1, not 0.
        /// </summary>
        private int GetRmb(string goodid)
        {
            LJUIDataVip mData = LJUIDataVip.Instance;
            foreach (VipPayItem temp in mData.vipPayItemList)
            {
                if(temp.goodId==goodid)
                {
                    return temp.rmbCount;
                   }                
            }
            Debug.Log("not found goodid to rmb");
            return 1;
        }

        /// <summary>
        /// 充值验证失败
        /// </summary>
        /// <param name="data"></param>
        private void OnReachargeFail(LJData data)
        {
            // Run by the order manager when an order's send count reaches its round limit. Only
            // the blocking UI is released here; the order stays in the stored list for later
            // sessions.
            if (_ShowChargePanel)
            {
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIDisable(false, false));
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((int)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.ProcessUI));
            }
        }
        

        /// <summary>
        /// 充值完成
        /// </summary>

        /// <param name="data"></param>
        private void OnRechargeResult(LJData data)
        {
            // The order manager calls this only after matching the order id and seeing result 1 or
            // 462, and the same result test is repeated below.
            if (data is LJDtVipPay)
            {
                LJDtVipPay mData = data as LJDtVipPay;

                var mRNotice = mData.rechargeVaildNotice;

                var lsString = new List<string>();
                // The first element of the notice data is the order id, used as the analytics key.
                lsString = LJStringConverter.StringToList<string>(mRNotice.Data);
                Dictionary<string, object> OrderKey = new Dictionary<string, object>();
                OrderKey.Add("充值KEY", lsString[0]);

                if (mRNotice.result == 1 || mRNotice.result == 462)
                { //工行联动没调用接口会出现462错误.

                    // The empty check, with the clearing below, sends the pay-time notice at most
                    // once per order request, even if a second confirmation arrives.
                    if (!String.IsNullOrEmpty(mGoodID))
                    {
                        LJDtVipPay.LJVipPayTimesNotice vpTime = new LJDtVipPay.LJVipPayTimesNotice();
                        vpTime.payTime = mRNotice.payTime;
                        vpTime.goodId = mGoodID;
                        LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtVipPay, vpTime));
                        mGoodID = String.Empty;
                    }
                    
                    if (_ShowChargePanel)
                    {
                        LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIDisable(false, false));
                        LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((int)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.ProcessUI));
                    }
					LJTalkingDataShareSdkScript.Instance.OnChargeSuccess(lsString[0]);
                    // The first-pay event is sent only while LJUIDataVip still reports a first
                    // pay.
                    if(LJUIDataVip.Instance.firstPay)
                        LJTalkingDataShareSdkScript.Instance.OnEvent("120001-首冲礼包成功", OrderKey);
                }
            }

        }
    }
}
