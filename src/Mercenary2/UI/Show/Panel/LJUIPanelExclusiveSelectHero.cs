/*
 * Sets up a hero selection panel: initialization looks up the hero scroll list and has it create
 * items from the hero button template. The click handler stores the clicked button and its numeric
 * id in the shared bag data for other code to read.
 */
using UnityEngine;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
namespace Cymevel.Mercenary2.UI.Show.Panel
{
    /// <summary>
    /// 英雄选择
    /// </summary>
    public class LJUIPanelExclusiveSelectHero : LJUIPanel
    {
        LJUIBagItemList scrollist;
        LJUIButton closeBtn;
        public LJUIPanelExclusiveSelectHero(int id):base(id)
        {

        }

        public override void IntialValues()
        {
            scrollist = FindWidget<LJUIBagItemList>("LJUIScrollPanelHeroList");
            scrollist.CreateItems(0,"LJUIButtonPermutetHero");
        }

        void FillData()
        {
            
        }
       
        /// <summary>
        /// 选择英雄事件
        /// </summary>
        /// <param name="obj"></param>
        void OnItemClick(object obj)
        {
            LJUIButton btn = (LJUIButton)obj;
            LJUIDataBag.Instance.clickItem = obj;
            // userData must hold an integer string, since int.Parse throws on null or non-numeric
            // text.
            LJUIDataBag.Instance.clickItemId = int.Parse(btn.userData);
        }

        public override void Destroy()
        {
           
            // References are dropped before base.Destroy, so the panel holds no widgets once it is
            // torn down.
            scrollist = null;
            closeBtn = null;
            base.Destroy();
        }
    }
}
