/*
 * Builds the scrolling list of daily activities from an LJUIDataEveryday and turns button clicks
 * into string messages for listeners. SetData calls UpdateInfos only when base.SetData accepts the
 * data. UpdateInfos rebuilds every list item: background, texts, up to MaxRewardCount reward
 * slots, and open or closed styling. Each entry button keeps its list position in userData.
 * OnActivityBtnClick writes that position into the shared LJUIDataEveryday.Instance before sending
 * ActivityBtnEvent, so receivers read the clicked index from that instance. Destroy is deferred
 * through delayDestroy until the scale animation is done.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
  public class LJUIPanelEverydayFight : LJUIPanel
  {
    public const string CloseBtnEvent = "CloseBtnEvent";
    public const string DetailBtnEvent = "DetailBtnEvent";
    public const string ActivityBtnEvent = "ActivityBtnEvent";
    LJUIButton closeBtn;
    LJUIButton detailBtn;
    LJUIScrollist fightsScroll;        
    Transform bingnvObj=null;
    private byte MaxRewardCount = 3; //最多显示的掉落数量
    public LJUIPanelEverydayFight(int id) : base(id) { }

    public override void IntialValues()
    {       
      closeBtn = FindWidget<LJUIButton>("LJUIButtonClose");
      detailBtn = FindWidget<LJUIButton>("LJUIButtonAsk");
      fightsScroll = FindWidget<LJUIScrollist>("LJUIScrollPanelActiveList");
      closeBtn.AddMsgHandler(OnCloseBtnClick);
      bingnvObj = FindChild("LJUIImageActiveBlendObj", cachedTransform);
      // The panel-level blend object starts hidden. The per-item copies named
      // LJUIImageActiveBlendObj_bingnv are switched on or off in UpdateInfos.
      if(bingnvObj) bingnvObj.gameObject.SetActive(false);
      detailBtn.AddMsgHandler(OnDetailBtnClick);
    }

    public override bool SetData(LJUIData data)
    {
      if (base.SetData(data))
      {
        UpdateInfos((LJUIDataEveryday) data);
        return true;
      }
      return false;
    }

    void OnCloseBtnClick(object obj)
    {
      SendMessage(CloseBtnEvent);
    }

    void OnDetailBtnClick(object obj)
    { 
      SendMessage(DetailBtnEvent);
    }

    void UpdateInfos(LJUIDataEveryday data)
    {
      List<ActivityUIData> activitys = data.activities;
      // Clearing first removes items left over from an earlier SetData before the new count is
      // created.
      fightsScroll.ClearItem();
      bool isCreated = fightsScroll.CreateItems(activitys.Count, "Item");
      if (isCreated)
      {
        int i = 0;
        foreach (ActivityUIData activityUIData in activitys)
        {
          // Item keys are "Item0", "Item1", and so on, following list order. The same i is stored
          // in the entry button's userData, so it must stay in step with the activities list.
          string key = string.Format("{0}{1}", "Item", i);
          LJUIImage fightBg = fightsScroll.FindWidget<LJUIImage>(key, "LJUIImageActiveIcon");
          LJUILabel name = fightsScroll.FindWidget<LJUILabel>(key, "LJUILabelTitle");
          LJUILabel desc = fightsScroll.FindWidget<LJUILabel>(key, "LJUILabelActiveInfo");
          LJUIImage Shadow = fightsScroll.FindWidget<LJUIImage>(key, "LJUIImageShadow");
          LJUILabel LabelLeftTimes = fightsScroll.FindWidget<LJUILabel>(key, "LJUILabelTimeInfo");
          LJUIImage NameLabBg = fightsScroll.FindWidget<LJUIImage>(key, "LJUIImageActiveTitleBg");
          LJUIImage NameLabBgUnable = fightsScroll.FindWidget<LJUIImage>(key, "LJUIImageActiveTitleBgGray");
          fightBg.SetIcon(activityUIData.BackIconId);
          desc.SetTextByKeyWord(activityUIData.Desc, string.Empty);
          LabelLeftTimes.SetTextByKeyWord("DailySurplus", activityUIData.LeftTimes.ToString(), string.Empty);
          LabelLeftTimes.SetVisible(true);
          Transform itembg = FindChild(key, cachedTransform);
          var d = FindChild("LJUIImageActiveBlendObj_bingnv", itembg);
          // An activity whose BackIconId is 159705 hides the normal background and shows the
          // item's own blend object. Every other activity hides that object, so a reused item does
          // not keep it.
          if (activityUIData.BackIconId == 159705)
          {
              
              fightBg.SetVisible(false);
              if (d) d.gameObject.SetActive(true);
          }
          else
          {
              if(d) d.gameObject.SetActive(false);
          }

          List<DropItem> activityDropits = activityUIData.rewardIconIds;
          // Each item has MaxRewardCount reward slots, with 1-based names such as LJUIImageAward1.
          // For example, with 2 drops and a maximum of 3, slots 1 and 2 are filled and slot 3 is
          // hidden by the j >= Count branch.
          for (int j = 0; j < MaxRewardCount; j++)
          {
            string keyIcon = string.Format("{0}{1}", "LJUIImageAward", (j + 1));
            LJUIImage icon = fightsScroll.FindWidget<LJUIImage>(key, keyIcon);

            keyIcon = string.Format("{0}{1}", "LJUIImageAwardSide", (j + 1));
            LJUIImage quilitySide = fightsScroll.FindWidget<LJUIImage>(key, keyIcon);

            keyIcon = string.Format("{0}{1}", "LJUIImageChipIcon", (j + 1));
            LJUIImage chip = fightsScroll.FindWidget<LJUIImage>(key, keyIcon);
            // The fragment marker is hidden first, then shown again only for Frag or HeroFrag
            // drops.
            if (chip != null) chip.Visible = false;

            if (icon != null && j < activityDropits.Count)
            {
              icon.SetVisible(true);
              icon.SetIcon(activityDropits[j].IconId);
              if (activityDropits[j].Type == LJItemTypeEnum.Frag || activityDropits[j].Type == LJItemTypeEnum.HeroFrag)
                {
                  if (chip != null) chip.Visible = true;
                }
            }
            if (quilitySide != null && j < activityDropits.Count)
            {
              quilitySide.SetVisible(true);
              quilitySide.SetSpriteByName(
                  LJUIUtils.Instance.GetItemBIconByQuality(activityDropits[j].Type, activityDropits[j].Quality));
            }
            if (j >= activityDropits.Count)
            {
              if (icon != null) icon.SetVisible(false);
              if (quilitySide != null) quilitySide.SetVisible(false);
            }
          }
          LJUIButton entryBtn = fightsScroll.FindWidget<LJUIButton>(key, "LJUIButtonSelectActive");
          string fightStatus = string.Empty;
          // Open activities get a yellow title, no shadow, the normal title background and the
          // remaining-times label. Closed ones get a white title, the shadow and the gray
          // background, and the label is hidden.
          if (activityUIData.IsOpen)
          {
            name.SetTextByKeyWord(activityUIData.Name, string.Empty, "fffa6f");
            Shadow.SetVisible(false);
            NameLabBg.SetVisible(true);
            NameLabBgUnable.SetVisible(false);
            LabelLeftTimes.SetVisible(true);

          }
          else
          {
            name.SetTextByKeyWord(activityUIData.Name, string.Empty, "ffffff");
            Shadow.SetVisible(true);
            NameLabBg.SetVisible(false);
            NameLabBgUnable.SetVisible(true);
            LabelLeftTimes.SetVisible(false);
          }
          entryBtn.AddMsgHandler(OnActivityBtnClick);
          entryBtn.userData = i.ToString();
          i++;
        }
      }
    }

    void OnActivityBtnClick(object obj)
    {
      LJUIButton btnItem = (LJUIButton)obj;
      // Parses back the index string stored in userData when the list was built, then publishes it
      // through the shared instance before sending the event.
      int activityIndex = int.Parse(btnItem.userData);
      LJUIDataEveryday.Instance.clickActivityIndex = activityIndex;
      SendMessage(ActivityBtnEvent);
    }

    public override void Destroy()
    {
      // While the scale animation is still running, Destroy only flags delayDestroy and returns;
      // the real teardown happens on a later call.
      if (!isScaleDone)
      {
        delayDestroy = true;
        return;
      }
      closeBtn = null;
      fightsScroll.Destroy();
      fightsScroll = null;   
      base.Destroy();
    }

    class ItemUI
    {
      public LJUIImage fightBackImage;
      public LJUILabel nameLabel;
      public LJUILabel descLabel;
      public LJUIImage icon1;
      public LJUIImage icon2;
      public LJUIImage icon3;
      public LJUIButton enterBtn;
    }

  }
}
