// Stand-in for NGUI (the interface kit): put on an item of a scroll view, it passes a drag on
// the item to the scroll view above it while enabled.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	void OnDrag(Vector2 delta)
	{
		if (!enabled)
		{
			return;
		}
		UIScrollView view = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (view != null)
		{
			view.Scroll(new Vector3(delta.x, delta.y, 0f));
		}
	}
}
