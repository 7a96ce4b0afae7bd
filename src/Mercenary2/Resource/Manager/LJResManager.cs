/*
 * Handles resource load and unload messages by mapping each resource id to its packet and
 * forwarding the request to that packet's loader. Initialize creates empty tables. A prepare
 * message then queries game info, sets the remote root and the log address, and prepares the
 * packet table. Once that is ready, the resource table is loaded from packet 2. Load requests
 * whose packet cannot be created yet are queued and replayed when the resource table arrives.
 * After that the queue is gone, and such requests are dropped. Every message is ignored until
 * Initialize has succeeded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.Resource.Internal;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;

namespace Cymevel.Mercenary2.Resource.Manager
{
    public sealed class LJResManager : IMsgHandler
    {

        /// <summary>
        /// A deferred load request together with its original sender.
        /// </summary>
        private class WaitingLoadMsg
        {
            public object Sender { get; set; }
            public LJMsgResLoad Arg { get; set; }
        }

        private bool inited = false;
        // 资源管理器初始化未完成时接收到的资源载入消息
        // 资源管理器初始化完成后，此消息队列会顺序执行，并且清空消息队列
        private List<WaitingLoadMsg> waitingLoadMsg;

        public LJResManager()
        {
           
        }

        /// <summary>
        /// Runs once. A second call returns false and leaves the existing state as it is.
        /// </summary>
        public bool Initialize()
        {
            if (inited)
                return false;

            if (!InitMsg())
                return false;

            if (!InitResInfo())
                return false;

            if (!InitPacketManager())
                return false;

            inited = true;
            return true;
        }

        public void Update()
        {
            if (!inited)
                return;

            if (pktMgr != null)
                pktMgr.Update();
        }

        public void ReleaseAB()
        {
            if (pktMgr != null)
                pktMgr.ReleaseAB();
        }

        #region 消息处理
        private bool InitMsg()
        {
            waitingLoadMsg = new List<WaitingLoadMsg>();
            return true;
        }

        /// <summary>
        /// Messages of any other type are ignored.
        /// </summary>
        public void HandleMsg(object sender, LJMsgArgs arg)
        {
            if (!inited)
                return;

            if (arg is LJMsgResLoad)
                HandleLoadMsg(sender, arg as LJMsgResLoad);
            else if (arg is LJMsgResUnload)
                HandleUnloadMsg(sender, arg as LJMsgResUnload);
            else if (arg is LJMsgResPrepare)
                HandlePrepareMsg(sender, arg as LJMsgResPrepare);
        }

        /// <summary>
        /// Unknown resource ids are dropped. The editor loader is keyed by the raw name, and other
        /// loaders by the id as text, so id 57 becomes the key "57".
        /// </summary>
        private void HandleLoadMsg(object sender, LJMsgResLoad arg)
        {
            LJResTab tab = resInfo.GetResTab(arg.Id);
            if (tab == null)
                return;

            LJResPacket packet = pktMgr.GetPacket(tab.PacketId);
            if (packet == null)
            {
                if (waitingLoadMsg != null)
                    waitingLoadMsg.Add(new WaitingLoadMsg() { Sender = sender, Arg = arg });
                return;
            }
            if (packet is LJResPktEditor)
                packet.LoadObject(tab.RawName, tab.Type, arg.Handler, arg.bNeedCache);
            else
                packet.LoadObject(tab.Id.ToString(), tab.Type, arg.Handler, arg.bNeedCache);
        }

        private void HandleUnloadMsg(object sender, LJMsgResUnload arg)
        {
            LJResTab tab = resInfo.GetResTab(arg.Id);
            if (tab == null)
                return;

            LJResPacket packet = pktMgr.GetPacket(tab.PacketId);
            if (packet == null)
                return;

            // Unload uses the same key as the load: RawName in the editor, the id string otherwise.
            if (packet is LJResPktEditor)
                packet.UnloadObject(tab.RawName);
            else
                packet.UnloadObject(tab.Id.ToString());
            // A packet with no loaded objects left is forgotten, so the next request for it builds
            // a fresh loader.
            if (packet.LoadedObjCount < 1)
                pktMgr.RemovePacket(tab.PacketId);
        }

        private void HandlePrepareMsg(object sender, LJMsgResPrepare arg)
        {
            // The query's answer is delivered to PrepareResManager, which continues only if it
            // receives an LJDtGameInfo.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(182, PrepareResManager, new LJData.QPAll()));
        }

        private void PrepareResManager(LJData data)
        {
            LJDtGameInfo gameInfo = data as LJDtGameInfo;
            if (gameInfo == null)
                return;

            // 设置资源Url/版本/日志上传地址
            LJResPath.SetResRemoteRootPath(gameInfo.GameUrls.ResourceUrlAndroid);
            LJCatchCrash.SetLogUrl(gameInfo.GameUrls.LogUrl);
            pktMgr.PreparePacketInfo(gameInfo.ResourceVersion, OnPacketManagerPrepared);
        }
        #endregion

        #region 资源表初始化
        private bool InitResInfo()
        {
            resInfo = new LJResInfo();
            return true;
        }

        private void PrepareResInfo()
        {
            // The resource table lives in packet 2. Its object is named CResource in the editor
            // and "2" elsewhere.
            LJResPacket resInfoPkg = pktMgr.GetPacket(2);
            if (resInfoPkg == null)
                return;

            if (resInfoPkg is LJResPktEditor)
                resInfoPkg.LoadObject("CResource", ResTypeEnum.Config, OnResInfoLoaded, false);
            else
                resInfoPkg.LoadObject(((byte)2).ToString(), ResTypeEnum.Config, OnResInfoLoaded, false);
        }

        /// <summary>
        /// The new table is used only if it parses. Queued requests are replayed in arrival order
        /// against it. Any request whose packet still cannot be created is added to the same list
        /// past the saved count, so it is not replayed and is cleared along with the rest.
        /// </summary>
        private void OnResInfoLoaded(object resObj, string strName)
        {
            LJResInfo newInfo = new LJResInfo();
            if (!newInfo.Load(resObj as string))
                return;

            resInfo = newInfo;

            if (waitingLoadMsg != null)
            {
                for (int i = 0, count = waitingLoadMsg.Count; i < count; i++)
                    HandleLoadMsg(waitingLoadMsg[i].Sender, waitingLoadMsg[i].Arg);
                waitingLoadMsg.Clear();
            }
            waitingLoadMsg = null;
        }
        #endregion
        #region 资源包管理器
        private LJResPacketManager pktMgr;

        private bool InitPacketManager()
        {
            pktMgr = new LJResPacketManager();
            return true;
        }

        private void OnPacketManagerPrepared()
        {
            PrepareResInfo();
        }
        #endregion

        private LJResInfo resInfo;

        public string GetResNameById(int id)
        {
            // Looks the id up in the current table, which is the seeded one until the resource
            // table loads.
            LJResTab res = resInfo.GetResTab(id);
			return res.RawName;
            
        }

        // 根据资源名称查找Id
        public int GetResIdByName(string name)
        {
            // Returns -1 for a null, empty or unknown name.
            return resInfo.GetResId(name);
        }

        public int GetPacketIdByResId(int id)
        {
            LJResTab res = resInfo.GetResTab(id);
            return res.PacketId;
        }
    }
}
