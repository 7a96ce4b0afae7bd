namespace LogicBattleTool
{
    /// <summary>
    /// One drop of a battle: Count items of Id carried by the right fighter at Index. Hp 0 drops
    /// them when that fighter dies; otherwise Hp is the HP fraction (0 to 1) below which they drop.
    /// </summary>
    public class DropItemDate
    {
        public int Id;
        public int Index;
        public int Count;
        public float Hp;

        /// <summary>
        /// percentage is the HP threshold in percent, as the fight-prepare answer gives it.
        /// </summary>
        public DropItemDate(int id, int index, int count, float percentage)
        {
            Id = id;
            Index = index;
            Count = count;
            Hp = percentage / 100f;
        }
    }
}
