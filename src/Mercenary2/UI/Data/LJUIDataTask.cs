/*
 * Keeps task-screen state in one lazily built shared instance; Instance swaps in a fresh default
 * one once the old one reports it is disposed.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Data
{
    /// <summary>
    /// 任务界面数据
    /// </summary>
    public class LJUIDataTask : LJUIData
    {
       public LJTaskEventTypeEnum TaskEventType;

       //本次关卡掉落的掉落id
       public int DropId = 0;

       public int RewardHeroQuality = 1;
       private static LJUIDataTask handler = null;
       public static LJUIDataTask Instance
       {
           get
           {
               // Dropping a disposed instance first lets the next check rebuild it.
               if ( handler != null && handler.IsDispose )
                   handler = null;
               if ( handler == null )
               {
                   handler = new LJUIDataTask();
               }
               return handler;
           }
       }
    }
}
