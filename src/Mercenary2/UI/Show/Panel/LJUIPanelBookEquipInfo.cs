/*
 * Shows the details of the equipment whose id is LJUIDataBook.Instance.CurCheckEquipId. Setup
 * finds child objects and widgets, hides the scroll list and requests the mission config; each
 * show requests the player's bag. OnDataQuery stores whichever result arrives and runs FillData
 * once both are held, so arrival order does not matter. FillData writes the name, held count,
 * attribute text, icon and quality frame. It then appends scroll items for merge targets, heroes
 * using the equipment and drop maps, and toggles each section header by whether its list has
 * entries. BookEquipOpen is set true at setup and false after destroy.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
using UnityEngine;
using System.Collections.Generic;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelBookEquipInfo : LJUIPanel
    {
        /// <summary>
        /// Prefab names for appended items. Items are looked up by prefab name plus one running
        /// index shared by all three kinds: two targets and then a hero are looked up as
        /// "LJUIItem10", "LJUIItem11" and "LJUIHero2".
        /// </summary>
        private const string Item1 = "LJUIItem1";
        private const string Item2 = "LJUIHero";
        private const string Item3 = "LJUIMap";

        private GameObject _goScrollList;
        private GameObject _goProperty;
        private GameObject _goComEquip;
        private GameObject _goComEquipData;
        private GameObject _goUseHero;
        private GameObject _goDropPlace;
        private GameObject _goDropMapName;

        private LJUIScrollist _scrollList;
        private LJUILabel _labelName;
        private LJUILabel _labelKeepNum;
        private LJUILabel _labelAttribute;
        private LJUIImage _imgPhoto;
        private LJUIImage _imgQuality;

        private LJDtPlayerMe _dtPlayerMe;
        private LJDtMissionCfg _cfgMission;

        public LJUIPanelBookEquipInfo(int id) : base(id)
        {
            
        }

        #region 方法

        public override void IntialValues()
        {
            _goScrollList = FindChild("LJUIScrollPanelBelong", cachedTransform).gameObject;
            // Section headers are found by a digit prefix on the LJUIItem1 name, such as
            // "0LJUIItem1"; FillData toggles all but the first.
            _goProperty = FindChild("0" + Item1, cachedTransform).gameObject;
            _goComEquip = FindChild("1" + Item1, cachedTransform).gameObject;
            _goComEquipData = FindChild("2" + Item1, cachedTransform).gameObject;
            _goUseHero = FindChild("3" + Item1, cachedTransform).gameObject;
            _goDropPlace = FindChild("5" + Item1, cachedTransform).gameObject;
            _goDropMapName = FindChild("6" + Item1, cachedTransform).gameObject;

            _labelName = FindWidget<LJUILabel>("LJUILabelItemName");
            _labelKeepNum = FindWidget<LJUILabel>("LJUILabelNumber");
            _labelAttribute = FindWidget<LJUILabel>("LJUILabelAttribute");
            _imgPhoto = FindWidget<LJUIImage>("LJUIImageEquipIcon");
            _imgQuality = FindWidget<LJUIImage>("LJUIImageEquipSide");
            _scrollList = FindWidget<LJUIScrollist>("ScrollPanel");
            // The list stays hidden until FillData has appended items and shows it.
            _scrollList.SetVisible(false);
            NGUITools.SetActive(_goProperty, true);
                
            // The mission config is needed to resolve drop map ids; its result arrives through
            // OnDataQuery.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgMission, OnDataQuery, new LJDtQueryParam[]{new LJData.QPAll()}));
            LJUIDataBook.Instance.BookEquipOpen = true;
        }

        /// <summary>
        /// The bag is queried on show rather than at setup, so the held count is fetched again each
        /// time the panel is shown.
        /// </summary>
        public override void OnPanelShow()
        {
            // 请求玩家背包数据
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(
                LJDataGlobal.IdDtPlayerMe, OnDataQuery,
                new LJDtQueryParam[] {new LJDtPlayerMe.QPBag()}));
        }

        public override void Destroy()
        {
            // While isScaleDone is false, Destroy only sets delayDestroy and returns. Nothing
            // below runs yet, including the reset of BookEquipOpen.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }
            _goScrollList = null;
            _goProperty = null;
            _goComEquip = null;
            _goComEquipData = null;
            _goUseHero = null;
            _goDropPlace = null;
            _goDropMapName = null;
            
            _scrollList = null;
            _labelName = null;
            _labelKeepNum = null;
            _labelAttribute = null;

            // Images get their own Destroy call; the labels and the scroll list are only
            // dereferenced.
            if (null != _imgPhoto)
            {
                _imgPhoto.Destroy();
                _imgPhoto = null;
            }

            if (null != _imgQuality)
            {
                _imgQuality.Destroy();
                _imgQuality = null;
            }

            _dtPlayerMe = null;
            _cfgMission = null;
            base.Destroy();

            // Cleared after base.Destroy, so the flag reads true for the whole teardown.
            LJUIDataBook.Instance.BookEquipOpen = false;
        }

        /// <summary>
        /// Both results are kept between calls, so after the first fill a later bag result alone
        /// triggers a refill.
        /// </summary>
        private void OnDataQuery(LJData data)
        {
            if (data is LJDtPlayerMe)
            {
                _dtPlayerMe = data as LJDtPlayerMe;

            }

            if (data is LJDtMissionCfg)
            {
                _cfgMission = data as LJDtMissionCfg;
            }

            if (_dtPlayerMe != null && _cfgMission != null)
            {
                FillData();
            }
        }

        private void FillData()
        {
            int index = 0;
            // Resetting and clearing first stops a refill from stacking items onto the previous
            // ones.
            _scrollList.ResetPosition();            
            _scrollList.ClearItem();
            LJDtEquipTab equipData = LJUIUtils.Instance.GetEquipTab(LJUIDataBook.Instance.CurCheckEquipId);
            // An unknown equipment id stops here after the list is cleared, and the labels keep
            // their earlier values.
            if (equipData == null)
            {
                return;
            }
            int equipNum = GetEquipKeepNum(LJUIDataBook.Instance.CurCheckEquipId);
            string attribute = GetEquipAttribute(LJUIDataBook.Instance.CurCheckEquipId);

            _labelName.SetTextByKeyWord(equipData.Name, string.Empty, string.Empty);
            _labelKeepNum.SetText(equipNum.ToString(), 0);
            _labelAttribute.SetTextByKeyWord(attribute, string.Empty, string.Empty);
            _imgPhoto.SetIcon(equipData.IconResId);
            if (null != _imgQuality)
            {
                string sprintName = LJUIUtils.Instance.GetItemBIconByQuality(LJItemTypeEnum.Equip, equipData.Quality);
                _imgQuality.SetSpriteByName(sprintName);
            }
            List<int> destinationList = equipData.MergeDestinations;
            List<List<int>> equipHeroList = equipData.EquipHeros;
            List<int> dropMapList = equipData.DropMaps;
            
            // A target whose tab lookup fails is skipped without advancing index, so index matches
            // the number of items appended.
            for (int i = 0; i < destinationList.Count; i++)
            {
                
                int destination = destinationList[i];
                LJDtEquipTab equipDest = LJUIUtils.Instance.GetEquipTab(destination);
                if (equipDest == null)
                {
                    continue;
                }
                _scrollList.AppendItem(Item1);
                LJUIImage imgTopIcon = _scrollList.FindWidget<LJUIImage>(Item1 + index, "LJUIImageEquipTopIcon");
                LJUIImage imgSide = _scrollList.FindWidget<LJUIImage>(Item1 + index, "LJUIImageEquipSideBg");
                LJUILabel name = _scrollList.FindWidget<LJUILabel>(Item1 + index, "LJUILabelEquipName");
                imgTopIcon.SetIcon(equipDest.IconResId);
                name.SetTextByKeyWord(equipDest.Name, string.Empty, string.Empty);
                if (null != imgSide)
                {
                    string sprintName = LJUIUtils.Instance.GetItemBIconByQuality(LJItemTypeEnum.Equip, equipDest.Quality);
                    imgSide.SetSpriteByName(sprintName);
                }

                index++;
            }

            for (int j = 0; j < equipHeroList.Count; j++)
            {
                // Each EquipHeros entry holds a hero id and a quality value. The quality, cast to
                // QualityEnum, picks the grade suffix, name colour and frame sprite.
                int heroId = equipHeroList[j][0];
                LJDtHeroTab heroData = LJUIUtils.Instance.GetHeroTab(heroId);
                if (heroData == null)
                {
                    continue;
                }
                _scrollList.AppendItem(Item2);

                LJUIImage imgHeroTop = _scrollList.FindWidget<LJUIImage>(Item2 + index, "LJUIImageHeroTopIcon1");
                LJUILabel heroName = _scrollList.FindWidget<LJUILabel>(Item2 + index, "LJUILabelHeroName1");
                LJUIImage imgHeroSide = _scrollList.FindWidget<LJUIImage>(Item2 + index, "LJUIImageHeroSideBg1");

                imgHeroTop.SetIcon(heroData.IconResId);

                byte grade = LJUIDataHero.Instance.GetGradeByQuality((QualityEnum)equipHeroList[j][1]);
                // Grade 0 shows the bare name; otherwise the suffix is "+" and the grade, so grade
                // 2 gives "+2".
                if (grade == 0)
                {
                    heroName.SetTextByKeyWord(heroData.Name, string.Empty, LJUIUtils.Instance.GetQualityColorByQuality((QualityEnum)equipHeroList[j][1]));
                }
                else
                {
                    heroName.SetTextByKeyWord(heroData.Name, "+" + grade, LJUIUtils.Instance.GetQualityColorByQuality((QualityEnum)equipHeroList[j][1]));
                }
                imgHeroSide.SetSpriteByName(LJUIUtils.Instance.GetHeroIconSideByQuality((QualityEnum) equipHeroList[j][1]));

                index++;
            }
            
            for (int i = 0; i < dropMapList.Count; i++)
            {
                
                int mapId = dropMapList[i];
                // Drop map ids resolve against the mission config, which is why FillData waits for
                // _cfgMission.
                var mapData = _cfgMission.GetTab(mapId) as LJDtMissionTab;
                if (mapData == null)
                {
                    continue;
                }
                _scrollList.AppendItem(Item3);
                LJUIImage imgMapIcon = _scrollList.FindWidget<LJUIImage>(Item3 + index, "LJUIImageMapIcon");
                LJUILabel mapName = _scrollList.FindWidget<LJUILabel>(Item3 + index, "LJUILabelMapName1");
                imgMapIcon.SetIcon(mapData.ImageResId);
                mapName.SetTextByKeyWord(mapData.MissionName, string.Empty, string.Empty);
                index++;
            }

            //装备信息
            if (destinationList.Count > 0)
            {
                // Both composite-equipment headers depend only on whether there are merge targets.
                NGUITools.SetActive(_goComEquip, true);
            }
            else
            {
                NGUITools.SetActive(_goComEquip, false);
            }

            //装备二级信息
            if (destinationList.Count > 0)
            {
                NGUITools.SetActive(_goComEquipData, true);
            }
            else
            {
                NGUITools.SetActive(_goComEquipData, false);
            }

            //使用武将
            if (equipHeroList.Count > 0)
            {
                NGUITools.SetActive(_goUseHero, true);
            }
            else
            {
                NGUITools.SetActive(_goUseHero, false);
            }

            //产出地
            if (dropMapList.Count > 0)
            {
                // The drop header and the map-name header are shown or hidden together.
                NGUITools.SetActive(_goDropPlace, true);
                NGUITools.SetActive(_goDropMapName, true);
            }
            else
            {
                NGUITools.SetActive(_goDropPlace, false);
                NGUITools.SetActive(_goDropMapName, false);
            }
            // The list is shown and laid out only after every item has been appended.
            _scrollList.SetVisible(true);
            _scrollList.RefreshLayout();
        }

        private int GetEquipKeepNum(int equipId)
        {
            // Linear scan of the bag that returns the Number of the first entry with this item id,
            // or 0 when none matches.
            for (int i = 0; i < _dtPlayerMe.BagItems.Count; i++)
            {
                if (_dtPlayerMe.BagItems[i].ItemId == equipId)
                {
                    return _dtPlayerMe.BagItems[i].Number;
                }
            }
            return 0;
        }

        /// <summary>
        /// Static, and depends only on config. Each AttrTypes entry becomes a line of the form
        /// localized name, " +", value, newline. The key plus 2000 gives the AttrEnum value, so key
        /// 5 gives 2005, and that enum name is the GetString key. Returns empty when the tab is
        /// missing or has no attributes.
        /// </summary>
        public static string GetEquipAttribute(int equipId)
        {
            LJDtEquipTab data = LJUIUtils.Instance.GetEquipTab(equipId);
            if (data == null) return string.Empty;
            string content = string.Empty;
            Dictionary<byte, float> attrType = data.AttrTypes;
            foreach (var attr in attrType)
            {
                AttrEnum attrTytpe = (AttrEnum)(ushort)(attr.Key + 2000);
                content += string.Format("{0}{1}{2}{3}", LJUIUtils.Instance.GetString(attrTytpe.ToString()), " +", attr.Value, "\n");
            }
            return content;
        }
        #endregion
    }
}
