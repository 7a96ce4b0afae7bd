using UnityEngine;
using Cymevel.Mercenary2.UI.Internal;

namespace Cymevel.Mercenary2.Main.Internal
{
	public class LJMSCreateRole : LJMainState
	{		
		public LJMSCreateRole()
		{
		}
		
		public override void Enter ()
		{
		}

		public override void Leave ()
		{
		}

		public override void Update ()
		{
		}
	}
}
