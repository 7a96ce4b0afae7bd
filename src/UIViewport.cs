using UnityEngine;

/// <summary>
/// Orthographic camera viewport helper script. This script will change the camera's orthographic size so as to fit the
/// specified area. A bottom left and top right bounds should be established for the area of interest.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	/// <summary>
	/// Source camera is found automatically if it isn't specified.
	/// </summary>
	public Camera sourceCamera;

	/// <summary>
	/// Top left bound of the area used by the camera.
	/// </summary>
	public Transform topLeft;

	/// <summary>
	/// Bottom right bound of the area used by the camera.
	/// </summary>
	public Transform bottomRight;

	/// <summary>
	/// Orthographic size will be controlled by this script.
	/// </summary>
	Camera mCam;

	/// <summary>
	/// Automatically find a source camera if one wasn't specified.
	/// </summary>

	void Start ()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	/// <summary>
	/// Adjust the camera's size every frame, in case the bounds or the source camera change.
	/// </summary>

	void LateUpdate ()
	{
		// Both bounds are required; otherwise the camera keeps its last rect and size.
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Screen coordinates start at the bottom left, so the bottom-right bound gives the
			// lower edge. Example: on a 1000x500 screen, tl (100,400) and br (300,150) give the
			// rect (0.1, 0.3, 0.2, 0.5).
			Rect rect = new Rect(
				tl.x / Screen.width,
				br.y / Screen.height,
				(br.x - tl.x) / Screen.width,
				(tl.y - br.y) / Screen.height );

			// fullSize is the size for a full-height viewport. At a height fraction of 0.5,
			// fullSize 1 gives 0.5.
			float size = fullSize * rect.height;

			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}

	public float fullSize = 1f;
}
