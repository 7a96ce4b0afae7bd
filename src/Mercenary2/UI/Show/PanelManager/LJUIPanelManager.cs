/*
 * Tracks every created panel with its logic and keeps the open ones in showList, whose last entry
 * is the top panel. Intial requests the UI and mutex tables. Until their replies arrive, new
 * panels get resource id 0 and no mutex rule applies. ShowPanel creates the panel and logic by
 * reflection on first use, applies the mutex rules, and then moves the id to the top. It roots the
 * panel if its view has loaded, recomputes depths, shows the panel, tells the old top it lost
 * focus, and lays out the shown panels. HidePanel hides the id and its mutex children, restores
 * the panels its show had hidden, and gives focus to the new top. OnUpdate roots panels whose
 * views finish loading later.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Logic;
using Cymevel.Mercenary2.UI.Show.Panel;

namespace Cymevel.Mercenary2.UI.Show.PanelManager
{
    /// <summary>
    /// 面板管理: keeps every panel that was shown once (with its logic), the order of the open
    /// ones, their depth and the mutex rules of the UI mutex table. A panel id is shown the first
    /// time by creating LJUIPanel&lt;Name&gt; with the view resource id of the UI table and then
    /// LJUILogic&lt;Name&gt; on it, Name being a name of the id in LJUIDefine.PanelId.
    /// </summary>
    public class LJUIPanelManager
    {
        #region 数据域
        /// <summary>
        /// 面板挂接的UI根结点
        /// </summary>
        public Transform uiRootTran;

        /// <summary>
        /// 已创建的面板逻辑（Key为面板ID）
        /// </summary>
        private Dictionary<byte, LJUILogic> logics = new Dictionary<byte, LJUILogic>();
        /// <summary>
        /// 显示中的面板，按显示顺序，最后一个在最前
        /// </summary>
        private List<byte> showList = new List<byte>();
        /// <summary>
        /// 资源加载完成、已挂到根结点的面板
        /// </summary>
        private HashSet<byte> rooted = new HashSet<byte>();
        /// <summary>
        /// 因互斥被隐藏的面板（Key为隐藏它们的面板）
        /// </summary>
        private Dictionary<byte, List<byte>> mutexHidden = new Dictionary<byte, List<byte>>();
        /// <summary>
        /// 注册的界面数据
        /// </summary>
        private List<LJUIData> uiDatas = new List<LJUIData>();
        /// <summary>
        /// 暂停时被隐藏的面板
        /// </summary>
        private List<byte> pausedList = new List<byte>();

        private LJDtUICfg uiCfg;
        private LJDtCUIPanelMutexCfg mutexCfg;
        private LJUIPanelLayout layout = new LJUIPanelLayout();

        /// <summary>
        /// 层级之间的间隔，够一个面板放下它的子Panel
        /// </summary>
        private const int DepthStep = 5;

        /// <summary>
        /// Panels whose classes are not named after their id: id name, panel class, logic class.
        /// </summary>
        private static readonly string[,] classNames =
        {
            { "ExpeditionSelect", "LJUIPanelExpeditonSelect", "LJUILogicExpeditionSelect" },
            { "HeroUpgradeQuality", "LJUIPanelHeroUpgradeQuality", "LJUILogicHeroUpgrade" },
            { "LoginServer", "LJUIPanelLoginServer", "LJUILogicServer" },
            { "ShareBattle", "LJUIShareBattle", "LJUIShareLogic" },
        };
        #endregion

        #region 初始化
        /// <summary>
        /// 申请UI表和互斥表
        /// </summary>
        public void Intial()
        {
            // Both queries share one callback, which tells the tables apart by their type, so the
            // order of the replies does not matter.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgUI, OnQueryOk, new LJData.QPAll()));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgUIMutex, OnQueryOk, new LJData.QPAll()));
        }

        private void OnQueryOk(LJData data)
        {
            if (data is LJDtUICfg)
            {
                uiCfg = (LJDtUICfg)data;
            }
            else if (data is LJDtCUIPanelMutexCfg)
            {
                mutexCfg = (LJDtCUIPanelMutexCfg)data;
            }
        }
        #endregion

        #region 显示隐藏
        /// <summary>
        /// 显示面板，第一次显示时创建面板和逻辑
        /// </summary>
        public void ShowPanel(LJMsgUIShow msg)
        {
            byte id = msg.Id;
            // If no class can be found or built for the id, nothing is shown and no state changes.
            LJUILogic logic = GetOrCreate(id);
            if (logic == null)
            {
                return;
            }

            // The mutex rules run before oldTop is read, so oldTop is the top among the panels
            // still shown afterwards.
            ApplyMutex(id);

            byte oldTop = TopPanel();
            // Remove followed by Add moves an already shown id to the top instead of listing it
            // twice.
            showList.Remove(id);
            showList.Add(id);
            // This does nothing if the view has not loaded yet. OnUpdate roots the panel once it
            // has.
            RootPanel(id);
            ResetDepth();

            logic.Panel.Show(msg.Arg);

            // 0 stands for "no panel shown". Showing the panel that is already on top sends no
            // SwitchBack.
            if (oldTop != 0 && oldTop != id)
            {
                logics[oldTop].Panel.SwitchBack();
            }
            layout.LayoutPanels(GetShownPanels());
        }

        /// <summary>
        /// 隐藏面板，再显示因它互斥而隐藏的面板
        /// </summary>
        public void HidePanel(LJMsgUIHide msg)
        {
            HidePanel(msg.Id);
        }

        private void HidePanel(byte id)
        {
            // The id leaves showList before its children are hidden, so a child list that names
            // the parent back stops at this check instead of recursing forever.
            if (!showList.Contains(id))
            {
                return;
            }
            // Whether the panel was on top is read before the removal changes the top.
            bool wasTop = TopPanel() == id;
            showList.Remove(id);
            logics[id].Panel.Hide();

            LJDtCUIPanelMutexTab tab = GetMutexTab(id);
            if (tab != null && tab.Children != null)
            {
                // Each child goes through this same method, so its own children and its own hidden
                // panels are handled as well.
                foreach (int child in tab.Children)
                {
                    HidePanel((byte)child);
                }
            }

            List<byte> hidden;
            if (mutexHidden.TryGetValue(id, out hidden))
            {
                // The entry is removed before the panels are restored. The restored panels are
                // appended, so they end up on top in the order they were hidden.
                mutexHidden.Remove(id);
                foreach (byte other in hidden)
                {
                    // Skips panels that were released meanwhile or that are already showing again.
                    if (logics.ContainsKey(other) && !showList.Contains(other))
                    {
                        showList.Add(other);
                        logics[other].Panel.Show(null);
                    }
                }
                // Depths are recomputed only when panels came back. A plain hide leaves the
                // others' depths as they were.
                ResetDepth();
            }

            byte top = TopPanel();
            // Focus moves only when the top panel was hidden and another remains. That may be a
            // panel restored just above.
            if (wasTop && top != 0)
            {
                logics[top].Panel.SwitchTop();
            }
        }

        /// <summary>
        /// 互斥: the panels of Mutual are hidden while this one shows and come back when it hides;
        /// those of CloseMutex are hidden for good.
        /// </summary>
        private void ApplyMutex(byte id)
        {
            LJDtCUIPanelMutexTab tab = GetMutexTab(id);
            if (tab == null)
            {
                return;
            }
            if (tab.Mutual != null)
            {
                foreach (int other in tab.Mutual)
                {
                    byte otherId = (byte)other;
                    // Only panels that were actually showing are hidden and recorded, so only
                    // those come back later.
                    if (otherId != id && showList.Contains(otherId))
                    {
                        // This hide runs the other panel's own child hiding and restoring too.
                        HidePanel(otherId);
                        List<byte> hidden;
                        if (!mutexHidden.TryGetValue(id, out hidden))
                        {
                            hidden = new List<byte>();
                            mutexHidden.Add(id, hidden);
                        }
                        hidden.Add(otherId);
                    }
                }
            }
            if (tab.CloseMutex != null)
            {
                foreach (int other in tab.CloseMutex)
                {
                    // These hides are not recorded in mutexHidden, so those panels never come back
                    // on their own.
                    if ((byte)other != id)
                    {
                        HidePanel((byte)other);
                    }
                }
            }
        }

        private LJDtCUIPanelMutexTab GetMutexTab(byte id)
        {
            if (mutexCfg == null)
            {
                return null;
            }
            // Null if the table has no row for the id, or if the row is of another type.
            return mutexCfg.GetTab(id) as LJDtCUIPanelMutexTab;
        }

        private byte TopPanel()
        {
            return showList.Count > 0 ? showList[showList.Count - 1] : (byte)0;
        }

        private List<LJUIPanel> GetShownPanels()
        {
            List<LJUIPanel> panels = new List<LJUIPanel>();
            foreach (byte id in showList)
            {
                // Every id in showList must still have a logic. ReleasePanel removes an id from
                // both together.
                panels.Add(logics[id].Panel);
            }
            return panels;
        }
        #endregion

        #region 创建释放
        /// <summary>
        /// 取得面板逻辑，没有时创建面板和逻辑
        /// </summary>
        private LJUILogic GetOrCreate(byte id)
        {
            LJUILogic logic;
            // A panel and its logic are created once per id and reused until ReleasePanel drops
            // them.
            if (logics.TryGetValue(id, out logic))
            {
                return logic;
            }

            Type panelType;
            Type logicType;
            if (!FindClasses(id, out panelType, out logicType))
            {
                Debug.LogWarning("LJUIPanelManager: no panel class for id " + id);
                return null;
            }

            // The logic class needs a public constructor of (byte, a type the panel class can be
            // assigned to). The first such constructor found is used.
            ConstructorInfo ctor = null;
            foreach (ConstructorInfo info in logicType.GetConstructors())
            {
                ParameterInfo[] ps = info.GetParameters();
                if (ps.Length == 2 && ps[0].ParameterType == typeof(byte) && ps[1].ParameterType.IsAssignableFrom(panelType))
                {
                    ctor = info;
                    break;
                }
            }
            if (ctor == null)
            {
                Debug.LogWarning("LJUIPanelManager: " + logicType.Name + " takes no " + panelType.Name);
                return null;
            }

            // The panel class needs a constructor that takes the resource id. Activator throws if
            // it has none.
            LJUIPanel panel = (LJUIPanel)Activator.CreateInstance(panelType, GetResId(id));
            try
            {
                logic = (LJUILogic)ctor.Invoke(new object[] { id, panel });
            }
            catch (TargetInvocationException ex)
            {
                // Rethrows the logic constructor's own exception with its stack trace instead of
                // the reflection wrapper. The panel just built is then never registered.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
            // The logic is registered only after it was built, so a failed creation is retried on
            // the next show.
            logics.Add(id, logic);
            return logic;
        }

        /// <summary>
        /// 面板资源ID（UI表）；表中没有此面板时为0，面板不加载视图
        /// </summary>
        private int GetResId(byte id)
        {
            // uiCfg is null until the UI table's reply has arrived.
            if (uiCfg != null)
            {
                LJDtUITab tab = uiCfg.GetTab(id) as LJDtUITab;
                if (tab != null)
                {
                    return tab.ResId;
                }
            }
            Debug.LogWarning("LJUIPanelManager: no row of the UI table for panel " + id);
            return 0;
        }

        /// <summary>
        /// 由面板ID的名称找面板类和逻辑类；只有逻辑类时用LJUIPanel，只有面板类时用LJUILogic
        /// </summary>
        private static bool FindClasses(byte id, out Type panelType, out Type logicType)
        {
            panelType = null;
            logicType = null;
            Assembly asm = typeof(LJUIPanelManager).Assembly;
            // Walks the enum names to find one whose value is the id. If several names share the
            // value, the first one whose classes exist wins.
            foreach (string name in Enum.GetNames(typeof(LJUIDefine.PanelId)))
            {
                if ((byte)(LJUIDefine.PanelId)Enum.Parse(typeof(LJUIDefine.PanelId), name) != id)
                {
                    continue;
                }
                string panelName = "LJUIPanel" + name;
                string logicName = "LJUILogic" + name;
                for (int i = 0; i < classNames.GetLength(0); i++)
                {
                    // A row of classNames replaces both the panel and the logic class names for
                    // that id name.
                    if (classNames[i, 0] == name)
                    {
                        panelName = classNames[i, 1];
                        logicName = classNames[i, 2];
                    }
                }
                Type p = asm.GetType("Cymevel.Mercenary2.UI.Show.Panel." + panelName);
                Type l = asm.GetType("Cymevel.Mercenary2.UI.Logic." + logicName);
                // One class is enough, and the base type fills in for the other. If neither
                // exists, the search goes on with the next name.
                if (p != null || l != null)
                {
                    panelType = p ?? typeof(LJUIPanel);
                    logicType = l ?? typeof(LJUILogic);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 资源加载完成后把面板挂到UI根结点下
        /// </summary>
        private void RootPanel(byte id)
        {
            LJUIPanel panel = logics[id].Panel;
            // A panel is rooted only once, and only after its view has loaded and the UI root is
            // set.
            if (rooted.Contains(id) || !panel.isResourceLoadCompleted || uiRootTran == null)
            {
                return;
            }
            panel.SetPanelRoot(uiRootTran);
            rooted.Add(id);
        }

        /// <summary>
        /// 释放面板
        /// </summary>
        public void ReleasePanel(byte id)
        {
            LJUILogic logic;
            if (!logics.TryGetValue(id, out logic))
            {
                return;
            }
            // The id leaves every collection before Clear and Destroy run. Other panels'
            // mutexHidden lists may still name it, but the restore loop skips it because its logic
            // is gone.
            showList.Remove(id);
            mutexHidden.Remove(id);
            rooted.Remove(id);
            logics.Remove(id);
            logic.Clear();
            logic.Destroy();
        }

        /// <summary>
        /// 释放所有面板
        /// </summary>
        public void ReleaseAllPanels()
        {
            // The keys are copied because ReleasePanel removes entries from logics.
            foreach (byte id in new List<byte>(logics.Keys))
            {
                ReleasePanel(id);
            }
        }
        #endregion

        #region 层级
        /// <summary>
        /// 普通面板按显示顺序从Middle往上排，特殊面板用LJUIDefine.PanelDepth的固定层级
        /// </summary>
        private void ResetDepth()
        {
            // Normal panels take depths upward from Middle in show order. If SetPanelDepth(d)
            // returns d, the next panel gets d+5. If it returns d+7, the next one gets d+8.
            int depth = (int)LJUIDefine.PanelDepth.Middle;
            foreach (byte id in showList)
            {
                LJUIPanel panel = logics[id].Panel;
                int fixedDepth = GetFixedDepth(id);
                // Panels with a fixed depth do not move the running depth of the others.
                if (fixedDepth >= 0)
                {
                    panel.SetPanelDepth(fixedDepth);
                }
                else
                {
                    int used = panel.SetPanelDepth(depth);
                    depth = Math.Max(depth + DepthStep, used + 1);
                }
            }
        }

        /// <summary>
        /// -1 means the panel has no fixed depth and is stacked in show order.
        /// </summary>
        private static int GetFixedDepth(byte id)
        {
            switch ((LJUIDefine.PanelId)id)
            {
                case LJUIDefine.PanelId.Main:
                    return (int)LJUIDefine.PanelDepth.Main;
                case LJUIDefine.PanelId.Dialog:
                case LJUIDefine.PanelId.DialogEx:
                case LJUIDefine.PanelId.DialogTitle:
                    return (int)LJUIDefine.PanelDepth.Dialog;
                case LJUIDefine.PanelId.RewardQueue:
                    return (int)LJUIDefine.PanelDepth.Reward;
                case LJUIDefine.PanelId.Guide:
                    return (int)LJUIDefine.PanelDepth.Guide;
                case LJUIDefine.PanelId.NewMapHint:
                    return (int)LJUIDefine.PanelDepth.Hint;
                case LJUIDefine.PanelId.Story:
                    return (int)LJUIDefine.PanelDepth.Story;
                case LJUIDefine.PanelId.DropList:
                    return (int)LJUIDefine.PanelDepth.DropList;
                case LJUIDefine.PanelId.Tips:
                case LJUIDefine.PanelId.TipsInfo:
                    return (int)LJUIDefine.PanelDepth.ItemTips;
                case LJUIDefine.PanelId.ResUpdate:
                    return (int)LJUIDefine.PanelDepth.Loading;
                case LJUIDefine.PanelId.ReCharge:
                    return (int)LJUIDefine.PanelDepth.Recharge;
                case LJUIDefine.PanelId.Connect:
                    return (int)LJUIDefine.PanelDepth.ReConnect;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// 面板在显示中的位置，1为最前；未显示返回-1
        /// </summary>
        public int CheckPanelDepth(string panelName)
        {
            // Counts from the top, e.g. showList [3, 7, 9] and panel 7 at index 1 give 3 - 1 = 2.
            for (int i = showList.Count - 1; i >= 0; i--)
            {
                if (IsPanelNamed(logics[showList[i]].Panel, panelName))
                {
                    return showList.Count - i;
                }
            }
            return -1;
        }
        #endregion

        #region 查询
        public bool IsPanelShow(int id)
        {
            return showList.Contains((byte)id);
        }

        public bool IsPanelShow(string name)
        {
            // Only shown panels whose view has loaded can match a name.
            return CheckPanelDepth(name) != -1;
        }

        /// <summary>
        /// 面板名称（资源名或资源ID）对应的面板ID，未知为-1
        /// </summary>
        public int GetPanelIdByName(string name)
        {
            // Loaded panels are checked first by their transform or panel name. After that the UI
            // table is searched by resource id.
            foreach (KeyValuePair<byte, LJUILogic> pair in logics)
            {
                if (IsPanelNamed(pair.Value.Panel, name))
                {
                    return pair.Key;
                }
            }
            if (uiCfg != null && !string.IsNullOrEmpty(name))
            {
                int resId;
                // A name made of digits is taken as the resource id itself. Any other name is
                // looked up in the resource manager.
                if (!int.TryParse(name, out resId))
                {
                    resId = LJGame.Instance.ResMgr().GetResIdByName(name);
                }
                foreach (int key in uiCfg.GetTabKeys())
                {
                    LJDtUITab tab = uiCfg.GetTab(key) as LJDtUITab;
                    if (tab != null && tab.ResId == resId)
                    {
                        return tab.Id;
                    }
                }
            }
            return -1;
        }

        private static bool IsPanelNamed(LJUIPanel panel, string name)
        {
            // Panels whose view is not loaded never match a name.
            if (!panel.isResourceLoadCompleted || panel.cachedTransform == null || string.IsNullOrEmpty(name))
            {
                return false;
            }
            return panel.cachedTransform.name == name || panel.GetPanelName() == name;
        }

        /// <summary>
        /// 结点是否在显示中的面板上
        /// </summary>
        public bool IsTranVisible(Transform tran)
        {
            foreach (byte id in showList)
            {
                if (logics[id].Panel.IsChild(tran))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region 界面数据
        public void RegisterUIData(LJUIData data)
        {
            // Null and already registered data are ignored.
            if (data != null && !uiDatas.Contains(data))
            {
                uiDatas.Add(data);
            }
        }

        /// <summary>
        /// 释放所有界面数据，之后各数据的Instance重新创建
        /// </summary>
        public void ClearAllUIData()
        {
            // The list is copied and emptied first, so the Dispose calls run over a fixed set
            // while uiDatas is already empty.
            List<LJUIData> datas = new List<LJUIData>(uiDatas);
            uiDatas.Clear();
            foreach (LJUIData data in datas)
            {
                data.Dispose();
            }
        }
        #endregion

        #region 驱动
        public void OnUpdate()
        {
            // The keys are copied and each one is checked again, because a panel's update may
            // release panels during the loop.
            foreach (byte id in new List<byte>(logics.Keys))
            {
                LJUILogic logic;
                if (!logics.TryGetValue(id, out logic))
                {
                    continue;
                }
                // The first update after a panel's view loads roots it. If the panel is shown,
                // depths are recomputed to include it.
                if (!rooted.Contains(id) && logic.Panel.isResourceLoadCompleted)
                {
                    RootPanel(id);
                    if (showList.Contains(id))
                    {
                        ResetDepth();
                    }
                    else if (logic.Panel.Visible)
                    {
                        // Hidden before its view had loaded: the delayed show has just run.
                        logic.Panel.Hide();
                    }
                }
                logic.Panel.OnUpdate();
            }
        }

        public void SetAllPanelsVisible(bool isVisible)
        {
            // Only panels in showList are affected. Panels hidden by a mutex stay hidden.
            foreach (byte id in showList)
            {
                logics[id].Panel.SetVisible(isVisible);
            }
        }

        public void OnPasue()
        {
            // Only the shown panels are paused and resumed.
            foreach (byte id in showList)
            {
                logics[id].Panel.OnPause();
            }
        }

        public void OnResume()
        {
            foreach (byte id in showList)
            {
                logics[id].Panel.OnResume();
            }
        }
        #endregion
    }
}
