/*
 * Shows one story line at a time with an animated character. SetData hands an LJUIDataStory to
 * Refresh, which unloads the previous model and activates the left or right side. Refresh then
 * fills that side's labels, parses the model transform strings and starts an asynchronous model
 * load. When the model is ready, OnModelOk parents it to that side's bind point, applies the
 * transforms and starts the clip, which OnUpdate samples by real time. The OK button first
 * completes the typewriter text; after the typewriter reports finished, the next click sends
 * UIBUTTONEVENT to the logic.
 */
using UnityEngine;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Character.UI;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.UI.Data;
using System.Collections.Generic;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    /// <summary>
    /// 信息展示界面
    /// </summary>
    public class LJUIPanelStory : LJUIPanel
    {
        //左侧对话节点
        private const string LEFT_LABEL_TALK = "LJUILabelInfoLeft";
        //左侧NPC名字
        private const string LEFT_NPC_NAME = "LJUILabelNameLeft";
        //左侧的根节点名称
        private const string LEFT_POINT = "LJUIStoryLeft";
        //左侧模型绑定点
        private const string LEFT_BINDPOINT = "BindPointLeft";
        //左下角下一步点击图片名
        private const string LEFT_UIIMAGGENEXT = "LJUIImageNextLeft";

        private const string RIGHT_LABEL_TALK = "LJUILabelInfoRight";
        //右侧NPC名字
        private const string RIGHT_NPC_NAME = "LJUILabelNameRight";

        private const string RIGHT_POINT = "LJUIStoryRight";

        private const string RIGHT_BINDPOINT = "BindPointRight";

        private const string RIGHT_UIIMAGENEXT = "LJUIImageNextRight";

        private const string UIOKBUTTOON = "LJUIButtonOk";

        //点击事件
        public const string UIBUTTONEVENT = "OKButttonClickEvent";

        

        //待机动作名称
        private const string STANDANIMATION = "stand";
        //动画节点名称
        private const string ANIMATIONOBJ = "animation";

        //左边的窗口信息
        private LJUILabel leftTalkLabel;
        private LJUILabel leftNpcNameLabel;
        //右边的台词窗口
        private LJUILabel rightTalkLabel;
        private LJUILabel rightNpcNameLabel;
        //点击出下一个对话的按钮
        private LJUIButton OKButton;
        //模型缓存
        private Dictionary<int, LJUICharacter> modelsCache = new Dictionary<int, LJUICharacter>();

        //当前的头像绑定
        Transform leftPoint;
        Transform leftBindPoint;
        Transform rightPoint;
        Transform rightBindPoint;

        //当前头像位置
        private HeadPositionType currentHeadType = HeadPositionType.LEFT;
        //字体效果
        TypewriterEffect leftEffect;
        TypewriterEffect rightEffect;

        //当前显示模型的名字
        private string clipName = string.Empty;

        //当前显示模型实体
        private LJUICharacter currentModelEntity;

        //当前模型动画
        Animation animation;
        //当前动画播放状态
        AnimationState curAnimationState;
        //是否正在播放
        private bool isPlaying = false;
        //动画播放时间
        private float progressTime = 0f;
        //上次播放时间
        private float timeAtLastFrame = 0f;
        //当前时间
        private float timeAtCurrentFrame = 0f;
        float deltaTime = 0f;

        //模型旋转角度
        private Vector3 modelRotataionVec = Vector3.zero;
        //模型大小
        private Vector3 modelScaleVec = Vector3.one;
        //模型位置
        private Vector3 modelPositionVec = Vector3.zero;

        //是否按了按钮
        bool bClick = false;
        //当前对话是否写完
        bool bFinish = false;
        //创建界面
        public LJUIPanelStory( int id )
            : base( id )
        {
        }

        /// <summary>
        /// Time comes from Time.realtimeSinceStartup, not Time.deltaTime, because the story logic
        /// sets timeScale to 0 while this panel is shown. Sampling by hand keeps the model moving
        /// during the pause.
        /// </summary>
        public override void OnUpdate()
        {
            if ( this.isPlaying )
            {
                timeAtCurrentFrame = Time.realtimeSinceStartup;
                deltaTime = timeAtCurrentFrame - timeAtLastFrame;
                timeAtLastFrame = timeAtCurrentFrame;
                this.progressTime += deltaTime;

                // Example: a 2 second clip after 0.5 seconds of real time gets normalizedTime
                // 0.25, and Sample applies that pose at once.
                this.curAnimationState.normalizedTime = this.progressTime / this.curAnimationState.length;
                this.animation.Sample();
                if ( progressTime >= curAnimationState.length )
                {


                    // A looping clip restarts from exactly 0, dropping any overshoot. Any other
                    // wrap mode stops, leaving the last sampled pose on screen.
                    if ( curAnimationState.wrapMode == WrapMode.Loop )
                    {
                        this.progressTime = 0.0f;
                    }
                    else
                    {
                        this.isPlaying = false;
                    }
                }
            }
        }

        /// <summary>
        /// 初始化控件
        /// </summary>
        public override void IntialValues()
        {
            //获取label实例
            this.leftTalkLabel = FindWidget<LJUILabel>( LEFT_LABEL_TALK );
            this.leftNpcNameLabel = FindWidget<LJUILabel>( LEFT_NPC_NAME );
            this.rightTalkLabel = FindWidget<LJUILabel>( RIGHT_LABEL_TALK );
            this.rightNpcNameLabel = FindWidget<LJUILabel>( RIGHT_NPC_NAME );
            this.OKButton = this.FindWidget<LJUIButton>( UIOKBUTTOON );
            //获取位置绑定节点
            this.leftPoint = this.FindChild( LEFT_POINT, this.cachedTransform );
            this.leftBindPoint = this.FindChild( LEFT_BINDPOINT, this.cachedTransform );
            this.rightPoint = this.FindChild( RIGHT_POINT, this.cachedTransform );
            this.rightBindPoint = this.FindChild( RIGHT_BINDPOINT, this.cachedTransform );

            //添加对点击的监听
            this.OKButton.AddMsgHandler( OnUiButtonClick );
            SetPanelDepth( 210 );

            //获取左边的效果
            leftEffect = leftTalkLabel.cachedTransform.GetComponent<TypewriterEffect>();
            // Either label may lack a TypewriterEffect; each later use of an effect is guarded by
            // a null check.
            rightEffect = rightTalkLabel.cachedTransform.GetComponent<TypewriterEffect>();

            //添加写完的事件监听
            if ( leftEffect != null )
                EventDelegate.Add( leftEffect.onFinished, OnTypeWrited );
            if ( rightEffect != null )
                EventDelegate.Add( rightEffect.onFinished, OnTypeWrited );
        }

        /// <summary>
        /// 敲字机效果
        /// </summary>
        public void OnTypeWrited()
        {
            // Both effects share this handler, so whichever label finishes typing marks the
            // current line done. Only the click that sends UIBUTTONEVENT clears the flag.
            bFinish = true;
        }

        /// <summary>
        /// 显示界面
        /// </summary>
        public override bool Show( LJMsgUIShow.MsgArg arg )
        {
            if ( !base.Show( arg ) )
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 设置数据：入参，通过数据刷新界面
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override bool SetData( LJUIData data )
        {
            // A failed base call skips the refresh. Data of another type is accepted and returns
            // true without changing the view.
            if ( !base.SetData( data ) )
                return false;
            //小心类型转换
            if ( data is LJUIDataStory )
                this.Refresh( data as LJUIDataStory );
            return true;
        }

        /// <summary>
        /// 刷新界面数据
        /// </summary>
        private void Refresh( LJUIDataStory data )
        {

            // Only one model is kept: the previous one is unloaded and its reference cleared
            // before a new load starts.
            if ( currentModelEntity != null )
            {
                currentModelEntity.Unload();
            }
            currentModelEntity = null;

            //获取左右头像
            currentHeadType = data.headType;
            // Each string becomes a Vector3 through GetModelTransform. An empty or malformed
            // string gives Vector3.zero, and that holds for scale as well.
            modelRotataionVec = GetModelTransform( data.modelRotation );
            modelScaleVec = GetModelTransform( data.modelScale );
            modelPositionVec = GetModelTransform( data.modelPosition );
            // Only LEFT uses the left side; every other head type shows the right side.
            if ( currentHeadType == HeadPositionType.LEFT )
            {
                leftPoint.gameObject.SetActive( true );
                rightPoint.gameObject.SetActive( false );
                leftBindPoint.gameObject.SetActive( true );
                rightBindPoint.gameObject.SetActive( false );
                //先刷新数据
                this.initLeftData( data );
            }
            else
            {
                leftPoint.gameObject.SetActive( false );
                rightPoint.gameObject.SetActive( true );
                leftBindPoint.gameObject.SetActive( false );
                rightBindPoint.gameObject.SetActive( true );
                //先刷新数据
                initRightData( data );
            }
            // Playback is stopped so OnUpdate does not keep sampling the old clip while the new
            // model loads.
            isPlaying = false;
            clipName = data.animationName;
            if ( string.IsNullOrEmpty( clipName ) )
                clipName = STANDANIMATION;
            // The model loads asynchronously, so currentHeadType, clipName and the transform
            // vectors must already be set before OnModelOk reads them.
            SetHeroModel( data.modelId );
        }

        /// <summary>
        /// 左边对话数据
        /// </summary>
        /// <param name="data"></param>
        private void initLeftData( LJUIDataStory data )
        {
            this.leftTalkLabel.SetTextByKeyWord( data.TalkContent, string.Empty, string.Empty );
            this.leftNpcNameLabel.SetTextByKeyWord( data.npcName, string.Empty, string.Empty );
        }

        /// <summary>
        /// 右边对话数据
        /// </summary>
        /// <param name="data"></param>
        private void initRightData( LJUIDataStory data )
        {
            this.rightTalkLabel.SetTextByKeyWord( data.TalkContent, string.Empty, string.Empty );
            this.rightNpcNameLabel.SetTextByKeyWord( data.npcName, string.Empty, string.Empty );
        }

        /// <summary>
        /// 按钮点击事件
        /// </summary>
        /// <param name="obj"></param>
        private void OnUiButtonClick( System.Object obj )
        {
            bClick = true;
            // A click while text is still typing only completes it. The first click after the
            // finished event passes UIBUTTONEVENT to the logic and resets both flags.
            if ( bFinish )
            {
                //写完了
                this.SendMessage( LJUIPanelStory.UIBUTTONEVENT );
                bClick = bFinish = false;
            }
            else
            {
                //还没写
                if ( leftEffect ) leftEffect.Finish();
                // Both labels are forced to finish and turned white whichever side is active. The
                // line counts as done only once a finished event sets bFinish.
                if ( leftTalkLabel != null ) leftTalkLabel.SetColor( Color.white );
                if ( rightEffect ) rightEffect.Finish();
                if ( rightTalkLabel != null ) rightTalkLabel.SetColor( Color.white );
            }

        }

        /// <summary>
        /// 设置显示的模型
        /// </summary>
        /// <param name="modelId"></param>
        private void SetHeroModel( int modelId )
        {
            // A new character is created for every line. OnModelOk reads currentModelEntity, so
            // the callback acts on whichever entity that field holds when it runs.
            this.currentModelEntity = new LJUICharacter();
            this.currentModelEntity.Load( modelId, OnModelOk );
        }
        private void OnModelOk()
        {
            // The default covers LEFT; any other head type attaches to the right bind point,
            // matching the side Refresh turned on.
            string bindPointName = LEFT_BINDPOINT;
            if ( currentHeadType == HeadPositionType.LEFT )
            {
                bindPointName = LEFT_BINDPOINT;
            }
            else
            {
                bindPointName = RIGHT_BINDPOINT;
            }
            // The model is parented first, so the rotation, position and scale set below are local
            // to the bind point.
            this.AddChild( bindPointName, currentModelEntity.GameObj.transform );
            currentModelEntity.GameObj.transform.localEulerAngles = modelRotataionVec;
            currentModelEntity.GameObj.transform.localPosition = modelPositionVec;
            currentModelEntity.GameObj.transform.localScale = modelScaleVec;
            UIUtils.ClearTranformCollider( currentModelEntity.GameObj.transform );
            NGUITools.SetActive( currentModelEntity.GameObj, true );
            // The animation node is looked up only once the new model is attached to the panel.
            initAnimation( clipName );
        }

        /// <summary>
        /// 清空显示的模型
        /// </summary>
        private void ClearModel()
        {
            // Hides every cached model without unloading it.
            foreach ( var kv in modelsCache )
            {
                NGUITools.SetActive( kv.Value.GameObj, false );
            }
        }


        /// <summary>
        /// 重写destory方法，销毁资源
        /// </summary>
        public override void Destroy()
        {
            //小心动画是否还没有播完
            if ( !this.isScaleDone )
            {
                // While the panel's scale animation is unfinished, nothing is released; the call
                // only sets delayDestroy and returns.
                this.delayDestroy = true;
                return;
            }
            // Cached models are unloaded and the cache emptied before the base class destroys the
            // panel.
            foreach ( var kv in modelsCache )
            {
                kv.Value.Unload();
            }
            this.modelsCache.Clear();
            base.Destroy();
        }

        /// <summary>
        /// 获取动画组件和动画状态，让动画跑起来
        /// </summary>
        /// <param name="clipName"></param>
        private void initAnimation( string clipName )
        {
            // If the node, its Animation component or the named clip is missing, isPlaying stays
            // false as Refresh left it, and OnUpdate does nothing.
            Transform transAni = FindChild( ANIMATIONOBJ, this.cachedTransform, true );
            if ( transAni )
            {
                animation = transAni.gameObject.GetComponent<Animation>( );
            
                if ( animation != null )
                {
                    curAnimationState = animation[clipName];

                    if ( curAnimationState != null )
                    {
                        animation.Play( clipName );
                        progressTime = 0f;
                        // Progress restarts at 0 and the last-frame time is set to now, so the
                        // first update adds only the time since this start.
                        timeAtLastFrame = Time.realtimeSinceStartup;
                        isPlaying = true;
                    }
                }
            }
        }

        /// <summary>
        /// 获取模型相关的doule集合
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private Vector3 GetModelTransform( string str )
        {
            Vector3 position = Vector3.zero;
            if ( !string.IsNullOrEmpty( str ) )
            {
                // Example: "0|180|0" gives (0, 180, 0); "1|2" has only two values and yields
                // Vector3.zero.
                List<float> dataList = LJStringConverter.StringToList<float>( str, '|' );
                if ( dataList.Count == 3 )
                {
                    position = new Vector3( dataList[0], dataList[1], dataList[2] );
                    return position;
                }
            }
            return position;
        }
    }
}
