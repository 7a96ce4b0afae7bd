using UnityEngine;

/// <summary>
/// Turns the 3D model it sits on about its up axis while the pointer is dragged across the
/// screen, half a degree per pixel.
/// </summary>
public class UIModelRotateCtrl : MonoBehaviour
{
	const float DegreesPerPixel = 0.5f;

	bool dragging;
	float lastX;

	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			dragging = true;
			lastX = Input.mousePosition.x;
		}
		else if (dragging && Input.GetMouseButton(0))
		{
			float x = Input.mousePosition.x;
			transform.Rotate(0f, -(x - lastX) * DegreesPerPixel, 0f);
			lastX = x;
		}
		if (Input.GetMouseButtonUp(0))
		{
			dragging = false;
		}
	}
}
