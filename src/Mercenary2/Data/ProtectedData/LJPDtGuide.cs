/*
 * Serves guide data through two parts registered by parameter type. PartAll handles QPAll queries
 * and OPGuide and OPGuideNotice changes by showing or hiding UI panel 75. PartQueryGuied handles
 * QPGuide and QPGuideRes: it sends finished-guide ids through the net manager and stores the reply
 * in curFinishGuide. SetNetManager must be called before a QPGuide query, because PartQueryGuied
 * reads netMgr.
 */
using Cymevel.Mercenary2.Data.Net;
using Cymevel.Mercenary2.Message;
using System.Collections.Generic;

namespace Cymevel.Mercenary2.Data.ProtectedData
{
	public class LJPDtGuide : LJDtGuide, LJIPDtNet, LJIProtectedData
	{
		public LJPDtGuide()
		{
			// A single PartAll instance serves three parameter types, and a single PartQueryGuied
			// instance serves two.
			var partAll = new PartAll(this);
			this.parts[typeof(LJData.QPAll)] = partAll;
			this.parts[typeof(LJDtGuide.OPGuide)] = partAll;
            this.parts[typeof(LJDtGuide.OPGuideNotice)] = partAll;

			var partQueryGuied = new PartQueryGuied(this);
            this.parts[typeof(LJDtGuide.QPGuideRes)] = partQueryGuied;
            this.parts[typeof(LJDtGuide.QPGuide)] = partQueryGuied;
		}

        public void SetNetManager(LJNetManager netMgr)
        {
            this.netMgr = netMgr;
        }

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

		protected class PartAll: LJData.Part
		{
			public PartAll(LJData data) : 
                base(data)
			{
			}

			protected override void QueryImp (LJDtQueryParam param)
			{
				// Completes the query at once, with no load or network step.
				SetQueryResultImp(null);
			}
			
			protected override void SetQueryResultImp (LJDtOperationParam param)
			{
                
                OnSetQueryResult();
			}

            protected override void ChangeImp(LJDtOperationParam param)
            {
                // Changes complete synchronously: the parameter goes straight to
                // SetChangeResultImp.
                this.SetChangeResultImp(param);
            }

			protected override void SetChangeResultImp (LJDtOperationParam param)
			{
                List<LJDtOperationParam> opParams = new List<LJDtOperationParam>();
                // An OPGuide with id 12 shows the panel and reports an OPGuideNotice with id 12.
                // Id -1 hides the panel and returns before OnSetChangeResult, so handlers are not
                // notified. Any other parameter type, OPGuideNotice included, reports an empty
                // list.
                if (param is OPGuide)
                {
                    OPGuide p = param as OPGuide;
                    OPGuideNotice np = new OPGuideNotice();
                    if (p.guideId == -1)
                    {
                        this.HideGuidePanel();
                        return;
                    }
                    this.ShowGuidePanel();
                    np.guideId = p.guideId;
                    opParams.Add(np);
                }
				OnSetChangeResult (opParams);
			}

            private void ShowGuidePanel()
            {
                LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
                // The panel is shown non-modal and without auto close, so it stays until
                // HideGuidePanel sends LJMsgUIHide for the same id 75.
                arg.IsModel = false;
                arg.IsCloseAuto = false;
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow(75, arg));
            }

            private void HideGuidePanel()
            {
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide(75));
            }

			

		}

		protected class PartQueryGuied: LJData.Part
		{
			public PartQueryGuied(LJData data) : 
                base(data)
			{
			}
			
			protected override void QueryImp (LJDtQueryParam param)
			{
				LJPDtGuide pData = data as LJPDtGuide;
                // Only QPGuide sends a request; other parameter types do nothing here and trigger
                // no OnSetQueryResult from this method.
                if (param is QPGuide)
                {
                    QPGuide p = param as QPGuide;

                    LJNetReqGuideFinish req = new LJNetReqGuideFinish();
                    req.GuideIds = p.guideStr;

                    // netMgr must already be set through SetNetManager.
                    pData.netMgr.SendRequest(req);
                }
			}
			
			/// <summary>
			/// Changes routed to this part do nothing, and SetChangeResultImp below is empty as
			/// well.
			/// </summary>
			protected override void ChangeImp (LJDtOperationParam param)
			{
			}
			
			protected override void SetQueryResultImp (LJDtOperationParam param)
			{
				LJPDtGuide pData = data as LJPDtGuide;
                // Copies the server's GuideIds string into curFinishGuide; OnSetQueryResult is
                // called whether or not the parameter was a QPGuideRes.
                if (param is QPGuideRes)
                {
                    QPGuideRes p = param as QPGuideRes;

                    pData.curFinishGuide = p.Res.GuideIds;
                }
                OnSetQueryResult();
			}
			
			protected override void SetChangeResultImp (LJDtOperationParam param)
			{

			}
			

		}
	}
}
