/*
 * Decides which resource packages must be refreshed before login. Entering shows the version on
 * the loading screen and queries game info. If that info says updating is done, resources are
 * prepared and the flow jumps to login; otherwise the resource-update manager runs, and Update
 * moves on to resource checking once it allows. CompareLocalAndServerRes parses the server and
 * local resource tables, collects tab ids that are new or newer on the server, and downloads each
 * one as a coroutine. A shared pending counter and failure flag decide when the server table
 * replaces the locally stored copy.
 */
using UnityEngine;
using System.IO;
using Cymevel.Mercenary2.Resource.Internal;
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;


using Cymevel.Mercenary2.TalkingDataShareSdk;


using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;

namespace Cymevel.Mercenary2.Main.Internal
{
    /// <summary>
    /// 版本检查
    /// </summary>
    /// 
	public class LJMSCheckVersion : LJMainState
	{
		public const string mResPath = "Assets/Works/Config/CResource.txt";
		
		/// <summary>
		/// 服务器游戏配置
		/// </summary>
		private string mServerCfg;
		/// <summary>
		/// 服务器资源配置
		/// </summary>
		private string mServerRes;
		/// <summary>
		/// 本地资源配置
		/// </summary>
        private LJResInfo mLocalResInfo;
        private LJResInfo mServerResInfo;

		/// <summary>
		/// Bundled packet table; maps a PacketId to the type and name used in download paths.
		/// </summary>
		private LJResPacketInfo mLocalPacketInfo;

		/// <summary>
		/// Set by OnDataQueried; every download URL is built from it, so it must arrive before any
		/// download starts.
		/// </summary>
		private LJDtGameInfo mLJDtGameInfo;
		/// <summary>
		/// Ids of server tabs that are absent locally or newer; filled by CompareLocalAndServerRes
		/// and read by DownloadRes.
		/// </summary>
		protected List<int> NeedUpdateRes = new List<int>();
		/// <summary>
		/// Downloads not yet finished; raised before each coroutine starts and lowered when it
		/// ends, failed or not.
		/// </summary>
		private int mPendingDownloads;
		/// <summary>
		/// Set by any failed download and never cleared, so once a download fails the server table
		/// is not saved.
		/// </summary>
		private bool mDownloadFailed;

		static string mURL = "http://config.example/Mercenary2/ios/GameConfig.txt";
		static string mRes = "/CResource.txt";
		public override void Enter()
		{
            UnityEngine.GameObject go = UnityEngine.GameObject.Find("UI Root/Camera/LJUIPanelLoading/LJUILabelGameNumber");
            if (go != null)
            {
                UILabel number = go.GetComponent<UILabel>();
                if (number != null)
                {
                    number.text = LJGlobal.Version;
                }
            }

            LJGame.Instance.SendMessage(this
                , MsgTarget.Data
                , new LJMsgDtQuery(182
                                , new DataQueryHandler(this.OnDataQueried)
                                , new LJDtQueryParam[] { new LJData.QPAll() }
                                )
                                );
        }

        private void OnDataQueried(LJData data)
        {
            if (data is LJDtGameInfo)
            {
                mLJDtGameInfo = data as LJDtGameInfo;
                // Update state 2 skips the update check: resources are prepared and login is
                // requested directly, which the main flow allows because CheckVersion lists Login
                // as a target.
                if (mLJDtGameInfo.UpdateState == 2)
                {
                    //更新完成，只需要检查资源
                    LJGame.Instance.SendMessage(this, MsgTarget.Resource, new LJMsgResPrepare());
                    LJGame.Instance.SendMessage(this, MsgTarget.Main, new LJMsgMainChangeState() { NextState = MainStateEnum.Login });

                }
                else
                    LJGame.Instance.ResUpdateManager.BeginResUpdateCheck();
            }
        }
        private void OnWWWLoading(LJResWWW www)
		{
			if (!www.IsDone)
			{
				return;
			}

			CompareLocalAndServerRes(www);
		}

		/// <summary>
		/// 初始化服务器连接
		/// </summary>
		/// <returns></returns>
		private bool InitResServer()
		{
			return LJResGameUrl.Load();
		}

		public override void Update()
		{
			// Polled every frame; once CanGo holds, CheckResource is requested in editor and
			// device builds alike.
			if (LJGame.Instance.ResUpdateManager.CanGo)
			{
                if (LJResGlobalInternal.IsEditor)
                    LJGame.Instance.SendMessage(this, Message.MsgTarget.Main
                        , new Message.LJMsgMainChangeState() { NextState = (MainStateEnum.CheckResource) });
                else
                    LJGame.Instance.SendMessage(this, Message.MsgTarget.Main
                        , new Message.LJMsgMainChangeState() { NextState = (MainStateEnum.CheckResource) });
			}
		}

		public override void Leave()
		{

		}

		/// <summary>
		/// 比较服务器和客户端资源
		/// </summary>
		/// <param name="www"></param>
		public void CompareLocalAndServerRes(LJResWWW www)
		{
			mServerRes =  www.Text;
			string path;
			if (LJResGlobalInternal.IsEditor)
			{
				path = LJResPath.GetResEditorPath("CResource", ResTypeEnum.Config);
			}
			else
			{
                path = LJResPath.GetResLocalPath(string.Format("{0}/{1}", "CResource", 1), ResTypeEnum.Config);
			}
			TextAsset assetBundleRes;
            if (LJResGlobalInternal.IsEditor)
            {
                assetBundleRes = Resources.LoadAssetAtPath<TextAsset>(string.Format("{0}.txt", path));
            }
            else
            {
                assetBundleRes = Resources.Load(path) as TextAsset;
            }

			// The packet table always comes from the bundled config, never from
			// persistentDataPath, and must be present for the read below.
			string pktPath = LJResPath.GetResLocalPath(string.Format("{0}/{1}", "CPacket", 1), ResTypeEnum.Config);
			TextAsset assetBunldePkt = Resources.Load(pktPath) as TextAsset;
			StringReader strreader = new StringReader( assetBunldePkt.text );
			mLocalPacketInfo = new LJResPacketInfo();
            mLocalPacketInfo.Load(strreader.ReadToEnd());
			strreader.Close();

            //Android本地读取有问题，区分线上,android以dll形式放在Mercenary2\Android目录下，需要下载的文件在persistentDataPath路径下，需要创建相应的文件
            string cresName = Application.persistentDataPath + mRes;
            // A copy saved by an earlier run outranks the bundled table, so resources downloaded
            // then are not queued again.
            if (File.Exists(cresName))
            {
                StreamReader srreader = File.OpenText(cresName);
                mLocalResInfo = new LJResInfo();
                mLocalResInfo.Load(srreader.ReadToEnd());
                srreader.Close();
            }
            else
            {
                StringReader resreader = new StringReader(assetBundleRes.text);
                mLocalResInfo = new LJResInfo();
                mLocalResInfo.Load(resreader.ReadToEnd());
            }
			
			mServerResInfo = new LJResInfo();
            mServerResInfo.Load(mServerRes);

			Dictionary<int, LJResTab> tabs = mServerResInfo.GetResTabs();
			// A tab is queued when the server has it and the local table lacks it, or when its
			// server version is higher; e.g. server 3 against local 2 queues it, 3 against 3 does
			// not. Tabs found only in the local table are ignored.
			foreach(KeyValuePair<int, LJResTab> kv in tabs)
			{
				if (!mLocalResInfo.GetResTabs().ContainsKey(kv.Key))
				{
					NeedUpdateRes.Add(kv.Key);
				}
				else if (kv.Value.VersionNum > mLocalResInfo.GetResTabs()[kv.Key].VersionNum)
				{
					NeedUpdateRes.Add(kv.Key);
				}
			}
			
			// Downloads are started before SaveServerConfig so the pending count it tests already
			// includes them.
			DownloadRes();
			
			/// 修改本地记录的服务器资源配置
			SaveServerConfig();
		}

		/// <summary>
		/// 从服务器下载资源
		/// </summary>
		private void DownloadRes()
		{
			foreach(int elem in NeedUpdateRes)
			{
				if(mServerResInfo.GetResTabs().ContainsKey(elem))
				{
					LJPacketTab pktTab = mLocalPacketInfo.GetPacketTab(mServerResInfo.GetResTabs()[elem].PacketId);
					// The path is the packet type as a number, the packet name, then the id plus
					// an extension; e.g. type 3, name N, id 12 gives 3/N/12 followed by that
					// type's extension.
					string resName = ((byte)pktTab.Type).ToString() + "/" + pktTab.Name + "/" + elem + LJResPktEditor.GetResFileExtension(pktTab.Type);
					mPendingDownloads++;
					LJCoroutiner.StartCoroutine(DownLoadFromServer(resName));
				}
			}
		}
		
		/// <summary>
		/// 保存服务器配置到本地
		/// </summary>
		private void SaveServerConfig()
		{
			//发送消息到主状态	
			if (mPendingDownloads == 0 && !mDownloadFailed)
			{
				// Reached only when nothing is pending or failed; with downloads outstanding, the
				// write is left to the last one to finish, and the state change below is requested
				// without waiting.
				WriteServerConfig();
			}
			LJGame.Instance.SendMessage(this, Message.MsgTarget.Main
				, new Message.LJMsgMainChangeState(){NextState = (MainStateEnum.CheckResource)});
		}
		
		/// <summary>
		/// Overwrites the stored resource table with the server text, which the next
		/// CompareLocalAndServerRes reads in place of the bundled one.
		/// </summary>
		private void WriteServerConfig()
		{
			string cresName = Application.persistentDataPath + mRes;
			StreamWriter sww = new StreamWriter(cresName);
			sww.Write(mServerRes);
			sww.Flush();
			sww.Close();
		}
		
		private void GetRealFileName(string filename)
		{
		}
		
		/// <summary>
		/// 从服务器下载
		/// </summary>
		/// <returns></returns>
		private System.Collections.IEnumerator DownLoadFromServer(string resPath)
		{
            string url = mLJDtGameInfo.GameUrls.ResourceUrlAndroid + "/" + resPath + ".assetbundle";
			UnityEngine.WWW www = new UnityEngine.WWW(url);			
			if(www == null)
			{
				yield break;
			}
			
			while (!www.isDone)
			{
				yield return null;
			}
			
			// A failure still lowers the pending count but sets the flag, so no later download
			// will save the server table.
			if (!string.IsNullOrEmpty(www.error))
			{
				mDownloadFailed = true;
				mPendingDownloads--;
				yield break;
			}
			
			string savePath = UnityEngine.Application.persistentDataPath + "/" +resPath + ".assetbundle";
			string paths = Path.GetDirectoryName(resPath);
			string dicPath = UnityEngine.Application.persistentDataPath + "/" + paths;
			if(!Directory.Exists(dicPath))
			{
				Directory.CreateDirectory(dicPath);
			}
			
			File.WriteAllBytes(savePath, www.bytes);
			mPendingDownloads--;
			if (mPendingDownloads == 0 && !mDownloadFailed)
			{
				WriteServerConfig();
			}
		}
		
		/// <summary>
		/// 获取服务器配置文件
		/// </summary>
		/// <returns></returns>
		private System.Collections.IEnumerator GetServerConfig()
		{
			string url;
			if (LJResGlobalInternal.IsEditor)
			{
				url = mURL;
			}
			else
			{
				url = LJResGameUrl.Url;
			}
			
			UnityEngine.WWW www = new UnityEngine.WWW(url);
			yield return www;
			
			if (!string.IsNullOrEmpty(www.error))
			{
				string urlTex = www.text;
				yield break;
			}
			
			if (!string.IsNullOrEmpty(www.text))
			{
				mServerCfg = www.text;
				www.Dispose();
				www = null;
			}			
		}
	}
}
