/*
 * Shows short floating tip messages in up to three reusable slots. SetData queues a tip's text and
 * drops empty, duplicate or excess entries. Every half second, OnUpdate has ShowTips put one
 * queued tip into the first hidden slot and replay that slot's fade and move tweens. When a fade
 * tween finishes, each slot whose TweenAlpha has stopped is hidden again, which frees it for the
 * next tip. The slots are the children LJUITips1 to LJUITips3, and initTips finds them again each
 * time the panel is shown.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelTips : LJUIPanel 
    {
        private const int TIPSCOUNT = 3;
        private const float STEPTIME = 0.5f;     // 0.5秒间隔  

        public const string  TIPSNAME = "LJUITips";

        /// <summary>
        /// Maps slot index 0 to 2 to the slot transform. Later lookups expect all three keys, so
        /// every named child must exist.
        /// </summary>
        public Dictionary<int , Transform> tipsMap = new Dictionary<int,Transform>();

        /// <summary>
        /// Tips received but not yet shown, at most TIPSCOUNT.
        /// </summary>
        private BetterList<LJUIDataTips> dataList = new BetterList<LJUIDataTips>();
        
        private LJUIDataTips oldDataTips = null;
        
        /// <summary>
        /// Time.time before which no new tip is shown. Starting at 0 lets the first tip show at
        /// once.
        /// </summary>
        private float nextFireTime = 0.0f;

        public LJUIPanelTips(int id) : base(id)
        {
            
        }

        public override void IntialValues()
        {
            SetPanelDepth((int)LJUIDefine.PanelDepth.ItemTips);
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
    
            if (dataList.size > 0 && Time.time > nextFireTime)
            {
                // The wait restarts even when no slot is free, so the next try comes half a second
                // later.
                nextFireTime = Time.time + STEPTIME;
                ShowTips();  // 飘字 显示
            }
        }

        public void initTips()
        {
            // Cleared first because this runs on every Show, and Add would throw on a key that is
            // already present.
            tipsMap.Clear();
            Transform tips = null;
            string tipsName = string.Empty;
            int loop = 0;
            for (int i = 0; i < TIPSCOUNT; i++)
            {
                loop = i + 1;
                // Slot i uses the child named with i + 1, so slot 0 is LJUITips1.
                tipsName = TIPSNAME + loop;
                tips = FindChild(tipsName, cachedTransform);
                if (tips == null)
                {
                    continue;
                }
                tips.gameObject.SetActive(false);
                tipsMap.Add(i, tips);
                
                SetTweenAlphaEvent(tips);
            }
        }

        // 动画结束后 隐藏tips 每类tips 进入的默认特效动画 都相同, 所以只需要设置头部的TweenAlpha的事件就行了
        // trans = LJUITips1 , LJUITips2 , LJUITips3
        public void SetTweenAlphaEvent(Transform trans)
        {
            if (trans == null)
            {
                return;
            }

            GameObject obj = trans.gameObject;
            TweenAlpha tweenAlpha = obj.GetComponent<TweenAlpha>();
            if (tweenAlpha == null)
            {
                return;
            }

            tweenAlpha.SetOnFinished(OnTweenFinished);
        }

        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (!base.Show(arg))
            {
                return false;
            }
		
		    cachedTransform.localPosition = new Vector3(0, 0, -1000);
            initTips();
            return true;
        }

        private void OnTweenFinished()
        {
            setTipsItemsVisble();
        }

        public override bool SetData(LJUIData data)
        {
            if (base.SetData(data))
            {
                if (data is LJUIDataTips)
                {
                    LJUIDataTips tipsData = data as LJUIDataTips;
                    if (string.IsNullOrEmpty(tipsData.Content))
                    {
                        return false;
                    }
                    addDataToList(tipsData);
                }
            }
            // Every path returns false, even after the tip was queued.
            return false;
        }

        // 添加到数据列表里 , 说明信息已经收到了, 但还没有处理 
        private void addDataToList(LJUIDataTips tipsData)
        {
            // 去除重复的数据
            foreach(LJUIDataTips tips in dataList)
            {
                // A tip whose text is already waiting is dropped. Tips already on screen are not
                // checked.
                if (tips.Content.CompareTo(tipsData.Content) == 0)
                {
                    return;   
                }
            }
            // 最多只有3条
            if (dataList.size >= TIPSCOUNT)
            {
                // Once three tips are waiting, new ones are dropped rather than replacing old
                // ones.
                return;
            }

            dataList.Add(tipsData);
        }

        private void showNewTips(int index , string content)
        {
            if (content.Length < 1)
            {
                return;
            }

            // The slot becomes active before the label check, so it counts as used even if it has
            // no UILabel.
            tipsMap[index].gameObject.SetActive(true);
            UILabel label = tipsMap[index].GetComponentInChildren<UILabel>();
            if (label == null)
            {
                return;
            }
            label.text = content;
            resetTweenAlpha(tipsMap[index]);
        }

        // 重播动画
        private void resetTweenAlpha(Transform trans)
        {
            TweenAlpha tweenAlpha = trans.GetComponent<TweenAlpha>();
            // A slot that has a TweenAlpha must also have a TweenPosition, which is replayed along
            // with it.
            TweenPosition tweenPosition = trans.GetComponent<TweenPosition>();
            if (tweenAlpha == null)
            {
                return;
            }
            tweenAlpha.ResetToBeginning();
            tweenAlpha.PlayForward();

            tweenPosition.ResetToBeginning();
            tweenPosition.PlayForward();
        }
        
        public void ShowTips()
        {
            int size = dataList.size;
            if (size < 1)
            {
                return;
            }

            int index = GetCanUseTipsItem();

            if (index == -1)
            {
                return;
            }

            LJUIDataTips tipsData = null;
            // BetterList.Pop takes the last-added entry, so the newest waiting tip shows first.
            tipsData = dataList.Pop();
            showNewTips(index , tipsData.Content);
        }

        public int GetCanUseTipsItem()
        {
            for (int i = 0; i < TIPSCOUNT; i++)
            {
                // A hidden slot is free. Slots are tried in the order 0, 1, 2.
                if (!tipsMap[i].gameObject.activeSelf)
                {
                    return i;
                }
            }
            return -1;
        }

        public void setTipsItemsVisble()
        {
            TweenAlpha tweenAlpha = null;
            for(int i = 0 ; i < TIPSCOUNT;i++)
            {
                tweenAlpha = tipsMap[i].GetComponent<TweenAlpha>();
                // Any finish event checks all slots, so one slot's tween ending also hides other
                // slots whose fade has already stopped.
                if (tweenAlpha != null && !tweenAlpha.enabled)
                {
                    tipsMap[i].gameObject.SetActive(false);      
                }
            }
        }

        public override void SetPanelRoot(Transform parent)
        {
            base.SetPanelRoot(parent);
            cachedTransform.localPosition = new Vector3(0, 0, -1000);
        }
    }
}
