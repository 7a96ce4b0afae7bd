/*
 * Fills a scroll list with three sections about the selected bag item: related equipment, related
 * heroes and map locations, all read from the LJUIDataBag singleton rather than from the data
 * argument. IntialValues hides the list until SetData receives bag data. UpdateItemInfo then
 * clears the list and handles each section in turn: an empty section has its two header children
 * hidden, and otherwise it gets one entry per element from its own template, with icon, frame and
 * label filled in. Entries are found by template name plus a running index, and the layout is
 * refreshed once after all three sections are added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelItemDetail : LJUIPanel
    {
        /// <summary>
        /// Single list shared by all three sections; each CreateItems call uses a different
        /// template.
        /// </summary>
        LJUIScrollist scrollList;

        public LJUIPanelItemDetail(int id)
            : base(id)
        { 
        
        }

        public override void IntialValues()
        {
            scrollList = FindWidget<LJUIScrollist>("LJUIScrollPanelBelong");
            scrollList.HideAllItems();  //默认先隐藏显示的内容，只有有数据的再进行显示
        }

        public override bool SetData(LJUIData data)
        {
            if (base.SetData(data))
            {
                if (data is LJUIDataBag)
                {
                    // Only LJUIDataBag data triggers an update; other data leaves the list as it
                    // was but still returns true.
                    UpdateItemInfo((LJUIDataBag)data);
                }
                return true;
            }
            return false;
        }

        private void UpdateItemInfo(LJUIDataBag data)
        {
            // The list is shown again after IntialValues hid it, then cleared; its position is
            // reset both before and after clearing.
            scrollList.ShowAllItems();
            scrollList.ResetPosition();
            //装备相关
            List<EquipInfo> equip = LJUIDataBag.Instance.equip;
            //英雄相关
            List<HeroInfo> hero = LJUIDataBag.Instance.hero;
            //地图同款物品相关
            List<LocationInfos> location = LJUIDataBag.Instance.location;
            scrollList.ClearItem();
            scrollList.ResetPosition();
            int index = 0;

            // Each section has a pair of named children under the panel (1 and 2 for equipment, 3
            // and 4 for heroes, 5 and 6 for locations), shown only when its list has entries.
            if (equip.Count == 0)
            {
                //直接隐藏装备的显示
                UIUtils.SetActive(FindChild("1LJUIItem1",cachedTransform).gameObject, false);
                UIUtils.SetActive(FindChild("2LJUIItem1", cachedTransform).gameObject, false); 
            }
            else
            {
                UIUtils.SetActive(FindChild("1LJUIItem1", cachedTransform).gameObject, true);
                UIUtils.SetActive(FindChild("2LJUIItem1", cachedTransform).gameObject, true); 
                // If CreateItems reports failure, the section headers stay visible but no entries
                // are filled.
                bool isOK = scrollList.CreateItems(equip.Count, "LJUIItem1");
                if (isOK)
                {
                    foreach (EquipInfo equipPar in equip)
                    {
                        // Entry names are the template name followed by the position in the list,
                        // e.g. LJUIItem10 for the first equipment entry.
                        string widgetname = "LJUIItem1" + index;
                        LJUIImage sts1 = scrollList.FindWidget<LJUIImage>(widgetname, "LJUIImageEquipTopIcon");
                        LJUILabel label1 = scrollList.FindWidget<LJUILabel>(widgetname, "LJUILabelEquipName");
                        LJUIImage label2 = scrollList.FindWidget<LJUIImage>(widgetname, "LJUIImageEquipSideBg");
                        label2.SetSpriteByName(LJUIUtils.Instance.GetItemBIconByQuality(LJItemTypeEnum.Equip, equipPar.Quality));
                        sts1.SetIcon(equipPar.equipIconId);
                        label1.SetTextByKeyWord(equipPar.name);
                        index++;
                    }
                }
            }
            if (hero.Count == 0)
            {
                //直接隐藏英雄的显示
                UIUtils.SetActive(FindChild("3LJUIItem1", cachedTransform).gameObject, false);
                UIUtils.SetActive(FindChild("4LJUIItem1", cachedTransform).gameObject, false); 
            }
            else
            {
                UIUtils.SetActive(FindChild("3LJUIItem1", cachedTransform).gameObject, true);
                UIUtils.SetActive(FindChild("4LJUIItem1", cachedTransform).gameObject, true); 
                bool isOK = scrollList.CreateItems(hero.Count, "LJUIHero");
                if (isOK)
                {
                    // index restarts at 0 because hero entries take their names from their own
                    // template: LJUIHero0, LJUIHero1 and so on.
                    index = 0;
                    foreach (HeroInfo heroPar in hero)
                    {
                        string widgetname = "LJUIHero" + index;
                        LJUIImage sts1 = scrollList.FindWidget<LJUIImage>(widgetname, "LJUIImageHeroTopIcon1");
                        LJUILabel label1 = scrollList.FindWidget<LJUILabel>(widgetname, "LJUILabelHeroName1");
                        LJUIImage label2 = scrollList.FindWidget<LJUIImage>(widgetname, "LJUIImageHeroSideBg1");
                        label2.SetSpriteByName(LJUIUtils.Instance.GetHeroIconSideByQuality((Cymevel.Mercenary2.Data.QualityEnum)heroPar.quality));
                        sts1.SetIcon(heroPar.heroIconId);
                        byte grade = LJUIDataHero.Instance.GetGradeByQuality((Cymevel.Mercenary2.Data.QualityEnum)heroPar.quality);
                        // A grade of 0 shows the name alone; otherwise a space, a plus sign and
                        // the grade are appended, e.g. +2 for grade 2. Both forms are coloured by
                        // quality.
                        if (grade == 0)
                        {
                            label1.SetTextByKeyWord(heroPar.name, string.Empty, LJUIUtils.Instance.GetQualityColorByQuality((Cymevel.Mercenary2.Data.QualityEnum)heroPar.quality));
                        }
                        else 
                        {
                            label1.SetTextByKeyWord(heroPar.name, " +" + grade.ToString(), LJUIUtils.Instance.GetQualityColorByQuality((Cymevel.Mercenary2.Data.QualityEnum)heroPar.quality));
                        }
                        index++;
                    }
                }
            }
            if (location.Count == 0)
            {
                //直接隐藏地图的显示
                UIUtils.SetActive(FindChild("5LJUIItem1", cachedTransform).gameObject, false);
                UIUtils.SetActive(FindChild("6LJUIItem1", cachedTransform).gameObject, false); 
            }
            else
            {
                UIUtils.SetActive(FindChild("5LJUIItem1", cachedTransform).gameObject, true);
                UIUtils.SetActive(FindChild("6LJUIItem1", cachedTransform).gameObject, true); 
                bool isOK = scrollList.CreateItems(location.Count, "LJUIMap");
                if (isOK)
                {
                    index = 0;
                    foreach (LocationInfos locationPar in location)
                    {
                        string widgetName = "LJUIMap" + index;
                        LJUIImage sts1 = scrollList.FindWidget<LJUIImage>(widgetName, "LJUIImageMapIcon");
                        LJUILabel label1 = scrollList.FindWidget<LJUILabel>(widgetName, "LJUILabelMapName1");
                        sts1.SetIcon(locationPar.locationIconId);
                        // With a location name, the label shows the capture text, a space and the
                        // localized name; without one, it shows the special drop location text
                        // looked up from the mission id cast to byte.
                        if (locationPar.name != null)
                        {
                            label1.SetTextByKeyWord(locationPar.capture, " " + LJUIUtils.Instance.GetString( locationPar.name));
                        }
                        else
                        {
                            label1.SetTextByKeyWord(LJUIUtils.Instance.GetSpecialItemDropLocation((byte)locationPar.missionId));
                        }
                        index++;
                    }
                }
            }
            // The layout is refreshed once, after entries from all three templates exist.
            scrollList.RefreshLayout();
        }
    }
}
