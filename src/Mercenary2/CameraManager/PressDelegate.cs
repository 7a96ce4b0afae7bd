/*
 * Callback type that receives a Unity GameObject as its press object.
 */
using UnityEngine;

namespace Cymevel.Mercenary2.CameraManager
{
	public delegate void PressHandler(GameObject pressObj);
}
