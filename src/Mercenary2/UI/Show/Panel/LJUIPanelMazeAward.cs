/*
 * Shows the rewards of a maze run and lets the player hold an icon to see its tip. Opening the
 * panel sends a data query, and its callback stores the maze logic data and fills it in. The first
 * three award entries go into icon slots. A fourth entry of the castle-coin type sets the money
 * label instead. Holding an icon fills the shared tip state and shows panel 54, and OnUpdate hides
 * that tip once 0.3 seconds pass without a new hold. IntialValues must run before the panel is
 * shown, because it binds every widget the other methods use.
 */
using System;
using Cymevel.Mercenary2;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
  public class LJUIPanelMazeAward:LJUIPanel
  {
    /// <summary>
    /// Groups the widgets of one reward slot. FillData shows the slot, Clear hides its images, and
    /// Release destroys its images and drops its references.
    /// </summary>
    private class ItemWrapper
    {
      public int ItemId;
      public LJUIImage ImgIcon = null;
      public LJUIImage ImgQuality = null;
      public LJUIImage ImgFrag = null;
      public LJUILabel LabelCount = null;
      public LJUIButton BtnIcon = null;

      public ItemWrapper()
      {
      }

      /// <summary>
      /// Stores configId as text in the button's userData, so OnIconClick can pass it on as the
      /// tip's itemKey. Quality is narrowed to a byte to choose the frame sprite for the item type.
      /// </summary>
      public void FillData(int iconId, int quality, LJItemTypeEnum itemType, int count,int configId)
      {
        BtnIcon.userData = configId.ToString();
        string bIconByQuality = LJUIUtils.Instance.GetItemBIconByQuality(itemType, (byte) quality);
        ImgQuality.Visible = true;
        ImgQuality.SetSpriteByName(bIconByQuality);
        ImgIcon.Visible = true;
        ImgIcon.SetIcon(iconId);
        LabelCount.SetText(count.ToString());

        // The fragment marker appears only for fragment types. For example, HeroFrag shows it and
        // Equip hides it.
        switch (itemType)
        {
          case LJItemTypeEnum.Frag:
          case LJItemTypeEnum.HeroFrag:
            ImgFrag.Visible = true;
            break;
          default:
            ImgFrag.Visible = false;
            break;
        }
      }

      /// <summary>
      /// Only the images are hidden here. The label text and the button's userData stay as they are
      /// until the next FillData overwrites them.
      /// </summary>
      public void Clear()
      {
        if (ImgIcon != null)
        {
          ImgIcon.Visible = false;
        }
        if (ImgQuality != null)
        {
          ImgQuality.Visible = false;
        }
        if (ImgFrag != null)
        {
          ImgFrag.Visible = false;
        }
        if (ImgQuality != null)
        {
          ImgQuality.Visible = false;
        }
      }

      /// <summary>
      /// The images are destroyed, while the label and button references are only dropped.
      /// </summary>
      public void Release()
      {
        if (ImgIcon != null)
        {
          ImgIcon.Destroy();
          ImgIcon = null;
        }
        if (ImgQuality != null)
        {
          ImgQuality.Destroy();
          ImgQuality = null;
        }
        if (ImgFrag != null)
        {
          ImgFrag.Destroy();
          ImgFrag = null;
        }
        LabelCount = null;
        BtnIcon = null;
      }
    }

    /// <summary>
    /// The award list root, which is laid out again after every fill.
    /// </summary>
    public GameObject _AwardListObject;
    /// <summary>
    /// FindItemWidget gives widgets only to the first three slots. Slots four to six keep null
    /// widgets, so their Clear does nothing and their Release only nulls references.
    /// </summary>
    private ItemWrapper _item1 = new ItemWrapper();
    private ItemWrapper _item2 = new ItemWrapper();
    private ItemWrapper _item3 = new ItemWrapper();
    private ItemWrapper _item4 = new ItemWrapper();
    private ItemWrapper _item5 = new ItemWrapper();
    private ItemWrapper _item6 = new ItemWrapper();
    
    /// <summary>
    /// Holds the latest maze data from the query and stays null until a maze result arrives.
    /// </summary>
    private LJDtMazeLogic _maze;
    private LJUILabel btnMazeMoney;
    
    public LJUIPanelMazeAward(int id): base(id)
    {
    }

    /// <summary>
    /// Binds the quit button, resets the money label to "0", finds the award list root, and then
    /// binds the slots.
    /// </summary>
    public override void IntialValues()
    {
      LJUIButton btn = FindWidget<LJUIButton>("LJUIButtonFight");
      btnMazeMoney = FindWidget<LJUILabel>("LJUILabelMoney");
      btnMazeMoney.SetText("0");
      btn.AddMsgHandler(OnClickBtnQuit);
      _AwardListObject = FindChild("AwardList", cachedTransform, false).gameObject;
      FindItemWidget();
    }

    /// <summary>
    /// BothClick_Hold makes each icon button report a Hold state, which OnIconClick checks.
    /// </summary>
    public void FindItemWidget()
    {
      _item1.ImgIcon = FindWidget<LJUIImage>("LJUIImageItemIcon1");
      _item1.ImgQuality = FindWidget<LJUIImage>("LJUIImageSignSide1");
      _item1.ImgFrag = FindWidget<LJUIImage>("LJUIImageChipIcon1");
      _item1.LabelCount = FindWidget<LJUILabel>("LJUILabelCount1");
      _item1.BtnIcon = FindWidget<LJUIButton>("LJUIButtonExped1");
      _item1.BtnIcon.SetOPType(LJUIButton.OperateType.BothClick_Hold);
      _item1.BtnIcon.AddMsgHandler(OnIconClick);

      _item2.ImgIcon = FindWidget<LJUIImage>("LJUIImageItemIcon2");
      _item2.ImgQuality = FindWidget<LJUIImage>("LJUIImageSignSide2");
      _item2.ImgFrag = FindWidget<LJUIImage>("LJUIImageChipIcon2");
      _item2.LabelCount = FindWidget<LJUILabel>("LJUILabelCount2");
      _item2.BtnIcon = FindWidget<LJUIButton>("LJUIButtonExped2");
      _item2.BtnIcon.SetOPType(LJUIButton.OperateType.BothClick_Hold);
      _item2.BtnIcon.AddMsgHandler(OnIconClick);

      _item3.ImgIcon = FindWidget<LJUIImage>("LJUIImageItemIcon3");
      _item3.ImgQuality = FindWidget<LJUIImage>("LJUIImageSignSide3");
      _item3.ImgFrag = FindWidget<LJUIImage>("LJUIImageChipIcon3");
      _item3.LabelCount = FindWidget<LJUILabel>("LJUILabelCount3");
      _item3.BtnIcon = FindWidget<LJUIButton>("LJUIButtonExped3");
      _item3.BtnIcon.SetOPType(LJUIButton.OperateType.BothClick_Hold);
      _item3.BtnIcon.AddMsgHandler(OnIconClick);
    }

    /// <summary>
    /// While the scale animation is unfinished, this only sets delayDestroy and returns, so no slot
    /// is released on that call.
    /// </summary>
    public override void Destroy()
    {
      if (!isScaleDone)
      {
        delayDestroy = true;
        return;
      }

      if (_item1 != null)
      {
        _item1.Release();
        _item1 = null;
      }
      if (_item2 != null)
      {
        _item2.Release();
        _item2 = null;
      }
      if (_item3 != null)
      {
        _item3.Release();
        _item3 = null;
      }
      if (_item4 != null)
      {
        _item4.Release();
        _item4 = null;
      }

      if (_item5 != null)
      {
        _item5.Release();
        _item5 = null;
      }
      if (_item6 != null)
      {
        _item6.Release();
        _item6 = null;
      }

      btnMazeMoney = null;
      base.Destroy();
    }

    /// <summary>
    /// Asks the data side for maze logic with query id 199. The answer comes back through
    /// OnDataQuery.
    /// </summary>
    public override void OnPanelShow()
    {
      LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(199, OnDataQuery,
                new LJDtMazeLogic.QPMazeLogicInfo()));
    }

    /// <summary>
    /// Data of another type does not replace _maze. If an earlier maze result is already stored,
    /// the panel is still filled again from that earlier result.
    /// </summary>
    private void OnDataQuery(LJData data)
    {
      if (data is LJDtMazeLogic)
      {
        _maze = data as LJDtMazeLogic;
      }

      if (_maze != null)
      {
        FillData();
      }
    }

    /// <summary>
    /// Every slot is cleared first, so a shorter award list leaves no old rewards on screen. If
    /// AwardGoods is null, the method returns before layout, and the money label keeps its earlier
    /// text. With five entries, for example, entries 0 to 2 fill slots 1 to 3, entry 3 sets the
    /// money label only if it is MysticCastleCoin, and entry 4 is ignored.
    /// </summary>
    private void FillData()
    {
      _item1.Clear();
      _item2.Clear();
      _item3.Clear();
      _item4.Clear();
      _item5.Clear();
      _item6.Clear();
      if(_maze.AwardGoods == null)
        return;
      for (int i = 0; i < _maze.AwardGoods.Count; i++)
      {
        if (i == 0)
        {
          FillItem(_maze.AwardGoods[i],_item1);
        }
        if (i == 1)
        {
          FillItem(_maze.AwardGoods[i],_item2);
        }
        if (i == 2)
        {
          FillItem(_maze.AwardGoods[i],_item3);
        }
        if (i == 3 && _maze.AwardGoods[i].TypeEnum == LJDropDownEnum.MysticCastleCoin)
        {
          btnMazeMoney.SetText(_maze.AwardGoods[i].Num.ToString());
        }        
      }
      UIUtils.LayoutChild(_AwardListObject.transform);
    }

    /// <summary>
    /// Only Item and Equipment entries are drawn. Any other type, or a config id with no table row,
    /// leaves the slot cleared. Items take their type from the table, while equipment is always
    /// shown as Equip.
    /// </summary>
    private void FillItem(LJGoodsInfo info, ItemWrapper item)
    {
      int num = info.Num;
      if (info.TypeEnum == LJDropDownEnum.Item)
      {
        var tab = LJUIUtils.Instance.GetItemTab(info.ConfigId);
        if (tab != null)
        {
          item.FillData(tab.IconResId, tab.Quality, (LJItemTypeEnum)tab.Type,num,info.ConfigId);
        }
      }
      if (info.TypeEnum == LJDropDownEnum.Equipment)
      {
        var tab2 = LJUIUtils.Instance.GetEquipTab(info.ConfigId);
        if (tab2 != null)
        {
          item.FillData(tab2.IconResId, tab2.Quality, LJItemTypeEnum.Equip, num,info.ConfigId);
        }
      }      
    }
    
    /// <summary>
    /// Hides panels 129 and 146 and then ends the fight with the StayCity action.
    /// </summary>
    private void OnClickBtnQuit(object obj)
    {
      LJUIUtils.Instance.HidePanel(129);      
      LJUIUtils.Instance.HidePanel(146);      
      LJUIHelperFight.Instance.OnFightEnd(LJFightEndAction.StayCity);
    }
    /// <summary>
    /// Only the Hold state acts. Every hold resets time, even while a tip is already open, which
    /// restarts OnUpdate's countdown. Only the first hold fills the tip data and shows panel 54.
    /// </summary>
    private void OnIconClick(object obj)
    {
      LJUIButton btn = (LJUIButton)obj;
      if (btn.GetButtonState() == LJUIButton.OperateType.Hold)
      {
        time = LJTime.ServerTime;
        if (!LJUIDataSign.Instance.TipsShow)
        {
          LJUIDataSign.Instance.TipsShow = true;
          LJUIDataSign.Instance.itemKey = btn.userData;
          LJUIDataSign.Instance.TipsPosition = btn.cachedTransform.position;
          LJUIDataSign.Instance.IconSize = (Vector2)NGUIMath.CalculateRelativeWidgetBounds(btn.cachedTransform).size;
          LJUIDataSign.Instance.IconScreenPosition = UIUtils.ConvertLocationToScreen(cachedTransform, LJUIDataSign.Instance.TipsPosition);
          LJUIDataMap.Instance.showTips = tipsType.FightTips;
          
          LJUIUtils.Instance.ShowPanel(54, false, false, false);
        }
      }
    }
    /// <summary>
    /// Set when the panel is created and reset on each hold.
    /// </summary>
    private DateTime time = LJTime.ServerTime;
    /// <summary>
    /// TipsShow is a shared flag, but it is compared against this panel's time. For example, if
    /// holds stop at time t, the first update after t+0.3 seconds clears the flag and sends a hide
    /// for panel 54.
    /// </summary>
    public override void OnUpdate()
    {
      base.OnUpdate();
      // Stops the tip check once the panel's transform is gone.
      if (cachedTransform == null)
      {
        return;
      }
      if (LJUIDataSign.Instance.TipsShow)
      {
        if ((LJTime.ServerTime - time).TotalSeconds > 0.3f)
        {
          LJUIDataSign.Instance.TipsShow = false;
          LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide(54));
        }
      }
    }
  }
}
