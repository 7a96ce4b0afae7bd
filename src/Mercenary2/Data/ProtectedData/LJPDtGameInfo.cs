/*
 * Loads the game configuration text through an LJEntityConfig, parses it as JSON into GameInfo and
 * copies the fields into the inherited LJDtGameInfo. It also writes the CaldaLio URLs to LJGlobal
 * and the log URL to LJCatchCrash. A query takes three steps: PartAll.QueryImp starts the entity
 * load, OnEntityLoaded wraps the text in OPSetResult and passes it to SetQueryResult, and
 * SetQueryResultImp parses and stores it. Empty text or a null parse result sets state to None and
 * returns without calling OnSetQueryResult.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.Entity;
using Cymevel.Mercenary2.Entity.Config;
using JsonFx.Json;

namespace Cymevel.Mercenary2.Data.ProtectedData
{
    public class LJPDtGameInfo : LJDtGameInfo, LJIProtectedData
    {
        public LJPDtGameInfo()
        {
            // Registers PartAll under the QPAll type, which is the only entry this constructor
            // adds to parts.
            this.parts[typeof(LJData.QPAll)] = new PartAll(this);
        }

        /// <summary>
        /// Each interface method below forwards directly to the matching Imp method inherited from
        /// LJData.
        /// </summary>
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

        protected class PartAll : LJData.Part
        {
            protected LJEntityConfig entity;

            public PartAll(LJData data) : base(data)
            {
            }

            /// <summary>
            /// Ignores any parameter that is not QPAll. Otherwise it creates a new LJEntityConfig
            /// and keeps it in entity, because OnEntityLoaded reads the text from that field later.
            /// </summary>
            protected override void QueryImp(LJDtQueryParam param)
            {
                LJData.QPAll tmpParam = param as LJData.QPAll;
                if (tmpParam == null)
                {
                    return;
                }

                entity = new LJEntityConfig();
                // OnEntityLoaded is passed as the completion callback; entity must stay set until
                // that callback runs.
                entity.Load(0, new EntityLoadedHandler(OnEntityLoaded), false);
            }
            
            /// <summary>
            /// Reads the loaded text first and only then unloads and clears entity, so GetText runs
            /// while the entity is still loaded. The text goes to SetQueryResult wrapped in an
            /// OPSetResult.
            /// </summary>
            protected void OnEntityLoaded()
            {
                string xmlString = entity.GetText();

                LJPDtGameInfo.OPSetResult opParam = new LJPDtGameInfo.OPSetResult();
                opParam.Content = xmlString;

                SetQueryResult(opParam);

                entity.Unload();
                entity = null;
            }
            
            protected override void SetQueryResultImp(LJDtOperationParam param)
            {
                LJPDtGameInfo.OPSetResult tmpParam = param as LJPDtGameInfo.OPSetResult;
                if (tmpParam == null)
                {
                    return;
                }

                // 版本信息文件解析错误，跳过版本信息
                if (String.IsNullOrEmpty(tmpParam.Content))
                {
                    state = StateEnum.None;
                    return;
                }

                GameInfo gameInfo = null;
                if (!String.IsNullOrEmpty(tmpParam.Content))
                {
                    // The reader settings accept null for value-type members and reject unquoted
                    // object keys.
                    JsonReaderSettings aSettings = new JsonReaderSettings();
                    aSettings.AllowNullValueTypes = true;
                    aSettings.AllowUnquotedObjectKeys = false;
                    JsonReader aReader = new JsonReader(tmpParam.Content, aSettings);
                    // The as cast leaves gameInfo null when the result is not a GameInfo; that
                    // case is handled just below.
                    gameInfo = aReader.Deserialize(typeof(GameInfo)) as GameInfo;
                }

                // A null result resets state to None and skips OnSetQueryResult, so no completion
                // is signaled for this query.
                if (gameInfo == null)
                {
                    state = StateEnum.None;
                    return;
                }

                // 设置游戏配置
                LJPDtGameInfo dtGameInfo = data as LJPDtGameInfo;
                // PartAll is created only in LJPDtGameInfo's constructor, with the owner passed
                // in, and data is read as that owner here.
                dtGameInfo.GameId = gameInfo.GameId;
                dtGameInfo.GameName = gameInfo.GameName;
                // Narrows the int to ushort; in the default unchecked context 70000 becomes 4464.
                dtGameInfo.ResourceVersion = (ushort)(gameInfo.ResourceVersion);
                dtGameInfo.AdStatus = gameInfo.AdStatus;
                dtGameInfo.TalkingData = gameInfo.TalkingData;
                dtGameInfo.GameUrls = gameInfo.GameUrls;
                // Stores the deserialized list itself, not a copy; the GameServerInfos getter
                // copies it on each read.
                dtGameInfo.gameServerInfos = gameInfo.GameServerInfos;
				
                dtGameInfo.NeedForceUpdate = gameInfo.NeedForceUpdate;
                dtGameInfo.AdState = gameInfo.AdState;
                dtGameInfo.NoticeState = gameInfo.NoticeState;
                dtGameInfo.NoticeUrl = gameInfo.NoticeUrl;
                dtGameInfo.FeedbackUrl = gameInfo.FeedbackUrl;
                dtGameInfo.UpdateState = gameInfo.UpdateState;
                dtGameInfo.UpdateUrl = gameInfo.UpdateUrl;

                dtGameInfo.MaintenanceNoticeState = gameInfo.MaintenanceNoticeState;
                dtGameInfo.MaintenanceNoticeUrl = gameInfo.MaintenanceNoticeUrl;
                dtGameInfo.MaintenanceWillNoticeState = gameInfo.MaintenanceWillNoticeState;
                dtGameInfo.MaintenanceWillNoticeUrl = gameInfo.MaintenanceWillNoticeUrl;
                dtGameInfo.PushMessageRegisterDeviceTokenUrl = gameInfo.PushMessageRegisterDeviceTokenUrl;
                dtGameInfo.LowSpeedValue = gameInfo.LowSpeedValue;
                dtGameInfo.MfaceResVersion = gameInfo.MfaceResVersion;

                // These URLs are written to static LJGlobal fields rather than to this object, so
                // each successful parse overwrites the previous values.
                LJGlobal.CaldaLioIdentifyServerUrl = gameInfo.CaldaLioIdentifyServerUrl;
                LJGlobal.ChangeCaldaLioIdentifyServerUrl = gameInfo.ChangeCaldaLioIdentifyServerUrl;
                LJGlobal.ChangeCaldaLioIdentifyUrl = gameInfo.ChangeCaldaLioIdentifyUrl;
                LJGlobal.CaldaLioServerInfosUrl = gameInfo.CaldaLioServerInfosUrl;
                LJGlobal.CaldaLioGetSwitchCodeUrl = gameInfo.CaldaLioSwitchCodeConfirmUrl;

                // Reads GameUrls.LogUrl, so the JSON must contain a GameUrls object; if it is
                // missing, GameUrls is null and this line throws NullReferenceException before
                // completion is signaled.
                LJCatchCrash.SetLogUrl(dtGameInfo.GameUrls.LogUrl);

                // Completion is signaled only after every field and global above has been set.
                OnSetQueryResult();

            }

            /// <summary>
            /// A change does nothing in this part, and SetChangeResultImp reports an empty result
            /// list.
            /// </summary>
            protected override void ChangeImp(LJDtOperationParam param)
            {
            }
            
            protected override void SetChangeResultImp(LJDtOperationParam param)
            {
                OnSetChangeResult(new List<LJDtOperationParam>());
            }
        }

        /// <summary>
        /// Carries the raw configuration text from OnEntityLoaded to SetQueryResultImp.
        /// </summary>
        protected class OPSetResult : LJDtOperationParam
        {
            public OPSetResult()
            {
            }

            public string Content { get; set; }
        }
    }
}
