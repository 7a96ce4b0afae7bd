/*
 * Chooses which CRandomName table the inherited config uses, based on the current language.
 * SetResId stores a provisional id and requests the game master config. OnQueryOk then maps the
 * saved language, or else the system language or DefaultLanguage, through ChangeNameCfg to resId.
 * Query and the other interface methods forward directly to the inherited Imp methods, without
 * waiting for that reply.
 */
using System;
using System.Collections.Generic;


namespace Cymevel.Mercenary2.Data.ProtectedData
{	
	public class LJPDtCRandomNameCfg : LJDtCRandomNameCfg, LJIPDtConfig, LJIProtectedData
	{
		LJDtGameMasterCfg gCfg = null;
		List<int> languageCfgId;
		/// <summary>
		/// Language index chosen by OnQueryOk; it stays -1 until a game master config has been
		/// received.
		/// </summary>
		private int curLanguageCfg = -1;
	
		public LJPDtCRandomNameCfg()
		{
		}
		
		public void SetResId(int resId)
        {
            this.resId = resId;

			LJGame.Instance.SendMessage (this,
			                             Cymevel.Mercenary2.Message.MsgTarget.Data,
			                             new Cymevel.Mercenary2.Message.LJMsgDtQuery (1,
			                                                                          OnQueryOk,
			                                                                          new LJDtQueryParam[]{new LJData.QPAll()}));
		}

		private void OnQueryOk(LJData data){
			//取出配置的语言
			if(data is LJDtGameMasterCfg)
            {
                gCfg = (LJDtGameMasterCfg)data;
            }

			// Without a game master config nothing changes, and resId keeps the value passed to
			// SetResId.
			if(gCfg == null)
			{
				return;
			}

			LJDtGameMasterTab gTab = gCfg.GetTab(0) as LJDtGameMasterTab;
			
			languageCfgId = gTab.ChangeNameCfg;

			int currentLanguage = LJLanguageSetting.Instance.GetLanguage();
			// Any index from 0 to Count-1 selects an id; for example, language 1 with
			// ChangeNameCfg [5, 6] gives resId 6.
			if(currentLanguage >= 0 && currentLanguage < languageCfgId.Count)
			{
				resId = languageCfgId[currentLanguage];
			}

			if(currentLanguage == -1)//如果没有保存当前语言，则查找默认语言
			{
				string systemLanguage = UnityEngine.Application.systemLanguage.ToString();
				// The system language is matched against the second part of each two-part '|'
				// entry, the same way the language table does it.
				for (int i = 0 ; i < gTab.LanguageStr.Count; i++ ) {
					string lg = gTab.LanguageStr[i];
					string [] sLG = lg.Split('|');
					if(sLG.Length == 2)
					{
						string thisLanguageClient = sLG[1];
						if( systemLanguage.Equals(thisLanguageClient))
						{
							currentLanguage = i;
							break; 
						}
					}
				}
				
				if(currentLanguage == -1)
				{
					currentLanguage = gTab.DefaultLanguage;
				}
				
				// The chosen index is not written back to the language setting.
				if(currentLanguage > -1)
				{
					resId = languageCfgId[currentLanguage];
				}
			}

			curLanguageCfg = currentLanguage;
		}
		
		/// <summary>
		/// Queries are not held back until OnQueryOk has run.
		/// </summary>
		public void Query(List<LJDtQueryParam> queryParams,
		                  DataQueryHandler queryHandler)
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
		
        protected override bool ReadTitleInfos(string[] titleNames)
		{
            return LJDtCRandomNameTab.ReadTitleInfos(titleNames);
		}

		protected override void ReleaseTitleInfos()
		{
            LJDtCRandomNameTab.ReleaseTitleInfos();
		}
		
        protected override LJDtConfigTab ReadInstance(string[] segments)
        {
            return LJDtCRandomNameTab.ReadInstance(segments, false);
        }
	}
}
