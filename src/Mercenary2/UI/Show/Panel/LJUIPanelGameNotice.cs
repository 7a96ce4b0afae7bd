/*
 * Shows the notice page in a UniWebView over the game. Show turns off city control, sets
 * LJGlobal.isScreen unless a guide is running, and calls ShowNotice. Hide reverses both settings
 * and hides the web view. ShowNotice picks the close button's caption from the LJUIDataGameNotice
 * flags and builds the page URL from noticeUrl, the language, pt=0 and, when bLogin is set, the
 * saved server id. For example, noticeUrl N with language 2, bLogin true and server id 5 gives
 * "N?l=2&pt=0&sid=5". The close button is forwarded as closePanelEvent to LJUILogicGameNotice.
 */
using System;
using System.Text;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using UnityEngine;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.Message;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelGameNotice : LJUIPanel
    {
        public const string closePanelEvent = "closePanelEvent";

        private GameObject goTopLeft;
        private GameObject goBottomRight;
        private LJUIButton btnClose;
        private LJUILabel labelCloseBtn;
        private LJUILabel labelInit;

        private Transform trsBtn;

        private GameObject goWebView;

        private UniWebView _webView;

        public LJUIPanelGameNotice(int id)
            : base(id)
        {

        }

        /// <summary>
        /// 初值处理
        /// </summary>
        public override void IntialValues()
        {
            goTopLeft = FindChild("LeftTop", cachedTransform).gameObject;
            goBottomRight = FindChild("RightBottom", cachedTransform).gameObject;
            btnClose = FindWidget<LJUIButton>("LJUIButtonNotice");
            labelCloseBtn = FindWidget<LJUILabel>("LJUILabelNotice");
            labelInit = FindWidget<LJUILabel>("LJUILabelLoading");
            btnClose.AddMsgHandler(OnCloseBtnClick);

            trsBtn = FindChild("LJUIButtonNotice", cachedTransform);
        }

        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (!base.Show(arg))
            {
                return false;
            }

            LJBhvCityController.IsEnableControl = false;

            // isScreen is not set while a guide is running, but Hide clears it in every case.
            if(!LJGlobal.isGuider)
                LJGlobal.isScreen = true;
            ShowNotice();

            return true;
        }
  

        public override void Hide()
        {
            LJBhvCityController.IsEnableControl = true;
            LJGlobal.isScreen = false;
            // The native web view is not part of the panel, so base.Hide alone would leave it on
            // screen.
            if (_webView != null)
            {
                _webView.Hide();
            }
            base.Hide();
        }

        private void ShowNotice()
        {
            // The caption is chosen in a set order: quitGame is checked last, so QuitGame wins
            // over both other captions.
            if (LJUIDataGameNotice.Instance.alreadyStart)
            {
                labelCloseBtn.SetText(LJUIUtils.Instance.GetString("BackToGame"));
            }
            else
            {
                labelCloseBtn.SetText(LJUIUtils.Instance.GetString("GameNotice"));
            }
            if (LJUIDataGameNotice.Instance.quitGame)
            {
                labelCloseBtn.SetText(LJUIUtils.Instance.GetString("QuitGame"));
            }

            int language = LJLanguageSetting.Instance.GetLanguage();
            int pt = 0;
            // pt is always 0, and the sid parameter is appended only for notices opened with
            // bLogin set.
            string url = LJUIDataGameNotice.Instance.noticeUrl + "?l=" + language + "&pt=" + pt;
            if (LJUIDataGameNotice.Instance.bLogin)
            {
                url = url + "&sid=" + LJGlobal.SaveServerId;
            }

            // The web view is created only once per panel. Later calls show the existing view again
            // and reload the page.
            if (goWebView == null && !string.IsNullOrEmpty(url))
            {
                goWebView = new GameObject("UniWebView");

                _webView = goWebView.AddComponent<UniWebView>();
                if (_webView != null)
                {
                    // With these settings, the page appears only once loading completes, with no
                    // spinner and a transparent background; cache and cookies are cleared before
                    // the first load.
                    _webView.autoShowWhenLoadComplete = true;
                    _webView.SetShowSpinnerWhenLoading(false);
                    _webView.SetTransparentBackground(true);
                    _webView.CleanCache();
                    _webView.CleanCookie(null);
                    _webView.OnLoadComplete += OnWebLoadComplete;

                    // Leaves a margin of 20% of the screen on every side. For example, a 1920 by
                    // 1080 screen gets 216-pixel top and bottom insets and 384-pixel left and
                    // right insets.
                    _webView.insets = new UniWebViewEdgeInsets((int)(Screen.height * 0.2f),
                                            (int)(Screen.width * 0.2f), (int)(Screen.height * 0.2f), (int)(Screen.width * 0.2f));
                    _webView.Show();

                    _webView.url = url;
                    _webView.Load();
                }
            }
            else if (_webView != null)
            {
                _webView.Show();
                _webView.url = url;
                _webView.Load();
            }
        }

        private void OnWebLoadComplete(UniWebView webView, bool success, string errorMessage)
        {
            // The loading label is hidden only after a successful load; on failure it stays
            // visible.
            if (success)
            {
                labelInit.Visible = false;
            }
        }

        public override void Destroy()
        {
            goTopLeft = null;
            goBottomRight = null;
            btnClose = null;
            labelCloseBtn = null;
            labelInit = null;
            trsBtn = null;

            // Clears the cache and cookies, hides the view and drops the reference, and destroying
            // goWebView then removes the object that carries the component.
            if (_webView != null)
            {
                _webView.CleanCache();
                _webView.CleanCookie(null);
                _webView.Hide();
                _webView = null;
            }
           
            if (goWebView != null)
            {
                GameObject.Destroy(goWebView);
            }

            base.Destroy();
        }

        private void OnCloseBtnClick(System.Object obj)
        {
            // Only forwards the click; whether the app quits or the panel closes is decided by
            // LJUILogicGameNotice.
            SendMessage(closePanelEvent);
        }
    }
}
