/*
 * Shows a list of bag items for an energy exchange and passes OK clicks on as OkBtnEvent.
 * IntialValues finds the widgets, and SetData fills them from LJUIDataPan or resets them on
 * LJUIDataUIExchargeFresh. The rows are built a few at a time on a timer. reduceBtns and
 * numberLabels are filled in bag order, so position i always refers to bagItems[i]. Clicking a
 * row's reduce button undoes one recorded addition in the shared LJUIDataPan.Instance.addItems.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
	//背包
	public class LJUIPanelExcharge : LJUIPanel
	{
        public const string OkBtnEvent = "OkBtnEvent";
        public const string OnFullEnergyEvent = "OnFullEnergyEvent";

        private LJUIButton okBtn = null;
        private LJUIProgressBar topProgressBar = null;
        private LJUIProgressBar bottomProgressBar = null;
        private LJUIScrollist equipScroll = null;
        private LJUILabel leftTimeLabel = null;

        /// <summary>
        /// Position of the next bag item to append. It is reset to 0 on each rebuild and is also
        /// the row index stored in the buttons' userData.
        /// </summary>
        private int appednIndex;

        /// <summary>
        /// Running energy total of the added items. Each reduce click subtracts that item's Energy,
        /// and fresh data sets it to 0.
        /// </summary>
        private int curEnergyAdd;

        private LJUILabel processLabel = null;
        private ushort addNum;
        private ushort totalEnergy;
        /// <summary>
        /// -1 means no append timer is running.
        /// </summary>
        private int timerId = -1;
        /// <summary>
        /// Filled in step with appednIndex, so a parsed row index can be used directly as a
        /// position in this list and in numberLabels.
        /// </summary>
        private List<LJUIButton> reduceBtns = new List<LJUIButton>();
        private List<LJUILabel> numberLabels = new List<LJUILabel>();

        public LJUIPanelExcharge(int id)
            : base(id)
		{
		}
		
		public override void IntialValues()
		{
            //进度条
            okBtn = this.FindWidget<LJUIButton>("LJUIButtonOk");

            bottomProgressBar = this.FindWidget<LJUIProgressBar>("LJUISliderLoadingBottom");
            topProgressBar = this.FindWidget<LJUIProgressBar>("LJUISliderLoading");
            //滚动条
            equipScroll = this.FindWidget<LJUIScrollist>("LJUIScrollPanelEquip");

            leftTimeLabel = FindWidget<LJUILabel>("LJUILabelAllianceType");

            processLabel = FindWidget<LJUILabel>("LJUILabelLoadingBottom");

            okBtn.AddMsgHandler(OnOkBtnClick);
        }

        private void OnOkBtnClick(object obj)
        {
            SendMessage(OkBtnEvent);
        }

        public override bool SetData(LJUIData data)
        {
            if (base.SetData(data))
            {
                //将体力设置为全满
                totalEnergy = (ushort)LJUIDataPan.Instance.ExchargeEnergy[0];
                if (data is LJUIDataPan)
                {
                    ((LJUIDataPan)data).addItems.Clear();
                    InitialProcessValue((LJUIDataPan)data);
                    UpdateRoundTimes((LJUIDataPan)data);
                    UpdateEquips((LJUIDataPan)data);
                    
                }
                else if (data is LJUIDataUIExchargeFresh)
                {
                    reduceBtns.Clear();
                    numberLabels.Clear();
                    RefreshTopBar();
                    addNum = 0;
                    curEnergyAdd = 0;
                    // The fresh path works only on the shared instance, since the incoming data
                    // carries no items of its own here.
                    LJUIDataPan.Instance.addItems.Clear();
                    UpdateEquips(LJUIDataPan.Instance);
                }
                UpdateOKBtnState();
                return true;
            }
            else
            {
                return false;
            }
        }

        private bool UpdateRoundTimes(LJUIDataPan data)
        {
            // The label reads "n/n", where n is the length of ExchargeEnergy. The return value is
            // always false, and no caller uses it.
            SetLabelFullUIData();
            return false;
        }

        private void RefreshTopBar()
        {
         
        }

        private void InitialProcessValue(LJUIDataPan data)
        {
        }

        private void UpdateOKBtnState()
        {
        }

        private void UpdateEquips(LJUIDataPan data)
        {
            // A null or empty bag creates zero rows instead of starting the timer.
            if (data.bagItems != null && data.bagItems.Count != 0)
            {
                // The running append timer is stopped before a new one starts, so two timers never
                // append into the same scroll list.
                if (timerId != -1)
                {
                    this.ClearAllTimer();
                    timerId = -1;
                }
                equipScroll.ClearItem();
                appednIndex = 0;
                reduceBtns.Clear();
                numberLabels.Clear();
                // AppendEquips adds the rows on repeated ticks at a 0.05 interval instead of all
                // at once.
                timerId=SetTimer(0.05f, AppendEquips, false);
            }
            else
            {
                equipScroll.CreateItems(0, "LJUIEquip");
            }
        }

        private void AppendEquips(object obj)
        {
            // This is the stop condition. For 12 items, the ticks append 5, 5 and then 2 rows, and
            // the fourth tick clears the timer.
            if (appednIndex >= (LJUIDataPan.Instance.bagItems.Count))
            {
                this.ClearAllTimer();
                timerId = -1;
                return;
            }

            //每次生成5个
            for (int i = 0; i < 5 && appednIndex < LJUIDataPan.Instance.bagItems.Count; ++i)
            {
                LJDtBagItem itemData = LJUIDataPan.Instance.bagItems[appednIndex];
                equipScroll.AppendItem("LJUIEquip", appednIndex);
                // The name is built like "LJUIEquip3". The widget lookups below expect the row
                // just appended under this index to carry that name.
                string itemName = string.Format("{0}{1}", "LJUIEquip", appednIndex);

                LJUIImage icon = equipScroll.FindWidget<LJUIImage>(itemName, "LJUIImageEquipIcon");
                LJUIImage side = equipScroll.FindWidget<LJUIImage>(itemName, "LJUIImageEquipSide");
                LJUILabel count = equipScroll.FindWidget<LJUILabel>(itemName, "LJUILabelEquipSum");

                LJUIButton btnSelect = equipScroll.FindWidget<LJUIButton>(itemName, "LJUIButtonSelectEquip");
                btnSelect.SetOPType(LJUIButton.OperateType.BothClick_Hold);
                // OnReduceBtnClick reads the row index back from this string with int.Parse.
                btnSelect.userData = appednIndex.ToString();
                btnSelect.AddMsgHandler(OnEquipBtnClick);

                LJUIButton btnReduce = equipScroll.FindWidget<LJUIButton>(itemName, "LJUIButtonCut");
                btnReduce.SetOPType(LJUIButton.OperateType.BothClick_Hold);
                btnReduce.userData = appednIndex.ToString();
                btnReduce.AddMsgHandler(OnReduceBtnClick);
                // The reduce button stays hidden until the item has additions to undo.
                btnReduce.Visible = false;

                reduceBtns.Add(btnReduce);
                numberLabels.Add(count);

                //背包中的tempdata使用
               icon.SetMaskIcon(itemData.iconResId, LJUIUtils.Instance.GetFragIconByType(itemData.ResType));
               side.SetSpriteByName(LJUIUtils.Instance.GetItemBIconByQuality(itemData.ResType, (byte)itemData.Quality));
               count.SetText(itemData.Number.ToString(), 0);
               
                appednIndex++;
            }
        }

        private void SetProcessBarFullUIData()
        {
            bottomProgressBar.SetValue(1.0f);
            // Both numbers are totalEnergy, so the label reads like "120/120" with the bar full.
            processLabel.SetText(string.Format("{0}/{1}", totalEnergy, totalEnergy));
        }

        private void SetLabelFullUIData()
        {
            leftTimeLabel.SetText(string.Format("{0}/{1}", LJUIDataPan.Instance.ExchargeEnergy.Length, LJUIDataPan.Instance.ExchargeEnergy.Length));
        }

        private void SetFullUIData()
        {
            SetProcessBarFullUIData();
            SetLabelFullUIData();
        }

        private void OnEquipBtnClick(object obj)
        {
         
        }

        private void UpdateCurProgress()
        {
        }

        private void OnReduceBtnClick(object obj)
        {
            LJUIButton btn = (LJUIButton)obj;
            int index = int.Parse(btn.userData);

            // Only a row with a recorded addition reacts. Any other click is ignored.
            if (LJUIDataPan.Instance.addItems.ContainsKey(index))
            {
                AddItemInfo info = LJUIDataPan.Instance.addItems[index];

                //更新临时数据
                info.AddCount -= 1;
                // One unit goes back from the added count to the item's available number, so each
                // click moves exactly one item.
                info.Num += 1;

                //更新能量
                curEnergyAdd -= info.Energy;

                //隐藏还是要显示减号
                if (info.AddCount == 0)
                {
                    // The button hides once no additions remain. A row only gets here after at
                    // least one addition.
                    reduceBtns[index].Visible = false;
                }

                //更新物品数量
                if (info != null)
                {
                    // The row label shows the restored available count.
                    numberLabels [index].SetText(info.Num.ToString());
                }
                
                //进度条
                bottomProgressBar.SetAdd(false);
                UpdateCurProgress();
                UpdateRoundTimes(LJUIDataPan.Instance);
            }
            else
			{
				return;
			}   
        }

		public override bool Show(LJMsgUIShow.MsgArg arg)
		{
			if (base.Show(arg))
			{
				// Only z is changed, to -600, and x and y are kept as they were.
				cachedTransform.localPosition = new UnityEngine.Vector3(cachedTransform.localPosition.x,
				                                                        cachedTransform.localPosition.y, -600.0f);

                // The list scrolls back to its start every time the panel is shown.
                equipScroll.ResetPosition();
				return true;
			}
			else
			{
				return false;
			}

		}
	}
}
