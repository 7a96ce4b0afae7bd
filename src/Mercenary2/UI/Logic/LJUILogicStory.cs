/*
 * Drives the story dialogue panel from story data. Initial subscribes to story data changes and
 * asynchronously queries the whole story config table, which is cached in storyCfg. Each story
 * notice in a data change is looked up in that table and copied into the shared LJUIDataStory,
 * then pushed to the panel; if the row is missing, the panel is hidden instead. The panel's OK
 * event reports the current story finished and triggers the next one when a positive next id
 * exists. Showing the panel pauses game time, and hiding or destroying it restores the saved
 * scale.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.Character.UI;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.Sound;
using Cymevel.Mercenary2.Story;

namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicStory : LJUILogic
    {
        //当前UI
        private LJUIPanelStory panelStory;
        //缓存剧情表数据
        public LJDtStorySettingCfg storyCfg;
        public LJUILogicStory( byte id, LJUIPanel panel ): base( id, panel ) { }

        //初始化
        protected override bool Initial()
        {
            if ( !base.Initial() )
                return false;
            //注册接收来自UIWidget的消息
            this.Panel.AddMsgHandler( OnPanelMsgHandler );
            //作为Logic
            this.panelStory = (LJUIPanelStory)this.Panel;
            // Story change notices reach OnDataChange through this handler. PanelDestory removes
            // the same handler, so the two calls must stay paired.
            LJGame.Instance.SendMessage(
                this, MsgTarget.Data,
                new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtStory, OnDataChange));
            // The reply comes back through OnDataQueried. Until then storyCfg is null, so
            // getStoryTab returns null and any notice that arrives hides the panel instead of
            // showing it.
            LJGame.Instance.SendMessage(
                this, MsgTarget.Data,
                new LJMsgDtQuery(LJDataGlobal.IdDtCfgStory, OnDataQueried,
                new LJData.QPAll())
            );

            return true;
        }




        #region Event

        /// <summary>
        /// 处理来自UIWidget的消息
        /// </summary>
        /// <param name="obj"></param>
        private void OnPanelMsgHandler( System.Object obj )
        {
            // Lifecycle events arrive as PanelBaseMessage values and widget events as strings; any
            // other object is ignored.
            if ( obj is LJUIDefine.PanelBaseMessage )
            {
                ProcessPanelBaseMessage( (LJUIDefine.PanelBaseMessage)obj );
            }
            else if ( obj is string )
            {
                string message = (string)obj;
                ProcessPanelMessage( message );
            }
        }

        private void ProcessPanelBaseMessage( LJUIDefine.PanelBaseMessage message )
        {
            switch ( message )
            {
                case LJUIDefine.PanelBaseMessage.PanelShow:
                    //隐藏左上角主页按钮
                    LJStoryManager.Instance.setPanelFightFieldTransVisible(false);

                    // The current scale is saved before pausing so that PanelHide and PanelDestory
                    // can restore it. With a scale of 0, time-scaled updates stop while the
                    // dialogue is open.
                    curTimeScale = Time.timeScale;
                    Time.timeScale = 0;
                    break;
                case LJUIDefine.PanelBaseMessage.PanelHide:
                    Time.timeScale = curTimeScale;
                    //显示左上角主页按钮
                    LJStoryManager.Instance.setPanelFightFieldTransVisible(true);
                    break;

                case LJUIDefine.PanelBaseMessage.PanelDestory:
                    // Destroy restores the scale as well, so the game does not stay paused when
                    // the panel goes away without a hide first.
                    Time.timeScale = curTimeScale;
                    LJGame.Instance.SendMessage(
                       this, MsgTarget.Data,
                       new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtStory, OnDataChange));
                    break;
                default:
                    break;
            }
        }
        private void ProcessPanelMessage( string message )
        {
            switch ( message )
            {
                case LJUIPanelStory.UIBUTTONEVENT:
                    OnUiBtnClick();
                    break;
                default:
                    break;
            }
        }
        #endregion


        /// <summary>
        /// 数据查询异步回调
        /// </summary>
        /// <param name="data"></param>
        private void OnDataQueried( LJData data )
        {
            if ( data is LJDtStorySettingCfg )
                this.storyCfg = data as LJDtStorySettingCfg;
        }

        /// <summary>
        /// 读取story表
        /// </summary>
        /// <returns></returns>
        private LJUIDataStory intData( int storyId)
        {
            // Results are written into the shared LJUIDataStory instance, which the panel displays
            // and OnUiBtnClick reads back. A missing row returns null before any field is touched.
            LJUIDataStory dataStory = LJUIDataStory.Instance;
            //通过storyId获取dtStory数据
            LJDtStorySettingTab tab = getStoryTab( storyId );
            if ( tab == null )
            {
                return null;
            }

            dataStory.StoryId = storyId;
            dataStory.modelId = tab.ModelId;
            dataStory.TalkContent = tab.Talk;
            dataStory.nextStoryId = tab.NextPoltId;
            dataStory.npcName = tab.NpcName;
            // The optional columns are copied only when non-empty, so an empty column keeps
            // whatever value the shared instance already holds.
            if ( !string.IsNullOrEmpty( tab.ModelAction ) )
                dataStory.animationName = tab.ModelAction;
            if ( !string.IsNullOrEmpty( tab.ModelRotation ) )
                dataStory.modelRotation = tab.ModelRotation;
            if ( !string.IsNullOrEmpty( tab.ModelScale ) )
                dataStory.modelScale = tab.ModelScale;
            if ( !string.IsNullOrEmpty( tab.ModelPosition ) )
                dataStory.modelPosition = tab.ModelPosition;
            // The raw column number is cast straight to HeadPositionType. The panel shows LEFT on
            // the left and every other value on the right.
            dataStory.headType = (HeadPositionType)tab.HeadPosition;

            return dataStory;
        }
        private LJDtStorySettingTab getStoryTab( int storyId )
        {
            if ( storyCfg == null ) return null;
            // The as cast also turns a row of another type into null, which intData treats like a
            // missing story.
            return storyCfg.GetTab(storyId) as LJDtStorySettingTab;
        }

        /// <summary>
        /// 数据有更改时
        /// </summary>
        /// <param name="data"></param>
        /// <param name="changeParams"></param>
        private void OnDataChange( LJData data, List<LJDtOperationParam> changeParams )
        {
            if ( data is LJDtStory )
            {
                LJDtStory.OPStoryNotice opDtAdd = null;
                // Notices are handled in list order, so each found one is set on the panel in turn
                // and the last stays shown. A missing row hides the panel, but a later found row
                // still calls SetData.
                for ( int i = 0; i < changeParams.Count; ++i )
                {

                    LJDtOperationParam opParam = changeParams[i];
                    if ( opParam is LJDtStory.OPStoryNotice )
                    {
                        opDtAdd = opParam as LJDtStory.OPStoryNotice;
                        if(this.Panel != null)
                        {
                            LJUIDataStory dataStory = intData( opDtAdd.id );
                            if ( dataStory != null )
                                Panel.SetData( dataStory );
                            else
                                panelStory.Hide();
                        }
                    }
                }
            }
        }



        /// <summary>
        /// 剧情界面点击按钮
        /// </summary>
        private  void OnUiBtnClick()
        {
            int nextStoryId = LJUIDataStory.Instance.nextStoryId;
            //先把自己发送出去
            SendStoryFinish( LJUIDataStory.Instance.StoryId );
            //如果有下一段剧情，发下一段
            if ( nextStoryId > 0 )
            {
                // The captured value is used, since the singleton may already reflect a scene
                // that was switched during SendStoryFinish.
                SendStoryTrigger( StoryTriggerType.NextStory, nextStoryId );
            }

            //客户端特殊处理十杀VS2
            if ( 10008 == LJUIDataStory.Instance.StoryId )
            {
                // For story 10008, a sound with id 170035 is also loaded. It is held in
                // drogenSound and played only from the load callback.
                drogenSound = new LJSound();
                drogenSound.Load( 170035, OnLoadDragonSound );
            }   
        }

        private LJSound drogenSound;
        private void OnLoadDragonSound()
        {
            drogenSound.Play();
        }

        //发送剧情触发
        private void SendStoryTrigger( StoryTriggerType type, int val )
        {
            // Wraps the trigger type and value in a StoryTriggerMsgArg and sends it to the Story
            // target; in this class it is only used with NextStory.
            StoryTriggerMsgArg arg = new StoryTriggerMsgArg();
            arg.trigerType = type;
            arg.trigerValue = val;
            Cymevel.Mercenary2.LJGame.Instance.SendMessage(
                this, MsgTarget.Story, new LJMsgStoryTtigger(arg)
                );
        }
        //发送剧情播完
        private void SendStoryFinish( int storyId  )
        {
            // Sends the finished story id to the Story target. OnUiBtnClick sends this before any
            // next-story trigger.
            Cymevel.Mercenary2.LJGame.Instance.SendMessage(
                this, MsgTarget.Story, new LJMsgStoryFinish( storyId )
                );
        }
        /// <summary>
        /// Starts at 1 so that a hide or destroy arriving before any show sets normal speed rather
        /// than 0.
        /// </summary>
        private float curTimeScale = 1f;
    }
}
