/*
 * Main state that fades the "GameLogo" object to transparent over 2 seconds with iTween while
 * Update adds up frame time. Once more than 2 seconds have passed, it loads the "Loading" scene
 * and requests the GetInfomation state; bLoading makes that happen only once per entry.
 */
using System.Collections;
using UnityEngine;

namespace Cymevel.Mercenary2.Main.Internal
{
    /// <summary>
    /// 第一次切状态，所有脚本加载完成后的状态，淡出Logo后替换场景为 Loading
    /// </summary>
    internal class LJMSLoading : LJMainState
    {

        /// <summary>
        /// Elapsed seconds since Enter, matched to the 2-second fade length.
        /// </summary>
        float fFadeStart = 0;
        
        /// <summary>
        /// Set once the scene switch is issued, so later frames do nothing.
        /// </summary>
        bool bLoading = false;
        public LJMSLoading()
        {
        }

        public override void Enter()
        {
            GameObject objLoadImg = GameObject.Find("GameLogo");
            Hashtable htArgs = new Hashtable();
            htArgs.Add("alpha", 0);
            htArgs.Add("time", 2.0);
            iTween.FadeTo(objLoadImg, htArgs);
            fFadeStart = 0;
            bLoading = false;
        }

        public override void Update()
        {
            if (bLoading)
            {
                return;
            }

            fFadeStart += Time.deltaTime;
            // Uses the same 2 seconds as the fade, so the scene changes only after the logo has
            // fully faded.
            if (fFadeStart > 2.0f)
            {
                bLoading = true;
                Application.LoadLevel("Loading");
                LJGame.Instance.SendMessage(this, Message.MsgTarget.Main, new Message.LJMsgMainChangeState
                {
                    NextState = MainStateEnum.GetInfomation
                });
            }
        }

        public override void Leave()
        {
           
        }
    }
}
