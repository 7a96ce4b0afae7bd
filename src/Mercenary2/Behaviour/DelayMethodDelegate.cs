/*
 * Delegate type for a callback taking no arguments and returning nothing.
 */
namespace Cymevel.Mercenary2.Behaviour
{
	public delegate void DelayMethod();
}
