/*
 * Arena fight data. One PartArenaFight is registered for the fight request, its result and the
 * finish signal, so all three reach the same part, and the public methods forward to LJData's
 * routing. The part sends the fight request through netMgr. On a result it writes rank-up values
 * for the arena UI and records the fight in the arena data it requested when it was built.
 */
using Cymevel.Mercenary2.Data.Net;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Cymevel.Mercenary2.Data.ProtectedData
{
    public class LJPDtArenaFight : LJData, LJIPDtNet, LJIProtectedData
    {
        public LJPDtArenaFight()
        {
            PartArenaFight part = new PartArenaFight( this );
            parts[typeof( LJDtArena.QPArenaFight )] = part;
            parts[typeof( LJDtArena.OPArenaFightResult )] = part;
            parts[typeof( LJDtArena.OPArenaQueryFinish )] = part;
        }

        /// <summary>
        /// Must be called before a fight query, because the part sends its request through this
        /// netMgr.
        /// </summary>
        public void SetNetManager( LJNetManager netMgr )
        {
            this.netMgr = netMgr;
        }

        public void Query( List<LJDtQueryParam> queryParams, DataQueryHandler queryHandler )
        {
            QueryImp( queryParams, queryHandler );
        }

        public void SetQueryResult( List<LJDtOperationParam> operationParams )
        {
            SetQueryResultImp( operationParams );
        }

        public void Change( List<LJDtOperationParam> operationParams )
        {
            ChangeImp( operationParams );
        }

        public void SetChangeResult( List<LJDtOperationParam> operationParams )
        {
            SetChangeResultImp( operationParams );
        }

        public void AddChangeHandler( DataChangeHandler handler )
        {
            AddChangeHandlerImp( handler );
        }

        public void DelChangeHandler( DataChangeHandler handler )
        {
            DelChangeHandlerImp( handler );
        }

        protected class PartArenaFight : Part
        {
            LJPDtArena _dtArena;

            LJPDtArenaFight _dtArenaFight;

            public PartArenaFight( LJData data ) : base( data )
            {
                _dtArenaFight = data as LJPDtArenaFight;
                if ( _dtArena == null )
                {
                    // Asks for the arena data when the part is built; OnDataQuery stores it for
                    // later results.
                    LJGame.Instance.SendMessage( this, MsgTarget.Data,
                        new LJMsgDtQuery( LJDataGlobal.IdDtArena, OnDataQuery, new LJDtArena.QPArenaBase() ) );
                }
            }

            protected override void QueryImp( LJDtQueryParam param )
            {
                // Only QPArenaFight sends anything. The request carries the opponent's char id and
                // rank and the player's lineup hero ids.
                if ( param is LJDtArena.QPArenaFight )
                {
                    LJDtArena.QPArenaFight p = param as LJDtArena.QPArenaFight;
                    LJNetReqArenaFight req = new LJNetReqArenaFight();
                    req.CharId = p.CharId;
                    req.Rank = p.CharRank;
                    req.LineupHeroIds = p.MyFightHeroId;
                    _dtArenaFight.netMgr.SendRequest( req );
                }
            }


            protected override void SetQueryResultImp( LJDtOperationParam param )
            {
                LJPDtArena tempArena = _dtArena;
                if ( param is LJDtArena.OPArenaQueryFinish )
                {
                    // The finish signal resets the part to None, so the next fight query sends
                    // again. It also drops all waiting queries without calling their handlers.
                    state = StateEnum.None;
                    _dtArenaFight.waitingQueries.Clear( );
                }
                else if ( param is LJDtArena.OPArenaFightResult )
                {
                    LJDtArena.OPArenaFightResult p = param as LJDtArena.OPArenaFightResult;
                    // The rank-up panel shows only when Money is above 0. The rank gain is the
                    // stored player rank minus the challenger rank in the record, so 50 and 30
                    // give 20.
                    LJUIDataArena.Instance.IsShowRankUpPanel = p.Res.Money > 0;
                    LJUIDataArena.Instance.RankUpWinDiamond = p.Res.Money;
                    LJUIDataArena.Instance.RankUpNum = p.Res.RecordInfo.ChallengerRank;
                    LJUIDataArena.Instance.RankUpRank = tempArena.ArenaMyPlayerInfo.Rank - p.Res.RecordInfo.ChallengerRank;

                    tempArena.ArenFightInfo.RecordInfo = p.Res.RecordInfo;
                    LJPlayerSetting.Instance.ArenaRecordId = p.Res.RecordInfo.Id;
                    tempArena.ArenFightInfo.DefendHeroInfo = LJParsePlayerTools.ParsePlayer( p.Res.RecordInfo.DefenderWarCharInfo );
                    tempArena.ArenFightInfo.ChallengerHeroInfo = LJParsePlayerTools.ParsePlayer( p.Res.RecordInfo.ChallengerWarCharInfo );

                    // The old hero lists are cleared, then replaced by fresh conversions of the
                    // parsed player info.
                    if ( tempArena.ArenFightInfo.ChallengerHeros != null )
                        tempArena.ArenFightInfo.ChallengerHeros.Clear();
                    tempArena.ArenFightInfo.ChallengerHeros = tempArena.ConvertRecordHero( tempArena.ArenFightInfo.ChallengerHeroInfo );

                    if ( tempArena.ArenFightInfo.DefendHeros != null )
                        tempArena.ArenFightInfo.DefendHeros.Clear();
                    tempArena.ArenFightInfo.DefendHeros = tempArena.ConvertRecordHero( tempArena.ArenFightInfo.DefendHeroInfo );
                    // If either side's heroes could not be converted, the record is not stored and
                    // the part stays Querying, so waiting handlers do not run.
                    if ( tempArena.ArenFightInfo.ChallengerHeros == null || tempArena.ArenFightInfo.DefendHeros == null )
                        return;
                    tempArena.RecordData.Add( p.Res.RecordInfo );
                    // Keeps at most 10 records: when an eleventh is added, the oldest, at index 0,
                    // is dropped.
                    if ( tempArena.RecordData.Count > 10 )
                    {
                        tempArena.RecordData.RemoveAt( 0 );
                    }

                    // Once Queried, a later fight query is answered from this state unless it sets
                    // Refresh or a finish signal has reset the part.
                    OnSetQueryResult( );
                }
            }

            protected override void ChangeImp( LJDtOperationParam param )
            {

            }

            protected override void SetChangeResultImp( LJDtOperationParam param )
            {

            }

            void OnDataQuery( LJData data )
            {
                // Keeps the arena data returned by the query sent from the constructor; other data
                // types are ignored.
                if ( data is LJPDtArena )
                {
                    _dtArena = data as LJPDtArena;
                }
            }
        }
    }
}
