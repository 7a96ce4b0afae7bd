// Stand-in for the game's server: the player's bag, a slot an item kind, its type from the item table.
using System;
using Cymevel.MercenarySoldier2.Protocols;

namespace GameServer
{
    public partial class Player
    {
        private int nextBagPos = 1;

        public int ItemCount(int itemId)
        {
            LJBagItemDetailResult slot = Bag.Find(i => i.ItemId == itemId);
            return slot == null ? 0 : slot.Number;
        }

        /// <summary>
        /// Adds items onto the slot that holds them, else onto a new slot; returns the slot.
        /// </summary>
        public LJBagItemDetailResult AddItem(int itemId, int count)
        {
            LJBagItemDetailResult slot = Bag.Find(i => i.ItemId == itemId);
            if (slot == null)
            {
                slot = new LJBagItemDetailResult();
                slot.Pos = nextBagPos++;
                slot.ItemId = itemId;
                ConfigRow row = ConfigTable.Get("Item").Row(itemId);
                slot.ResType = row == null ? LJItemTypeEnum.Equip : (LJItemTypeEnum)row.Int("Type");
                slot.JoinTime = DateTime.Now;
                Bag.Add(slot);
            }
            slot.Number += count;
            return slot;
        }

        /// <summary>
        /// Takes items from their slot, which leaves the bag when it empties; returns the slot, or
        /// null (taking nothing) when the bag holds too few.
        /// </summary>
        public LJBagItemDetailResult TakeItem(int itemId, int count)
        {
            LJBagItemDetailResult slot = Bag.Find(i => i.ItemId == itemId);
            if (slot == null || slot.Number < count)
            {
                return null;
            }
            slot.Number -= count;
            if (slot.Number == 0)
            {
                Bag.Remove(slot);
            }
            return slot;
        }
    }
}
