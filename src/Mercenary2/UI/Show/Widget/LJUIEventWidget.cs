/*
 * Base for widgets that raise events to registered listeners, keeping at most one listener per
 * owner object. SendMessage calls the newest listener first and, while a guide is on screen,
 * passes only events from the guided object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cymevel.Mercenary2.UI.Data;

namespace Cymevel.Mercenary2.UI.Show.Widget
{
    public class LJUIEventWidget : LJUIWidget
    {
        protected List<MessageHandler> messageListener = new List<MessageHandler>();
       
        public LJUIEventWidget() { }
        public LJUIEventWidget(string name, Transform tran) : base(name, tran) { }
        /// <summary>
        /// Filters only when no language-change display is active, the guide and screen flags are
        /// set and the relogin view is hidden. In that case an event from a widget other than
        /// guiderTargetObj is dropped, while an obj that is not a widget still passes.
        /// </summary>
        protected void SendMessage(object obj)
        {
            if (!LJGlobal.IsChangeLanguageShow)
            {
                if (LJGlobal.isGuider && LJGlobal.isScreen && !LJUIDataRelogin.Instance.bshow)
                {
                    LJUIEventWidget obj1 = obj as LJUIEventWidget;
                    if (obj1 != null && obj1.cachedTransform.gameObject != LJGlobal.guiderTargetObj)
                    {
                        return;
                    }
                }
            }
            // Iterates from the end, so the latest registration runs first.
            for (int i = messageListener.Count - 1; i >= 0; --i)
            {
                //直接发送
                messageListener[i].listener(obj);
            }
        }

        /// <summary>
        /// Waits until the end of the frame before calling listener.
        /// </summary>
        private IEnumerator DelaySend(MessageListener listener, object obj)
        {
            yield return new WaitForEndOfFrame();
            listener(obj);
        }

        public void ClearMessage()
        {
            messageListener.Clear();
        }
        /// <summary>
        /// A second registration for an owner already present is ignored, not replaced.
        /// </summary>
        protected void AddMsgHandler(object obj, MessageListener listener)
        {
            if (obj == null || listener == null)
            {
                return;
            }
            bool exists = messageListener.Exists(delegate(MessageHandler handler) { return handler.obj.Equals(obj); });
            if (!exists)
            {
                MessageHandler handler = new MessageHandler();
                handler.obj = obj;
                handler.listener = listener;
                messageListener.Add(handler);
            }
        }
        /// <summary>
        /// Registers under this widget itself, so only the first listener added here is kept.
        /// </summary>
        public void AddMsgHandler(MessageListener listener)
        {
            AddMsgHandler(this, listener);
        }
        protected virtual void RemoveMsgHandler(object obj)
        {
            MessageHandler identicalContainer = messageListener.Find(delegate(MessageHandler handler) { return handler.obj.Equals(obj); });
            if (identicalContainer != null)
            {
                messageListener.Remove(identicalContainer);
            }
        }
        public delegate void MessageListener(object obj);

        public class MessageHandler
        {
            public object obj;
            public MessageListener listener;

            public MessageHandler() { }
        }
    }
}
