/*
 * Drives the panel where a player feeds bag items into a hero's equipment, and keeps the panel in
 * step with player data. Initial registers the panel message handler and asks the data layer for
 * the player's bag and the number config; both answers arrive through OnDataQuery, and the panel
 * is only filled once both have come in. Panel string messages switch the shown hero, rebuild the
 * selected equipment's attribute list or send the strengthen operation. The operation's result
 * comes back through OnDataChange, which refreshes the equipment and the bag only after both the
 * strengthen notice and the bag-change notice have been seen.
 */
using System.Text;
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.Load;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Logic;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Logic
{

    public class LJUILogicAttachMagic : LJUILogic
    {
    	LJUIPanelAttachMagic magicPanel;
    	
    	/// <summary>
    	/// Index into LJUIDataHeroList.Instance.summonheros; stays -1 until UpdateData copies the
    	/// list's clickIndex.
    	/// </summary>
    	int CurSelectHeroIndex = -1;

    	/// <summary>
    	/// Player data from the bag query; OnAttachBtnClick reads its Gold and FreshBagItem its
    	/// BagItems, so both rely on this having arrived.
    	/// </summary>
    	LJDtPlayerMe pdt;
    	/// <summary>
    	/// Set only once both pdt and numCfg are non-null; a PanelShow before then is deferred
    	/// through isDelayShow.
    	/// </summary>
    	bool isDataOk;

    	bool isDelayShow;

    	LJDtPNumberSettingCfg numCfg;

    	/// <summary>
    	/// isAttachOk and isBagChange are cleared before each strengthen request and set by the two
    	/// notices, in either order, which may come in separate OnDataChange calls.
    	/// </summary>
    	bool isAttachOk;

    	bool isBagChange;

 



    	/// <summary>
    	/// Sort rank per item type, lower first, used by CompareAll; types missing from this table
    	/// compare as equal to anything.
    	/// </summary>
    	Dictionary<LJItemTypeEnum,int> TypeWeight = new Dictionary<LJItemTypeEnum, int>();
    	
        public LJUILogicAttachMagic(byte id, LJUIPanel panel)
            : base(id, panel)
        {
        }
        /// <summary>
        /// Returns false without any setup when the base initialisation fails.
        /// </summary>
        protected override bool Initial()
        {
            if (base.Initial())
            {
            	magicPanel = (LJUIPanelAttachMagic)Panel;
                Panel.AddMsgHandler(OnPanelMsgHandler);

            	// Of the types FreshBagItem keeps, this gives the order MagicAdd (1), Frag (10),
            	// Equip (12), Reel (13).
            	TypeWeight.Add(LJItemTypeEnum.MagicAdd,1);
                TypeWeight.Add(LJItemTypeEnum.Box,2);
                TypeWeight.Add(LJItemTypeEnum.Key,3);
                TypeWeight.Add(LJItemTypeEnum.CharExp,4);
                TypeWeight.Add(LJItemTypeEnum.Relive,5);
                TypeWeight.Add(LJItemTypeEnum.Crystal,6);
                TypeWeight.Add(LJItemTypeEnum.HeroExp,7);
                TypeWeight.Add(LJItemTypeEnum.Gold,8);
                TypeWeight.Add(LJItemTypeEnum.FighteReel,9);
                TypeWeight.Add(LJItemTypeEnum.Frag,10);
                TypeWeight.Add(LJItemTypeEnum.HeroFrag,11);
                TypeWeight.Add(LJItemTypeEnum.Equip,12);
                TypeWeight.Add(LJItemTypeEnum.Reel,13);

            	// Both queries share OnDataQuery as their callback; it tells them apart by the
            	// runtime type of the returned data.
            	LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe,
                     new DataQueryHandler(OnDataQuery),new LJDtPlayerMe.QPBag()));
            	// Subscribes to player data changes so the result of a strengthen operation
            	// reaches OnDataChange; PanelHide removes the same subscription.
            	LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtPlayerMe,
            	                                                                              new DataChangeHandler(OnDataChange)));
            	
            	LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgNumber, 
            		new DataQueryHandler(OnDataQuery),new LJData.QPAll()));
                return true;
            }
            return false;
        }

        #region Event handle
        void OnPanelMsgHandler(object obj)
        {
        	if(obj is LJUIDefine.PanelBaseMessage)
        	{
        		ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)(int)obj);
        	}
        	else if(obj is string)
        	{
        		string msg = (string)obj;
        		ProcessPanelMessage((string)msg);
        	}
        }
        #region Message
        /// <summary>
        /// PanelAutoHide is accepted but does nothing.
        /// </summary>
        void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            if (message == LJUIDefine.PanelBaseMessage.PanelAutoHide)
            {
            }
            else if (message == LJUIDefine.PanelBaseMessage.PanelShow)
            {
            	// The panel can open before the queries return, so the refresh is then left to
            	// OnDataQuery.
            	if(isDataOk)
            	{
            		UpdateData();
            	}
            	else
            	{
            		isDelayShow = true;
            	}           
            }
            else if (message == LJUIDefine.PanelBaseMessage.PanelHide)
            {
            	LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtPlayerMe,
                                                                          new DataChangeHandler(OnDataChange)));
            }
        }
        
        void ProcessPanelMessage(string message)
        {
        	// Rebuilds the attribute rows for LJUIDataAttachMagicEquipProperty.Instance.CurEquip,
        	// so that equipment must be set before this message arrives.
        	if(message.Equals("EquipClickEvent"))
        	{
				UpdateCurEquipProperty();
                magicPanel.SetData(LJUIDataAttachMagicEquipProperty.Instance);
        	}
        	else if(message.Equals("AttachMagicEvent"))
        	{
        		OnAttachBtnClick();
        	}
            else if (message.Equals("LeftBtnEvent"))
            {
                    // Steps back with wrap-around: with 3 heroes, index 0 becomes 2. With a single
                    // hero the index is unchanged and no refresh is sent.
                    int index = CurSelectHeroIndex-1 < 0 ? LJUIDataHeroList.Instance.summonheros.Count -1: CurSelectHeroIndex-1;
                    if(index != CurSelectHeroIndex)
                    {
                        CurSelectHeroIndex = index;
            			LJUIDataAttachMagic.Instance.CurHero = LJUIDataHeroList.Instance.summonheros[index];
                        magicPanel.SetData(LJUIDataHero.Instance);
                    }
            }
            else if(message.Equals("RightBtnEvent"))
            {
                    // Steps forward with wrap-around: with 3 heroes, index 2 becomes 0.
                    int index = CurSelectHeroIndex+1 >= LJUIDataHeroList.Instance.summonheros.Count ? 0:  CurSelectHeroIndex+1;
                    if(index != CurSelectHeroIndex)
                    {
                        CurSelectHeroIndex = index;
            			LJUIDataAttachMagic.Instance.CurHero = LJUIDataHeroList.Instance.summonheros[index];
                        magicPanel.SetData(LJUIDataHero.Instance);
                    }
            }
        }
        #endregion
        #endregion

        #region Data Handle
        void OnDataQuery(LJData data)
        {
    		if (data is LJDtPlayerMe)
    		{
    			pdt = (LJDtPlayerMe)data;
    		}
    		else if(data is LJDtPNumberSettingCfg)
    		{
    		    numCfg = (LJDtPNumberSettingCfg)data;
    		}

            // Waits for the second of the two query answers; whichever comes first only stores its
            // data.
            if (pdt == null || numCfg ==null)
            {
    		    return;
            }



			isDataOk = true;

            if (isDelayShow)
			{
				UpdateData();
			}
        }
        
        void UpdateData()
		{           
            // Starts from the hero and list position currently held in the shared hero data, so
            // the left/right buttons cycle from the hero that was clicked.
            LJUIDataAttachMagic.Instance.CurHero = LJUIDataHero.Instance.heroInfo;
            CurSelectHeroIndex = LJUIDataHeroList.Instance.clickIndex;

            FreshBagItem();
            IntialTabInfo();

            // Pushes the attach-magic data first and the hero data after it.
            magicPanel.SetData(LJUIDataAttachMagic.Instance);
            magicPanel.SetData(LJUIDataHero.Instance);
        }

        void IntialTabInfo()
        {

        }

        void FreshBagItem()
        {
            // Keeps only Equip, Frag, Reel and MagicAdd items and drops the item with id 20001;
            // the result is then ordered by CompareAll.
            LJUIDataAttachMagic.Instance.BagItems = pdt.BagItems.FindAll(item =>
            {
                return (item.ResType == LJItemTypeEnum.Equip 
                    || 
                    item.ResType == LJItemTypeEnum.Frag 
                        || 
                    item.ResType == LJItemTypeEnum.Reel
                        ||
                    item.ResType == LJItemTypeEnum.MagicAdd) && item.ItemId != 20001;
            });

            if(LJUIDataAttachMagic.Instance.BagItems == null)
            {
                return;
            }
            LJUIDataAttachMagic.Instance.BagItems.Sort(CompareAll);
        }

        void UpdateCurEquipProperty()
        {
            // The list is cleared and rebuilt on every call, so it always holds one entry per key
            // of the equipment's AttrTypes.
            LJUIDataAttachMagicEquipProperty.Instance.attrUIInfo.Clear();
            string oldAttr = string.Empty;
            LJDtEquipment curEquip = LJUIDataAttachMagicEquipProperty.Instance.CurEquip;
            Dictionary<byte,float> enhanceAttr = curEquip.Tab.EnhanceAttr;
            Dictionary<byte,float> attrTypes =curEquip.Tab.AttrTypes;
            foreach (var item in curEquip.Tab.AttrTypes)
            {
                // Maps an attribute key to AttrEnum by adding 2000: key 3 gives enum value 2003.
                AttrEnum att = (AttrEnum)((ushort)(item.Key+(ushort)2001)-1);
                StrenAttUIInfo uiInfo = new StrenAttUIInfo();
                
                if(enhanceAttr.ContainsKey(item.Key))
                {
                	// The bonus depends on the equipment's quality, its current magic experience
                	// and its per-attribute enhance value; a zero bonus leaves NewAttr empty.
                	float val = LJUIUtils.Instance.CalculateMagicAttrAdd(curEquip.Tab.Quality,curEquip.CurMagicExp,curEquip.Tab.EnhanceAttr[item.Key]);
                	if(val != 0)
                	{
                        // Wraps the bonus in colour markup: a green "+" value closed by "[-]".
                        uiInfo.NewAttr = string.Format("{0}{1}{2}","[54ff09]+",LJUIUtils.Instance.GetFloatPotOne(val, 0.1f),"[-]");
                	}
                	else
                	{
                	    uiInfo.NewAttr = string.Empty;
                	}
                }
                else
                {
                    uiInfo.NewAttr = string.Empty;
                }
            	
                
                
            	uiInfo.KeyWord = att;
            	
                uiInfo.OrginalKey = item.Key;
            	// Because the loop walks AttrTypes itself, this check always passes and oldAttr is
            	// set on every pass.
            	if (attrTypes.ContainsKey(item.Key))
                {
                    oldAttr = string.Format("{0}+{1}", LJUIUtils.Instance.GetString(att.ToString()), attrTypes[item.Key].ToString());
                }
                uiInfo.OldAttr = oldAttr;
                uiInfo.OldVal = attrTypes[item.Key];
                // TotalAdd takes the same AttrTypes value as OldVal.
                uiInfo.TotalAdd = item.Value;
                LJUIDataAttachMagicEquipProperty.Instance.attrUIInfo.Add(uiInfo);
            }
        }
        
        void OnAttachBtnClick()
        {
        	// Error 45 is shown when no material has been added; error 3 when the current cost
        	// exceeds the player's gold.
        	if(LJUIDataAttachMagic.Instance.addItems.Count == 0)
        	{
        		LJUIUtils.Instance.ShowUIErrorInfo (45, string.Empty);
        		return;
        	}
        	if(LJUIDataAttachMagic.Instance.CurCost > pdt.Gold)
        	{
        		LJUIUtils.Instance.ShowUIErrorInfo(3,string.Empty);
        		return;
        	}
			
        	LJDtPlayer.OPEquipStrength op = new LJDtPlayer.OPEquipStrength();

        	op.HeroId = LJUIDataAttachMagic.Instance.CurHero.Id;
        	
        	op.Pos = LJUIDataAttachMagicEquipProperty.Instance.CurEquip.Position;
        	
        	op.EnhanceStuff = new Dictionary<int, int>();
        	
        	Dictionary<int,AddItemInfo> infos = LJUIDataAttachMagic.Instance.addItems;

            // Only entries with a non-zero count are sent, keyed by item id; two entries with the
            // same ItemId would make Add throw.
            foreach (var v in infos)
            {
                if (v.Value.AddCount != 0)
                {
                    op.EnhanceStuff.Add(v.Value.ItemId, v.Value.AddCount);
                }
            }
        	// Cleared just before sending, so notices from an earlier request cannot complete this
        	// one.
        	isAttachOk = false;
        	isBagChange = false;

			LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtPlayerMe, op)); 
        }
        
        void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
    		if(data is LJDtPlayerMe)
    		{
    			for (int i = 0; i < changeParams.Count; i++)
    			{
    			    LJDtOperationParam changeParam = changeParams[i];
                    // The strengthen notice carries the updated hero; the bag notice carries the
                    // changed bag slots for the panel's fresh-equip data.
                    if (changeParam is LJDtPlayer.OPEquipStrengthNotice)
                    {
                        isAttachOk = true;
                        LJDtPlayer.OPEquipStrengthNotice notice = (LJDtPlayer.OPEquipStrengthNotice)changeParam;
                        LJUIDataAttachMagic.Instance.CurHero = notice.NewHero;
                    }
                    else if (changeParam is LJDtPlayerMe.OPBagChangeNotice)
                    {
                        LJDtPlayerMe.OPBagChangeNotice notice = (LJDtPlayerMe.OPBagChangeNotice)changeParam;
                        LJUIDataAttachMagicFreshEquip.Instance.ChangeBagItems = notice.ChangeBags;
                        isBagChange = true;
                    }
                    // Runs after each param once both flags are set, so it also runs again for
                    // params that follow in the same or later calls until the next request clears
                    // the flags.
                    if (isAttachOk && isBagChange)
                    {
                        // Re-reads the equipment from the updated hero at the same position, so
                        // the attribute rows show values after strengthening.
                        LJUIDataAttachMagicEquipProperty.Instance.CurEquip = LJUIDataAttachMagic.Instance.CurHero.Eqipments[LJUIDataAttachMagicEquipProperty.Instance.CurEquip.Position];
                        UpdateCurEquipProperty();
                        FreshBagItem();
                    	magicPanel.SetData(LJUIDataAttachMagicFreshEquip.Instance);
                    }
                }
    		}
        }
        #endregion
        
        #region 数据处理
        /// <summary>
        /// Sorts by type rank, then by quality, then by item id, all ascending. An Equip (12) sorts
        /// after a Frag (10); two Equip items of equal quality go by the lower ItemId first.
        /// </summary>
        int CompareAll(LJDtBagItem item1, LJDtBagItem item2)
        {
        	int item1type = 0;
        	int item2type = 0;
        	
        	if(TypeWeight.TryGetValue(item1.ResType,out item1type) && 
        	    TypeWeight.TryGetValue(item2.ResType,out item2type))
        	{
        		if(item1type < item2type)
        		{
        			return -1;
        		}
        		else if(item1type > item2type)
        		{
        			return 1;
        		}
        		else
        		{
        			if(item1.Quality < item2.Quality)
        			{
        				return -1;
        			}
        			else if(item1.Quality > item2.Quality)
        			{
        				return 1;
        			}
        			else
        			{
        				if(item1.ItemId < item2.ItemId)
        				{
        					return -1;
        				}
        				else if(item1.ItemId > item2.ItemId)
        				{
        					return 1;
        				}
        				else
        				{
        					return 0;
        				}
        			}
                    
        		}
        	}
        	else
        	{
        		return 0;
        	}
        }
        
        #endregion
        
        /// <summary>
        /// Destroys the shared load task manager instance.
        /// </summary>
        public override void Clear()
        {

            LJLoadTaskManager.Instance.Destroy();
        }
        
    }
}
