namespace LogicBattleTool
{
    /// <summary>
    /// An item a fighter drops once its HP fraction falls below Hp.
    /// </summary>
    public class HpDropItem
    {
        public LogicItem Item;
        public float Hp;

        public HpDropItem(int id, float hp)
        {
            Item = LogicBattle.BattleTool.LoadBattleItem(id);
            Hp = hp;
        }
    }
}
