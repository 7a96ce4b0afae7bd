/*
 * Base class for the game's data objects. Each object holds parts keyed by parameter type, and
 * each query, result or change parameter goes to the part registered for that parameter's exact
 * runtime type. A query is kept as a waiting entry that lists its matched parameters. When a
 * part's data is ready, the part reports through OnDataQueried, which removes its parameter from
 * the waiting entries, and an entry's handler runs once the entry is empty. Parts accept changes
 * only after they are queried, and change results go to the registered change handlers.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Data.Net;
using Cymevel.Mercenary2.UI.Data;
using System;
using System.Collections.Generic;

namespace Cymevel.Mercenary2.Data
{
    public abstract class LJData
    {
        /// <summary>
        /// One caller's pending query: the parameters whose parts have not yet reported, and the
        /// callback to run when none remain.
        /// </summary>
        protected class WaitingQuery
        {
            public WaitingQuery()
            {
            }

            public List<LJDtQueryParam> Params
            {
                get;
                set;
            }
            public DataQueryHandler Handler
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Query type with no fields. Config data registers its single part under this type, so a
        /// QPAll query loads the whole table.
        /// </summary>
        public class QPAll : LJDtQueryParam
        {
            public QPAll()
            {
            }
        }

        public LJNetManager netMgr;

        /// <summary>
        /// Lookup uses the parameter's exact runtime type, not inheritance. Several types may map
        /// to the same part.
        /// </summary>
        protected Dictionary<Type, Part> parts;

        protected List<WaitingQuery> waitingQueries;

        private DataChangeHandler changeHandler;

        public LJData()
        {
            parts = new Dictionary<Type, Part>();
            waitingQueries = new List<WaitingQuery>();
        }

        protected void QueryImp( List<LJDtQueryParam> queryParams, DataQueryHandler queryHandler )
        {
            WaitingQuery waiting = new WaitingQuery();
            // Only parameters with a registered part are kept. If none match, the handler is
            // called at once with this data and nothing is queued.
            waiting.Params = queryParams.FindAll( p => parts.ContainsKey( p.GetType( ) ) );
            waiting.Handler = queryHandler;
            if ( waiting.Params.Count < 1 )
            {
                if ( queryHandler != null )
                {
                    queryHandler( this );
                }
                return;
            }
            // The entry is queued before any part is asked. A part that is already Queried reports
            // through OnDataQueried right away, and that call must find the entry.
            waitingQueries.Add( waiting );
            foreach ( LJDtQueryParam param in queryParams )
            {
                Part part;
                if ( parts.TryGetValue( param.GetType( ), out part ) )
                {
                    part.Query( param );
                }
            }
        }

        protected void SetQueryResultImp( List<LJDtOperationParam> operationParams )
        {
            foreach ( LJDtOperationParam operationParam in operationParams )
            {
                Part part;
                if ( parts.TryGetValue( operationParam.GetType( ), out part ) )
                {
                    part.SetQueryResult( operationParam );
                }
            }
        }

        /// <summary>
        /// Called by a part when its data is ready. It removes at most one of that part's
        /// parameters from each waiting entry. Example: entries A {p1,p2} and B {p1}. When p1's
        /// part reports, A keeps {p2}, and B becomes empty so its handler is collected.
        /// </summary>
        void OnDataQueried( Part part )
        {
            List<DataQueryHandler> handlers = new List<DataQueryHandler>();
            // Walking backwards lets RemoveAt(i) drop an entry without skipping the next one.
            for ( int i = waitingQueries.Count - 1; i >= 0; --i )
            {
                WaitingQuery waiting = waitingQueries[i];
                int index = -1;
                for ( int j = waiting.Params.Count - 1; j >= 0; --j )
                {
                    Part temp;
                    parts.TryGetValue( waiting.Params[j].GetType(), out temp);
                    if ( temp == part )
                    {
                        index = j;
                        break;
                    }
                }
                if ( index < 0 )
                {
                    continue;
                }
                waiting.Params.RemoveAt( index );
                if ( waiting.Params.Count < 1 )
                {
                    if ( waiting.Handler != null )
                    {
                        handlers.Add( waiting.Handler );
                    }
                    waitingQueries.RemoveAt( i );
                }
            }
            // Handlers run only after the loop, so a handler that queries again and adds to
            // waitingQueries does not disturb the walk.
            foreach ( DataQueryHandler handler in handlers )
            {
                if ( handler != null )
                {
                    handler( this );
                }
            }
        }

        /// <summary>
        /// Removes one of the given part's parameters from each waiting entry, as OnDataQueried
        /// does. Entries that become empty are discarded without calling their handlers.
        /// </summary>
        protected void ClearHandler(Part part)
        {
            for ( int i = waitingQueries.Count - 1; i >= 0; --i )
            {
                WaitingQuery waiting = waitingQueries[i];
                int index = -1;
                for ( int j = waiting.Params.Count - 1; j >= 0; --j )
                {
                    Part temp;
                    parts.TryGetValue( waiting.Params[j].GetType(), out temp );
                    if ( temp == part )
                    {
                        index = j;
                        break;
                    }
                }
                if ( index < 0 )
                {
                    continue;
                }
                waiting.Params.RemoveAt( index );
                if ( waiting.Params.Count < 1 )
                {
                    waitingQueries.RemoveAt( i );
                }
            }
        }

        protected void ChangeImp( List<LJDtOperationParam> operationParams )
        {
            foreach ( LJDtOperationParam operationParam in operationParams )
            {
                Part part;
                if ( parts.TryGetValue( operationParam.GetType( ), out part ) )
                {
                    part.Change( operationParam );
                }
            }
        }

        protected void SetChangeResultImp( List<LJDtOperationParam> operationParams )
        {
            foreach ( LJDtOperationParam operationParam in operationParams )
            {
                Part part;
                if ( parts.TryGetValue( operationParam.GetType( ), out part ) )
                {
                    part.SetChangeResult( operationParam );
                }
            }
        }

        protected void AddChangeHandlerImp( DataChangeHandler handler )
        {
            changeHandler += handler;
        }

        protected void DelChangeHandlerImp( DataChangeHandler handler )
        {
            changeHandler -= handler;
        }

        /// <summary>
        /// One separately loaded piece of the owning data. Subclasses implement the four Imp hooks,
        /// and the public methods around them apply the state rules. A subclass signals a finished
        /// query by calling OnSetQueryResult and a finished change by calling OnSetChangeResult.
        /// </summary>
        protected abstract class Part
        {
            /// <summary>
            /// None means not requested, Querying means a request has been sent, and Queried (2) is
            /// set once OnSetQueryResult runs.
            /// </summary>
            public enum StateEnum : byte
            {
                None = 0,
                Querying = 1,
                Queried
            }

            protected LJData data;

            public Part( LJData data )
            {
                this.data = data;
            }

            /// <summary>
            /// Holds LJTime.RealTime from when the last request went out. It is compared with the
            /// last reconnect time to tell whether a pending request still counts.
            /// </summary>
            public float lastQueryTime
            {
                get;
                set;
            }

            public StateEnum state
            {
                get;
                set;
            }
            protected abstract void QueryImp( LJDtQueryParam param );
            protected abstract void SetQueryResultImp( LJDtOperationParam param );
            protected abstract void ChangeImp( LJDtOperationParam param );
            protected abstract void SetChangeResultImp( LJDtOperationParam param );

            public void Query( LJDtQueryParam param )
            {
                // Refresh forces a part that already holds data to fetch again.
                if ( state == StateEnum.Queried && param.Refresh )
                {
                    state = StateEnum.None;
                }
                if ( state == StateEnum.Querying )
                {
                    // A request sent after the last reconnect is still awaited, so nothing new is
                    // sent. An earlier one is sent again. With lastQueryTime 12 and
                    // lastReConnectTime 10 the part waits; after a reconnect at 15 it starts over.
                    if ( lastQueryTime > LJUIDataRelogin.Instance.lastReConnectTime )
                    {
                        return;
                    }
                    else
                    {
                        state = StateEnum.None;
                    }
                }
                if ( state == StateEnum.None )
                {
                    lastQueryTime = LJTime.RealTime;
                    // The state is set before the hook runs, so a repeated Query while the request
                    // is live waits instead of sending again.
                    state = StateEnum.Querying;
                    QueryImp( param );
                }
                if ( state == StateEnum.Queried )
                {
                    data.OnDataQueried( this );
                }
            }

            /// <summary>
            /// A result is ignored if the part already holds data. Otherwise the subclass hook
            /// decides whether the result completes the query.
            /// </summary>
            public void SetQueryResult( LJDtOperationParam param )
            {
                if ( state == StateEnum.Queried )
                {
                    return;
                }
                SetQueryResultImp( param );
            }

            protected void OnSetQueryResult()
            {
                state = StateEnum.Queried;
                data.OnDataQueried( this );
            }

            public void Change( LJDtOperationParam param )
            {
                // Queried is the highest state, so changes pass only once data is loaded.
                if ( (int)state < (int)StateEnum.Queried )
                {
                    return;
                }
                ChangeImp( param );
            }

            public void SetChangeResult( LJDtOperationParam param )
            {
                if ( state != StateEnum.Queried )
                {
                    return;
                }
                SetChangeResultImp( param );
            }

            /// <summary>
            /// Passes the owning data and the changed parameters to every handler added through
            /// AddChangeHandlerImp.
            /// </summary>
            protected void OnSetChangeResult( List<LJDtOperationParam> changeParams )
            {
                if ( data.changeHandler != null )
                {
                    data.changeHandler( data, changeParams );
                }
            }
        }

        /// <summary>
        /// Part whose four hooks do nothing, so all of its behaviour comes from the base class's
        /// state handling.
        /// </summary>
        protected class PartBlank : Part
        {
            public PartBlank( LJData data ) : base( data )
            {
            }

            protected override void QueryImp( LJDtQueryParam param )
            {
            }

            protected override void SetQueryResultImp( LJDtOperationParam param )
            {
            }

            protected override void ChangeImp( LJDtOperationParam param )
            {
            }

            protected override void SetChangeResultImp( LJDtOperationParam param )
            {
            }
        }

    }
}
