/*
 * Base class for an NGUI panel. It either loads its prefab through a panel entity or wraps an
 * existing transform, then shows, hides and destroys it while sending panel messages and notifying
 * the guide managers. Show, SetData, depth and position calls that arrive before the load finishes
 * are stored, and OnResourceLoadCompleted replays them. When the panel has a UIScale child, Show
 * and Hide only start the scale animation, and the shown or hidden work runs in OnScaleFinished,
 * which also finishes a Destroy deferred during the animation. Modal panels get a side, full-black
 * or blurred background, and the side image shares one static atlas across panels. A per-panel
 * timer table, driven by OnUpdate, fires listeners only while the panel is shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cymevel.Mercenary2.Entity.UI;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Logic.Guide;
using UITransform = UnityEngine.Transform;


namespace Cymevel.Mercenary2.UI.Show.Panel
{
    /// <summary>
    /// Derived panels override IntialValues, OnPanelShow, SetData and the switch, pause and resume
    /// hooks; the base keeps the load state, background and timers.
    /// </summary>
    public class LJUIPanel : LJUIWidgetContainer
    {

        #region 公开成员

        /// <summary>
        /// Set true when the entity load completes or when an existing transform is wrapped, and
        /// false again on Load and Destroy; while false, Show and SetData queue their input, Hide
        /// returns at once and LogicId ignores writes.
        /// </summary>
        public bool isResourceLoadCompleted = false;

        /// <summary>
        /// An id of 0 skips loading, so the panel stays unloaded and Show only queues; any other id
        /// is stored as resourceId and Load starts at once.
        /// </summary>
        public LJUIPanel(int id)
        {
            if (id != 0)
            {
                resourceId = id;
                Load();
            }
        }

        /// <summary>
        /// Wraps a transform that already exists, so no entity is loaded and the panel counts as
        /// loaded immediately.
        /// </summary>
        public LJUIPanel(string name, UnityEngine.Transform tran)
            : base(name, tran)
        {
            isResourceLoadCompleted = true;
        }

        #region 修改为静态变量，防止每次都加载图集
        /// <summary>
        /// Shared by every panel instance. It is unloaded when no panel's side back uses it any
        /// more (uiAtlasUsers counts those panels).
        /// </summary>
        static LJEntityUIAtlas uiAtlas = null;
        /// <summary>
        /// Incremented once per panel that creates its side back in AddSideBackImage, and
        /// decremented in Destroy for a panel whose back exists.
        /// </summary>
        static int uiAtlasUsers = 0;
        #endregion
        #endregion

        #region 保护成员

        /// <summary>
        /// 资源加载ID
        /// </summary>
        protected int resourceId;
        /// <summary>
        /// UI逻辑ID
        /// </summary>
        private int logicId;
        /// <summary>
        /// Panel实体
        /// </summary>
        protected LJEntityUIPanel entity;
        /// <summary>
        /// NGUI基础Panel
        /// </summary>
        protected UIPanel nguiPanel;

        /// <summary>
        /// 延迟计时
        /// </summary>
        private bool isDelayShow = false;
        /// <summary>
        /// 显示参数，用于延迟处理
        /// </summary>
        private Message.LJMsgUIShow.MsgArg showArg;
        /// <summary>
        /// NGUI Panel挂接的父结点
        /// </summary>
        private UITransform panelParent;
        /// <summary>
        /// 模态使用的黑色背景
        /// </summary>
        private UISprite back;
        /// <summary>
        /// Full-screen texture behind the panel, created once by AddFullBackImage; SwitchBack and
        /// CanelModel dim it to 0.001 alpha rather than removing it.
        /// </summary>
        public UITexture fullBack;
        private LJEntityIcon BlurBg;
        /// <summary>
        /// True between a successful Show and the next Hide; OnScaleFinished reads it to tell a
        /// finished show from a finished hide, and OnUpdate runs timers only while it is set.
        /// </summary>
        protected bool isShow;

        /// <summary>
        /// 背景类型
        /// </summary>
        protected BackStyle backStyle = BackStyle.FullBlack;
        
        /// <summary>
        /// 面板自动关闭控制器
        /// </summary>
        private UIPanelCloseCtrl panelCtrl;

        /// <summary>
        /// 面板缩放效果
        /// </summary>
        private UIScale panelScale;

        /// <summary>
        /// 延迟销毁
        /// </summary>
        protected bool delayDestroy = false;

        /// <summary>
        /// 是否显示模糊背景
        /// </summary>
        public bool isBlurBg;

        public bool isBackGroud;
        #endregion

        #region 私有成员

        /// <summary>
        /// Panel绑定的数据
        /// </summary>
        private List<LJUIData> datas = new List<LJUIData>();

        /// <summary>
        /// 自定义Panel层级
        /// </summary>
        private int depth = -1;
        /// <summary>
        /// Panel位置
        /// </summary>
        private Vector2 panelPos = Vector2.zero;
        /// <summary>
        /// 记录背影貌
        /// </summary>
        private float oldAlpha = 1.0f;
        /// <summary>
        /// 背景图片
        /// </summary>
        private Texture2D backTexture = new Texture2D((int)(UICameraAdjustor.StanderWidth), (int)(UICameraAdjustor.StanderHeith), TextureFormat.ARGB32, false);
        /// <summary>
        /// 背景颜色
        /// </summary>
        private Color backColor = new Color(0, 0, 0, 210);
        /// <summary>
        /// 缩放效果是否完成
        /// </summary>
        protected bool isScaleDone = true;
        #endregion

        #region Timer事件处理
        /// <summary>
        /// Entry of the per-panel timer table; the listener receives this object as its argument
        /// each time the timer fires.
        /// </summary>
        class UITimer
        {
            public int Id { get; set; }
            /// <summary>
            /// Seconds that must pass since LastTime before the listener fires again.
            /// </summary>
            public float Step { get; set; }
            /// <summary>
            /// Clock reading at creation or at the last firing, taken from
            /// Time.realtimeSinceStartup or Time.time according to isRealTime.
            /// </summary>
            public float LastTime { get; set; }
            /// <summary>
            /// Called with the UITimer itself as its argument.
            /// </summary>
            public LJUIEventWidget.MessageListener Listener { get; set; }
            /// <summary>
            /// 定时器是否运行
            /// </summary>
            public bool IsRun { get; set; }

            /// <summary>
            /// 是否计算实际时间（真实时间会变慢，避免游戏暂停时中断计时）
            /// </summary>
            public bool isRealTime { get; set; }
        }

        /// <summary>
        /// 背景类型
        /// </summary>
        protected enum BackStyle
        {
            /// <summary>
            /// 全黑
            /// </summary>
            FullBlack,
            /// <summary>
            /// 左右黑
            /// </summary>
            SideBlack,
            /// <summary>
            /// 模糊背景
            /// </summary>
            BlurBack
            
        }

        /// <summary>
        /// Timer定时ID
        /// </summary>
        private static int TimerId = 0;

        /// <summary>
        /// 定时器容器（Key为Timer ID）
        /// </summary>
        private Dictionary<int, UITimer> timerList = new Dictionary<int, UITimer>();
        /// <summary>
        /// 删除定时器队列
        /// </summary>
        private List<int> delTimerList = new List<int>();

        /// <summary>
        /// 添加定时器队列
        /// </summary>
        private Dictionary<int, UITimer> addTimerList = new Dictionary<int, UITimer>();

        #endregion

        #region BoxCollIder处理
        class BoxColliderInfo
        {
            public BoxCollider collider;
            /// <summary>
            /// BoxColider的中心位置
            /// </summary>
            public Vector2 center = Vector2.zero;
            /// <summary>
            /// BoxCollider的大小
            /// </summary>
            public Vector2 size = Vector2.zero;
        }
        #endregion

        #region 公开方法
        /// <summary>
        /// Panel面板实际逻辑ID
        /// </summary>
        public int LogicId 
        {
            get{ return logicId; }

            // Writes made before the resource has loaded are dropped, not queued for later.
            set
            {
                if (isResourceLoadCompleted)
                {
                    logicId = value;
                }
            }
        }

        /// <summary>
        /// Panel缩放效果的延迟时间
        /// </summary>
        public float ScaleDelay 
        {
            get
            {
                // Zero when the panel has no UIScale child.
                if (panelScale == null)
                {
                    return 0.0f;
                }
                return panelScale.delay;
            }
        }


        /// <summary>
        /// Panel显示的层级
        /// </summary>
        public int Depth
        {
            get { return depth; }
        }

        /// <summary>
        /// Panel大小
        /// </summary>
        protected Vector2 Size { get; private set; }

        /// <summary>
        /// Panel坐标
        /// </summary>
        public Vector2 Position
        {
            get
            {
                // Returns zero before the NGUI panel exists, even if a position is already stored
                // in panelPos.
                if (nguiPanel != null)
                {
                    return nguiPanel.cachedTransform.localPosition;
                }
                return Vector2.zero;
            }

            set
            {
                // When the panel exists and the value differs, the panel moves at once; otherwise
                // the value goes to panelPos, which OnResourceLoadCompleted replays only if it is
                // non-zero, so a stored Vector2.zero is never applied.
                if (nguiPanel != null && !nguiPanel.cachedTransform.localPosition.Equals(value))
                {
                    RePosition(value);
                    return;
                }
                panelPos = value;
            }
        }

        #endregion

        #region 保护方法
        protected override bool Initial()
        {
            // Fails when the base initialisation fails or when the root carries no UIPanel
            // component.
            if (base.Initial())
            {
                PanelSetting();
                if (nguiPanel == null)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 设置常规的UIPanel参数
        /// </summary>
        private void PanelSetting()
        {

            #region Panel缩放, 尺寸计算处理

            if (cachedTransform != null)
            {
                // The UIPanel is read from the root only, while the UIScale may sit on any child;
                // the subscription routes the end of every scale animation to OnScaleFinished.
                nguiPanel = cachedTransform.GetComponent<UIPanel>();
                panelScale = cachedTransform.gameObject.GetComponentInChildren<UIScale>();
                if (panelScale != null)
                {
                    panelScale.AddMessageListener(this, OnScaleFinished);
                }
            }
            #endregion

            // Size is the bounds of all widgets relative to the root; AddCloseAutoCtrl hands it to
            // the auto-close controller.
            Size = NGUIMath.CalculateRelativeWidgetBounds(cachedTransform).size;
        }

        /// <summary>
        /// 更新面板大小
        /// </summary>
        /// <param name="baseCalTran">作为基准的控件, 计算相对尺寸是应该专用此控件为基础</param>
        /// <param name="size">尺寸</param>
        protected void UpdatePanelSize(UnityEngine.Transform baseCalTran, Vector2 size)
        {
            // Does nothing until AddCloseAutoCtrl has created the controller, which happens on a
            // Show whose argument asks for auto close.
            if (panelCtrl != null)
            {
                panelCtrl.UpDateBoudsSize(size, baseCalTran);
            }
        }

        /// <summary>
        /// 初始化Panel内部值
        /// </summary>
        public virtual void  IntialValues() { }

        /// <summary>
        /// Panel资源加载成功后回调
        /// </summary>
        protected virtual void OnResourceLoadCompleted()
        {
            // The flag is set first so that the replayed Show and SetData calls below take their
            // loaded paths instead of queueing again.
            isResourceLoadCompleted = true;

            cachedTransform = entity.GameObj.transform;
            NGUITools.SetLayer(cachedTransform.gameObject, 8);
            // The widget cache is rebuilt for the freshly loaded object.
            widgets = new Dictionary<string, Widget.LJUIWidget>();

            #region Panel缩放, 尺寸计算处理
            PanelSetting();
            if (nguiPanel != null)
            {
                // Near-zero alpha keeps the loaded panel practically invisible until Show, where
                // SetPanelVisible sets alpha back to 1.
                nguiPanel.alpha = 0.001f;
            }
            #endregion


            // An exception from IntialValues is rethrown as a new Exception, carrying the inner
            // exception's message when there is one, so the replay steps below are skipped.
            try
            {
                IntialValues();
            }
            catch(Exception ex)
            {
                if (ex.InnerException != null)
                {
                    throw new Exception(ex.InnerException.Message, ex.InnerException);
                }
                else
                {
                    throw new Exception("Error ", ex);
                }
            }
            // Replay order matters: the delayed Show first, then queued data, then depth and
            // position. SetData accepts data only once the panel is shown.
            if (isDelayShow)
            {
                Show(showArg);
            }

            if (datas.Count > 0)
            {
                DelaySetData();
            }

            if (depth != -1)
            {
                SetPanelDepth(depth);
            }
            if (!panelPos.Equals(Vector2.zero))
            {
                Position = panelPos;
            }
            // Listeners hear of the load only after all queued calls have been replayed.
            SendMessage(LJUIDefine.PanelBaseMessage.PanelResourceDone);
        }

        /// <summary>
        /// 延迟设置数据
        /// </summary>
        private void DelaySetData()
        {
            //逐一设置数据
            foreach (LJUIData data in datas)
            {
                // Each queued item goes through SetData in arrival order; the queue is emptied
                // afterwards whether or not each call returned true.
                SetData(data);
            }
            datas.Clear();
        }

        /// <summary>
        /// 加载Panel资源
        /// </summary>
        protected virtual void Load()
        {
            // Both flags are reset before loading, so a Show stored before this call is forgotten;
            // OnResourceLoadCompleted is the completion callback.
            isResourceLoadCompleted = false;
            isDelayShow = false;
            
            entity = new LJEntityUIPanel();
            entity.Load(resourceId, OnResourceLoadCompleted, false);
        }

        /// <summary>
        /// Panel销毁
        /// </summary>
        public override void Destroy()
        {
            // While a scale animation runs, the call is only recorded; OnScaleFinished calls
            // Destroy again once the animation ends.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }
            delayDestroy = false;
            // Sent while the entity, transform and widgets are all still set; everything after
            // this releases them.
            SendMessage(LJUIDefine.PanelBaseMessage.PanelDestory);
            isResourceLoadCompleted = false;
            isShow = false;
            isInital = false;

            #region 释放component上的数据引用

            //nguiPanel 的引用有 脚本引留和组件上下文 , 对于组容器来说应该是 必须清除
            if (entity != null)
            {
                entity.Unload();
            }
            entity = null;

            if (BlurBg != null)
            {
                BlurBg.Unload();
            }
            BlurBg = null;
            fullBack = null;
            backTexture = null;
            cachedTransform = null;
            nguiPanel = null;
            // The atlas is static, so it is unloaded only when no other panel's side back uses it.
            // The next SetModel with SideBlack reloads it.
            if (uiAtlas != null && (back != null ? --uiAtlasUsers : uiAtlasUsers) == 0)
            {
                // Example: two panels with side backs make the count 2; destroying the first
                // leaves 1 and keeps the atlas, and destroying the second reaches 0 and unloads
                // it.
                uiAtlas.Unload();
                uiAtlas = null;
            }
            foreach (KeyValuePair<string, LJUIWidget> item in widgets)
            {
                // Each child widget is destroyed before the container's own Destroy runs.
                item.Value.Destroy();
            }
            widgets.Clear();
            #endregion
            base.Destroy();
            // Asks Unity to free assets that are no longer referenced now that the entity, icons
            // and textures have been dropped.
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// 设置Panel根结点
        /// </summary>
        /// <param name="parent"></param>
        public virtual void SetPanelRoot(UnityEngine.Transform parent)
        {
            if (cachedTransform != null)
            {
                UIUtils.AddChild(parent, cachedTransform);
            }
            // The parent is kept so that each later Show re-attaches the panel to it.
            panelParent = parent;
            // Local z is forced to 0 while x and y are kept.
            cachedTransform.localPosition = new Vector3(cachedTransform.localPosition.x, cachedTransform.localPosition.y, 0);
        }

        /// <summary>
        /// 显示Panel
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        public virtual bool Show(LJMsgUIShow.MsgArg arg)
        {
            // Calling Show again while already shown does nothing and returns true. Before the
            // load, it only marks a delayed show, keeps a non-null argument and returns false.
            if (isShow)
            {
                return true;
            }
            if (!isResourceLoadCompleted)
            {
                isDelayShow = true;
                if (arg != null)
                {
                    showArg = arg;
                }
                return false;
            }
            // From here on the panel counts as shown, so a second Show returns early even while
            // the scale animation is still running.
            isDelayShow = false;
            SetPanelVisible(true);


            if (panelParent != null)
            {
                cachedTransform.parent = panelParent;
            }
            cachedTransform.localScale = Vector3.one;
            if (arg != null)
            {
                // The argument is kept because Hide and OnScaleFinished later check IsModel on it
                // to dim the side back.
                showArg = arg;

                //保存为成员变量，供监听

                //增加 Mask的触发
                if (arg.IsModel)
                {
                    SetModel(arg.IsShowFullBack, arg.IsShowBlurBg);
                }
                else if (fullBack != null)
                {
                    // A non-modal show hides a full back left over from an earlier modal show.
                    fullBack.alpha = 0.001f;
                }
                if (arg.IsCloseAuto)
                {
                    AddCloseAutoCtrl();
                }
            }
            #region Panel缩放
            //播放缩放效果
            if (panelScale != null)
            {
                // With a scale effect, the shown notifications wait for OnScaleFinished; meanwhile
                // isScaleDone is false, which makes Destroy defer.
                isScaleDone = false;
                panelScale.Go();
            }
            else
            {
                isScaleDone = true;
                OnPanelShow();
                SendMessage(LJUIDefine.PanelBaseMessage.PanelShow);
                // The guide managers get the game object name, or, when that name parses as an
                // integer, the resource name looked up for that id.
                string s = nguiPanel.gameObject.name;

                int idNumber;
                if (int.TryParse(nguiPanel.gameObject.name, out idNumber))
                {
                    s = LJGame.Instance.ResMgr().GetResNameById(idNumber);
                }
                LJUIUtils.Instance.SendMsgToGuideManager(GuideTriggerType.ShowPanel, s);
                Singleton<LJGuideEventManager>.GetSingleton.OnPanelOpen(s);
            }
            #endregion
            // True is returned as soon as the show has started, before any scale animation
            // completes.
            return true;
        }

        /// <summary>
        /// Panel显示时调用，用于派生类自定义显示动作
        /// </summary>
        public virtual void OnPanelShow()
        {
        }


        /// <summary>
        /// 获取Panel名称
        /// </summary>
        /// <returns></returns>
        public string GetPanelName()
        {
            // Same naming rule as in Show: a numeric object name is replaced by the resource name
            // for that id.
            string s = nguiPanel.gameObject.name;

            int idNumber;
            if (int.TryParse(nguiPanel.gameObject.name, out idNumber))
            {
                s = LJGame.Instance.ResMgr().GetResNameById(idNumber);
            }
            return s;
        }

        /// <summary>
        /// 设置面板是否可见
        /// </summary>
        /// <param name="isVisible"></param>
        private void SetPanelVisible(bool isVisible)
        {
            // Visible toggles the container's visibility; alpha is set to 1 in both directions,
            // which undoes the near-zero alpha set at load time.
            Visible = isVisible;
            isShow = isVisible;
            if (nguiPanel != null)
            {
                nguiPanel.alpha = 1f;
            }
        }

        /// <summary>
        /// 隐藏Panel
        /// </summary>
        public virtual void Hide()
        {
            // Before the load, Hide is ignored entirely and does not cancel a queued delayed Show.
            if (!isResourceLoadCompleted)
            {
                return;
            }
            #region Panel缩放
            // Cleared before the animation starts so that OnScaleFinished takes its hide branch.
            isShow = false;

            if (panelScale != null)
            {
                isScaleDone = false;
                panelScale.GoBack();
            }
            else
            {
                isScaleDone = true;
                if (showArg != null && showArg.IsModel)
                {
                    if (back != null)
                    {
                        // Only the side back is dimmed here; a full back keeps its alpha.
                        back.alpha = 0.001f;
                    }
                }
                SetPanelVisible(false);
                SendMessage(LJUIDefine.PanelBaseMessage.PanelHide);
                LJUIUtils.Instance.SendMsgToGuideManager(GuideTriggerType.HidePanel, nguiPanel.gameObject.name);
            }

            string s = nguiPanel.gameObject.name;

            int idNumber;
            if (int.TryParse(nguiPanel.gameObject.name, out idNumber))
            {
                s = LJGame.Instance.ResMgr().GetResNameById(idNumber);
            }

            // The guide event manager hears of the close here in both branches, before any
            // scale-back animation has finished.
            Singleton<LJGuideEventManager>.GetSingleton.OnPanelClose(s);



            #endregion
        }
      
        /// <summary>
        /// 缩小执行完成响应
        /// </summary>
        /// <param name="obj"></param>
        private void OnScaleFinished(object obj)
        {
            // Runs after either Go or GoBack; isShow tells which one ended, since Show sets it
            // before Go and Hide clears it before GoBack.
            if (isShow)
            {
                OnPanelShow();
                SendMessage(LJUIDefine.PanelBaseMessage.PanelShow);

                string s = nguiPanel.gameObject.name;

                int idNumber;
                if (int.TryParse(nguiPanel.gameObject.name, out idNumber))
                {
                    s = LJGame.Instance.ResMgr().GetResNameById(idNumber);
                }

                LJUIUtils.Instance.SendMsgToGuideManager(GuideTriggerType.ShowPanel, s);
                Singleton<LJGuideEventManager>.GetSingleton.OnPanelOpen(s);
            }
            else
            {
                if (showArg != null && showArg.IsModel)
                {
                    if (back != null)
                    {
                        back.alpha = 0.001f;
                    }
                }
                SetPanelVisible(false);
                SendMessage(LJUIDefine.PanelBaseMessage.PanelHide);
                LJUIUtils.Instance.SendMsgToGuideManager(GuideTriggerType.HidePanel, nguiPanel.gameObject.name);

                string s = nguiPanel.gameObject.name;

                int idNumber;
                if (int.TryParse(nguiPanel.gameObject.name, out idNumber))
                {
                    s = LJGame.Instance.ResMgr().GetResNameById(idNumber);
                }

                Singleton<LJGuideEventManager>.GetSingleton.OnPanelClose(s);
            }
            // The animation is marked done before a deferred Destroy runs; otherwise Destroy would
            // defer itself again.
            isScaleDone = true;
            if (delayDestroy)
            {
                Destroy();
            }
            
        }

        
        /// <summary>
        /// 设置绑定的数据，有的Panel需要绑定数据以供显示（作废，由SendMessage取代）
        /// </summary>
        /// <param name="data">绑定的数据</param>
        /// <returns>是否设置成功，设置成功则返回true，否则返回false</returns>
        public virtual bool SetData(LJUIData data)
        {
            // Before the load, the data is queued and false is returned; DelaySetData replays it
            // through this method once the panel is loaded.
            if (!isResourceLoadCompleted)
            {
                datas.Add(data);
                return false;
            }

            // After the load, the base only reports whether the panel is shown; data for a hidden
            // panel is neither stored nor queued.
            if (!isShow)
            {
                return false;
            }
            return true;
        }

        public virtual object GetData(Type type)
        {
            // The base has no data to return for any type.
            return null;
        }

        #region 事件处理

        /// <summary>
        /// 添加或获取组件，根据已卸载程序集与添加组件后引起的typeof(T)的类型引用差异，将GetComponent做适当处理
        /// </summary>
        /// <typeparam name="T">组件类型</typeparam>
        /// <returns></returns>
        public T AddComponent<T>() where T : MonoBehaviour
        {
            if (cachedTransform != null)
            {
                // Adds the component through the non-generic AddComponent(Type) and casts it with
                // as; returns null when the panel has no transform.
                return cachedTransform.gameObject.AddComponent(typeof(T)) as T;
            }
            return null;
        }

        /// <summary>
        /// 添加监听消息处理
        /// </summary>
        /// <param name="listener"></param>
        public void AddMsgHandler(LJUIEventWidget.MessageListener listener)
        {
            // Passes this panel as the owner, the same argument RemoveMsgHandler gives the base.
            AddMsgHandler(this, listener);
        }

        public void RemoveMsgHandler()
        {
            base.RemoveMsgHandler(this);
        }

        /// <summary>
        /// 设置Panel显示层级，返回被子控件占用后的有效层级
        /// </summary>
        /// <param name="depth"></param>
        /// <returns></returns>
        public int SetPanelDepth(int depth)
        {
            // Returns 0 when there is no NGUI panel; the requested depth is still stored, and
            // OnResourceLoadCompleted replays it once the panel is loaded.
            int retDepth = 0;
            if (nguiPanel != null)
            {
                nguiPanel.depth = depth;
                retDepth = depth;
                // Includes inactive children, and GetComponentsInChildren also returns a UIPanel
                // on the root object itself; each found panel gets the root panel's current depth
                // plus its index plus one, and the value last assigned is returned, or the
                // requested depth when the list is empty.
                UIPanel[] panels = cachedTransform.GetComponentsInChildren<UIPanel>(true);
                for (int i = 0; i < panels.Length; i++)
                {
                    retDepth = nguiPanel.depth + i + 1;
                    panels[i].depth = retDepth;
                }
            }
            this.depth = depth;

            return retDepth++;
        }

        /// <summary>
        /// 设置Panel位置
        /// </summary>
        /// <param name="pos"></param>
        protected void RePosition(Vector2 pos)
        {
            if (nguiPanel != null)
            {
                // Only x and y come from pos; the conversion to Vector3 sets local z to 0.
                nguiPanel.transform.localPosition = pos;
            }
        }

        /// <summary>
        /// 是否资源初始化完毕
        /// </summary>
        /// <returns></returns>
        public bool IsInital()
        {
            // Both the container's initialisation flag and the load flag must be set.
            return isInital && isResourceLoadCompleted;
        }
        #endregion

        #region Panel切换
        /// <summary>
        /// 界面处于最顶层时效果
        /// </summary>
        public virtual void SwitchTop()
        {
            SendMessage(LJUIDefine.PanelBaseMessage.PanelSwitchTop);
            // Restores the alpha that SwitchBack saved; oldAlpha starts at 1, so without an
            // earlier SwitchBack the full back becomes fully opaque.
            if (backStyle == BackStyle.FullBlack && fullBack != null)
            {
                fullBack.alpha = oldAlpha;
            }
        }

        /// <summary>
        /// 延迟切换到顶层中
        /// </summary>
        /// <param name="delay">延时时间，单位秒</param>
        public void SwitchTopDelay(float delay)
        {
            // Any pending delayed switch is cancelled, so only the latest delay takes effect.
            if (switchDelayTId != -1)
            {
                CancelTimer(switchDelayTId);
            }
            // SetTimer timers repeat, so OnDelaySwitchTop cancels this one after its first firing;
            // it fires only while the panel is shown, because OnUpdate skips timers otherwise.
            switchDelayTId = SetTimer(delay, OnDelaySwitchTop, false);
        }

        /// <summary>
        /// 延迟切换到顶层响应
        /// </summary>
        /// <param name="obj"></param>
        private void OnDelaySwitchTop(object obj)
        {
            SwitchTop();
            CancelTimer(switchDelayTId);
        }

        /// <summary>
        /// 延迟切换到顶层中的ID
        /// </summary>
        private int switchDelayTId = -1;

        /// <summary>
        /// 界面处于非最顶层时效果
        /// </summary>
        public virtual void SwitchBack()
        {
            SendMessage(LJUIDefine.PanelBaseMessage.PanelSwitchBack);
            // The current alpha is saved before dimming so that SwitchTop can restore it; only the
            // full-black style is dimmed, and a blurred back stays as it is.
            if (backStyle == BackStyle.FullBlack && fullBack != null)
            {
                oldAlpha = fullBack.alpha;
                fullBack.alpha = 0.001f;
            }
        }
        #endregion

        #region Panel的通用项
        /// <summary>
        ///  设置背景黑化
        /// </summary>
        protected void SetModel(bool IsShowFullBack, bool IsShowBlurBg)
        {
            // Adds a full-screen collider on every modal show, which CanelModel removes; without a
            // transform nothing is set up, though isBlurBg is still stored.
            if (cachedTransform != null)
            {
                UIUtils.AddFullScreenCollider(cachedTransform);
                // Only a style already set to SideBlack takes this branch; the default FullBlack
                // and BlurBack both go to the full back, which AddFullBackImage switches between
                // those two.
                if (backStyle == BackStyle.SideBlack)
                {
                    // The atlas loads asynchronously. AddSideBackImage runs on completion when the
                    // shared atlas is first loaded, and directly when it already exists.
                    if (uiAtlas == null)
                    {
                        uiAtlas = new LJEntityUIAtlas();
                        uiAtlas.Load(180075, AddSideBackImage, false);
                    }
                    else
                    {
                        AddSideBackImage();
                    }
                }
                else
                {
                    // With IsShowFullBack false, no background is added or changed.
                    if (IsShowFullBack)
                    {
                        AddFullBackImage(IsShowBlurBg);
                    }
                }
            }
            isBlurBg = IsShowBlurBg;
        }

        /// <summary>
        /// 取消背景黑化
        /// </summary>
        protected void CanelModel()
        {
            if (cachedTransform != null)
            {
                // The background stays attached at near-zero alpha rather than being destroyed.
                UIUtils.CancelFullScreenCollider(cachedTransform);
                if (backStyle == BackStyle.SideBlack)
                {
                    if (back != null)
                    {
                        back.alpha = 0.001f;
                    }
                }
                else
                {
                    if (fullBack != null)
                    {
                        fullBack.alpha = 0.001f;
                    }
                }
            }
            
        }

        /// <summary>
        /// 增加左右黑框
        /// </summary>
        private void AddSideBackImage()
        {
            // Nothing happens while the shared atlas or its UIAtlas is missing.
            if (uiAtlas == null || uiAtlas.Atlas == null)
            {
                return;
            }
            GameObject obj = null;
            if (back == null)
            {
                obj = UIUtils.CreateChild(cachedTransform.gameObject, "back");
                back = obj.AddComponent<UISprite>();
                back.spriteName = "UIBgNewSideBg";
                back.atlas = uiAtlas.Atlas;
                // Counted once per panel, when its back is created, which matches the single
                // decrement in Destroy.
                uiAtlasUsers++;
                UIAnchor anchor = obj.AddComponent<UIAnchor>();
                anchor.uiCamera = UICamera.currentCamera;
                anchor.side = UIAnchor.Side.Center;
                anchor.runOnlyOnce = false;
            }
            else
            {
                // An existing back is re-attached to this panel, then resized and shown below.
                back.transform.parent = cachedTransform;
            }
            // Sized to the current screen in pixels and given depth -1, so it draws before widgets
            // of higher depth.
            back.width =  Screen.width;
            back.height = Screen.height;
            back.depth = -1;
            back.alpha = 1;
        }

        /// <summary>
        /// 增加全黑背景
        /// </summary>
        private void AddFullBackImage(bool IsShowBlurBg)
        {
            // All setup below runs only when the full back is first created; later calls only
            // reset depth and alpha, so the texture chosen on the first modal show is kept.
            GameObject obj = null;
            if (fullBack == null)
            {
                obj = UIUtils.CreateChild(cachedTransform.gameObject, "fullBack");
                fullBack = obj.AddComponent<UITexture>();
                fullBack.transform.localPosition = Vector3.zero;

                if (BlurBg == null)
                {

                    BlurBg = new LJEntityIcon();

                    //添加昼夜模糊区分
                    byte parserScreen = LJUIUtils.Instance.GetGameMasterTab().CityChangeTime[0];

                    // The first byte of CityChangeTime picks the mode: 0 compares the server hour
                    // with the next two bytes, 1 always loads 159991, and any other value loads
                    // 159992.
                    if (parserScreen == 0)
                    {
                        //子在解析
                        byte SScreen = LJUIUtils.Instance.GetGameMasterTab().CityChangeTime[1];

                        //取得数据中设置为白天结束的时间
                        byte EScreen = LJUIUtils.Instance.GetGameMasterTab().CityChangeTime[2];

                        // Example with bytes 6 and 18: hour 20 or hour 6 loads 159992 and hour 12
                        // loads 159991, because the test accepts an hour at or after the second
                        // byte or at or before the first.
                        if (((LJTime.ServerTime.Hour >= EScreen)) || LJTime.ServerTime.Hour <= SScreen)
                        {
                            BlurBg.Load(159992, OnBlurBgLoaded, false);
                        }
                        else
                        {
                            BlurBg.Load(159991, OnBlurBgLoaded, false);
                        }

                    }
                    else if (parserScreen == 1)
                    {
                        //必须是白天组
                        BlurBg.Load(159991, OnBlurBgLoaded, false);
                    }
                    else
                    {
                        //必须是夜晚组
                        BlurBg.Load(159992, OnBlurBgLoaded, false);
                    }
                }
                if (IsShowBlurBg)
                {
                    // Uses the texture of the loaded blur icon. If the load started above has not
                    // finished yet, OnBlurBgLoaded applies the texture when it does.
                    fullBack.mainTexture = BlurBg.texture;
                    fullBack.MakePixelPerfect();
                    // BlurBack makes OnBlurBgLoaded apply the texture and keeps SwitchBack from
                    // dimming this back.
                    backStyle = BackStyle.BlurBack;
                }
                else
                {
                    // The plain back uses backTexture at the camera adjustor's standard size,
                    // tinted with backColor.
                    fullBack.mainTexture = backTexture;
                    fullBack.width = (int)UICameraAdjustor.StanderWidth;
                    fullBack.height = (int)UICameraAdjustor.StanderHeith;
                    fullBack.color = backColor;
                    backStyle = BackStyle.FullBlack;
                }


                UIAnchor anchor = obj.AddComponent<UIAnchor>();
                anchor.uiCamera = UICamera.currentCamera;
                anchor.side = UIAnchor.Side.Center;
                anchor.runOnlyOnce = false;
                // OnBlurBgLoaded runs MakeFullBackImage again after the blur texture changes.
                UIUtils.MakeFullBackImage(fullBack);
            }
            fullBack.depth = -1;
            if (!IsShowBlurBg)
            {
                // Only the plain back is set to 0.82 alpha; a blurred back keeps whatever alpha it
                // has.
                fullBack.alpha = 0.82f;
            }
        }
        /// <summary>
        /// 模糊背景加载完成
        /// </summary>
        private void OnBlurBgLoaded()
        {
            // Skipped if the panel has been destroyed or its back was switched to plain black in
            // the meantime.
            if (fullBack != null && BlurBg != null && backStyle == BackStyle.BlurBack)
            {
                fullBack.mainTexture = BlurBg.texture;
                fullBack.MakePixelPerfect();
                UIUtils.MakeFullBackImage(fullBack);
            }
        }
        /// <summary>
        /// 增加关闭控制(必须是自定义UIPanel)
        /// </summary>
        protected void AddCloseAutoCtrl()
        {
            if (cachedTransform != null)
            {
                // Size from PanelSetting and OnPanelCloseAuto are handed to the controller;
                // UpdatePanelSize later changes its bounds.
                panelCtrl = UIUtils.AddAutoClose(Size, cachedTransform, OnPanelCloseAuto);
            }
        }
        /// <summary>
        /// Panel自动关闭响应
        /// </summary>
        protected virtual void OnPanelCloseAuto(object obj)
        {
            // When both global flags are set, the auto close is ignored; otherwise PanelAutoHide
            // is sent for listeners to act on, and the panel itself is not hidden here.
            if ((LJGlobal.isGuider) && (LJGlobal.isScreen))
                return;

            SendMessage(LJUIDefine.PanelBaseMessage.PanelAutoHide);
        }
        #endregion

        #region 动作管理
        /// <summary>
        /// 时Panel位置平滑变化
        /// </summary>
        /// <param name="from">变化前的位置</param>
        /// <param name="to">变化后的位置</param>
        /// <param name="during">持续总时间</param>
        /// <param name="handler">完成一次动作</param>
        /// <param name="isLoop">是否循环</param>
        protected void ActionPosition(Vector3 from, Vector3 to, float during, UIWidgetContainer.MessageListener handler, bool isLoop)
        {
            if (cachedTransform != null)
            {
                // Nothing happens when the panel has no transform.
                LJUIActionUtils.Action_Position(cachedTransform.gameObject, from, to, during, handler, isLoop);
            }
        }


        /// <summary>
        /// 以面板为基础，播放名称为animName的动画
        /// </summary>
        /// <param name="tranName">动画控件</param>
        /// <param name="animName">动画</param>
        protected void PlayAnimation(string tranName, string animName)
        {
            // The child is looked up by name with the third argument true, unlike StopAnimation,
            // GetChildPosition and AddChild, which pass false; a missing child is ignored.
            UITransform tran = FindChild(tranName, cachedTransform, true);
            if (tran != null)
            {
                UIUtils.PlayAnimation(tran, animName);
            }
        }
        /// <summary>
        /// 播放角色动画，无动画时自动使用站立动画
        /// </summary>
        /// <param name="tranName">角色控件名称</param>
        /// <param name="animName">须播放动画名称</param>
        /// <param name="mode">播放模式，如是否重复播放</param>
        protected void PlayAnimation(string tranName, string animName, WrapMode mode)
        {
            UITransform tran = FindChild(tranName, cachedTransform, true);
            if (tran != null)
            {
                UIUtils.PlayAnimationMode(tran, animName, mode);
            }
        }
        /// <summary>
        /// 直接播放动画
        /// </summary>
        /// <param name="tran">动画结点</param>
        /// <param name="animName">播放动画</param>
        protected void PlayAnimation(UITransform tran, string animName)
        {
            if (tran != null)
            {
                UIUtils.PlayAnimation(tran, animName);
            }
        }

        protected void PlayeAnimationQueued(string tranName, string animName)
        {
            UITransform tran = FindChild(tranName, cachedTransform, true);
            if (tran != null)
            {
                UIUtils.PlayAnimationQueued(tran, animName);
            }
        }

        /// <summary>
        /// 播放队列动画
        /// </summary>
        /// <param name="tran">希望播放队列动画的控件</param>
        /// <param name="animName">动画名称</param>
        protected void PlayeAnimationQueued(UITransform tran, string animName)
        {
            if (tran != null)
            {
                UIUtils.PlayAnimationQueued(tran, animName);
            }
        }

        /// <summary>
        ///  停止播放动画
        /// </summary>
        /// <param name="tranName">播放动画的控件</param>
        /// <param name="animName">动画名称</param>
        protected void StopAnimation(string tranName, string animName)
        {
            UITransform tran = FindChild(tranName, cachedTransform, false);
            if (tran != null)
            {
                UIUtils.StopAnimation(tran, animName);
            }
        }

        /// <summary>
        /// 获取相对于Panel的某控件位置
        /// </summary>
        /// <param name="widgetName">控件名称</param>
        /// <returns>该控件当前位置</returns>
        protected Vector2 GetChildPosition(string widgetName)
        {
            Vector2 pos = Vector2.zero;
            UITransform tran = FindChild(widgetName, cachedTransform, false);
            // The result is in screen pixels of UICamera.currentCamera, not in panel-local
            // coordinates.
            pos = UICamera.currentCamera.WorldToScreenPoint(tran.position);
            return pos;
        }
        #endregion

        #region Panel子控件管理
        /// <summary>
        /// Panel动态增加子控件
        /// </summary>
        /// <param name="parentName">Panel内要作为结点的名称</param>
        /// <param name="childTran">子控件</param>
        protected void AddChild(string parentName, UnityEngine.Transform childTran)
        {
            // If no node has that name, the child keeps its parent, but the layer and zero local
            // position below are still applied.
            UITransform panelTran = FindChild(parentName, cachedTransform, false);
            if (panelTran != null)
            {
                UIUtils.AddChild(panelTran, childTran);
            }

            NGUITools.SetLayer(childTran.gameObject, cachedTransform.gameObject.layer);
            childTran.transform.localPosition = Vector3.zero;
        }
        #endregion

        #region NGUI组件管理
        /// <summary>
        /// 重新布局NGUI Table
        /// </summary>
        /// <param name="ctrName"></param>
        public void ResetNGUITable(string ctrName)
        {
            if (cachedTransform == null)
            {
                return;
            }
            UITransform tableTran = FindChild(ctrName, cachedTransform, false);
            if (tableTran == null)
            {
                return;
            }
            UITable table = tableTran.GetComponent<UITable>();
            if (table == null)
            {
                return;
            }
            // The table is enabled before Reposition; a missing transform, child or UITable ends
            // the call without effect.
            table.enabled = true;
            table.Reposition();
        }
        #endregion

        #region 定时器

        /// <summary>
        /// Panel更新
        /// </summary>
        public virtual void OnUpdate()
        {
            // After ClearAllTimer, every update empties the tables and returns until SetTimer
            // clears the flag.
            if (isClearAllTimer)
            {
                addTimerList.Clear();
                delTimerList.Clear();
                timerList.Clear();
                return;
            }

            // Timers set or cancelled since the last update are applied here, before iterating, so
            // SetTimer or CancelTimer calls from listeners never change the dictionary being
            // enumerated.
            foreach (var item in addTimerList)
            {
                timerList.Add(item.Key, item.Value);
            }
            addTimerList.Clear();

            if (delTimerList.Count > 0)
            {
                for (int i = 0; i < delTimerList.Count; ++i)
                {
                    int timerId = delTimerList[i];
                    if (timerList.ContainsKey(timerId))
                    {
                        timerList.Remove(timerId);
                    }
                }
                delTimerList.Clear();
            }

            // Timers neither fire nor advance while the panel is hidden; elapsed time keeps
            // counting against LastTime, so a timer that is overdue at the next shown update fires
            // once.
            if (timerList.Count > 0 && isShow)
            {
                var it = timerList.GetEnumerator();
                int clearAllCountAtStart = clearAllCount;
                // Rechecks the flag and the clear count so a listener calling ClearAllTimer stops
                // the loop, also when it sets a new timer after that.
                while (!isClearAllTimer && clearAllCount == clearAllCountAtStart && it.MoveNext())
                {
                    UITimer timer = it.Current.Value;
                    if (!timer.IsRun)
                    {
                        continue;
                    }
                    if (timer.isRealTime)
                    {
                        // Example: with Step 0.5 and LastTime 10.0, the timer fires at the first
                        // update at or after 10.5; LastTime then becomes that update's time, such
                        // as 10.52, so lateness is not carried over and each timer fires at most
                        // once per update.
                        if (Time.realtimeSinceStartup - timer.LastTime >= timer.Step && timer.Listener != null)
                        {
                            timer.Listener(timer);
                            timer.LastTime = Time.realtimeSinceStartup;
                        }
                    }
                    else
                    {
                        if (Time.time - timer.LastTime >= timer.Step && timer.Listener != null)
                        {
                            timer.Listener(timer);
                            timer.LastTime = Time.time;
                        }
                    }
                    

                }
            }
        }

        /// <summary>
        /// 设置定时器（一直响应）
        /// </summary>
        /// <param name="step">响应时间</param>
        /// <param name="listener">响应方法</param>
        /// <param name="realtime">是否使用真实时间</param>
        /// <returns>定时器ID</returns>
        protected int SetTimer(float step, LJUIEventWidget.MessageListener listener, bool realtime = false)
        {
            // Ids come from a static counter, so they are unique across all panels, not only
            // within this one.
            UITimer timer = new UITimer();
            timer.Id = TimerId;
            timer.Listener = listener;
            timer.Step = step;
            timer.IsRun = true;
            timer.isRealTime = realtime;
            if (timer.isRealTime)
            {
                timer.LastTime = Time.realtimeSinceStartup;
            }
            else 
            {
                timer.LastTime = Time.time;
            }

            // The timer goes into the pending table and starts running at the next OnUpdate, with
            // its interval counted from this call.
            addTimerList.Add(TimerId, timer);
            TimerId++;

            // Setting any timer re-enables the table after ClearAllTimer.
            isClearAllTimer = false;
            return timer.Id;
        }

        /// <summary>
        /// 取消定时器
        /// </summary>
        /// <param name="id"></param>
        protected void CancelTimer(int id)
        {
            // An active timer is only queued for removal and may still fire later in the same
            // OnUpdate loop; a pending one is dropped at once, and unknown ids are ignored.
            if (timerList.ContainsKey(id) && !delTimerList.Contains(id))
            {
                this.delTimerList.Add(id);
            }
            else if (addTimerList.ContainsKey(id))
            {
                addTimerList.Remove(id);
            }
        }

        /// <summary>
        /// Set by ClearAllTimer and cleared by SetTimer; while it is set, OnUpdate fires nothing.
        /// </summary>
        private bool isClearAllTimer = false;

        /// <summary>
        /// Bumped by every ClearAllTimer, so the OnUpdate loop notices a clear even when SetTimer
        /// has already reset isClearAllTimer.
        /// </summary>
        private int clearAllCount = 0;

        /// <summary>
        /// 清除所有定时器
        /// </summary>
        protected void ClearAllTimer()
        {
            // Because timerList may be cleared during OnUpdate's enumeration, the loop checks the
            // flag and the count before each MoveNext.
            isClearAllTimer = true;
            clearAllCount++;
            addTimerList.Clear();
            delTimerList.Clear();
            timerList.Clear();
        }

        /// <summary>
        /// 暂停定时器
        /// </summary>
        /// <param name="timerId"></param>
        protected void PauseTimer(int timerId)
        {
            // Only active timers are affected; a timer still pending from SetTimer cannot be
            // paused or resumed before the next OnUpdate.
            if (timerList.ContainsKey(timerId))
            {
                timerList[timerId].IsRun = false;
            }
        }

        /// <summary>
        /// 继续定时器
        /// </summary>
        /// <param name="timerId"></param>
        protected void ResumeTimer(int timerId)
        {
            if (timerList.ContainsKey(timerId))
            {
                // Resuming keeps the old LastTime, so time spent paused counts toward the next
                // firing.
                timerList[timerId].IsRun = true;
            }
        }

        #endregion

        #region 见隔启用状态

        #region 见隔处理
        /// <summary>
        /// 设置面板
        /// </summary>
        public virtual void SetVisible(bool isVisible)
        {
            if (nguiPanel != null)
            {
                // Changes only the alpha; isShow, Visible and the timers are unaffected.
                nguiPanel.alpha = isVisible ? 1f :0.001f;
            }
        }


        #endregion
        #endregion

        #region 面板臀癐a?
        /// <summary>
        /// 面板位于前端状态
        /// </summary>
        public virtual void OnPause()
        {
        }

        /// <summary>
        /// 面板位于底部状态
        /// </summary>
        public virtual void OnResume()
        {
         
        }
        #endregion

        #region 讘临

        public bool IsChild(UnityEngine.Transform tran)
        {
            if (tran == null)
            {
                return false;
            }
            

            // A transform counts as a child only if the cached lookup by its name returns that
            // same object; null gives false.
            Transform findTran = FindChildInCache(tran.name, cachedTransform);
            if (findTran != null && findTran.Equals(tran))
            {
                return true;
            }
            return false;
        }
        #endregion


        #endregion
    }
}
