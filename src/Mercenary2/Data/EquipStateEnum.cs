namespace Cymevel.Mercenary2.Data
{
	/// <summary>
	/// Display state of an equipment slot. Equiped is 0 and is the default value.
	/// </summary>
	public enum EquipStateEnum : byte
	{
		Equiped		= 0,//已装备
		CanEquip	= 1,//可装备
		ShouldEquip = 2,//建议装备
		CanCreate	= 3,//可合成
		NoEquip		= 4,//不可装备
	}
}
