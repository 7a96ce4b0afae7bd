/// <summary>
// Indicates whether the object should be disabled once the tween finishes
/// </summary>
namespace AnimationOrTween
{
	public enum DisableCondition
	{
		/// <summary>
		/// Signs match Direction, so a condition can be compared against the direction that just
		/// finished.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1
	}
}
