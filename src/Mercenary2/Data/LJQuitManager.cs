/*
 * A lazily created singleton that watches the Escape key and passes quitting to the SDK, with Exit
 * as the callback that closes the application.
 */
using UnityEngine;
using Cymevel.Mercenary2.UI.Data;

namespace Cymevel.Mercenary2.Data
{
    public class LJQuitManager
    {
        #region property
        private static LJQuitManager _handler = null;
        public static LJQuitManager Instance
        {
            get
            {
                if (_handler == null)
                {
                    _handler = new LJQuitManager();
                }
                return _handler;
            }
        }
        #endregion

        #region method
        public void Update()
        {
            // GetKey is true on every frame the key is held, so QuitGame is called again on each
            // Update while Escape stays down.
            if (Input.GetKey(KeyCode.Escape))
            {
                QuitGame();
            }
        }

        public void QuitGame()
        {
            SDKScript.exit(Exit);
           
        }

        void Exit()
        {
            Application.Quit();
        }

        void OnCallBackDialogQuit(object obj)
        {
            if (LJUIDataDialog.Instance.operate == OperateType.Ok)
            {
                Application.Quit();
            }
        }
        #endregion
    }
}
