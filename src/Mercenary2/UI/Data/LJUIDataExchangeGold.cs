/*
 * Holds the player's purchase and exchange counters for stamina and gold, and the item lists for
 * timed exchanges. Other code fills the public fields. Instance creates the object lazily and
 * replaces it once it reports IsDispose, so callers always get a live copy.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Data
{
  public class LJUIDataExchangeGold:LJUIData
  {
    private static LJUIDataExchangeGold handler=null;
    /// <summary>
    /// The disposed check runs before the null check, so a disposed handler is dropped and a new
    /// one is built in the same call.
    /// </summary>
    public static LJUIDataExchangeGold Instance
    {
      get
      {
        if(handler!= null && handler.IsDispose)
        {
          handler = null;
        }
        if (handler == null)
        {
          handler = new LJUIDataExchangeGold();
        }
        return handler;
      }
    }

    public ushort buyPhysicalMoney=new ushort();//购买体力花费钻石数 
    public int buyPhysicalTime;//已购买体力次数 
    public ushort physical=new ushort();//当前玩家体力 
    public int vipMax;//剩余可兑换金币次数 

    public int buyGoldTime;     //已购买金币次数
    public int buyGoldTimeNow;   //已购买金币次数(当前vip等级)
    public ushort buyGoldMoneyNex;   //购买下次金币花费的钻石数 
    public int exchangeGoldNex;      //下次购买+体力数
    public int nowVipExchangeTime;   //当前的vip等级可金行兑换金币的次数
    public int maxVipExchangeTime;   //当前（account）最高vip等级 可以金行兑换金币的次数
    public int nowDiaLeftExcTime;//剩余可用钻石兑换金币次数
    public List<LJDtPlayerMe.LJExchangeItem> exchangeItems; //限时兑换所需物品，这个只在小游戏中使用
    public List<int> tabNum;//完成限时挑战几次成功的记录，这个只在小游戏中使用
    public List<LJExchangeInfo> resultItems; //最终兑换获得的物品
    public DateTime? refreshTime;  //服务器刷新时间
    /// <summary>
    /// Only tabNum and resultItems are created here, so exchangeItems stays null until something
    /// assigns it. refreshTime starts at a fixed past date rather than null.
    /// </summary>
    public LJUIDataExchangeGold()
    {
      tabNum = new List<int>();
      resultItems = new List<LJExchangeInfo>();
      refreshTime = new DateTime(1990, 10, 14);
    }
  }
}
