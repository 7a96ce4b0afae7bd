/*
 * Keeps pending recharge orders in memory, keyed by order id, and mirrors them to a tab-separated
 * file per server and user. It re-sends validation requests on a backoff schedule until the server
 * confirms an order or the order is given up. SetUserId must run first: it sets the file path and
 * loads stored orders, whose callbacks are not stored and stay null. AddOrderSucess adds an order
 * and saves at once. Update, on each call, sends due requests, calls the fail callback when a
 * round of sends runs out, and drops confirmed or lost orders; orders polled on too many days are
 * reported through SendOrderLose and dropped once the server answers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using UnityEngine;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;


namespace Cymevel.Mercenary2.Recharge
{
    public class LJRechargeOrderManager
    {
        public const string OrderServerPix="Order_";
        /// <summary>
        /// Cap on PollTimes, the number of days an order has been polled; AddOrderSucess also uses
        /// it as a new order's send limit.
        /// </summary>
        public const int TotalPollTimes = 3;
        private Dictionary<string, OrderInfo> orderList;
        /// <summary>
        /// PollTimes counts the days the order was polled, DayRollTime counts the rounds started
        /// today, Times counts the sends in the current round, and TotalTimes caps Times.
        /// CallHandler and FailHandler are never persisted.
        /// </summary>
        public class OrderInfo
        {
            public string OrderId;
            public string GoodId;
            public int PollTimes;
            public DateTime PreRollTime;
            public int Times;
            public int DayRollTime;
            public DateTime PreTime;
            public DateTime NextSendTime;
            public DataQueryHandler CallHandler;
            public DataQueryHandler FailHandler;
            public int TotalTimes;
            //轮循次数过期了
            public bool IsLose;
            public bool IsSucess;

            public bool IsPause;           
            public string Receipt;
            public string ProductId ;
            /// <summary>
            /// Eight tab-separated fields, in the order LoadLoacl reads them back; GoodId, the
            /// handlers and the flags are not written.
            /// </summary>
            public string GetString()
            {
                return string.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}", OrderId, PollTimes, PreRollTime.ToString("yyyy-MM-dd HH:mm:ss"),Times,
                    PreTime.ToString("yyyy-MM-dd HH:mm:ss"),DayRollTime,ProductId,Receipt);
            }
        }


        /// <summary>
        /// Delays in seconds, indexed by the send count after it is incremented; the last entry is
        /// reused once the count passes the end.
        /// </summary>
        public static List<int> OrderSendStepTimes;
        private static SortedList<int,int> dayPollTimes;

        private string OrderFilePath;

        /// <summary>
        /// Ten steps: 2, 2, 4, 6, 10, 60, 120, 300, 1800, 3600. dayPollTimes maps the rounds
        /// already run today to a send limit: 0 → 10, 3 → 8, 6 → 7, 9 → 5.
        /// </summary>
        static LJRechargeOrderManager()
        {
            List<int> mtimes=new List<int>();
            mtimes.Add(2);
            mtimes.Add(2);
            mtimes.Add(4);
            mtimes.Add(6);
            mtimes.Add(10);
            mtimes.Add(60);
            mtimes.Add(120);
            mtimes.Add(300);
            mtimes.Add(1800);
            mtimes.Add(3600);
            OrderSendStepTimes = mtimes;

            dayPollTimes = new SortedList<int, int>();
            dayPollTimes[0] = OrderSendStepTimes.Count;
            dayPollTimes[3] = OrderSendStepTimes.Count - 2;
            dayPollTimes[6] = OrderSendStepTimes.Count - 3;
            dayPollTimes[9] = 5;
        }
        public LJRechargeOrderManager()
        {
            orderList = new Dictionary<string, OrderInfo>();
        }

        public string UserId { get; private set; }
        public string ChannelId { get; private set; }

        public int ServerId { get; private set; }

        /// <summary>
        /// Rebuilds orderList from OrderFilePath; a missing file leaves the list empty. Open and
        /// parse errors are wrapped and rethrown to the caller of SetUserId.
        /// </summary>
        private void LoadLoacl()
        {
            DateTime curTime = DateTime.Now;
            if (!File.Exists(OrderFilePath))
            {
                return;
            }
            StreamReader sr = null;
            try
            {
                sr = File.OpenText(OrderFilePath);
            }
            catch (System.Exception ex)
            {
                if (ex.InnerException != null)
                {
                    throw new Exception(ex.InnerException.Message, ex.InnerException);
                }
                throw new Exception("Error ", ex);
            }
            if (sr == null)
            {
                return;
            }



            try
            {
                string line;

                while ((line = sr.ReadLine()) != null)
                {
                    OrderInfo Info = new OrderInfo();
                    // Each line needs all eight fields; a short line or a bad number throws and
                    // ends the whole load.
                    string[] result = line.Split('\t');
                    Info.OrderId = result[0];
                    Info.PollTimes = int.Parse(result[1]);
                    Info.PreRollTime = LJStringConverter.StringToValue<DateTime>(result[2]);
                    Info.Times = int.Parse(result[3]);
                    Info.PreTime = LJStringConverter.StringToValue<DateTime>(result[4]);
                    Info.DayRollTime = int.Parse(result[5]);
                    Info.ProductId = result[6];
                    Info.Receipt = result[7];
                    Info.TotalTimes = OrderSendStepTimes.Count;
                    // A record last rolled on an earlier date starts a new day: with DayRollTime
                    // at 0, the next Update counts another poll day in PollTimes. A record from
                    // today keeps its round count, which sets the limit through GetEveryTime and,
                    // above 100, pauses the order for this session.
                    if (Info.PreRollTime.Date != curTime.Date)
                    {
                        Info.DayRollTime = 0;
                    }
                    else
                    {
                        Info.TotalTimes = GetEveryTime(Info.DayRollTime);
                        if (Info.DayRollTime > 100)
                        {
                            Info.IsPause = true;
                        }
                    }
                    // Times restarts on every load, so each session begins a new round.
                    Info.Times = 0;//重取次数,进入游戏时

                    // PreTime is when the order was added, usually long past, so loaded orders are
                    // due on the first Update.
                    Info.NextSendTime = Info.PreTime.AddSeconds(2);
                    // Add throws on a repeated order id, and the catch turns that into a load
                    // failure.
                    orderList.Add(Info.OrderId, Info);
                }

                // Close the stream.
                sr.Close();
            }
            catch (System.Exception ex)
            {
                if (ex.InnerException != null)
                {
                    throw new Exception(ex.InnerException.Message, ex.InnerException);
                }

                throw new Exception("Error ", ex);
            }
        }

        /// <summary>
        /// With no orders left, the file is deleted. Otherwise it is rewritten from scratch with
        /// every order not yet lost or confirmed. Orders in removeList are still written, since
        /// they only become lost once the server answers SendOrderLose.
        /// </summary>
        private void StoryLocal(List<string> removeList)
        {
            if (orderList.Count == 0)
            {
                if (!File.Exists(OrderFilePath))
                {
                    return;
                }
                try
                {
                    File.Delete(OrderFilePath);
                }
                catch (System.Exception ex)
                {
                    if (ex.InnerException != null)
                    {
                        throw new Exception(ex.InnerException.Message, ex.InnerException);
                    }

                    throw new Exception("Error ", ex);
                }
                return;
            }
            StringBuilder content = new StringBuilder();
            foreach (OrderInfo info in orderList.Values)
            {
                if (info.IsLose || info.IsSucess)
                {
                    continue;
                }
                content.AppendLine(info.GetString());
                if (removeList.Contains(info.OrderId))
                {
                    SendOrderLose(info);
                }
            }

            using (FileStream fileStream = new FileStream(OrderFilePath, FileMode.Create, FileAccess.Write))
            {
                using (StreamWriter writer = new StreamWriter(fileStream))
                {
                    writer.Write(content.ToString());
                    writer.Flush();
                }
            }
        }

        /// <summary>
        /// Returns the value for the largest key not above dayPollTime. Example: 4 → 8, 7 → 7, 12 →
        /// 5. Only a negative input finds no key and falls back to the full step count.
        /// </summary>
        private int GetEveryTime(int dayPollTime)
        {
            int result = 0;
            foreach (var pollTime in dayPollTimes)
            {
                if (dayPollTime < pollTime.Key)
                {
                    break;
                }
                result = pollTime.Value;
            }
            if (result == 0)
            {
                result = OrderSendStepTimes.Count;
            }
            return result;
        }

        /// <summary>
        /// Does nothing without a user or without orders. For each due order it updates the
        /// counters, picks the next delay and sends a validation request, then saves the file if
        /// any counter or flag changed.
        /// </summary>
        public void Update()
        {
            if (string.IsNullOrEmpty(UserId) || orderList.Count == 0)
            {
                return;
            }

            List<string> removeList = new List<string>();
            List<string> successRemove = new List<string>();
            bool isChanged = false;

            DateTime curTime = DateTime.Now;
            foreach (OrderInfo info in orderList.Values)
            {

                // Confirmed or lost orders are collected and removed after the loop, because
                // removing entries from the dictionary while enumerating its values would throw.
                if (info.IsSucess || info.IsLose)
                {
                    successRemove.Add(info.OrderId);
                    isChanged = true;
                    continue;
                }
                if (info.IsPause)
                {
                    continue;
                }

                //未到时间
                if (curTime < info.NextSendTime)
                {
                    continue;
                }
                //到了最大时间
                if (info.Times > info.TotalTimes)
                {
                    continue;
                }
                //轮循次数过期 超过了最大轮循次数
                if (info.PollTimes > TotalPollTimes)
                {
                    removeList.Add(info.OrderId);
                    isChanged = true;
                    info.IsPause = true;
                    continue;
                }

                // DayRollTime is 0 for a new order, or for one whose stored roll date was not
                // today, so PollTimes rises once per day.
                if (info.DayRollTime == 0)//每日的第一次
                {
                    info.PreRollTime = curTime;
                    info.PollTimes++;
                    isChanged = true;
                }
                // Times is 0 only at the start of a round, so DayRollTime counts the rounds
                // started each day.
                if (info.Times == 0)//每次的第一次
                {
                    info.DayRollTime++;
                    isChanged = true;
                }
                // Trace for a new order with TotalTimes 3: sends happen at Times 1, 2, 3 and 4,
                // followed by delays of 2, 4, 6 and 10 seconds. The fourth send also runs the fail
                // handler, and after it, Times 4 > 3 stops the round.
                if (info.Times == info.TotalTimes)
                {
                    isChanged = true;

                    if (info.FailHandler != null)
                    {
                        LJDtVipPay mdata = new LJDtVipPay();
                        mdata.orderNotice.OrderId = info.OrderId;
                        info.FailHandler(mdata);
                    }


                }
                //获取下次的时间
                info.Times++;
                if (OrderSendStepTimes.Count > info.Times)
                {
                    info.NextSendTime = curTime.AddSeconds(OrderSendStepTimes[info.Times]);
                }
                else
                {
                    info.NextSendTime = curTime.AddSeconds(OrderSendStepTimes[OrderSendStepTimes.Count-1]);
                }
                SendOrderVaild(info);
            }
            foreach (string orderId in successRemove)
            {
                orderList.Remove(orderId);
            }
            if (isChanged)
            {
                StoryLocal(removeList);
            }
        }

        /// <summary>
        /// Each request carries the current send count and asks for a fresh query; replies go to
        /// OnRechageResult.
        /// </summary>
        private void SendOrderVaild(OrderInfo orderInfo)
        {
            LJDtVipPay.QPRechargeVaildReq req = new LJDtVipPay.QPRechargeVaildReq();
            req.channelId = ChannelId;
            req.orderId = orderInfo.OrderId;
            req.receipt = orderInfo.Receipt;
            req.productid = orderInfo.ProductId;
            req.times = orderInfo.Times;
            req.Refresh = true;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtVipPay, OnRechageResult, req));
        }

        /// <summary>
        /// Asks the server to log the order as failed; the reply marks it lost through
        /// OnOrderLoseResult. It also reports a polling failure to Upsight.
        /// </summary>
        private void SendOrderLose(OrderInfo orderInfo)
        {
            LJDtVipPay.QPRechargeFailLogReq req = new LJDtVipPay.QPRechargeFailLogReq();
            req.orderId = orderInfo.OrderId;
            req.goodId = orderInfo.GoodId;
            req.otherData = string.Empty;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtVipPay, OnRechageDeleteOrderResult, req));
            UpsightSDK.Instance.ErrorUpload("server", UpsightSDK.CrashType.bill_polling_failed);
        }
        private void OnRechageDeleteOrderResult(LJData data)
        {
            if (data is LJDtVipPay)
            {
                LJDtVipPay mData = data as LJDtVipPay;
                OnOrderLoseResult(mData.rechargeFaildLog.FaildOrderId);
            }
        }

        /// <summary>
        /// A lost order is removed from memory, and left out of the file, on the next Update.
        /// </summary>
        public void OnOrderLoseResult(string orderId)
        {
            OrderInfo info;
            if (!orderList.TryGetValue(orderId, out info))
            {
                return;
            }
            if (info == null)
            {
                return;
            }
            info.IsLose = true;
        }

        /// <summary>
        /// The first element of the notice data is the order id. Unknown and already confirmed
        /// orders are ignored. Result codes other than 1 or 462 leave the order pending, so polling
        /// goes on.
        /// </summary>
        public void OnRechageResult(LJData data)
        {
            if (data is LJDtVipPay)
            {
                LJDtVipPay mData = data as LJDtVipPay;
                LJDtVipPay.RechargeVaildNotice RVNotice = mData.rechargeVaildNotice;
                List<string> lsString = LJStringConverter.StringToList<string>(RVNotice.Data);
                string orderid = lsString[0];
                OrderInfo info;
                if (!orderList.TryGetValue(orderid, out info))
                {
                    return;
                }
                if (info.IsSucess)
                {
                    return;
                }

                if (RVNotice.result == 1 || RVNotice.result == 462)
                { //工行联动没调用接口会出现462错误.
                    info.IsSucess = true;
                    if (info.CallHandler != null)
                    {
                        info.CallHandler(data);
                    }
                }
            }

        }

        /// <summary>
        /// The same server, user and channel is a no-op. Otherwise the orders in memory are
        /// discarded without saving and replaced by the file for the new pair; for example, server
        /// 5 and user "abc" load "5_abc.dat" under persistentDataPath.
        /// </summary>
        public void SetUserId(int serverId,string userId ,string channelId )
        {
            if (ServerId == serverId && UserId==userId && ChannelId == channelId)
            {
                return;
            }
            orderList.Clear();
            ServerId = serverId;
            UserId = userId;
            ChannelId=channelId;
            OrderFilePath=Application.persistentDataPath+"/"+string.Format("{0}_{1}.dat",serverId,userId);
            LoadLoacl();
        }

        /// <summary>
        /// Only clears UserId, so Update returns early; orders stay in memory until SetUserId
        /// reloads them.
        /// </summary>
        public void Leave()
        {
            UserId = string.Empty;
        }

        /// <summary>
        /// Replaces any order with the same id. The first validation goes out 2 seconds later, and
        /// TotalTimes set to TotalPollTimes gives four sends in the first round, as traced in
        /// Update. The file is saved at once, which needs the OrderFilePath set by SetUserId.
        /// </summary>
        public void AddOrderSucess(string order,DataQueryHandler callHandler, DataQueryHandler failHandler, string receipt,string productId)
        {
            DateTime curTime = DateTime.Now;
            OrderInfo orderInfo = new OrderInfo { OrderId = order,PreTime=curTime,Receipt=receipt,ProductId=productId};
            orderInfo.IsLose = false;
            orderInfo.NextSendTime = orderInfo.PreTime.AddSeconds(2);
            orderInfo.TotalTimes = TotalPollTimes;
            orderInfo.PollTimes = 0;//进入游戏时候先重置轮循次数
            orderInfo.PreRollTime = curTime;

            orderInfo.CallHandler = callHandler;
            orderInfo.FailHandler = failHandler;
            orderList[orderInfo.OrderId] = orderInfo;
            StoryLocal(new List<string>());
        }
    }
}
