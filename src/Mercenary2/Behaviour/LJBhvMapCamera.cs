/*
 * Moves the map camera along x, either at once with ChangePos or, after SetDestPos, at 20 units
 * per second until within one step, then calls the callback once.
 */
using UnityEngine;

namespace Cymevel.Mercenary2.Behaviour
{
	/// <summary>
	/// 地图相机: 直接定位, 或平移到目标位置后回调
	/// </summary>
	public class LJBhvMapCamera : MonoBehaviour
	{
		private const float MoveSpeed = 20f;

		private bool moving;
		private float destX;
		private LJCameraMoveOver onMoveOver;

		public void ChangePos(float x)
		{
			moving = false;
			Vector3 pos = transform.position;
			pos.x = x;
			transform.position = pos;
		}

		public void SetDestPos(float x, LJCameraMoveOver moveOver)
		{
			destX = x;
			onMoveOver = moveOver;
			moving = true;
		}

		void Update()
		{
			if (!moving)
			{
				return;
			}
			Vector3 pos = transform.position;
			float step = MoveSpeed * Time.deltaTime;
			// Snapping when within one step keeps the camera from overshooting.
			if (Mathf.Abs(destX - pos.x) <= step)
			{
				ChangePos(destX);
				if (onMoveOver != null)
				{
					// The callback is cleared before the call, so a callback that sets a new
					// destination keeps its own.
					LJCameraMoveOver moveOver = onMoveOver;
					onMoveOver = null;
					moveOver();
				}
				return;
			}
			pos.x += Mathf.Sign(destX - pos.x) * step;
			transform.position = pos;
		}
	}
}
