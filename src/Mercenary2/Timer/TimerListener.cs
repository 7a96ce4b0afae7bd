/*
 * Timer callback taking one object argument and returning nothing.
 */
namespace Cymevel.Mercenary2.Timer
{
	public delegate void TimerListener(object obj);
}
