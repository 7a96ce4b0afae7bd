// Stand-in for NGUI (the interface kit): its helpers for objects of the interface.
using UnityEngine;

public static class NGUITools
{
	static readonly System.Random random = new System.Random();

	// Switches an object on or off. Switching on also switches on its children when all of them
	// are off (the kit's support of the older scheme, where children were switched one by one).
	public static void SetActive(GameObject go, bool state)
	{
		if (go == null)
		{
			return;
		}
		if (state)
		{
			Activate(go.transform);
		}
		else
		{
			SetActiveSelf(go, false);
		}
	}

	static void Activate(Transform t)
	{
		SetActiveSelf(t.gameObject, true);
		for (int i = 0; i < t.childCount; i++)
		{
			if (t.GetChild(i).gameObject.activeSelf)
			{
				return;
			}
		}
		for (int i = 0; i < t.childCount; i++)
		{
			Activate(t.GetChild(i));
		}
	}

	public static void SetActiveSelf(GameObject go, bool state)
	{
		go.SetActive(state);
	}

	public static void SetActiveChildren(GameObject go, bool state)
	{
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; i++)
		{
			if (state)
			{
				Activate(t.GetChild(i));
			}
			else
			{
				SetActiveSelf(t.GetChild(i).gameObject, false);
			}
		}
	}

	// Puts the object and everything under it on the layer.
	public static void SetLayer(GameObject go, int layer)
	{
		go.layer = layer;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; i++)
		{
			SetLayer(t.GetChild(i).gameObject, layer);
		}
	}

	// The top object of the object's tree.
	public static GameObject GetRoot(GameObject go)
	{
		Transform t = go.transform;
		while (t.parent != null)
		{
			t = t.parent;
		}
		return t.gameObject;
	}

	// The component on the object or the nearest object above it.
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null)
		{
			return null;
		}
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T[] found = t.GetComponents<T>();
			if (found.Length > 0)
			{
				return found[0];
			}
		}
		return null;
	}

	// A copy of the prefab as a child of parent, at its origin, on its layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.SetParent(parent.transform, false);
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	// A whole number from min to max, both included.
	public static int RandomRange(int min, int max)
	{
		if (min >= max)
		{
			return min;
		}
		lock (random)
		{
			return random.Next(min, max + 1);
		}
	}

	// Takes the object out of its tree at once and destroys it at the end of the frame.
	public static void Destroy(Object obj)
	{
		if (obj == null)
		{
			return;
		}
		GameObject go = obj as GameObject;
		if (go != null)
		{
			go.transform.SetParent(null);
		}
		Object.Destroy(obj);
	}
}
