/*
 * Wraps a UITabGroup found on the widget's transform and keeps an optional panel per tab index, so
 * selecting a tab shows that tab's panel and hides the other bound panels. Selections made in the
 * tab group arrive through OnTabSelected, which routes them through SelectTab and then passes this
 * widget to SendMessage. A UISound on the same transform supplies the click sound, which is cached
 * at initialization.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Sound;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Show.Widget
{
    public class LJUITab : LJUIEventWidget
    {
        UITabGroup nguiTabGroup;
        int selectedIndex = -1;
        List<LJUIPanel> tabPanels = new List<LJUIPanel>();
        int soundId = -1;

        public LJUITab(string name, Transform tran)
            : base(name, tran)
        {

        }

        /// <summary>
        /// Runs from the base widget constructor. C# has already run this class's field
        /// initializers by then, so tabPanels and soundId exist. Without a UITabGroup,
        /// initialization reports failure and the methods that null-check it do nothing.
        /// </summary>
        protected override bool Initial()
        {
            if (base.Initial())
            {
                nguiTabGroup = cachedTransform.GetComponent<UITabGroup>();

                if (nguiTabGroup == null)
                    return false;

                nguiTabGroup.AddMessageListener(this, OnTabSelected);

                IntialSound();

                return true;
            }
            return false;
        }

        /// <summary>
        /// Unlike CreateTabs, this does not refresh the layout; call RefreshLayout after adding
        /// tabs.
        /// </summary>
        public void AddTab(string name = "")
        {
            if (nguiTabGroup != null)
                nguiTabGroup.AddTab(name, string.Empty);
        }

        void IntialSound()
        {
            UISound nguiSound = cachedTransform.GetComponent<UISound>();
            if (nguiSound != null)
            {
                soundId = nguiSound.SoundId;
                LJUISoundPool.CacheSound(soundId);
            }
        }

        public void CreateTabs(string[] names)
        {
            if (nguiTabGroup == null)
            {
                return;
            }

            // Rebuilds the tab list but keeps the panels already bound in tabPanels, unlike
            // ClearTabs.
            nguiTabGroup.ClearTabs();

            for (int i = 0; i < names.Length; i++ )
            {
                nguiTabGroup.AddTab(names[i], string.Empty);
            }
            nguiTabGroup.RefreshLayOut();
        }

        public void RefreshLayout()
        {
            if (nguiTabGroup == null)
            {
                return;
            }

            nguiTabGroup.RefreshLayOut();
        }

        public void ClearTabs()
        {
            if (nguiTabGroup == null)
            {
                return;
            }

            nguiTabGroup.ClearTabs();

            tabPanels.Clear();
        }

        public void SetTabName(int index, string name)
        {
            if (nguiTabGroup == null)
            {
                return;
            }

            nguiTabGroup.SetTabName(index, name);
        }

        /// <summary>
        /// An index of -1, or one with no bound panel, still selects in the group and plays the
        /// sound but leaves panel visibility unchanged.
        /// </summary>
        public void SelectTab(int index)
        {
            if (nguiTabGroup == null)
                return;
            selectedIndex = index;
            nguiTabGroup.SelectTab(index);

            if (index != -1 && index < tabPanels.Count)
            {
                ShowPanel(index);
            }
            PlaySoud();
        }

        /// <summary>
        /// Same as SelectTab but without the sound, for setting the starting tab.
        /// </summary>
        public void InitTab(int index)
        {
            if (nguiTabGroup == null)
                return;
            selectedIndex = index;
            nguiTabGroup.SelectTab(index);

            if (index != -1 && index < tabPanels.Count)
            {
                ShowPanel(index);
            }
        }

        void PlaySoud()
        {
            LJUISoundPool.PlaySound(soundId);
        }       

        /// <summary>
        /// The index must lie within the group's tab count. An index past the bound panels appends:
        /// with one panel bound, binding index 3 stores the panel at position 1.
        /// </summary>
        public void BindPanel(int index, LJUIPanel panel)
        {
            if (panel == null || index < 0 || index >= nguiTabGroup.GetTabsCount())
                return;

            if (index < tabPanels.Count)
                tabPanels[index] = panel;
            else
                tabPanels.Add(panel);
        }

        /// <summary>
        /// Only the chosen panel becomes visible, and every other bound panel is hidden.
        /// </summary>
        void ShowPanel(int index)
        {
            if (index < 0 || index >= tabPanels.Count)
                return;
            for (int i = 0; i < tabPanels.Count; i++)
            {
                if (i == index)
                {
                    LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
                    arg.IsModel = false;
                    arg.IsCloseAuto = false;
                    tabPanels[i].Visible = true;
                }
                else
                {
                    tabPanels[i].Visible = false;
                }
            }
        }

        /// <summary>
        /// The selected index is read back from the group before reselecting, so the panels and the
        /// sound follow the group's state.
        /// </summary>
        void OnTabSelected(object obj)
        {
            UITabGroup tab = (UITabGroup)obj;
            if (tab != null)
            {
                selectedIndex = tab.GetSelectedIndex();
                SelectTab(this.selectedIndex);
                SendMessage(this);
            }

        }

        public int GetSelectedIndex()
        {
            return selectedIndex;
        }
                
    }

}
