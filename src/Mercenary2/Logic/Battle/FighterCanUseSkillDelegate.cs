/*
 * Callback type taking one Int32 index and returning nothing.
 */
using System;

namespace Cymevel.Mercenary2.Logic.Battle
{
	public delegate void FighterCanUseSkillDelegate(Int32 index);
}
