// Stand-in for NGUI (the interface kit): keeps its object at a side (or the centre) of the
// interface camera's screen, moved by pixelOffset pixels, each update (or once, with runOnlyOnce).
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public enum Side
	{
		BottomLeft,
		Left,
		TopLeft,
		Top,
		TopRight,
		Right,
		BottomRight,
		Bottom,
		Center
	}

	public Camera uiCamera;

	public Side side = Side.Center;

	public bool runOnlyOnce = true;

	public Vector2 pixelOffset = Vector2.zero;

	void Update()
	{
		Camera cam = uiCamera != null ? uiCamera : UICamera.currentCamera;
		if (cam == null)
		{
			return;
		}
		float w = Screen.width;
		float h = Screen.height;
		Vector3 v = new Vector3(w * 0.5f, h * 0.5f, 0f);
		if (side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft)
		{
			v.x = 0f;
		}
		else if (side == Side.BottomRight || side == Side.Right || side == Side.TopRight)
		{
			v.x = w;
		}
		if (side == Side.TopLeft || side == Side.Top || side == Side.TopRight)
		{
			v.y = h;
		}
		else if (side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight)
		{
			v.y = 0f;
		}
		v.x = Mathf.Round(v.x + pixelOffset.x);
		v.y = Mathf.Round(v.y + pixelOffset.y);
		v.z = cam.WorldToScreenPoint(transform.position).z;
		transform.position = cam.ScreenToWorldPoint(v);
		if (runOnlyOnce)
		{
			enabled = false;
		}
	}
}
