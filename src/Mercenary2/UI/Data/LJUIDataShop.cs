/*
 * Records which shop the player is entering and whether the shop panel is open, and turns requests
 * for the mall or a shop into panel shows. GoToShop stores the shop type, checks the feature gate
 * that matches it, and only when that check passes does it show panel 8 and then panel 39.
 * LJUILogicShop calls OnShopPanelOpen and OnShopPanelClose as panel 39 shows, hides or comes back
 * to the top, so ShopPanelIsOpen follows that panel.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
namespace Cymevel.Mercenary2.UI.Data {
    public class LJUIDataShop : LJUIData {
        public LJShopType CurShopType {
            get;
            private set;
        }
        public int BuyShopItemId;
        public int BuyShopItemIndex;
        public int BuyShopItemCount;
        public int BuyShopItemCostType;
        public int BuyShopItemCostValue;
        public bool ShopPanelIsOpen;
        static LJUIDataShop handler = null;
        /// <summary>
        /// A disposed instance is discarded and replaced, so callers never receive one whose
        /// IsDispose is true.
        /// </summary>
        public static LJUIDataShop Instance {
            get {
                if (handler != null && handler.IsDispose) {
                    handler = null;
                }
                if (handler == null) {
                    handler = new LJUIDataShop();

                }
                return handler;
            }
        }
        /// <summary>
        /// Panel 79 opens only when the ShopSpecial check passes; otherwise nothing is shown.
        /// </summary>
        public void GoToMall() {
            if (LJHelperCheckOpen.Instance.CheckIsOpen(LJFunTypeEnum.ShopSpecial, true)) {//商城总开关
                LJUIUtils.Instance.ShowPanel(79, true, false, false);
            }
        }
        public bool GoToShop(LJShopType shopType) {
            // The type is stored before the gate check, so a refused request still changes
            // CurShopType, which LJUILogicShop reads when the back button is pressed.
            this.CurShopType = shopType;
            if (shopType == LJShopType.ShopGoods) {
                if (!LJHelperCheckOpen.Instance.CheckIsOpen(LJFunTypeEnum.Shop, true)) {
                    return false;
                }
            } else if (shopType == LJShopType.ShopExpedition) {
                if (!LJHelperCheckOpen.Instance.CheckIsOpen(LJFunTypeEnum.BurnExpedition, true)) {
                    return false;
                }
            } else if (shopType == LJShopType.ShopMatch) {
                if (!LJHelperCheckOpen.Instance.CheckIsOpen(LJFunTypeEnum.Arena, true)) {
                    return false;
                }
            } else if (shopType == LJShopType.ShopMaze) {
                if (!LJHelperCheckOpen.Instance.CheckIsOpen(LJFunTypeEnum.CharLabyrinth, true)) {
                    return false;
                }
            } else if (shopType == LJShopType.ShopAlliance) {
                if (!LJHelperCheckOpen.Instance.CheckIsOpen(LJFunTypeEnum.Alliance, true)) {
                    return false;
                }
            }
            // A shop type with no branch above skips the gate check and opens directly.
            LJUIUtils.Instance.ShowPanel(8, false, false, false);
            LJUIUtils.Instance.ShowPanel(39, true, false, false);
            return true;
        }
        public void OnShopPanelOpen() {
            ShopPanelIsOpen = true;
        }
        public void OnShopPanelClose() {
            ShopPanelIsOpen = false;
        }
    }
}
