/*
 * Struct pairing two Unity transforms, deadTrans and newHeroTrans, for guide logic.
 */
using UnityEngine;

namespace Cymevel.Mercenary2.Logic.Guide
{
	public struct HeroDeadGuideTrans
	{
		public Transform deadTrans;
		public Transform newHeroTrans;
	}
}
