/*
 * Decides whether to show the notification-permission prompt, and stores the show count and
 * last-shown date in PlayerPrefs. Instance lazily creates a single shared object and replaces it
 * once the old one reports IsDispose. CheckIsNeedToShowMsPanel opens the AppNoticePushWin panel
 * only when it has been shown fewer than 5 times and not yet on the current server day. The date
 * is stored as a "year|month|day" string, and the parsed value is cached until that string
 * changes.
 */
using System;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Data
{
    using Cymevel.Mercenary2.UI.Show.Panel;
    using Cymevel.Mercenary2.UI.Utils;

    public class LJUIDataNoticePush : LJUIData
    {
        private const string showTimesKey = "NoticePushPanelShowTime";
        private const string lastShowTimeKey = "NoticePushPanelLastShowTime";

        /// <summary>
        /// Cache for PanelLastShowTime: lastPreStr holds the raw PlayerPrefs string that was last
        /// parsed, and lastDateTime holds the date parsed from it.
        /// </summary>
        private DateTime lastDateTime = DateTime.MinValue;
        private string lastPreStr = string.Empty;


        private static LJUIDataNoticePush handler = null;

        /// <summary>
        /// Returns the shared object, building a new one when none exists or the current one has
        /// been disposed.
        /// </summary>
        public static LJUIDataNoticePush Instance
        {
            get
            {
                if (handler != null && handler.IsDispose)
                {
                    handler = null;
                }

                if (handler == null)
                {
                    handler = new LJUIDataNoticePush();
                }

                return handler;
            }
        }
        public void CheckIsNeedToShowMsPanel()
        {
            // LJUILogicNoticePush adds one to the count on each show and sets it to 10 when OK is
            // pressed, so after OK this check stays false from then on.
            if (PanelShowTimes < 5 && PanelLastShowTimeNotToday())
            {	
				LJUIUtils.Instance.ShowPanel((int)LJUIDefine.PanelId.AppNoticePushWin, true, false, false);
            }
        }
        /// <summary>
        /// 上次显示面板的日期是否不是今天
        /// </summary>
        /// <returns></returns>
        private bool PanelLastShowTimeNotToday()
        {

            // Compares only year, month and day. A panel that was never shown yields
            // DateTime.MinValue, whose year 1 differs from the server year, so the result is true.
            if ((PanelLastShowTime.Year != LJTime.ServerTime.Year) || (PanelLastShowTime.Month != LJTime.ServerTime.Month) || (PanelLastShowTime.Day != LJTime.ServerTime.Day))
            {
                return true;
            }
            return false;

        }

        public DateTime PanelLastShowTime
        {
            get
            {
                string tmp = PlayerPrefs.GetString(lastShowTimeKey);

                if (string.IsNullOrEmpty(tmp))
                {
                    return DateTime.MinValue;
                }
                // When the stored string equals the last parsed one, the cached date is returned
                // without splitting or parsing again.
                if (lastPreStr.Equals(tmp))
                {
                    return lastDateTime;
                }
                lastPreStr = tmp;
                string[] tmpList = tmp.Split('|');
                // A stored value that does not split into three parts counts as shown today,
                // because the current server time is returned.
                if (tmpList.Length != 3)
                {
                    return LJTime.ServerTime;
                }
                string y = tmpList[0];
                string m = tmpList[1];
                string d = tmpList[2];
                int year = 0, month = 0, day = 0;
                try
                {
                    year = Int32.Parse(y);
                    month = Int32.Parse(m);
                    day = Int32.Parse(d);
                }
                catch (Exception e)
                {
                    // A number that fails to parse is rethrown as a plain Exception wrapping the
                    // cause, so callers such as CheckIsNeedToShowMsPanel do not catch it.
                    if (e.InnerException != null)
                    {
                        throw new Exception(e.InnerException.Message, e.InnerException);
                    }
                    else
                    {
                        throw new Exception("Error ", e);
                    }
                }
                // Numbers that parse but are out of range, such as month 13, make the DateTime
                // constructor throw.
                lastDateTime = new DateTime(year, month, day);
                return lastDateTime;

            }
            set
            {
                // Only the date is stored, with no zero padding and no time of day, so the getter
                // rebuilds midnight of that day.
                string tmp = string.Format("{0}|{1}|{2}", value.Year, value.Month, value.Day);
                PlayerPrefs.SetString(lastShowTimeKey, tmp);
            }

        }

        public int PanelShowTimes
        {
            get
            {
                // PlayerPrefs.GetInt returns 0 for a missing key, so a first run counts as never
                // shown.
                return PlayerPrefs.GetInt(showTimesKey);
            }
            set
            {
                PlayerPrefs.SetInt(showTimesKey, value);
            }
        }
        public void QuertyForDeviceToken()
        {
        }
    }

}
