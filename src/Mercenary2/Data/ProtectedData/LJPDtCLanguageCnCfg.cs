/*
 * Decides which language table the inherited config loads before it answers any query. SetResId
 * stores a provisional id and requests the game master config; OnQueryOk maps the saved, system or
 * default language index through ContrastID to the final resId, marks the data ready and replays
 * the queries that came in earlier. After that, Query rechecks the saved language and reloads when
 * it now maps to a different id.
 */
using System;
using System.Collections.Generic;


namespace Cymevel.Mercenary2.Data.ProtectedData
{	
	public class LJPDtCLanguageCnCfg : LJDtCLanguageCnCfg, LJIPDtConfig, LJIProtectedData
	{
		/// <summary>
		/// Set once, in OnQueryOk; until then Query queues its calls instead of running them.
		/// </summary>
		private bool isDataOk = false;
		/// <summary>
		/// Every early query is kept and replayed in order.
		/// </summary>
		private bool isDelayQuery = false;
		/// <summary>
		/// Queries received before the data was ready, in arrival order, each paired with its
		/// handler.
		/// </summary>
		private List<KeyValuePair<List<LJDtQueryParam>, DataQueryHandler>> delayQueries = new List<KeyValuePair<List<LJDtQueryParam>, DataQueryHandler>>();
		LJDtGameMasterCfg gCfg = null;
		/// <summary>
		/// Table ids indexed by language number, taken from the game master tab's ContrastID list.
		/// </summary>
		List<int> languageCfgId;
	
		public LJPDtCLanguageCnCfg()
		{
		}
		
		public void SetResId(int resId)
        {
            this.resId = resId;

			// The reply comes back through OnQueryOk; the resId stored above holds only until
			// then.
			LJGame.Instance.SendMessage (this,
			                            Cymevel.Mercenary2.Message.MsgTarget.Data,
			                             new Cymevel.Mercenary2.Message.LJMsgDtQuery (1,
			                                                                          OnQueryOk,
			                                                                          new LJDtQueryParam[]{new LJData.QPAll()}));
		}

		private void OnQueryOk(LJData data){

			if(data is LJDtGameMasterCfg)
            {
                gCfg = (LJDtGameMasterCfg)data;
            }

			LJDtGameMasterTab gTab = gCfg.GetTab(0) as LJDtGameMasterTab;

			languageCfgId = gTab.ContrastID;

			int saveLanguage = LJLanguageSetting.Instance.GetLanguage();
			// -1 means no language has been saved; a saved index above 0 and inside the list maps
			// straight to its table id.
			if(saveLanguage > 0 && saveLanguage < languageCfgId.Count)
			{
				resId = languageCfgId[saveLanguage];
			}
			else if(saveLanguage == -1)//如果没有保存当前语言，则查找默认语言，并更新新保存的默认语言
			{
				string systemLanguage = UnityEngine.Application.systemLanguage.ToString();
				for (int i = 0 ; i < gTab.LanguageStr.Count; i++ ) {
					string lg = gTab.LanguageStr[i];
					string [] sLG = lg.Split('|');
					// Only entries that split on '|' into exactly two parts are tried; for
					// example, an entry at index 2 ending in "|English" is chosen on an English
					// device.
					if(sLG.Length == 2)
					{
						string thisLanguageClient = sLG[1];
						if( systemLanguage.Equals(thisLanguageClient)){
							saveLanguage = i;
							break; 
						}
					}
				
				}

				if(saveLanguage == -1)
				{
					saveLanguage = gTab.DefaultLanguage;
				}

				// Saving the index makes GetLanguage return it from now on.
				if(saveLanguage > -1)
				{
					LJLanguageSetting.Instance.SetLanguage(saveLanguage);
					resId = languageCfgId[saveLanguage];
					LJGlobal.IsInitLanguageSetting = true;
				}
			}


			LJLoginManager.Instance.language = saveLanguage.ToString();

            isDataOk = true;
			
			if(isDelayQuery)
			{
                // Replays the pending queries now that resId is final.
                isDelayQuery = false;
                // Because isDataOk is already true, the replayed queries go straight to QueryImp
                // instead of joining the queue again.
                KeyValuePair<List<LJDtQueryParam>, DataQueryHandler>[] pending = delayQueries.ToArray();
                delayQueries.Clear();
                foreach (KeyValuePair<List<LJDtQueryParam>, DataQueryHandler> q in pending)
                {
                    Query(q.Key, q.Value);
                }
			}
		}
		
		public void Query(List<LJDtQueryParam> queryParams,
		                  DataQueryHandler queryHandler)
		{
            if(isDataOk)
            {
				// A language saved since the table was read (the language screen) is read anew.
				int saveLanguage = LJLanguageSetting.Instance.GetLanguage();
				// Example: with ContrastID [10, 11, 12], resId 11 and saved language 2, the id
				// becomes 12, the cached tabs are dropped and QPAll is set back to None before
				// QueryImp runs.
				if(saveLanguage >= 0 && saveLanguage < languageCfgId.Count && languageCfgId[saveLanguage] != resId)
				{
					resId = languageCfgId[saveLanguage];
					tabs.Clear();
					parts[typeof(QPAll)].state = Part.StateEnum.None;
				}
            	QueryImp(queryParams, queryHandler);
            }
            else
            {
				// The handler is called only after OnQueryOk replays this query.
				delayQueries.Add(new KeyValuePair<List<LJDtQueryParam>, DataQueryHandler>(queryParams, queryHandler));
                isDelayQuery = true;
            }
			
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
		
        protected override bool ReadTitleInfos(string[] titleNames)
		{
            return LJDtCLanguageCnTab.ReadTitleInfos(titleNames);
		}

		protected override void ReleaseTitleInfos()
		{
            LJDtCLanguageCnTab.ReleaseTitleInfos();
		}
		
        protected override LJDtConfigTab ReadInstance(string[] segments)
        {
            return LJDtCLanguageCnTab.ReadInstance(segments, false);
        }
	}
}
