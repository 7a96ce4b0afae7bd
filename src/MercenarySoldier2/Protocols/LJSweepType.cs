namespace Cymevel.MercenarySoldier2.Protocols
{
	public enum LJSweepType
	{
		/// <summary>
		/// Starts at 1, so an unset value of 0 matches neither kind.
		/// </summary>
		One = 1,
		Times
	}
}
