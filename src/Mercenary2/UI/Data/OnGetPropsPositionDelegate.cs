/*
 * Callback giving back a Unity Vector3 for an index through an out parameter, so the callee must
 * assign pos.
 */
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Data
{
	public delegate void OnGetPropsPosition(int index, out Vector3 pos);
}
