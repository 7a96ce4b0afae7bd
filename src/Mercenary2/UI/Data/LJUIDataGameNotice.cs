/*
 * Holds the shared state for the game-notice panel. It decides, from the notice states of the
 * login server and of the selected server, whether to open the panel and which URL it should load.
 * The flags bLogin, alreadyStart and quitGame are read later by the notice panel and its logic.
 * CheckToShowGameNoticeAtCity passes on to CheckGameNoticeState only for the by-game states.
 * CheckToShowGameNoticeAtLogin handles maintenance and sets quitGame, so closing the panel then
 * quits the application. Every path opens the panel through ShowNoticePanel.
 */
using UnityEngine;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2.UI.Data
{
    public class LJUIDataGameNotice : LJUIData
    {
        public bool bLogin = false;
        public bool alreadyStart = false;
        public bool quitGame = false;
        public string noticeUrl = string.Empty;
        private static LJUIDataGameNotice handler = null;
        /// <summary>
        /// A disposed instance is swapped for a new one, so callers never get a disposed object,
        /// but every flag and the URL go back to their defaults when that happens.
        /// </summary>
        public static LJUIDataGameNotice Instance
        {
            get
            {
                if (handler != null && handler.IsDispose)
                    handler = null;
                if (handler == null)
                    handler = new LJUIDataGameNotice();
                return handler;
            }
        }

        public bool CheckToShowGameNoticeAtCity()
        {
            if ((LJUIDataLoginServer.Instance.NoticeState == (int)NoticeState.FirstByGame) ||
                LJUIDataLoginServer.Instance.NoticeState == (int)NoticeState.EveryTimeByGame)
            {
                return CheckGameNoticeState();
            }
            return false;
        }

        /// <summary>
        /// Uses the selected server's notice URL, and falls back to the login server's URL only
        /// when the selected one is null or empty.
        /// </summary>
        private string CheckUrl()
        {
            return (!string.IsNullOrEmpty(LJUIDataLoginMain.Instance.selData.NoticeUrl)) ? LJUIDataLoginMain.Instance.selData.NoticeUrl : LJUIDataLoginServer.Instance.NoticeUrl;
        }

        public bool CheckGameNoticeState()
        {
            // Set before any branch, so bLogin ends up true even when no notice state matches and
            // the method returns false.
            bLogin = true;
            if ((LJUIDataLoginServer.Instance.NoticeState == (int)NoticeState.FirstByGame) ||
                LJUIDataLoginServer.Instance.NoticeState == (int)NoticeState.FirstByUrl)
            {
                noticeUrl = CheckUrl();
                return ShowNoticePanel();
            }
            else if ((LJUIDataLoginServer.Instance.NoticeState == (int)NoticeState.EveryTimeByGame) ||
                LJUIDataLoginServer.Instance.NoticeState == (int)NoticeState.EveryTimeByUrl)
            {
                // In the every-time states, the selected server's own state picks the URL.
                // FirstByGame goes through CheckUrl, and any other value takes the login server's
                // URL directly.
                if (LJUIDataLoginMain.Instance.selData.NoticeState == (int)NoticeState.FirstByGame)
                {
                    noticeUrl = CheckUrl();
                    return ShowNoticePanel();
                }
                else
                {
                    noticeUrl = LJUIDataLoginServer.Instance.NoticeUrl;
                    return ShowNoticePanel();
                }
            }
            return false;
        }

        public bool CheckToShowGameNoticeAtLogin()
        {
            if (LJUIDataLoginServer.Instance.MaintenanceNoticeState == (int)NoticeState.IsMaintenance)
            {
                quitGame = true;
                // With bLogin false, the panel builds the page URL without the sid parameter.
                bLogin = false;
                noticeUrl = LJUIDataLoginServer.Instance.MaintenanceNoticeUrl;
                ShowNoticePanel();
                return true;
            }
            return false;
        }

        public void ShowGameWillMainItentanceNotice(string url)
        {
            // quitGame is cleared so that closing this notice returns to the game instead of
            // quitting.
            quitGame = false;
            noticeUrl = url;
            bLogin = true;
            ShowNoticePanel();
        }

        /// <summary>
        /// Always returns true, so the callers' true result only means that the panel was asked to
        /// show.
        /// </summary>
        private bool ShowNoticePanel()
        {
            LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.GameNotice);
            return true;
        }
    }
}
