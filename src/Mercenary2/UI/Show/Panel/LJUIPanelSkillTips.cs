/*
 * Shows a tooltip for a skill or a buff from the shared LJUIDataHero state. SetData parks the
 * panel at a far position and fills the labels for the buff, or for the skill at the current skill
 * level. It then lays out the attribute group and schedules SetLocation one frame later.
 * SetLocation measures the group with NGUIMath and moves the panel beside the stored tip location,
 * to the right or above it depending on TipsOnRight. Destroy is put off while the scale animation
 * is still running.
 */
using System;
using System.Text;
using UnityEngine;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.UI.Logic;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Behaviour;
using Cymevel.MercenarySoldier2.Protocols;
namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelSkillTips : LJUIPanel
    {
        public const string HidePanelMsg = "HidePanelMsg";
        public LJUIPanelSkillTips(int id)
            : base(id)
        {
        }
        private LJUILabel labelAttribute1;
        private LJUILabel labelAttribute2;
        private Transform trsAttribute;
        private LJUIImage imgBg;
        private LJUIImage imgBg2;

        public override void Destroy()
        {
            // While isScaleDone is false, only delayDestroy is set, and the method returns before
            // any widget is released.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }

            // The background images are destroyed here, while the label and transform references
            // are only cleared before the base cleanup.
            if (imgBg != null) { imgBg.Destroy(); imgBg = null; }
            if (imgBg2 != null) { imgBg2.Destroy(); imgBg2 = null; }
            labelAttribute1 = null;
            labelAttribute2 = null;
            trsAttribute = null;
            base.Destroy();
        }
        public override void IntialValues()
        {
            labelAttribute1 = FindWidget<LJUILabel>("LJUILabelAttribute1");
            labelAttribute2 = FindWidget<LJUILabel>("LJUILabelAttribute2");

            trsAttribute = FindChild("LJUIAttribute", cachedTransform);
            imgBg = FindWidget<LJUIImage>("LJUIImageEvolveBg");
            imgBg2 = FindWidget<LJUIImage>("LJUIImageEvolveBg2");
        }

        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (!base.Show(arg))
            {
                return false;
            }
            return true;
        }

        public void SetLocation()
        {
            if (cachedTransform == null)
            {
                return;
            }
            // Starts from the stored world position, then shifts in local space by the measured
            // height. For example, bounds 120 high give num 60. On the right, y rises by 60 and x
            // by half of skillTipsOffset.x. Otherwise y rises by 120 plus half of
            // skillTipsOffset.y.
            cachedTransform.position = LJUIDataHero.Instance.skillTipsLocation;
            float num = NGUIMath.CalculateRelativeWidgetBounds(trsAttribute).size.y / 2;
            if (LJUIDataHero.Instance.TipsOnRight)
            {
                cachedTransform.localPosition = new Vector3(cachedTransform.localPosition.x + LJUIDataHero.Instance.skillTipsOffset.x / 2, cachedTransform.localPosition.y + num, cachedTransform.localPosition.z);
            }
            else
            {
                // Above the source, the second background is shown instead of the first.
                imgBg2.SetVisible(true);
                imgBg.SetVisible(false);
                cachedTransform.localPosition = new Vector3(cachedTransform.localPosition.x, cachedTransform.localPosition.y + num * 2 + LJUIDataHero.Instance.skillTipsOffset.y / 2, cachedTransform.localPosition.z);
            }
        }
        private void UpdateSkillTips()
        {
            if (labelAttribute1 != null)
            {
                labelAttribute1.SetTextByKeyWord(LJUIDataHero.Instance.skillInfo.skillDesc);
            }
            if (labelAttribute2 != null)
            {
                labelAttribute2.SetVisible(true);
            }
            // minuteDesc is a key, and its localized string is split on '|' into a format and base
            // and per-level pairs. Each value is base + perLevel * nowSkillLevel, rounded to one
            // decimal, so "x {0}|10|2.5" at level 3 gives 17.5. 3, 5 or 7 parts fill one, two or
            // three placeholders, and 1 part shows the key by keyword. Any other count, or an
            // empty key, hides the second label. A part that is not a number makes float.Parse
            // throw.
            if (LJUIDataHero.Instance.skillInfo.minuteDesc.Length != 0)
            {
                string str = LJUIUtils.Instance.GetString(LJUIDataHero.Instance.skillInfo.minuteDesc);
                var array = str.Split("|"[0]);
                if (array.Length == 5)
                {
                    if (labelAttribute2 != null)
                    {
                        labelAttribute2.SetTextByKeyWord(string.Format(array[0],
                            (System.Math.Round((float.Parse(array[1]) + float.Parse(array[2]) * LJUIDataHero.Instance.nowSkillLevel), 1)).ToString(),
                            (System.Math.Round((float.Parse(array[3]) + float.Parse(array[4]) * LJUIDataHero.Instance.nowSkillLevel), 1)).ToString()
                            ));
                    }
                }
                else if (array.Length == 3)
                {
                    if (labelAttribute2 != null)
                    {
                        labelAttribute2.SetTextByKeyWord(string.Format(array[0], (System.Math.Round((float.Parse(array[1]) + float.Parse(array[2]) * LJUIDataHero.Instance.nowSkillLevel), 1)).ToString()));
                    }
                }
                else if (array.Length == 1)
                {
                    if (labelAttribute2 != null)
                    {
                        labelAttribute2.SetTextByKeyWord(LJUIDataHero.Instance.skillInfo.minuteDesc);
                    }
                }
                else if (array.Length == 7)
                {
                    if (labelAttribute2 != null)
                    {
                        labelAttribute2.SetTextByKeyWord(string.Format(array[0],
                            (System.Math.Round((float.Parse(array[1]) + float.Parse(array[2]) * LJUIDataHero.Instance.nowSkillLevel), 1)).ToString(),
                            (System.Math.Round((float.Parse(array[3]) + float.Parse(array[4]) * LJUIDataHero.Instance.nowSkillLevel), 1)).ToString(),
                            (System.Math.Round((float.Parse(array[5]) + float.Parse(array[6]) * LJUIDataHero.Instance.nowSkillLevel), 1)).ToString()
                            ));
                    }
                }
                else
                {
                    if (labelAttribute2 != null)
                    {
                        labelAttribute2.SetVisible(false);
                    }
                }
            }
            else
            {
                if (labelAttribute2 != null)
                {
                    labelAttribute2.SetVisible(false);
                }
            }
            // The layout runs after the text and visibility changes, so the later measurement sees
            // the final size.
            UIUtils.LayoutChild(trsAttribute, false);
        }
        /// <summary>
        /// Buff tips use only the first label.
        /// </summary>
        private void UpdateBuffTips()
        {
            if (labelAttribute1 != null)
            {
                labelAttribute1.SetTextByKeyWord(LJUIDataHero.Instance.buffDesc);
            }
            if (labelAttribute2 != null)
            {
                labelAttribute2.SetVisible(false);
            }
            UIUtils.LayoutChild(trsAttribute, false);
        }
        public override bool SetData(LJUIData data)
        {
            if (base.SetData(data))
            {
                if (data is LJUIDataHero)
                {
                    // The panel sits at this far position until SetLocation moves it beside the
                    // tip location one frame later.
                    cachedTransform.position = new Vector3(1000.0f, 1000.0f, 0.0f);
                    if (LJUIDataHero.Instance.isBuffTips)
                    {
                        UpdateBuffTips();
                    }
                    else
                    {
                        UpdateSkillTips();
                    }
                    // SetLocation runs one frame later, after the text and layout set above.
                    LJBhvDelaySystem.Instance.DelayFrame(SetLocation, 1);
                }
                // This returns true whenever base SetData succeeds, even for data that is not
                // LJUIDataHero, in which case nothing is updated.
                return true;
            }
            return false;
        }
    }
}
