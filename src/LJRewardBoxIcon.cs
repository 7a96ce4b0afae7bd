/// <summary>
/// Plain data record for one reward box icon: id, quality, full flag and item id.
/// </summary>
public class LJRewardBoxIcon
{
	public int Id;
	public byte Quality;
	public bool IsFull;
	
	public int ItemId;
	
	public LJRewardBoxIcon(int id, byte q,bool full,int itemId)
	{
		Id = id; Quality = q;IsFull = full;
		ItemId = itemId;
	}
}
