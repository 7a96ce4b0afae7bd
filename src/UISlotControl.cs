using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The always-present panel that runs the interface's icon motions: moving an icon between two
/// world positions, or fading it, over a given time. A new motion of one kind on an icon replaces
/// the one it had.
/// </summary>
public class UISlotControl : MonoBehaviour
{
	class IconAction
	{
		public GameObject icon;
		public bool isMove;
		public Vector3 fromPos;
		public Vector3 toPos;
		public float fromAlpha;
		public float toAlpha;
		public float during;
		public float elapsed;
		public bool loop;
		public EventDelegate.Callback handler;
	}

	readonly List<IconAction> actions = new List<IconAction>();

	/// <summary>
	/// Moves obj from one world position to another in during seconds, then calls handler; a loop
	/// starts again from the beginning and never ends.
	/// </summary>
	public void MoveIconAction(GameObject obj, Vector3 from, Vector3 to, float during, bool loop, EventDelegate.Callback handler)
	{
		if (obj == null)
		{
			return;
		}
		actions.RemoveAll(a => a.icon == obj && a.isMove);
		obj.transform.position = from;
		actions.Add(new IconAction { icon = obj, isMove = true, fromPos = from, toPos = to, during = during, loop = loop, handler = handler });
	}

	/// <summary>
	/// Fades every widget of obj from one alpha to another in during seconds.
	/// </summary>
	public void AlphaIconAction(GameObject obj, float from, float to, float during)
	{
		if (obj == null)
		{
			return;
		}
		actions.RemoveAll(a => a.icon == obj && !a.isMove);
		SetAlpha(obj, from);
		actions.Add(new IconAction { icon = obj, isMove = false, fromAlpha = from, toAlpha = to, during = during });
	}

	void Update()
	{
		foreach (IconAction a in actions.ToArray())
		{
			if (a.icon == null)
			{
				actions.Remove(a);
				continue;
			}
			a.elapsed += Time.deltaTime;
			float t = a.during > 0f ? Mathf.Clamp01(a.elapsed / a.during) : 1f;
			if (a.isMove)
			{
				a.icon.transform.position = Vector3.Lerp(a.fromPos, a.toPos, t);
			}
			else
			{
				SetAlpha(a.icon, Mathf.Lerp(a.fromAlpha, a.toAlpha, t));
			}
			if (t < 1f)
			{
				continue;
			}
			if (a.loop)
			{
				a.elapsed = 0f;
				continue;
			}
			actions.Remove(a);
			if (a.handler != null)
			{
				a.handler();
			}
		}
	}

	static void SetAlpha(GameObject obj, float alpha)
	{
		foreach (UIWidget w in obj.GetComponentsInChildren<UIWidget>(true))
		{
			w.alpha = alpha;
		}
	}
}
