/*
 * Drives the server selection panel. The constructor restores the last chosen list index from
 * LJStateStorage. IntialValues finds the widgets, hooks the "previous server" button and creates
 * an empty scroll list. SetData rebuilds the list from LJUIDataLoginServer, or shows the saved
 * current server when given LJUIDataLoginMain. Clicking a list item highlights its background; if
 * the server's Id differs from LJGlobal.SaveServerId, a yes/no dialog opens, and on Ok the index
 * is copied into LJUIDataLoginMain and ServerBtnClickEvent is sent.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Data.Net;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using UnityEngine;
using System;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelLoginServer : LJUIPanel
    {
        public const string ServerBtnClickEvent = "ServerBtnClickEvent";
        public const string LastServerBtnClick = "LastServerBtnClick";

        private LJUILabel selName;
        private LJUILabel selState;
        private LJUIScrollist serverInfoList;
        private LJUIButton selBtn;
        /// <summary>
        /// The -1 default is replaced in the constructor by the stored index. The value serves as
        /// an index into bgList and into LJUIDataLoginServer.GetServerData.
        /// </summary>
        private int selServerIndex = -1;
        /// <summary>
        /// Item background images in the order the items were built, so position i matches itemId i
        /// and the button's userData.
        /// </summary>
        private List<LJUIImage> bgList = new List<LJUIImage>();

        public LJUIPanelLoginServer(int id)
            : base(id)
        {
            // Reads the value stored under "serverindex" through LJStateStorage.LoadData.
            selServerIndex = LJStateStorage.LoadData<int>("serverindex");
        }

        public override void IntialValues()
        {
            serverInfoList = FindWidget<LJUIScrollist>("LJUIScrollServersBottomList");
            selName = FindWidget<LJUILabel>("LJUILabelName1");
            selState = FindWidget<LJUILabel>("LJUILabelState1");
            selBtn = FindWidget<LJUIButton>("LJUIButtonBefore");
            selBtn.AddMsgHandler(OnSelBtnClick);
            // The list starts with zero items built from the "LJUIButtonSelectSevers" template;
            // UpdateServerInfo fills it later.
            serverInfoList.CreateItems(0, "LJUIButtonSelectSevers");
        }

        private void UpdateServerInfo(LJUIDataLoginServer info)
        {
            if (serverInfoList != null)
            {
                serverInfoList.ClearItem();

                // When CreateItems returns false the cleared list stays empty and no handlers or
                // texts are set.
                bool temp = serverInfoList.CreateItems(info.serversData.Count, "LJUIButtonSelectSevers");

                if(!temp)
                { 
                    return;
                }
                int itemId = 0;
                foreach (ServerData serverData in info.serversData)
                {
                    string strName = serverData.name;
                    string strState = string.Empty;

                    if (serverData.state == 1)
                    {
                        strState = LJUIUtils.Instance.GetString("Busy");
                    }
                    else if (serverData.state == 2)
                    {
                        strState = LJUIUtils.Instance.GetString("Introduce");
                    }
                    else if (serverData.state == 3)
                    {
                        strState = LJUIUtils.Instance.GetString("Full");
                    }
                    else if (serverData.state == 4)
                    {
                        strState = LJUIUtils.Instance.GetString("Repairing");
                    }

                    // Each known state wraps the name in its own color code through
                    // MakeEncodeColorString and sets the matching status string. States outside 1
                    // to 4 leave the name plain and the status empty.
                    if (serverData.state == 1)
                    {
                        strName = UIUtils.MakeEncodeColorString("ffba00", strName);
                        strState = LJUIUtils.Instance.GetString("Busy");
                    }
                    else if (serverData.state == 2)
                    {
                        strName = UIUtils.MakeEncodeColorString("54ff09", strName);
                        strState = LJUIUtils.Instance.GetString("Introduce");
                    }
                    else if (serverData.state == 3)
                    {
                        strName = UIUtils.MakeEncodeColorString("ff3c00", strName);
                        strState = LJUIUtils.Instance.GetString("Full");
                    }
                    else if (serverData.state == 4)
                    {
                        strName = UIUtils.MakeEncodeColorString("787878", strName);
                        strState = LJUIUtils.Instance.GetString("Repairing");
                    }

                    // Item widgets are found by the template name plus the index, e.g. the third
                    // server is "LJUIButtonSelectSevers2". The button is looked up under that same
                    // name as its own child.
                    LJUILabel name = serverInfoList.FindWidget<LJUILabel>("LJUIButtonSelectSevers" + itemId, "LJUILabelName2");
                    LJUILabel state = serverInfoList.FindWidget<LJUILabel>("LJUIButtonSelectSevers" + itemId, "LJUILabelState2");
                    LJUIButton btn = serverInfoList.FindWidget<LJUIButton>("LJUIButtonSelectSevers" + itemId, "LJUIButtonSelectSevers" + itemId);
                    LJUIImage bg = serverInfoList.FindWidget<LJUIImage>("LJUIButtonSelectSevers" + itemId, "LJUIImageServersBg");

                    // Entries are added in itemId order so CancelBtnStats can reach each
                    // background by list index.
                    bgList.Add(bg);
                    btn.AddMsgHandler(OnItemClick);
                    // The index is kept as a string on the button and parsed back in OnItemClick
                    // to identify the clicked server.
                    btn.userData = itemId.ToString();

                    name.SetText(strName);
                    state.SetText(strState);
                    itemId++;
                }
            }
        }

        /// <summary>
        /// 设置数据
        /// </summary>
        public override bool SetData(LJUIData data)
        {
            // Returns false before base.SetData runs while the panel's transform does not exist
            // yet.
            if (cachedTransform == null)
            {
                return false;
            }
            // Returns true only for the two handled data types; any other type accepted by base
            // still yields false.
            if (base.SetData(data))
            {
                if (data is LJUIDataLoginServer)
                {
                    UpdateServerInfo((LJUIDataLoginServer)data);
                    return true;
                }
                else if (data is LJUIDataLoginMain)
                {
                    SetSelServer(LJUIDataLoginMain.Instance.selData);
                    return true;
                }
            }
            return false;
        }

        private void SetSelServer(ServerData data)
        {
            string name = string.Empty;
            int state = 1;

            // The shown name and state come from LJGlobal's saved server values, not from the
            // fields of the passed ServerData.
            name = LJGlobal.SaveserverName;
            state = LJGlobal.SaveServerState;

            // States outside 1 to 4 leave selName unchanged and set selState to empty text.
            if (selState != null)
            {
                string strState = string.Empty;

                if (state == 1)
                {
                    if (selName != null)
                    {
                        selName.SetText(UIUtils.MakeEncodeColorString("ffba00", name));
                    }
                    strState = LJUIUtils.Instance.GetString("Busy");
                }
                else if (state == 2)
                {
                    if (selName != null)
                    {
                        selName.SetText(UIUtils.MakeEncodeColorString("54ff09", name));
                    }
                    strState = LJUIUtils.Instance.GetString("Introduce");
                }
                else if (state == 3)
                {
                    if (selName != null)
                    {
                        selName.SetText(UIUtils.MakeEncodeColorString("ff3c00", name));
                    }
                    strState = LJUIUtils.Instance.GetString("Full");
                }
                else if (state == 4)
                {
                    if (selName != null)
                    {
                        selName.SetText(UIUtils.MakeEncodeColorString("787878", name));
                    }
                    strState = LJUIUtils.Instance.GetString("Repairing");
                }
                selState.SetText(strState);
            }
        }
        private void OnSelBtnClick(object obj)
        {
            // GameCenter and GooglePlay raise LastServerBtnClick; every other platform raises
            // ServerBtnClickEvent.
            if (LJGlobal.PlatformType == GameLoginPlatform.GLP_GAMECENTER ||
                LJGlobal.PlatformType == GameLoginPlatform.GLP_GOOGLEPLAY)
            {
                 SendMessage(LastServerBtnClick);
            }
            else
            {
                SendMessage(ServerBtnClickEvent);
            }
        }

        private void OnItemClick(object obj)
        {
            LJUIButton btn = (LJUIButton)obj;
            string btnData = btn.userData;       //当前点击的item数据做缓存
            // Empty userData keeps the previous selServerIndex, so the highlight and the Id
            // comparison then use the earlier selection.
            if (!string.IsNullOrEmpty(btnData))
            {
                selServerIndex = int.Parse(btnData);
            }
            CancelBtnStats(selServerIndex);
            LJUIDataLoginServer res = LJUIDataLoginServer.Instance;
            // Example: if item 2's server Id already equals LJGlobal.SaveServerId, only the
            // highlight changes and no dialog opens.
            if (res.GetServerData(selServerIndex).Id != LJGlobal.SaveServerId)  //  选择的服务器改变
            {              
                LJUIUtils.Instance.ShowUIDialogTileYesNo(SelectServerCallBack);
            }
            else
            {
 
            }
        }

        /// <summary>
        /// Destruction is deferred while scaling is unfinished. Otherwise the scroll list is
        /// destroyed before its reference is dropped, and then base.Destroy runs.
        /// </summary>
        public override void Destroy()
        {
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }
            selName = null;
            selState = null;
            serverInfoList.Destroy();
            serverInfoList = null;
            selBtn = null;
            base.Destroy();
        }

        private void SelectServerCallBack(object obj)
        {
            // The dialog result is read from the shared LJUIDataDialog instance, not from obj; any
            // result other than Ok abandons the change.
            if (LJUIDataDialog.Instance.operate != OperateType.Ok)
                return;
            LJUIDataLoginMain res = LJUIDataLoginMain.Instance;
            // The comparison only avoids a redundant write; ServerBtnClickEvent is sent even when
            // the index did not change.
            if (res.selServerIndex != selServerIndex)
            {
                res.selServerIndex = selServerIndex;
            }
            SendMessage(ServerBtnClickEvent);
        }

        /// <summary>
        /// Shows the background at indx and hides all the others, skipping null entries. An index
        /// of -1 or one past the end hides every background.
        /// </summary>
        private void CancelBtnStats(int indx)
        {
            for (int i = 0; i < bgList.Count; i++)
            {
                if (i != indx)
                {
                    if(bgList[i] != null)
                    {
                        bgList[i].SetVisible(false);
                    }
                }
                else
                {
                    if (bgList[i] != null)
                    {
                        bgList[i].SetVisible(true);
                    }
                }
            }
        }
    }
}
