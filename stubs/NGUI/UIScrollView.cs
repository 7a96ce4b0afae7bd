// Stand-in for NGUI (the interface kit, as this project extended it): a scrolled area on a
// clipped panel. A drag moves the panel and its clip the opposite way, so the content shows
// scrolled. The project's extension adds the grid measures of its items.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	// Gap between items, an item's width and height, and the grid's left and top margins.
	public float pad;
	public float wide;
	public float high;
	public float leftpad;
	public float toppad;

	// Moves the content by delta (in the panel's parent's space).
	internal void Scroll(Vector3 delta)
	{
		UIPanel panel = GetComponent<UIPanel>();
		if (panel == null)
		{
			return;
		}
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null)
		{
			sp.enabled = false;
		}
		transform.localPosition = transform.localPosition + delta;
		panel.clipOffset = panel.clipOffset - new Vector2(delta.x, delta.y);
	}
}
