/*
 * Single string constant, UIRootName, whose value is UIRoot.
 */
namespace Cymevel.Mercenary2
{
	public static class LJDefineUI
	{
		public const string UIRootName = "UIRoot";
	}
}
