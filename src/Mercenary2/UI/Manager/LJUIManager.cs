/*
 * Runs the UI lifecycle and routes UI messages to a shared panel manager. Initialize only clears
 * dynamic panels and prepares the sound pool; the manager counts as ready once an LJMsgUIRootLoad
 * message starts loading the root entity and its OnEntityOk callback creates the panel manager,
 * builds the always-present panels and sets inited. Until then Update does nothing and HandleMsg
 * ignores every other message. Afterwards show, hide, disable and dispose messages go to the panel
 * manager. The static helpers return false, -1 or do nothing while that manager is still null.
 */
using UnityEngine;
using System.Collections.Generic;
using Cymevel.Mercenary2.UI.Manager;
using Cymevel.Mercenary2.UI.Logic;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.PanelManager;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.UI.Sound;
using Cymevel.Mercenary2.Entity;
using Cymevel.Mercenary2.Entity.UI;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;

namespace Cymevel.Mercenary2.UI.Manager
{
    /// <summary>
    /// ui主管理,逻辑管理，数据管理, 声音管理
    /// </summary>
    public sealed class LJUIManager : IMsgHandler
    {  
        /// <summary>
        /// 是否初始化
        /// </summary>
        private bool inited = false;
        /// <summary>
        /// ui
        /// </summary>
        private LJEntityUIRoot entity = null;     
        /// <summary>
        /// Blocking panel built in OnEntityOk, hidden at creation and switched on or off by
        /// LJMsgUIDisable messages.
        /// </summary>
        private UIDisablePanlCtrl disPanel = null;
        //一些场景用的动态面板
        private Dictionary<string, LJUIDynamicPanel> dynamicPanels = new Dictionary<string, LJUIDynamicPanel>();

        public LJUIManager()
        {
        }

        /// <summary>
        /// Static so the static helpers can reach it; it stays null until OnEntityOk runs, and a
        /// later callback replaces it.
        /// </summary>
        private static LJUIPanelManager panelManager = null;

        /// <summary>
        /// 初始化
        /// </summary>
        /// <returns></returns>
        public bool Initialize()
        {
            // Returns true in both paths; inited is not set here, so the manager still waits for
            // the root-load message.
            if (inited)
            {
                return true;
            }

            dynamicPanels.Clear();

            LJUISoundPool.Initial();
            return true;
        }  

        /// <summary>
        /// 驱动
        /// </summary>
        public void Update()
        {
            // Nothing is driven until OnEntityOk has created the panel manager.
            if (!inited)
                return;
            if (null != panelManager)
            {
                panelManager.OnUpdate();
            }
        }

        /// <summary>
        /// 退出时，释放所有panel
        /// </summary>
        private void ReleaseAllPanels()
        {
            // Panels held by the panel manager are released first, then each dynamic panel is
            // destroyed; panelManager must already exist.
            panelManager.ReleaseAllPanels();

            foreach (var pair in dynamicPanels)
            {
                pair.Value.Destroy();
            }
        }

        /// <summary>
        /// 释放已注册的panel
        /// </summary>
        /// <param name="id"></param>
        public static void ReleasePanel(byte id)
        {
            // No null check, so this needs OnEntityOk to have created panelManager.
            panelManager.ReleasePanel(id);
        }

        /// <summary>
        /// 资源就绪，生成部分ui
        /// </summary>
        private void OnLoadResource()
        {
            entity = new LJEntityUIRoot();
            // Loading completes through the OnEntityOk callback, which does the rest of the setup.
            entity.Load(10, OnEntityOk, false);           
        }

        /// <summary>
        /// 所有资源加载完成后，生成Panel
        /// </summary>
        private void OnEntityOk()
        {          
            inited = true;
            panelManager = new LJUIPanelManager();
            panelManager.Intial();
            // Panels are parented under the PanelRootTran of the entity loaded in OnLoadResource.
            panelManager.uiRootTran = GetUIRootTran();

            //游戏中常在的界面（战场，上注提示）
            AddPanel<UISlotControl>("SlotPanel", 210);

            //不可操作状态的panel
            disPanel = AddPanel<UIDisablePanlCtrl>("DisablePanel", 212);
            // Starts hidden; only an LJMsgUIDisable with Enable set shows it.
            if (disPanel != null)
            {
                disPanel.Active(false);
            }


            LJUIUtils.Init();
            // 错误提示: the error data takes the errors that LJUIUtils.ShowUIErrorInfo sends once it is queried
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(Cymevel.Mercenary2.Data.LJDataGlobal.IdDtError, null, new Cymevel.Mercenary2.Data.LJData.QPAll()));
            //加载语言资源
            LJLanguageSetting.Instance.LoadLanguageRes();

        }
        /// <summary>
        /// 逻辑层消息
        /// </summary>
        /// <param name="arg"></param>
        public void HandleMsg(object sender, LJMsgArgs arg)
        {
            if (null == arg)
            {
                return;
            }
           
            // Before setup only LJMsgUIRootLoad acts, and each one starts a fresh root load; other
            // messages are dropped, not queued.
            if (!inited)
            {
                if (arg is LJMsgUIRootLoad)
                {
                    OnLoadResource();
                }
            }
            else
            {
                if (arg is LJMsgUIShow)
                {
                    LJMsgUIShow msg = (LJMsgUIShow)arg;

                    panelManager.ShowPanel(msg);
                }
                else if (arg is LJMsgUIHide)
                {
                    LJMsgUIHide msg = (LJMsgUIHide)arg;
                    panelManager.HidePanel(msg);
                }
                else if (arg is LJMsgUIDisable)
                {
                    LJMsgUIDisable msg = (LJMsgUIDisable)arg;
                    if (disPanel != null)
                    {
                        // IsBlackMode is stored even when the request below is skipped; a request
                        // to disable is ignored while relogin data reports bshow, so the panel
                        // stays active.
                        disPanel.IsBlackMode = msg.IsBlackMode;
                        if (msg.Enable == false && LJUIDataRelogin.Instance.bshow)
                        {
                            return;
                        }
                        disPanel.Active(msg.Enable);
                    }
                }
                else if (arg is LJMsgUIDispose)
                {
                    LJMsgUIDispose msg = (LJMsgUIDispose)arg;
                    // Every id listed in the message is released in array order.
                    for (int i = 0; i < msg.Id.Length; i++)
                    {
                        ReleasePanel(msg.Id[i]);
                    }
                }
            }

        }
        private Transform GetUIRootTran()
        {
            if (null != entity)
            {
                return entity.PanelRootTran;
            }

            return null;
        }

        /// <summary>
        /// Reuses the host panel already stored under this name, or else creates a child object
        /// under the UI root and stores it; the depth is set on every call and the new component of
        /// type T is returned, or null for an empty name.
        /// </summary>
        private T AddPanel<T>(string name,int depth) where T : MonoBehaviour
        {
            if(!string.IsNullOrEmpty(name))
            {
                LJUIDynamicPanel panel = null;
                if(dynamicPanels.ContainsKey(name))
                {
                    panel = dynamicPanels[name];
                }
                else
                {
                    panel = new LJUIDynamicPanel(string.Empty);

                    // Needs the root entity to be loaded, since GetUIRootTran returns null before
                    // that.
                    GameObject obj = UIUtils.CreateChild(GetUIRootTran().gameObject, name);
                    if (obj != null)
                    {
                        panel.SetTransform(obj.transform);
                        dynamicPanels.Add(name, panel);
                    }
                }

                if(panel != null)
                {
                    panel.SetPanelDepth(depth);
                    return panel.AddComponent<T>();
                }
                  
            }
            return null;
            
        }

        //判断面板是否有显示
        public static bool IsPanelShow(int id)
        {
            // False while no panel manager exists yet.
            if (panelManager != null)
            {
                return panelManager.IsPanelShow(id);
            }
            return false;
        }

        public static bool IsPanelShow(string name)
        {
            if (panelManager != null)
            {
                return panelManager.IsPanelShow(name);
            }
            return false;
        }

        public static int GetPanelIdByName(string name)
        {
            if (panelManager != null)
                return panelManager.GetPanelIdByName(name);
            return -1;
        }
        
        public static void RegisterUIData(LJUIData data)
        {
            if (panelManager != null)
                panelManager.RegisterUIData(data);
        }

        public static void ClearAllUIData()
        {
            if (panelManager != null)
                panelManager.ClearAllUIData();

            // Language resources are reloaded even when no panel manager exists.
            LJLanguageSetting.Instance.LoadLanguageRes();
        }

        public static int CheckTopPanel(string panelName)
        {
            if (panelManager != null)
            {
                return panelManager.CheckPanelDepth(panelName);
            }
            else
            {
                // -1 signals that no panel manager exists yet.
                return -1;
            }
        }


		public static void SetAllPanelsVisible(bool isVisible)
		{
			if (panelManager != null)
			{
				panelManager.SetAllPanelsVisible(isVisible);
			}
		}

		public static void OnPause()
		{
			if (panelManager != null)
			{
				panelManager.OnPasue();
			}
		}

		public static void OnResume()
		{
			if (panelManager != null)
			{
				panelManager.OnResume();
			}
		}

        public static bool IsTranVisible(Transform tran)
        {
            if (panelManager != null)
            {
                return panelManager.IsTranVisible(tran);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Panel wrapper around an object created by AddPanel, built with id 0 rather than
        /// registered with the panel manager.
        /// </summary>
        private class LJUIDynamicPanel : LJUIPanel
        {
            public LJUIDynamicPanel(string name) : base(0)
            {
            }
            public void SetTransform(Transform tran)
            {
                cachedTransform = tran;
                if (cachedTransform != null)
                {
                    // Gives the object its own NGUI UIPanel so SetPanelDepth has a panel to act
                    // on, and puts the object on layer 8.
                    nguiPanel = cachedTransform.gameObject.AddComponent<UIPanel>();
                    NGUITools.SetLayer(cachedTransform.gameObject, 8);
                }
            }
        }
    }
}
