/*
 * Drives the server-selection step of login. When the panel is shown, it pushes the current login
 * data to the panel and starts a coroutine. The coroutine posts to the server-list URL, turns the
 * JSON reply into ServerData entries sorted by GameServerIndex, and hands them to the panel. On
 * the server button event, it copies the entry at selServerIndex into the login data and refreshes
 * the panel. If the chosen id differs from LJGlobal.SaveServerId, it posts the change to the
 * identity server and logs in again on success. The LJUIDataLoginMain and LJUIDataLoginServer
 * singletons are the state shared by these paths.
 */
using System.Collections;
using UnityEngine;
using JsonFx.Json;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Utils;
using ServerData = Cymevel.Mercenary2.UI.Data.ServerData;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Show.Widget;

namespace Cymevel.Mercenary2.UI.Logic
{
	public class LJUILogicServer : LJUILogic
	{
        #region Members and Properties
        private LJUIPanelLoginServer serverPanel = null;
		/// <summary>
		/// Server time when the list request started. It is compared after the reply arrives so
		/// that slow responses can be dropped.
		/// </summary>
		private System.DateTime beginTime = System.DateTime.MinValue;

		#endregion
		public LJUILogicServer(byte id, LJUIPanel panel)
            :
            base(id, panel)
		{
		}

		#region Initial
		protected override bool Initial()
		{
			if (base.Initial())
			{
				this.serverPanel = (LJUIPanelLoginServer)this.Panel;

				// The handler is registered only after the base Initial succeeds, and the panel
				// cast above happens first, so the handlers can rely on serverPanel.
				this.Panel.AddMsgHandler(this.OnPanelMsgHandler);
				return true;
			}

			return false;
		}
		#endregion

		#region OnPanelMessageHandler

		private void OnPanelMsgHandler(object obj)
		{
			if (obj is LJUIDefine.PanelBaseMessage)
			{
				this.ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)obj);
			}
			else if (obj is string)
			{
			    string strEvent = obj as string;

			    // Only the server button event is acted on; other string events are ignored.
			    if(strEvent.CompareTo(LJUIPanelLoginServer.ServerBtnClickEvent) == 0)
			    {
					this.SetSelServer();
			    }
			}
		}


		private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
		{
			switch (message)
			{
				case LJUIDefine.PanelBaseMessage.PanelShow:
					this.OnGetServerData();
					break;
				case LJUIDefine.PanelBaseMessage.PanelAutoHide:
					LJUIUtils.Instance.HidePanel((int)LJUIDefine.PanelId.Panel_LoginServer);
					break;
			}
		}
		#endregion



		#region Methods
		private void OnGetServerData()
		{
			// Shows the current selection straight away. The server list arrives later from the
			// coroutine, which refreshes the panel only if the request succeeds in time.
			this.serverPanel.SetData(LJUIDataLoginMain.Instance);

			LJCoroutiner.StartCoroutine(this.GetServerInfosFromIdServer());
		}

		private void SetSelServer()
		{
			LJUIDataLoginMain dataLoginMain = LJUIDataLoginMain.Instance;
			LJUIDataLoginServer serverData = LJUIDataLoginServer.Instance;


			int id = dataLoginMain.selServerIndex;

			// Guards against an unset or stale index, such as -1 or an index beyond a shorter
			// refreshed list. The panel is hidden in either case.
			if (id >= 0 && id < serverData.serversData.Count)
			{
				dataLoginMain.selData = serverData.serversData[id];

				this.serverPanel.SetData(serverData);
				this.serverPanel.SetData(dataLoginMain);

				if (dataLoginMain.selData.Id != LJGlobal.SaveServerId)
				{
                    int newId = dataLoginMain.selData.Id;
                     LJGlobal.DonotClickLoginBtn = false;
					 LJCoroutiner.StartCoroutine(this.SendChangeInfoToIdServer(newId));
				}
			}

			LJUIUtils.Instance.HidePanel((int)LJUIDefine.PanelId.Panel_LoginServer);
		}


         private IEnumerator SendChangeInfoToIdServer(int newId)
        {
            WWWForm form = new WWWForm();
            form.AddField("token", LJPlayerSetting.Instance.CaldaLioIdentityServerToken);
            form.AddField("serverid", newId);
            form.AddField("pt", 0);

            WWW www = new WWW(LJGlobal.ChangeCaldaLioIdentifyServerUrl, form);

            yield return www;

            // Only a completed request with no error triggers ReLogin. On failure the new
            // selection stays in the login data without a relogin.
            if (www.isDone && string.IsNullOrEmpty(www.error))
            {
                LJGame.Instance.ReLogin();
             }

        }

		/// <summary>
		/// Sorts in descending order of GameServerIndex. For example, indices 3, 7, 5 sort to 7, 5,
		/// 3, so the highest index is listed first.
		/// </summary>
		private int CompareServerListValue(GameServerInfo info1, GameServerInfo info2)
		{
			if (info1.GameServerIndex < info2.GameServerIndex)
				return 1;
			if (info1.GameServerIndex > info2.GameServerIndex)
				return -1;

			return 0;
		}


		IEnumerator GetServerInfosFromIdServer()
		{
		    beginTime = LJTime.ServerTime;

            WWWForm form = new WWWForm();

            form.AddField("ServerId", LJGlobal.SaveServerId);
            form.AddField("pt", 0);

			// Seconds since 1900-01-01 (local time) are appended as a v parameter so that each
			// request URL differs. The separator is & when the base URL already has a query, and ?
			// otherwise.
			System.TimeSpan sp = System.DateTime.Now - new System.DateTime(1900, 1, 1);

			string strUrl = null;
			if (LJGlobal.CaldaLioServerInfosUrl.Contains("?"))
			{
				strUrl = string.Format("{0}&v={1}", LJGlobal.CaldaLioServerInfosUrl, sp.TotalSeconds);
			}
			else
			{
				strUrl = string.Format("{0}?v={1}", LJGlobal.CaldaLioServerInfosUrl, sp.TotalSeconds);
			}

			WWW www = new WWW(strUrl, form);

			yield return www;

			if (www.isDone && string.IsNullOrEmpty(www.error))
		    {
                var spans = LJTime.ServerTime - this.beginTime;

                // Replies that took more than 7 seconds of server time are discarded and the list
                // stays as it was. For example, an elapsed time of 8 s fails the check because 8 >
                // 7.
                if (spans.TotalSeconds <= 7)
                {
                    try
                    {
                        // MiniJSON is used only to check that the text decodes to an object. The
                        // model itself is read separately by JsonFx into GameInfo.
                        Hashtable tableJson = MiniJSON.jsonDecode(www.text) as Hashtable;
                        if (tableJson != null)
                        {
                            var readerSettings = new JsonReaderSettings();
                            readerSettings.AllowNullValueTypes = true;
                            readerSettings.AllowUnquotedObjectKeys = false;
                            JsonReader reader = new JsonReader(www.text, readerSettings);

                            LJUIDataLoginServer serverData = LJUIDataLoginServer.Instance;

                            GameInfo gameInfo = reader.Deserialize(typeof(GameInfo)) as GameInfo;

                            // A missing or empty list keeps the previous serversData. The old list
                            // is cleared only when replacement entries exist.
                            if (gameInfo != null && gameInfo.GameServerInfos != null && gameInfo.GameServerInfos.Count > 0)
                            {
                                serverData.serversData.Clear();

                                gameInfo.GameServerInfos.Sort(CompareServerListValue);

                                for (int i = 0; i < gameInfo.GameServerInfos.Count; i++)
                                {
                                    ServerData sData = new ServerData();
                                    sData.name = gameInfo.GameServerInfos[i].GameServerName;
                                    sData.state = (byte)gameInfo.GameServerInfos[i].Status;
                                    sData.Id = gameInfo.GameServerInfos[i].GameServerId;

                                    serverData.serversData.Add(sData);
                                }

                                this.serverPanel.SetData(serverData);
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // Parse errors are rethrown, using the inner exception's message when
                        // there is one. This ends the coroutine without updating the panel.
                        if (ex.InnerException != null)
                        {
                            throw new System.Exception(ex.InnerException.Message, ex.InnerException);
                        }
                        throw new System.Exception("Error ", ex);
                    }

                    // Both a timely reply with entries and a timely reply without them end here.
                    // The WWW is disposed only on this path.
                    www.Dispose();
                    www = null;
                    form = null;
                    yield break;
				}
			}

			www = null;
			form = null;
		}
		#endregion
	}
}
