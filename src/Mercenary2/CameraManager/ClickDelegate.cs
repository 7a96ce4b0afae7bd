/*
 * Callback type that receives a Unity GameObject as its click object.
 */
using UnityEngine;

namespace Cymevel.Mercenary2.CameraManager
{
	public delegate void ClickHandler(GameObject clickObj);
}
