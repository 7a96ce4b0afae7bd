/*
 * Runs callbacks later, either after a number of frames or after a number of seconds of real time.
 * DelayFrame and DelayTime queue a one-shot handler and return an id that RemoveDelay can use to
 * cancel it before it fires. Update checks both queues every frame. Awake publishes the instance
 * and keeps its object across scene loads. The component also receives platform callbacks and
 * forwards them to the push and SDK managers.
 */
using Cymevel.Mercenary2;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Entity.Character;
using Cymevel.Mercenary2.Entity.Scene;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI;
using UnityEngine;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
using System.Collections.Generic;

namespace Cymevel.Mercenary2.Behaviour
{
    public class LJBhvDelaySystem : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; a later instance overwrites it.
        /// </summary>
        public static LJBhvDelaySystem Instance = null;

        private class DelayFramePair
        {
            public int Id;
            public event DelayMethod Handler;
            public int DelayFrame;
            public int StartFrame;

            /// <summary>
            /// Clears Handler after calling it, so a pair fires at most once.
            /// </summary>
            public void Active()
            {
                if (Handler != null)
                {
                    Handler();
                    Handler = null;
                }
            }
        }

        private class DelayTimePair
        {
            public int Id;
            public event DelayMethod Handler;
            public float DelayTime;
            public float StartTime;

            public void Active()
            {
                if (Handler != null)
                {
                    Handler();
                    Handler = null;
                }
            }
        }

        private List<DelayFramePair> _delayFrameList = new List<DelayFramePair>();

        private List<DelayTimePair> _delayTimeList = new List<DelayTimePair>();

        /// <summary>
        /// Static and shared by both queues, so ids do not collide between frame and time delays.
        /// </summary>
        private static int DelayId;

        private void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        private void Update()
        {
            // Each entry is removed before its callback runs, and i-- keeps the loop on the next entry.
            for (int i = 0; i < _delayFrameList.Count; i++)
            {
                DelayFramePair pair = _delayFrameList[i];
                // Example: a 2-frame delay registered at frame 100 fires in the first Update where
                // frameCount is 102 or more. Entries a handler adds during this loop are checked
                // in the same pass, so a 0-frame delay requested there fires at once.
                if ((Time.frameCount - pair.StartFrame) >= pair.DelayFrame)
                {
                    _delayFrameList.RemoveAt(i);
                    i--;
                    if (pair != null)
                    {
                        pair.Active();
                    }
                }
            }

            for (int i = 0; i < _delayTimeList.Count; i++)
            {
                DelayTimePair pair = _delayTimeList[i];
                // Uses realtimeSinceStartup, so the wait ignores Time.timeScale.
                if ((Time.realtimeSinceStartup - pair.StartTime) >= pair.DelayTime)
                {
                    _delayTimeList.RemoveAt(i);
                    i--;
                    if (pair != null)
                    {
                        pair.Active();
                    }
                }
            }
        }
        /// <summary>
        /// Returns the id for RemoveDelay; a delayFrame of 0 or less fires on the next Update pass.
        /// </summary>
        public int DelayFrame(DelayMethod handler, int delayFrame)
        {
            DelayFramePair pair = new DelayFramePair();
            pair.Handler += handler;
            pair.Id = ++DelayId;
            pair.DelayFrame = delayFrame;
            pair.StartFrame = Time.frameCount;
            _delayFrameList.Add(pair);

            return pair.Id;
        }

        public int DelayTime(DelayMethod handler, float delayTime)
        {
            DelayTimePair pair = new DelayTimePair();
            pair.Handler += handler;
            pair.Id = ++DelayId;
            pair.DelayTime = delayTime;
            pair.StartTime = Time.realtimeSinceStartup;
            _delayTimeList.Add(pair);

            return pair.Id;
        }

        /// <summary>
        /// Removes the first entry with that id; an id that already fired or was never issued is
        /// ignored.
        /// </summary>
        public void RemoveDelay(int id)
        {
            for (int i = 0; i < _delayFrameList.Count; i++)
            {
                if (_delayFrameList[i].Id == id)
                {
                    _delayFrameList.RemoveAt(i);
                    return;
                }
            }

            for (int i = 0; i < _delayTimeList.Count; i++)
            {
                if (_delayTimeList[i].Id == id)
                {
                    _delayTimeList.RemoveAt(i);
                    return;
                }
            }
        }
        #region TD

        public void getCfgCallback(string cfg)
        {
            Cymevel.Mercenary2.TalkingDataShareSdk.LJTalkingDataShareSdkScript.Instance.Start(cfg);
        }
        #endregion

        public void GetNoticePushPermissionCallBack()
        {
            LJNoticePushManager.Instance.SetNoticePermission();
        }
        /// <summary>
        /// A null token is not stored, but notice permission is set either way.
        /// </summary>
        public void GetIOSRemotePushDeviceToken(string token)
        {
            if (token != null)
            {
                LJRemotePushManager.Instance.SetToken(token);
            }
            LJNoticePushManager.Instance.SetNoticePermission();
        }
        public void AppsFlyerConversionCallBack(string token)
        {
            UpsightSDK.Instance.SendAppsFlyerConversion(token);
        }
    }
}
