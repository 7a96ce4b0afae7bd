// Stand-in for the Unity engine (not rebuilt here): colliders keep their settings; a box collider
// can be hit by Physics ray casts.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		public bool isTrigger { get; set; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }

		public Vector3 size { get; set; } = Vector3.one;

		// The distance along the ray to where it enters the box, taken along the world axes.
		internal bool Intersect(Ray ray, out float distance)
		{
			Vector3 scale = transform.lossyScale;
			Vector3 c = transform.TransformPoint(center);
			Vector3 half = Vector3.Scale(size, new Vector3(Math.Abs(scale.x), Math.Abs(scale.y), Math.Abs(scale.z))) * 0.5f;
			float tMin = 0f, tMax = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				float o = ray.origin[i], d = ray.direction[i], lo = c[i] - half[i], hi = c[i] + half[i];
				if (Math.Abs(d) < 1e-8f)
				{
					if (o < lo || o > hi)
					{
						distance = 0f;
						return false;
					}
					continue;
				}
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				if (t1 > t2)
				{
					float t = t1;
					t1 = t2;
					t2 = t;
				}
				tMin = Math.Max(tMin, t1);
				tMax = Math.Min(tMax, t2);
				if (tMin > tMax)
				{
					distance = 0f;
					return false;
				}
			}
			distance = tMin;
			return true;
		}
	}
}
