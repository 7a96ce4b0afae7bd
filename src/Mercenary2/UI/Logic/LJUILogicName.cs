/*
 * Runs the change-nickname panel. Two asynchronous queries fetch the random-name config and the
 * player's own data. Once both are held, adjective and noun lists are built from the config tabs.
 * A PanelShow that arrives before both replies is remembered in isDelayShow and replayed when the
 * data completes. The random button joins one adjective and one noun into the shared
 * LJUIDataSetting.PlayerName. OK sends a rename only when that name is non-empty and differs from
 * the current one, and then hides the panel.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Logic
{
    /// <summary>
    /// 扩展系统面板_修改昵称PANEL
    /// </summary>
    public class LJUILogicName : LJUILogic
    {
        /// <summary>
        /// Typed panel set in Initial; OnShow pushes the shared setting data through it.
        /// </summary>
        private LJUIPanelName namePanel;
        /// <summary>
        /// Rebuilt from the config tabs on each complete query reply; OnClickRandomBtn picks from
        /// it.
        /// </summary>
        private List<string> randomAdj = new List<string>();
        private List<string> randomName = new List<string>();
        //随机名称配表数据
        private LJDtCRandomNameCfg randomNameCfg;
        //数据是否被加载过了
        private bool isDataOk;
        //是否是延迟显示
        private bool isDelayShow;
	    //角色属性
	    private LJDtPlayerMe pdt;
		
        public LJUILogicName(byte id, LJUIPanel panel)
            : base(id, panel)
        {

        }

        protected override bool Initial()
        {
            bool result = false;

            if (base.Initial())
            {
                //转换类型
                namePanel = (LJUIPanelName)Panel;

                Panel.AddMsgHandler(OnPanelMsgHandler);

                // The two queries are independent and may reply in any order; OnDataQuery acts
                // only once both results are held.
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtQuery(LJDataGlobal.IdDtCfgRandomName, OnDataQuery,
                    new LJDtQueryParam[] { new LJDtCRandomNameCfg.QPAll() }));
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                  new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnDataQuery,
                  new LJDtQueryParam[] { new LJDtPlayer.QPBase() }));

                result = true;
            }

            return result;
        }

        private void OnPanelMsgHandler(object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)obj);
            }
            else if (obj is string)
            {
                string message = (string)obj;
                ProcessPanelMessage(message);
            }
        }

        /// <summary>
        /// Called once per query reply. After the first reply one field is still null and it
        /// returns early; the second reply completes the pair and builds the lists.
        /// </summary>
        private void OnDataQuery(LJData data)
        {
            //ColaCfg
            if (data is LJDtCRandomNameCfg)
            {
                randomNameCfg = (LJDtCRandomNameCfg)data;
            }

            //Player
            if (data is LJDtPlayerMe)
            {
                pdt = (LJDtPlayerMe)data;
            }
          

            //确保数据初始化数据中各项数据
            if (randomNameCfg == null || pdt== null)
            {
                return;
            }

            isDataOk = true;

            int tabCount = randomNameCfg.GetTabCount();
            // Clearing first keeps a repeated reply from duplicating entries.
            randomAdj.Clear();
            randomName.Clear();

            // Tab ids are 1-based, from 1 to tabCount inclusive. Example: tabs (Brave, Wolf),
            // (empty, Fox), (Swift, empty) give adjectives [Brave, Swift] and names [Wolf, Fox].
            for (int i = 1; i <= tabCount; i++)
            {
                LJDtCRandomNameTab tab =
                    randomNameCfg.GetTab(i) as LJDtCRandomNameTab;

                string adj = tab.Adj;
                string name = tab.Name;

                if (!string.IsNullOrEmpty(adj))
                {
                    randomAdj.Add(adj);
                }

                if (!string.IsNullOrEmpty(name))
                {
                    randomName.Add(name);
                }
            }

            //延迟加载时，显示界面
            if (isDelayShow)
            {
                // isDelayShow is never reset, so every later complete reply also refreshes the
                // panel.
                OnShow();
            }
        }

        /// <summary>
        /// With the data ready the panel is filled at once; otherwise the show request waits for
        /// OnDataQuery.
        /// </summary>
        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            if (message == LJUIDefine.PanelBaseMessage.PanelShow)
            {
                if (isDataOk)
                {
                    OnShow();
                }
                else
                {
                    isDelayShow = true;
                }
            }
        }

        private void ProcessPanelMessage(string message)
        {
            if (message.CompareTo(LJUIPanelName.OkBtnClickEvent) == 0)
            {
                OnClickOkBtn();
            }
            else if (message.CompareTo(LJUIPanelName.CanelBtnClickEvent) == 0)
            {
                OnClickCancelBtn();
            }
            else if (message.CompareTo(LJUIPanelName.RandomBtnClickEvent) == 0)
            {
                OnClickRandomBtn();
            }
        }

        private void OnShow()
        {
            // The panel reads the shared LJUIDataSetting singleton, the same object whose
            // PlayerName the random button writes.
            namePanel.SetData(LJUIDataSetting.Instance);
        }

        private void OnClickOkBtn()
        {
			// Relies on pdt having been set by the player query. The rename is skipped when the
			// edited name is empty or equals the current name, but the panel hides either way.
			if (!string.IsNullOrEmpty(LJUIDataSetting.Instance.PlayerName)
                && LJUIDataSetting.Instance.PlayerName != pdt.Name)
			{
				     LJDtPlayer.OPCharRename opCharRename =
                            new LJDtPlayer.OPCharRename();
                        opCharRename.Name = LJUIDataSetting.Instance.PlayerName;

                        LJGame.Instance.SendMessage(this, MsgTarget.Data,
                            new LJMsgDtOperation(LJDataGlobal.IdDtPlayerMe,
                            opCharRename));
			}
			
			HidePanel();
				
        }

        private void OnClickCancelBtn()
        {
            HidePanel();
        }

        private void OnClickRandomBtn()
        {
            // -1 marks an empty list, so that part contributes an empty string.
            int adjRandom = -1;
            int nameRandom = -1;

            if (randomAdj.Count != 0)
            {
                // With int arguments UnityEngine.Random.Range excludes the upper bound, so the
                // index stays within 0..Count-1.
                adjRandom = UnityEngine.Random.Range(0, randomAdj.Count);
            }

            if (randomName.Count != 0)
            {
                nameRandom = UnityEngine.Random.Range(0, randomName.Count);
            }

            // Example: adjectives [Brave, Swift] and names [Wolf, Fox] with picks 1 and 0 give
            // SwiftWolf. With no adjectives only the noun is used, and with both lists empty the
            // name becomes empty.
            LJUIDataSetting.Instance.PlayerName =
                (adjRandom == -1 ? string.Empty : randomAdj[adjRandom]) +
                (nameRandom == -1 ? string.Empty : randomName[nameRandom]);

            // Redisplay so the panel shows the newly generated name.
            OnShow();
        }

        private void HidePanel()
        {
            LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.Name);
        }
    }
}
