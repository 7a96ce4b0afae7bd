/*
 * Drives the expedition victory panel. When the panel shows, the expedition main panel is hidden,
 * the drop totals and list in the shared LJUIDataExpedition are rebuilt from DropGoods, and that
 * data is handed to the panel. The back button ends the fight with the FightAgain action. The next
 * button asks the current expedition battle to select fighters and then hides this panel.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Logic.Battle;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Logic
{
    /// <summary>
    /// 远征胜利: shows the stage's gold, expedition coins and item drops, and goes on to the next
    /// stage's fighter selection or back to the city, as the defeat screen's logic does.
    /// </summary>
    public class LJUILogicExpeditionWin : LJUILogic
    {
        public LJUILogicExpeditionWin(byte id, LJUIPanel panel)
            : base(id, panel)
        {
        }

        protected override bool Initial()
        {
            if (base.Initial())
            {
                // Panel events reach this logic only through this handler, which is registered
                // once base initialisation succeeds.
                Panel.AddMsgHandler(OnPanelMsgHandler);
                return true;
            }
            return false;
        }

        private void OnPanelMsgHandler(object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                if ((LJUIDefine.PanelBaseMessage)obj == LJUIDefine.PanelBaseMessage.PanelShow)
                {
                    // The main panel is hidden first, and the drops are filled before SetData so
                    // the panel receives the new totals.
                    LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((byte)LJUIDefine.PanelId.ExpeditionMain));
                    FillDrops();
                    Panel.SetData(LJUIDataExpedition.Instance);
                }
            }
            else if (obj is string)
            {
                switch ((string)obj)
                {
                    case LJUIPanelExpeditionWin.BackBtnClick:
                        LJUIHelperFight.Instance.OnFightEnd(LJFightEndAction.FightAgain);
                        break;
                    case LJUIPanelExpeditionWin.GoNextBtnClick:
                        OnGoNextBtnClick();
                        break;
                }
            }
        }

        /// <summary>
        /// The stage's drops (LJUIDataExpedition.DropGoods, set at the fight's end): gold and
        /// expedition coins as sums, items with their table's icon, type and quality.
        /// </summary>
        private void FillDrops()
        {
            LJUIDataExpedition data = LJUIDataExpedition.Instance;
            // Totals and the list are reset on every showing, so a second showing does not add to
            // the last stage's drops; with no DropGoods they stay empty.
            data.Gold = 0;
            data.ExpeditionCoin = 0;
            data.Drops = new List<LJUIDataExpedition.DropInfo>();
            if (data.DropGoods == null)
            {
                return;
            }
            foreach (LJGoodsInfo goods in data.DropGoods)
            {
                if (goods.TypeEnum == LJDropDownEnum.Gold)
                {
                    // Several gold entries add up: drops of 100 and 50 give Gold 150. DragonCoin
                    // entries add into ExpeditionCoin the same way.
                    data.Gold += goods.Num;
                }
                else if (goods.TypeEnum == LJDropDownEnum.DragonCoin)
                {
                    data.ExpeditionCoin += goods.Num;
                }
                else
                {
                    LJDtPItemTab tab = LJUIUtils.Instance.GetItemTab(goods.ConfigId);
                    // An item whose id has no table entry is left out of Drops.
                    if (tab != null)
                    {
                        LJUIDataExpedition.DropInfo drop = new LJUIDataExpedition.DropInfo();
                        drop.Id = goods.ConfigId;
                        drop.IconId = tab.IconResId;
                        drop.ItemTyp = (LJItemTypeEnum)tab.Type;
                        drop.Quality = tab.Quality;
                        data.Drops.Add(drop);
                    }
                }
            }
        }

        private void OnGoNextBtnClick()
        {
            // If the current battle is not an expedition battle, the click does nothing and the
            // panel stays open.
            var battle = LJBattle.Instance as LJExpeditionBattle;
            if (battle != null)
            {
                battle.BattleSelectFighter();
                LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.ExpeditionWin);
            }
        }
    }
}
