/// <summary>
// Indicates the play direction of animation
/// </summary>
namespace AnimationOrTween
{
	public enum Direction
	{
		/// <summary>
		/// The values follow the sign of the play direction; Toggle (0) means neither.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1
	}
}
