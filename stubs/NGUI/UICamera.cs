// Stand-in for NGUI (the interface kit): the camera that takes the interface's touches and sends
// them to the touched object as the kit's messages (OnPress(bool), OnClick(), OnDrag(Vector2),
// OnDrop(GameObject)). Nothing is drawn or touched here: the host or a test touches an object with
// Notify, the kit's own call, e.g. UICamera.Notify(button.gameObject, "OnClick", null); a press
// (Notify(go, "OnPress", true)) lasts until Notify(go, "OnPress", false). The kit's generic event
// handler gets a copy of every message, with the touched object as hoveredObject.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	static readonly List<UICamera> list = new List<UICamera>();
	static GameObject pressedObject;

	public static GameObject genericEventHandler;

	// The object under the touch in progress.
	public static GameObject hoveredObject;

	void OnEnable()
	{
		list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}

	// The camera of the interface: the first UICamera's, else the camera under the interface's root.
	public static Camera currentCamera
	{
		get { return mainCamera; }
	}

	public static Camera mainCamera
	{
		get
		{
			foreach (UICamera uc in list)
			{
				Camera cam = uc.GetComponent<Camera>();
				if (cam != null && uc.isActiveAndEnabled)
				{
					return cam;
				}
			}
			foreach (UIRoot root in UIRoot.list)
			{
				Camera cam = root.GetComponentInChildren<Camera>();
				if (cam != null)
				{
					return cam;
				}
			}
			return null;
		}
	}

	// Whether the object is held by the press in progress.
	public static bool IsPressed(GameObject go)
	{
		return go != null && pressedObject == go;
	}

	// Whether the pointer is over the interface: here, while an interface object is pressed.
	public static bool Raycast(Vector3 inPos)
	{
		return pressedObject != null && pressedObject.activeInHierarchy;
	}

	// Sends a touch message to an active object, as the kit does for the object under a touch.
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy)
		{
			return;
		}
		if (funcName == "OnPress")
		{
			pressedObject = obj is bool && (bool)obj ? go : null;
		}
		hoveredObject = go;
		go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
		if (genericEventHandler != null && genericEventHandler != go)
		{
			genericEventHandler.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
		}
	}
}
