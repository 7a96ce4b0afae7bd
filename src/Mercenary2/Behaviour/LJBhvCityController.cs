/*
 * Slides the city camera along x: mouse drags shift a target x, SetCamPos sets it, and Update
 * eases the transform toward it each frame.
 */
using UnityEngine;

namespace Cymevel.Mercenary2
{
	/// <summary>
	/// 城市相机: 拖动时水平移动, 相机向目标位置平滑移动
	/// </summary>
	public class LJBhvCityController : MonoBehaviour
	{
		// 引导和弹出界面时关闭拖动
		public static bool IsEnableControl = true;

		public static LJBhvCityController Instance { get; private set; }

		private const float MoveSpeed = 5f;
		private const float DragFactor = 0.02f;

		private bool dragging;
		private float lastMouseX;

		/// <summary>
		/// 相机要移动到的水平位置
		/// </summary>
		public float HorizontalTargetDistance { get; set; }

		void Awake()
		{
			Instance = this;
			HorizontalTargetDistance = transform.position.x;
		}

		void OnDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
		}

		public void SetCamPos(float x)
		{
			HorizontalTargetDistance = x;
		}

		void Update()
		{
			if (IsEnableControl && Input.GetMouseButton(0))
			{
				// The first frame of a press only records the mouse x, so the camera does not
				// jump.
				if (dragging)
				{
					// Dragging 100 pixels to the right moves the target 2 units to the left.
					HorizontalTargetDistance -= (Input.mousePosition.x - lastMouseX) * DragFactor;
				}
				dragging = true;
				lastMouseX = Input.mousePosition.x;
			}
			else
			{
				dragging = false;
			}
			Vector3 pos = transform.position;
			// The factor is 5 × deltaTime, so at 60 fps about 8% of the remaining gap closes each
			// frame.
			pos.x = Mathf.Lerp(pos.x, HorizontalTargetDistance, MoveSpeed * Time.deltaTime);
			transform.position = pos;
		}
	}
}
