// Stand-in for the Unity engine (not rebuilt here): a camera. It draws nothing; it keeps its
// settings and maps between the world and the screen (Screen.width x Screen.height, or its target
// texture) with the engine's perspective or orthographic projection.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		float? aspectSet;

		// The first enabled camera of an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (GameObject go in EngineLoop.AllObjects())
				{
					if (go.tag == "MainCamera" && go.activeInHierarchy)
					{
						foreach (Component c in go.components)
						{
							Camera cam = c as Camera;
							if (cam != null && !cam.destroyed && cam.enabled)
							{
								return cam;
							}
						}
					}
				}
				return null;
			}
		}

		public float fieldOfView { get; set; } = 60f;

		public bool orthographic { get; set; }

		public float orthographicSize { get; set; } = 5f;

		public float nearClipPlane { get; set; } = 0.3f;

		public float farClipPlane { get; set; } = 1000f;

		public float depth { get; set; }

		public int cullingMask { get; set; } = -1;

		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

		public RenderTexture targetTexture { get; set; }

		// The part of the screen it covers, from 0 to 1.
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		public Rect pixelRect
		{
			get
			{
				float w = targetTexture != null ? targetTexture.width : Screen.width;
				float h = targetTexture != null ? targetTexture.height : Screen.height;
				Rect r = rect;
				return new Rect(r.x * w, r.y * h, r.width * w, r.height * h);
			}
		}

		public float aspect
		{
			get
			{
				if (aspectSet.HasValue)
				{
					return aspectSet.Value;
				}
				Rect p = pixelRect;
				return p.height > 0f ? p.width / p.height : 1f;
			}
			set { aspectSet = value; }
		}

		public void ResetAspect() { aspectSet = null; }

		// Nothing is drawn.
		public void Render() { }

		// Half the view's height and width at a distance of 1 (perspective) or in all (orthographic).
		void HalfExtents(float distance, out float halfW, out float halfH)
		{
			halfH = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * distance;
			halfW = halfH * aspect;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfW, halfH;
			HalfExtents(local.z, out halfW, out halfH);
			Rect p = pixelRect;
			float nx = halfW != 0f ? local.x / halfW : 0f;
			float ny = halfH != 0f ? local.y / halfH : 0f;
			return new Vector3(p.x + (nx + 1f) * 0.5f * p.width, p.y + (ny + 1f) * 0.5f * p.height, local.z);
		}

		// The screen point's z is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect p = pixelRect;
			float nx = p.width != 0f ? (position.x - p.x) / p.width * 2f - 1f : 0f;
			float ny = p.height != 0f ? (position.y - p.y) / p.height * 2f - 1f : 0f;
			float halfW, halfH;
			HalfExtents(position.z, out halfW, out halfH);
			Vector3 local = new Vector3(nx * halfW, ny * halfH, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToViewportPoint(Vector3 position) { return ScreenToViewportPoint(WorldToScreenPoint(position)); }

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return ScreenToWorldPoint(new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z));
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.width != 0f ? (position.x - p.x) / p.width : 0f, p.height != 0f ? (position.y - p.y) / p.height : 0f, position.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, farClipPlane));
			return new Ray(near, far - near);
		}
	}
}
