/*
 * Routes every pan parameter type to one PartBase, and forwards each interface method to the
 * inherited *Imp method. PartBase turns info queries and play, reward, exchange and open changes
 * into network requests through netMgr. It then applies the matching results to the pan state.
 * Change results always end in OnSetChangeResult with the notices built for that result, and the
 * notice list is empty for result types it does not handle.
 */
using System.Collections.Generic;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Data.Net;

namespace Cymevel.Mercenary2.Data.ProtectedData
{
    public class LJPDtPan : LJDtPan, LJIPDtNet,LJIProtectedData 
    {
        public LJPDtPan()
        {
            // A single part instance is shared, so every registered type reaches the same
            // QueryImp, ChangeImp and result methods.
            LJPDtPan.PartBase part = new LJPDtPan.PartBase(this);
            parts[typeof(LJDtPan.QPPanInfo)] = part;
            
            parts[typeof(LJDtPan.OPExcharge)] = part;
            parts[typeof(LJDtPan.OPExchargeRes)] = part;
            parts[typeof(LJDtPan.OPExchargeNotice)] = part;

            parts[typeof(LJDtPan.OPPlay)] = part;
            parts[typeof(LJDtPan.OPPlayRes)] = part;
            parts[typeof(LJDtPan.OPPlayNotice)] = part;

            parts[typeof(LJDtPan.OPGetReward)] = part;
            parts[typeof(LJDtPan.OPGetRewardRes)] = part;
            parts[typeof(LJDtPan.OPGetRewardRes)] = part;

            parts[typeof(LJDtPan.QPPanInfoRes)] = part;
               
            parts[typeof(LJDtPan.OPOpenPan)] = part;
            parts[typeof(LJDtPan.OPOpenPanRes)] = part;
            parts[typeof(LJDtPan.OPOpenPanNotice)] = part;
               
               
        }
        #region LJIPDtNet methods
        /// <summary>
        /// Must be called before any query or change, because PartBase sends each request through
        /// this manager.
        /// </summary>
        public void SetNetManager(LJNetManager netMgr)
        {
            this.netMgr = netMgr;
        }
        #endregion

        #region LJIProtectedData methods
         public void Query(List<LJDtQueryParam> queryParams, DataQueryHandler queryHandler)
        {
            QueryImp(queryParams, queryHandler);
        }
        public void SetQueryResult(List<LJDtOperationParam> operationParams)
        {
            SetQueryResultImp(operationParams);
        }
        public void Change(List<LJDtOperationParam> operationParams)
        {
            ChangeImp(operationParams);
        }
        public void SetChangeResult(List<LJDtOperationParam> operationParams)
        {
            SetChangeResultImp(operationParams);
        }
        public void AddChangeHandler(DataChangeHandler handler)
        {
            AddChangeHandlerImp(handler);
        }
        public void DelChangeHandler(DataChangeHandler handler)
        {
            DelChangeHandlerImp(handler);
        }
        #endregion

        #region Parts
        protected class PartBase : LJData.Part
        {
            public PartBase(LJData data) : base(data) { }
            /// <summary>
            /// Only QPPanInfo sends a request, and any other query parameter is ignored.
            /// </summary>
            protected override void QueryImp(LJDtQueryParam param)
            {
                if (param is LJDtPan.QPPanInfo)
                {
                    LJNetReqGetPanInfo req = new LJNetReqGetPanInfo();
                    LJPDtPan pData = data as LJPDtPan;
                    pData.netMgr.SendRequest(req);
                }
            }
            /// <summary>
            /// Copies the drawn numbers, free count and start type from the response, leaving
            /// IsFirstPlay untouched, then signals that the query result is set.
            /// </summary>
            protected override void SetQueryResultImp(LJDtOperationParam param)
            {
                if (param is LJDtPan.QPPanInfoRes)
                {
                    LJDtPan.QPPanInfoRes queryParam = param as LJDtPan.QPPanInfoRes;
                    LJPDtPan panData = data as LJPDtPan;
                    panData.Randoms = queryParam.Res.Randoms;
                    panData.RemainFreeNum = queryParam.Res.RemainFreeNum;
                    panData.StartType = queryParam.Res.StartType;
                    this.OnSetQueryResult();
                }
            }
            protected override void ChangeImp(LJDtOperationParam param)
            { 
                LJPDtPan panData = data as LJPDtPan;
                if (param is LJDtPan.OPPlay)
                {
                    LJNetReqPanPlay req = new LJNetReqPanPlay();
                    // The request carries the player's skip-animation setting.
                    req.IsChoose = LJPlayerSetting.Instance.TogglePanAnimationSkip;
                    panData.netMgr.SendRequest(req);
                }
                else if(param is LJDtPan.OPGetReward)
                {
                    LJNetReqPanGet req = new LJNetReqPanGet();
                    panData.netMgr.SendRequest(req);
                }
                else if (param is LJDtPan.OPExcharge)
                {
                    LJDtPan.OPExcharge chargeParam = param as LJDtPan.OPExcharge;
                    LJNetReqPanRecharge req = new LJNetReqPanRecharge();
                    req.EnergyItems = chargeParam.EnergyItems;
                    panData.netMgr.SendRequest(req);
                }
                else if (param is LJDtPan.OPOpenPan)
                {
                    LJNetReqOpenPan req = new LJNetReqOpenPan();
                    panData.netMgr.SendRequest(req);
                }
            }
            /// <summary>
            /// Builds at most one notice per result and passes the list on even when it is empty.
            /// </summary>
            protected override void SetChangeResultImp(LJDtOperationParam param)
            {
                List<LJDtOperationParam> lstOpParam = new List<LJDtOperationParam>();

                LJPDtPan panData = data as LJPDtPan;
                if (param is LJDtPan.OPPlayRes)
                {
                    LJDtPan.OPPlayRes playParam = param as LJDtPan.OPPlayRes;

                    LJNetResPanPlay panResult = playParam.Res;
                    LJDtPan.OPPlayNotice play = new LJDtPan.OPPlayNotice();
                    // The notice gets only this response's numbers, while the stored list
                    // accumulates. For example, Randoms [3, 5] plus a response of [2] becomes [3,
                    // 5, 2], and the notice carries [2].
                    play.RanNum = panResult.Randoms;
                    if (panData.Randoms == null)
                        panData.Randoms = new List<int>();

                    if (panResult.Randoms != null)
                        panData.Randoms.AddRange(panResult.Randoms);
                    // A play result with no numbers returns the pan to UnStart.
                    if (panResult.Randoms == null || panResult.Randoms.Count == 0)
                        panData.StartType = LJEGStartType.UnStart;

                    panData.IsFirstPlay = false;

                    lstOpParam.Add(play);
                }
                else if (param is LJDtPan.OPGetRewardRes)
                {
                    // A reward result ends the round: the next play is first again, the drawn
                    // numbers are dropped and the state returns to UnStart.
                    panData.IsFirstPlay = true;
                    panData.Randoms = null;
                    panData.StartType = LJEGStartType.UnStart;
                    LJDtPan.OPGetResNotice param_getRes = new LJDtPan.OPGetResNotice();
                    lstOpParam.Add(param_getRes);
                }
                else if(param is LJDtPan.OPOpenPanRes)
                {
                    LJDtPan.OPOpenPanRes openPanRes = param as LJDtPan.OPOpenPanRes;

                    // Drops numbers from the previous round, so the next play result starts a new
                    // list.
                    if (panData.Randoms != null)
                    {
                        panData.Randoms.Clear();
                        panData.Randoms = null;
                    }

                    panData.RemainFreeNum = openPanRes.Res.RemainFreeNum;
                    // The open result sets the new free count and marks the pan as started.
                    panData.StartType = LJEGStartType.Start;

                    LJDtPan.OPOpenPanNotice param_openNotice = new LJDtPan.OPOpenPanNotice();
                    lstOpParam.Add(param_openNotice);
                }

                this.OnSetChangeResult(lstOpParam);
            }
        }
        #endregion

    }
}
