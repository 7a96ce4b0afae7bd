/*
 * Drives the bag panel. Initial requests the data it needs and subscribes to changes. OnDataQuery
 * caches the config and player objects, and builds the bag only once both are present. Building
 * filters the player's items, stores them in the LJUIDataBag singleton, and pushes that singleton
 * to the panel through ShowUI. Panel messages drive the rest: show refreshes or redisplays,
 * destroy drops the change subscription, and string events handle close, tab and item clicks.
 * Those clicks update the singleton's flags and category before redisplaying, or open the detail
 * popup.
 */
using UnityEngine;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Data;
using System.Collections.Generic;
using Cymevel.Mercenary2.Load;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicBag : LJUILogic
    {
        LJUIPanelBag bagPanel;

        /// <summary>
        /// Only checked for null as a readiness gate before the bag is built. Its contents are not
        /// otherwise read here.
        /// </summary>
        LJDtGameMasterCfg gameCfg;
        LJDtPlayerMe playerMe;
        public LJUILogicBag(byte id, LJUIPanel panel)
            : base(id, panel)
        {
        }

        protected override bool Initial()
        {
            if (base.Initial())
            {
                bagPanel = (LJUIPanelBag)Panel;
                
                Panel.AddMsgHandler(OnPanelMsgHandler);
                // Forces the first PanelShow to query the player bag rather than display an empty
                // or stale list.
                LJUIDataBag.Instance.IsDataChange = true;
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(1, OnDataQuery, new LJDtQueryParam[] { new LJData.QPAll() }));
                // Must be paired with the removal on PanelDestory, which uses the same id and
                // handler, or the handler keeps firing after the panel is gone.
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(184, OnBagInfoChange));
                return true;
            }
            return false;
        }

        private void OnPanelMsgHandler(object obj)
        {
            if(obj is LJUIDefine.PanelBaseMessage)
            {
                LJUIDefine.PanelBaseMessage em = (LJUIDefine.PanelBaseMessage)(int)obj;
                switch(em)
                {
                    case LJUIDefine.PanelBaseMessage.PanelShow:
                        UpdateBagInfo();
                        break;
                    case LJUIDefine.PanelBaseMessage.PanelDestory:
                        LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(184, OnBagInfoChange));
                       break;
                }
                return;
            }
            else if(obj is string)
            {
                string str = (string)obj;
                // Only these three exact strings are acted on; other strings and other message
                // types are ignored.
                if(str.CompareTo("OnCloseBtnClickEvent") == 0)
                {
                    OnCloseBtnClick();

                }
                else if(str.CompareTo("OnTabClickEvent") == 0)
                {
                    OnTabClick();
                }
                else if(str.CompareTo("OnItemClickEvent") == 0)
                {
                    OnItemClick();
                }
            }
        }

        void OnDataQuery(LJData data)
        {
            // Separate ifs rather than else-if, so the two objects can arrive in either order and
            // each is cached as it comes.
            if (data is LJDtGameMasterCfg)
            {
                gameCfg = data as LJDtGameMasterCfg;
            }
            if (data is LJDtPlayerMe)
            {
                playerMe = data as LJDtPlayerMe;
            }

            // Returns until both objects are cached. After that, every later result, such as the
            // bag query from UpdateBagInfo, goes straight to OnGetBag.
            if (gameCfg == null || playerMe == null)
            {
                return;
            }
            // OnGetBag ignores its parameter and reads the playerMe field.
            OnGetBag(playerMe);
        }
        void UpdateBagInfo()
        {
            // 不刷新数据则直接显示
            if (LJUIDataBag.Instance.IsDataChange)
            {
                // The answer comes back through OnDataQuery, then OnGetBag, then ShowUI, so the
                // panel is updated asynchronously.
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(184, OnDataQuery, new LJDtPlayerMe.QPBag()));
            }
            else
            {
                ShowUI();
            }
        }
        void OnCloseBtnClick()
        {
            // Hides two UI ids, one of which is 25, the detail popup that OnItemClick opens.
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide(20));
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide(25));
        }
        void OnGetBag(LJData data)
        {
            LJUIDataBag dataBag = LJUIDataBag.Instance;

            // FindAll builds a new list, so the stored bag is a snapshot. Five types are dropped:
            // battle stuff, battle drops, battle items, keys and boxes.
            dataBag.bag = playerMe.BagItems.FindAll(delegate(LJDtBagItem bagItem)
            {
                return (bagItem.ResType != LJItemTypeEnum.BattleItemStuff &&
                    bagItem.ResType != LJItemTypeEnum.BattleDropItem &&
                    bagItem.ResType != LJItemTypeEnum.BattleItem &&
                    bagItem.ResType != LJItemTypeEnum.Key &&
                    bagItem.ResType != LJItemTypeEnum.Box);
            });

            // Reselects the remembered tab before pushing data so the panel shows the same
            // category after a reload.
            bagPanel.SelectTab(LJUIDataBag.Instance.tabIndex);
            ShowUI();
        }
        /// <summary>
        /// Rebuilds the list once for each OPBagChangeNotice in the batch, so two notices cause two
        /// rebuilds and two ShowUI calls.
        /// </summary>
        private void OnBagInfoChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            if(data is LJDtPlayerMe)
            {
                foreach(LJDtOperationParam param in changeParams)
                {
                    if(param is LJDtPlayerMe.OPBagChangeNotice)
                    {
                        LJDtPlayerMe player = data as LJDtPlayerMe;
                        LJUIDataBag dataBag = LJUIDataBag.Instance;
                        dataBag.bag = player.BagItems.FindAll(delegate(LJDtBagItem bagItem)
                        {
                            return (bagItem.ResType != LJItemTypeEnum.BattleItemStuff &&
                                bagItem.ResType != LJItemTypeEnum.BattleDropItem &&
                                bagItem.ResType != LJItemTypeEnum.BattleItem &&
                                bagItem.ResType != LJItemTypeEnum.Key &&
                                bagItem.ResType != LJItemTypeEnum.Box);
                        });
                        LJUIDataBag.Instance.IsItemChange = true;
                        // Clearing IsDataChange means the next PanelShow displays this list
                        // directly instead of querying again.
                        LJUIDataBag.Instance.IsDataChange = false;
                        // Keeps the current bag position, unlike a tab click, which asks for it to
                        // be refreshed.
                        LJUIDataBag.Instance.IsRefreshBagPosition = false;
                        ShowUI();
                    }
                }
            }
        }
        void OnTabClick()
        {
            int index = LJUIDataBag.Instance.tabIndex;
            // Example: tabIndex 4 gives Custom, while 5 or -1 fall to the default and give Frag.
            switch(index)
            {
                case 0:
                    {
                        LJUIDataBag.Instance.curCategory = Category.All;
                        break;
                    }
                case 1:
                    {
                        LJUIDataBag.Instance.curCategory = Category.Equip;
                        break;
                    }
                case 2:
                    {
                        LJUIDataBag.Instance.curCategory = Category.Scroll;
                        break;
                    }
                case 3:
                    {
                        LJUIDataBag.Instance.curCategory = Category.Stone;
                        break;
                    }
                case 4 :
                    {
                        LJUIDataBag.Instance.curCategory = Category.Custom;
                        break;
                    }
                default:
                    {
                        LJUIDataBag.Instance.curCategory = Category.Frag;
                        break;
                    }
            }
            // Both flags are set so the panel treats the category switch as new content shown from
            // the refreshed position.
            LJUIDataBag.Instance.IsDataChange = true;
            LJUIDataBag.Instance.IsRefreshBagPosition = true;
            ShowUI();
        }
        void OnItemClick()
        {
            // 使用物品
            int id = LJUIDataBag.Instance.clickItemId;
            // List.Find returns null when no bag entry has that ItemId, and the click then does
            // nothing.
            LJDtBagItem item = GetItem(id);
            if (item == null)
            {
                return;
            }
            LJUIDataBag.Instance.curClickItem.curClickItem = item ;
            // The usable maximum is the whole stack size of the clicked entry.
            LJUIDataBag.Instance.curClickItem.totalCount = item.Number;
            LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
            // Opens the detail popup as non-modal and without auto close; the popup's own
            // auto-hide message is handled in its logic.
            arg.IsModel = false;
            arg.IsCloseAuto = false;
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow(25, arg));
            if(LJUIDataBag.Instance.OnItemChangeCB != null)
            {
                // Runs after the show message is sent, so listeners see curClickItem already
                // updated.
                LJUIDataBag.Instance.OnItemChangeCB(this);
            }
        }
        LJDtBagItem GetItem(int itemId)
        {
            return LJUIDataBag.Instance.bag.Find(delegate(LJDtBagItem item)
                    {
                        return (item.ItemId == itemId);
                    }
                );
        }
        void ShowUI()
        {
            bagPanel.SetData(LJUIDataBag.Instance);
        }
        public override void Clear()
        {
            // Tears down the shared load task manager when this logic is cleared.
            LJLoadTaskManager.Instance.Destroy();
        }

    }
}
