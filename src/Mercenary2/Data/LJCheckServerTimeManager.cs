/*
 * Asks the login data for the server's clock and passes the answer to LJTime, so the game can run
 * on server time. One lazily created instance serves all callers. CheckTime sends the query
 * through the game's message system, and OnGetServerTime receives the result.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using System;

namespace Cymevel.Mercenary2.Data
{
    public class LJCheckServerTimeManager
    {
        public LJCheckServerTimeManager()
        {
        }

        private static LJCheckServerTimeManager _handler = null;
        public static LJCheckServerTimeManager Instance
        {
            get
            {
                if ( _handler == null )
                {
                    _handler = new LJCheckServerTimeManager();
                }
                return _handler;
            }
        }

        public void CheckTime()
        {
            LJDtLogin.QPCheckServerTime queryParam = new LJDtLogin.QPCheckServerTime();
            // Refresh asks the data to fetch again instead of returning a result it already holds.
            queryParam.Refresh = true;
            queryParam.ClientTime = DateTime.Now.Ticks;
            LJGame.Instance.SendMessage( this, MsgTarget.Data,
                    new LJMsgDtQuery( LJDataGlobal.IdDtLogin, OnGetServerTime, queryParam ) );
        }

        void OnGetServerTime( LJData data )
        {
            LJDtLogin tempData = data as LJDtLogin;
            // Results of any other data type are ignored.
            if ( tempData == null )
            {
                return;
            }
            LJTime.SetServerTime( DateTime.FromBinary( tempData.ServerTime ) );
        }
    }
}
