/*
 * Shows the VIP screen. It binds its widgets at initialisation and turns button clicks into string
 * messages for its logic class, except the privilege toggle, which it handles itself. SetData
 * draws an LJUIDataVip into three parts: a level and progress header, a purchase list, and a
 * per-level privilege view. Two child transforms are toggled so that one of the pay view and the
 * privilege view is active and the other hidden. curPrivileLevel is reset to the player's level on
 * each SetData, and the logic class steps it before calling UpdatePrivilegeData; destruction waits
 * until the scale animation is done.
 */
using Cymevel.Mercenary2.UI.Show.Widget;
using System.Collections.Generic;
using UnityEngine;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    using UI.Data;
    using Message;
    using Cymevel.Mercenary2.UI.Utils;

    public class LJUIPanelVip : LJUIPanel
    {


        #region ============ 文本关键字
        /// <summary>
        /// Keys passed to LJUIUtils.GetString and SetTextByKeyWord to look up text; they are not
        /// shown as they are.
        /// </summary>
        public const string keyWord_Paid = "Paid";
        public const string keyWord_Privilege = "Privilege";
        public const string keyWord_VipMax = "VipMax";
        public const string keyWord_SomethingMax = "SomethingMax";
        #endregion

        #region ============ 事件
        /// <summary>
        /// Message strings sent to the logic class, which switches on these same constants.
        /// </summary>
        public const string BackBtnClickEvent = "BackBtnClickEvent";
        public const string PrivilegeBtnClickEvent = "PrivilegeBtnClickEvent";
        public const string RightBtnEvent = "RightBtnEvent";
        public const string LeftBtnEvent = "LeftBtnEvent";
        #endregion

        #region ============ 成员
        /// <summary>
        /// Item template name passed to selectList.CreateItems for each purchase row.
        /// </summary>
        private const string INSTANCE_ITEMNAME = "LJUIButtonSelect";

         //vip特权
        private LJUILabel labelVipLevel1;
        private LJUILabel labelVipValue;
        private LJUILabel labelVipLead1Info;
        private LJUILabel labelVipLead1;
        private LJUILabel labelVipLead2;
        private LJUILabel labelVipLead3;
        private LJUILabel labelVipFunction;
        private LJUILabel labelPrivilegeVip;
        private LJUIButton btnPrivilege;
        private LJUIButton btnClose;
        private LJUIButton btnRight;
        private LJUIButton btnLeft;
        private LJUIProgressBar progressVip;
        private LJUIImage imageDiamond;
        private LJUIImage imageVip2;

        //vip礼包比例列表实例
        private LJUIScrollist selectList;
       

        //开关
        public bool isShowVipPay = false;          //触发切换充值或特权界面
        
        //变量
        private int vipLevle;						//vip级别
        private int nextVipLevel;					//vip下级
        private string vipValue;					//vip数值
        /// <summary>
        /// The level whose privileges are shown. The logic class's arrow handlers also read and
        /// write it, keeping it between Vip1 and Vip15.
        /// </summary>
        public LJVipRankEnum curPrivileLevel;		//vip特权界别(目前对应vip级别)

        //充值特权实例
        private Transform vipPayTrans;               //充值面板实例
        private Transform privilegeTrans;            //特权面板实例

        //vip信息
        private string paidText = string.Empty;		//充值文本
        private string privilegeText = string.Empty;//vip特权界面
        /// <summary>
        /// Reference to the data object's vipPrivilegeList, taken in FillPublicData;
        /// UpdatePrivilegeData does nothing while it is null.
        /// </summary>
        private List<string> privilegeList;         //vip特权列表
        
        /// <summary>
        /// One wrapper per list row, created in createWrapper; Destroy destroys each one and clears
        /// the list.
        /// </summary>
        private List<LJUIPayItemWrapper> payItemWrappers = new List<LJUIPayItemWrapper>();//列表项逻辑Wrapper

        /// <summary>
        /// Read by the logic's HidePanel to decide whether to reopen another panel with this id.
        /// </summary>
        public long ReturnActivityID;
        #endregion

        // 构造器
        public LJUIPanelVip(int id) : base(id)
        {
        }

        // 初始化成员
        public override void IntialValues()
        {
            initData();
        }

        /// <summary>
        /// 界面响应显示状态
        /// </summary>
        /// <returns>The show.</returns>
        /// <param name="arg">Argument.</param>
        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if(base.Show(arg))
            {
     
            }

            // The id is only replaced when an argument object is given, and that object must then
            // be a boxed long. Opening without one keeps the previous id, and the method returns
            // true whatever base.Show returns.
            if (arg.obj != null)
			{
				ReturnActivityID = (long)arg.obj;
			}
			
			return true;
        }
			
        public override bool SetData(LJUIData data)
        {
            // The widgets are filled before base.SetData runs; other data types go straight to the
            // base class.
            if(data is LJUIDataVip)
            {
                FillData(data as LJUIDataVip);
            }

            return base.SetData(data);
        }
					
        /// <summary>
        /// 界面初始化
        /// </summary>
        private void initData()
        {
            btnClose = FindWidget<LJUIButton>("LJUIButtonClose");
            btnPrivilege = FindWidget<LJUIButton>("LJUIButtonPrivilege");
            imageVip2 = FindWidget<LJUIImage>("LJUIImageVip2");
            btnRight = FindWidget<LJUIButton>("LJUIButtonRight");
            btnLeft = FindWidget<LJUIButton>("LJUIButtonLeft");
            labelVipLevel1 = FindWidget<LJUILabel>("LJUILabelVipLevel1");
            labelVipValue = FindWidget<LJUILabel>("LJUILabelVipValue");
            labelVipLead1Info = FindWidget<LJUILabel>("LJUILabelVipLead1Info");
            labelVipLead1 = FindWidget<LJUILabel>("LJUILabelVipLead1");
            labelVipLead2 = FindWidget<LJUILabel>("LJUILabelVipLead2");
            labelVipLead3 = FindWidget<LJUILabel>("LJUILabelVipLead3");
            labelPrivilegeVip = FindWidget<LJUILabel>("LJUILabelPrivilegeVip");
            labelVipFunction = FindWidget<LJUILabel>("LJUILabelVipFunction");
            progressVip = FindWidget<LJUIProgressBar>("LJUIProgressVip");
            selectList = FindWidget<LJUIScrollist>("LJUIScrollPanelSelect");
            vipPayTrans = FindChild("LJUIVip", this.cachedTransform);
            privilegeTrans = FindChild("LJUIVipInfo", this.cachedTransform);

            //文本绑定
            labelVipLead3.SetText(string.Empty);
            labelVipLead1Info.SetText(string.Empty);
            labelVipLevel1.SetText(string.Empty);
            labelVipValue.SetText(string.Empty);
            labelPrivilegeVip.SetText(string.Empty);
            labelVipFunction.SetText(string.Empty);
            // Both button captions are looked up once here and reused by every later
            // setVipPayVisible call.
            paidText = LJUIUtils.Instance.GetString(keyWord_Paid);
            privilegeText = LJUIUtils.Instance.GetString(keyWord_Privilege);

            // isShowVipPay starts false, so this first toggle makes the pay view active and hides
            // the privilege view.
            setVipPayVisible();

            addEvent();
        }


        // 添加页面事件处理函数
        private void addEvent()
        {
            btnClose.AddMsgHandler(OnCloseBtnClick);
            btnPrivilege.AddMsgHandler(OnPrivilegeBtnClick);
            btnRight.AddMsgHandler(OnRightBtnClick);
            btnLeft.AddMsgHandler(OnLeftBtnClick);

        }
			
        /// <summary>
        /// Close and arrow clicks are forwarded as messages to the logic class, while the privilege
        /// click toggles the views directly.
        /// </summary>
        public void OnCloseBtnClick(object obj)
        {
            SendMessage(BackBtnClickEvent);
        }
			
        public void OnPrivilegeBtnClick(object obj)
        {
            setVipPayVisible();
        }

        public void OnRightBtnClick(object obj)
        {
            SendMessage(RightBtnEvent);
        }

        public void OnLeftBtnClick(object obj)
        {
            SendMessage(LeftBtnEvent);

        }
        #region ============ 绑定数据
			
        private void FillData(LJUIDataVip data)
        {
            FillPublicData(data);
            FillVipPayData(data);
        }
			
        /// <summary>
        /// Also resets curPrivileLevel to the player's actual level, so any level picked with the
        /// arrows is lost on each redraw.
        /// </summary>
        private void FillPublicData(LJUIDataVip data)
        {
            //vip等级 数量
            int vipLevel1 = 0;
            if (data != null)
            {
                vipLevel1 = data.vipLevel;
                curPrivileLevel = (LJVipRankEnum)data.vipLevel;
            }
            if (labelVipLevel1 != null)
            {
                labelVipLevel1.SetText(vipLevel1.ToString());
            }

            //vip数值
            if(vipLevel1 == 15)
            {
                if (labelVipValue != null)
                {
                    labelVipValue.SetTextByKeyWord(keyWord_VipMax, string.Empty, string.Empty);
                }

                //满级vip 下等级信息
                if (labelVipLead1 != null)
                {
                    labelVipLead1.SetVisible(false);
                }
                if (labelVipLead2 != null)
                {
                    labelVipLead2.SetVisible(false);
                }
                if (imageDiamond != null)
                {
                    imageDiamond.SetVisible(false);
                }
                if (imageVip2 != null)
                {
                    imageVip2.SetVisible(false);
                }

                if (progressVip != null)
                {
                    progressVip.SetValue(1);
                }
            }
            else
            {
                string vipValue1 = string.Empty;

                if (data != null)
                {
                    vipValue1 = string.Format("{0}/{1}", data.vipExp, data.nextVipTotalExp);
                }

                if (labelVipValue != null)
                {
                    labelVipValue.SetText(vipValue1);
                }



                // Fraction of the way to the next level; for example, 600 exp toward 1000 gives
                // 0.6.
                float pross = (float)data.vipExp / data.nextVipTotalExp;
                if (progressVip != null)
                {
                    progressVip.SetValue(pross);
                }

                //vip等级提示

                if (labelVipLead1Info != null)
                {
                    labelVipLead1Info.SetText(data.vipNeedExp.ToString());
                }

                // The hint shows the target level, one above the current level.
                int symbol = vipLevel1 + 1;

                if (labelVipLead3 != null)
                {
                    labelVipLead3.SetText(symbol.ToString());
                }
            }

            if (data != null)
            {
                privilegeList = data.vipPrivilegeList;
            }
        }

        /// <summary>
        /// Draws the privileges of curPrivileLevel, treating None as Vip1. The string is picked
        /// from privilegeList by the level's numeric value, so Vip3 reads element 3. Its
        /// '|'-separated pieces are joined with nothing between them ("a|b" becomes "ab"), and the
        /// result is used as a text keyword. Each arrow is hidden at its end of the range and
        /// otherwise labelled with the neighbouring level number. A null or empty string changes
        /// nothing.
        /// </summary>
        public void UpdatePrivilegeData()
        {
            if (privilegeList == null)
            {
                return;
            }
            if (curPrivileLevel == LJVipRankEnum.None)
            {
                curPrivileLevel = LJVipRankEnum.Vip1;
            }

            string strPrivilege = privilegeList[(int)curPrivileLevel];

            if (!string.IsNullOrEmpty(strPrivilege))
            {
                int privilegeChar = (int)curPrivileLevel;
                labelPrivilegeVip.SetText(privilegeChar.ToString());

                string[] privileges = strPrivilege.Split (new char[]{ '|' });
                string privilege1 = string.Empty;
                foreach (string pri in privileges)
                {
                    privilege1 += pri;
                }
                labelVipFunction.SetTextByKeyWord(privilege1, string.Empty, string.Empty);


                //特权等级切换
                if (curPrivileLevel == LJVipRankEnum.Vip15)
                {
                    btnRight.Visible = false;
                }
                else
                {
                    btnRight.Visible = true;

                    int rightChar = (int)curPrivileLevel + 1;
                    btnRight.SetText(rightChar.ToString(), string.Empty, string.Empty);
                }

                if (curPrivileLevel == LJVipRankEnum.Vip1)
                {
                    btnLeft.Visible = false;
                }
                else
                {
                    btnLeft.Visible = true;

                    int leftChar = (int)curPrivileLevel - 1;
                    btnLeft.SetText(leftChar.ToString(), string.Empty, string.Empty);
                }
            }
        }

        //充值列表界面
        private void FillVipPayData(LJUIDataVip data)
        {
            if (data == null)
            {
                return;
            }

            // The list is emptied and one item per pay entry created before the wrappers are
            // built, so index i lines up with the i-th created item.
            if (selectList != null)
            {
                selectList.ClearItem();
            }

            int count = data.vipPayItemList.Count;

            if (selectList != null)
            {
                selectList.CreateItems(count, INSTANCE_ITEMNAME);
            }

            for (int i = 0; i < count; i ++)
            {
				createWrapper(i);
			}
			
		}
		
		private void createWrapper(int i)
		{
			// Reads the entry from the LJUIDataVip singleton, the same object the logic class
			// passes to SetData; a null entry gets no wrapper.
			VipPayItem itemData = LJUIDataVip.Instance.vipPayItemList[i];
			
			if( itemData != null)
			{
				LJUIPayItemWrapper wrapper = new LJUIPayItemWrapper(itemData, i);
                wrapper.FillData(selectList);
				payItemWrappers.Add(wrapper);
			}
		}
		#endregion

		#region ============ 小面板显示与隐藏
		/// <summary>
		/// 设置vip充值特权是否显示
		/// </summary>
		public void setVipPayVisible()
		{
			// Each call flips between the two views. When the pay view becomes active the button
			// gets the privilege caption, and the pay caption otherwise; switching to the
			// privilege view also redraws it through UpdatePrivilegeData.
			isShowVipPay = !isShowVipPay;
			
			string btnStr = string.Empty;
			
			if (isShowVipPay)
			{
				btnStr = privilegeText;
			}
			else
			{
				btnStr = paidText;
			}
			
			btnPrivilege.SetText(btnStr, string.Empty, string.Empty);
			
			vipPayTrans.gameObject.SetActive(isShowVipPay);
			privilegeTrans.gameObject.SetActive(!isShowVipPay);

            if (!isShowVipPay)
            {
                UpdatePrivilegeData();
            }
        }
			
		#endregion

        public override void Destroy()
        {
            // While the scale animation is unfinished, only delayDestroy is set and nothing is
            // released in this call.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }

            btnClose = null;
            btnPrivilege = null;
            btnRight = null;
			btnLeft = null;
            labelVipLevel1 = null;
            labelVipValue = null;
            labelVipLead1Info = null;
            labelVipLead1 = null;
            labelVipLead2 = null;
            labelVipLead3 = null;
            labelPrivilegeVip = null;
            labelVipFunction = null;
            progressVip = null;
            if (imageVip2 != null)
            {
                imageVip2.Destroy();
                imageVip2 = null;
            }
            if (imageDiamond != null)
            {
                imageDiamond.Destroy();
                imageDiamond = null;
            }
            selectList = null;
            vipPayTrans = null;
            privilegeTrans = null;
            // Each wrapper is destroyed before the list is cleared and the base class tears down
            // the panel.
            payItemWrappers.ForEach(m=>{m.Destroy();});
            payItemWrappers.Clear();

            base.Destroy();
        }
    }
}
