// Stand-in for NGUI (the interface kit): its geometry helpers.
using UnityEngine;

public static class NGUIMath
{
	// The box around every active widget under (and on) trans, in trans's own space; a zero box at
	// the origin when there is none or no trans.
	public static Bounds CalculateRelativeWidgetBounds(Transform trans)
	{
		bool found = false;
		Vector3 min = Vector3.zero;
		Vector3 max = Vector3.zero;
		if (trans == null)
		{
			return new Bounds(min, max);
		}
		foreach (UIWidget w in trans.GetComponentsInChildren<UIWidget>(false))
		{
			if (!w.enabled)
			{
				continue;
			}
			foreach (Vector3 corner in w.localCorners)
			{
				Vector3 p = trans.InverseTransformPoint(w.transform.TransformPoint(corner));
				if (!found)
				{
					min = max = p;
					found = true;
				}
				else
				{
					min = Vector3.Min(min, p);
					max = Vector3.Max(max, p);
				}
			}
		}
		Bounds b = new Bounds(min, Vector3.zero);
		b.Encapsulate(max);
		return b;
	}
}
