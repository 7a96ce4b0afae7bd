/*
 * Wraps the login scene. Load loads scene 5, and once it is ready, asks the UI to show panel 1 as
 * non-modal and not auto-closing. Unload disposes the login panels through a UI message. Update
 * forwards to the scene while one exists.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Logic.Login;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Scene;
using Cymevel.Mercenary2.UI;
using UnityEngine;

namespace Cymevel.Mercenary2.Logic.Login
{
    public class LJHeroHouse
    {
        protected LJSceneLogin scene;
        public LJHeroHouse()
        {
            scene = new LJSceneLogin();
        }
        public void Load()
        {
            scene.Load(5, OnSceneLoaded);
        }
        protected void OnSceneLoaded()
        {
            LJMsgUIShow.MsgArg uiShowMsgArg = new LJMsgUIShow.MsgArg();
            uiShowMsgArg.IsModel = false;
            uiShowMsgArg.IsCloseAuto = false;
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow(1, uiShowMsgArg));
        }
        public void Unload()
        {
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIDispose(LJUIGlobal.LoginPanels));
        }

        public void Update()
        {
            if (scene != null)
            {
                scene.Update();
            }
        }
    }
}
