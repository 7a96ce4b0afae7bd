using UnityEngine;

/// <summary>
/// The panel that blocks the interface while the game waits: switched on, a full-screen collider
/// takes every click before the panels beneath it; in black mode it also darkens the screen.
/// </summary>
public class UIDisablePanlCtrl : MonoBehaviour
{
	public bool IsBlackMode { get; set; }

	public void Active(bool enable)
	{
		if (enable)
		{
			Transform back = UIUtils.AddFullScreenCollider(transform);
			UIWidget widget = back.GetComponent<UIWidget>();
			if (widget != null)
			{
				widget.color = IsBlackMode ? new Color(0f, 0f, 0f, 0.5f) : new Color(0f, 0f, 0f, 0.001f);
			}
			NGUITools.SetActive(back.gameObject, true);
		}
		else
		{
			UIUtils.CancelFullScreenCollider(transform);
			Transform back = transform.Find("backCollider");
			if (back != null)
			{
				NGUITools.SetActive(back.gameObject, false);
			}
		}
	}
}
