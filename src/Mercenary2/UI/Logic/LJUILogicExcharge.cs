/*
 * Drives the exchange panel: it loads the player's bag and the number config, fills LJUIDataPan
 * with the bag items and per-button energy values, and sends the exchange operation on OK. Initial
 * sends both data queries and registers change handlers. The panel-show message can arrive before
 * both answers do, so UpdateData sets isDelayShow and OnDataQuery completes the update once pdt
 * and numCfg are both present. Data-change notices refilter the bag and ask the panel to refresh
 * through the LJUIDataUIExchargeFresh marker. Hiding the panel also hides the pan item window and
 * invokes LJUIDataPan.ExchargePanelClose.
 */
using System;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.Data;
namespace Cymevel.Mercenary2.UI.Logic
{
    using Cymevel.Mercenary2.UI.Utils;
    using Cymevel.MercenarySoldier2.Protocols;
    using System.Collections.Generic;
    using Cymevel.Mercenary2.UI.Show.Widget;


    public class LJUILogicExcharge : LJUILogic
    {
        private LJUIPanelExcharge exchargePanel;

        private LJDtPlayerMe pdt;

        /// <summary>
        /// True once both query answers have arrived. It is never reset afterwards.
        /// </summary>
        private bool isDataOk;

        /// <summary>
        /// Records that a show request arrived before the data was ready, so OnDataQuery runs
        /// UpdateData when the second answer comes in.
        /// </summary>
        private bool isDelayShow;

        private LJDtPNumberSettingCfg numCfg;


        public LJUILogicExcharge(byte id, LJUIPanel panel)
            : base(id, panel)
        {

        }


        protected override bool Initial()
        {
            if (base.Initial())
            {
                Panel.AddMsgHandler(OnPanelMsgHandler);
                // Throws InvalidCastException unless the panel given to the constructor is an
                // LJUIPanelExcharge.
                exchargePanel=(LJUIPanelExcharge)Panel;

                // The player query asks only for the bag (QPBag), and the config query asks for
                // all tabs. Both answers come back through OnDataQuery in either order.
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnDataQuery, new LJDtPlayerMe.QPBag()));
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgNumber, OnDataQuery, new LJData.QPAll()));
                // Change handlers registered here are removed again by the matching calls in the
                // PanelDestory branch.
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtPlayerMe, OnDataChange));

                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtPlayerMe, OnDataChange));
                return true;
            }
            return false;

        }

        private void OnPanelMsgHandler(Object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                // The boxed enum is unboxed as Int32 and then converted, which works when the
                // enum's underlying type is int.
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)(Int32)obj);
            }
            else if(obj is String)
            {
                String msg = (String)obj;
                if(msg.Equals(LJUIPanelExcharge.OkBtnEvent))
                {
                    OnOkBtnClick();
                }
                else if(msg.Equals(LJUIPanelExcharge.OnFullEnergyEvent))
                {
                    // The panel raises this event when energy is already full. The message shown
                    // is UI error 46.
                    LJUIUtils.Instance.ShowUIErrorInfo(46);                    
                }
            }

        }

        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            if (message == LJUIDefine.PanelBaseMessage.PanelShow)
            {
                UpdateData();
            }
            //界面隐藏
            else if (message == LJUIDefine.PanelBaseMessage.PanelAutoHide || message == LJUIDefine.PanelBaseMessage.PanelHide)
            {
                // Invokes ExchargePanelClose directly, so it must have been assigned before the
                // panel hides, or a NullReferenceException is thrown.
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((Byte)LJUIDefine.PanelId.AppPanItemWin));
                LJUIDataPan.Instance.ExchargePanelClose(this);

            }//如果界面销毁
            else if (message == LJUIDefine.PanelBaseMessage.PanelDestory)
            {
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtPlayerMe, OnDataChange));
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtPlayerMe, OnDataChange));
            }
        }

        private void OnDataQuery(LJData data)
        {
            if (data is LJDtPlayerMe)
            {
                pdt = (LJDtPlayerMe)data;
            }
            else if (data is LJDtPNumberSettingCfg)
            {
                numCfg = (LJDtPNumberSettingCfg)data;
            }
            
            //判断条件 player 和numbercfg
            if ((pdt == null) || (numCfg == null))
            {
                // Waits until both the player data and the number config have arrived, whichever
                // came first.
                return;
            }
            //两条件都满足
            isDataOk = true;
            if (isDelayShow)
            {
                UpdateData();
            }
    
        }
        /// <summary>
        /// 更新数据
        /// </summary>
        private void UpdateData()
        {

            // Defers the update until OnDataQuery has both results.
            if (!isDataOk)
            {
                isDelayShow = true;
                return;
            }
            FreshBagItem();
            //按钮信息赋值
            exchargePanel.SetData(LJUIDataPan.Instance);
        }
        /// <summary>
        /// 刷新包信息
        /// </summary>
        private void FreshBagItem()
        {
            //进行背包数据筛选 返回值true 表示留下 false 表示去除
            LJUIDataPan.Instance.bagItems = pdt.BagItems.FindAll((item) =>
            {
                // Keeps only equipment, fragment and reel items. Any other resource type is
                // dropped from the exchange list.
                return (item.ResType == LJItemTypeEnum.Equip
                || item.ResType == LJItemTypeEnum.Frag
                || item.ResType == LJItemTypeEnum.Reel);
            });
            //按钮体力赋值
            LJUIDataPan.Instance.ExchargeEnergy = new int[5];
            // Reads config tabs 1 to 5 into indexes 0 to 4. Each of these tabs must exist as an
            // LJDtPNumberSettingTab, because a null result from the as-cast would throw on
            // tab.Energy.
            for (int i = 1; i <= 5; i++)
            {
                LJDtPNumberSettingTab tab = numCfg.GetTab(i) as LJDtPNumberSettingTab;
                LJUIDataPan.Instance.ExchargeEnergy[i-1] = tab.Energy;
            }
        }

        private void OnOkBtnClick()
        {
            // With nothing selected, UI error 45 is shown and no request is sent.
            if (LJUIDataPan.Instance.addItems.Count == 0)
            {
                LJUIUtils.Instance.ShowUIErrorInfo(45);
                return;
            }
            LJDtPan.OPExcharge op = new LJDtPan.OPExcharge();
            op.EnergyItems = new List<LJEnergyItem>();
            Dictionary<int, AddItemInfo> addItems = LJUIDataPan.Instance.addItems;
            // Builds one LJEnergyItem per dictionary entry, copying ItemId as ConfigId and
            // AddCount as Number. Energy, Index and Num are not sent.
            foreach (KeyValuePair<int, AddItemInfo> item in addItems)
            {
                //创建装备体力对象
                LJEnergyItem energyItem = new LJEnergyItem();
                energyItem.ConfigId = item.Value.ItemId;
                //添加数
                energyItem.Number = item.Value.AddCount;
                op.EnergyItems.Add(energyItem);
            }
            //发送消息
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtPlayerMe, op));

        }
        /// <summary>
        /// 响应数据改变
        /// </summary>
        /// <param name="data">数据</param>
        /// <param name="changeParams"></param>
        private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            if (data is LJDtPan)
            {
                foreach (LJDtOperationParam param in changeParams)
                {
                    if (param is LJDtPan.OPExchargeNotice)
                    {
                        exchargePanel.SetData(LJUIDataUIExchargeFresh.Instance);
                    }
                }
            }
            else if( data is LJDtPlayerMe)
            {
                foreach(LJDtOperationParam param in changeParams)
                {
                    // A bag change refilters bagItems before the panel refreshes. ExchargeEnergy
                    // keeps its earlier values.
                    if(param is LJDtPlayerMe.OPBagChangeNotice)
                    {
                        FreshBagItem();
                        exchargePanel.SetData(LJUIDataUIExchargeFresh.Instance);
                    }
                }
            }
        }
    }
}
