// Stand-in for the Unity engine (not rebuilt here): an object's place in the scene tree.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		Transform parentTrans;
		readonly List<Transform> children = new List<Transform>();
		Vector3 localPos = Vector3.zero;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;

		public Transform parent
		{
			get { return parentTrans; }
			set { SetParent(value, true); }
		}

		public Transform root { get { return parentTrans == null ? this : parentTrans.root; } }

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public void SetParent(Transform newParent) { SetParent(newParent, true); }

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (newParent == parentTrans)
			{
				return;
			}
			Vector3 worldPos = position;
			Quaternion worldRot = rotation;
			Vector3 worldScale = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			if (parentTrans != null)
			{
				parentTrans.children.Remove(this);
			}
			parentTrans = newParent;
			if (newParent != null)
			{
				newParent.children.Add(this);
			}
			if (worldPositionStays)
			{
				position = worldPos;
				rotation = worldRot;
				Vector3 ps = newParent != null ? newParent.lossyScale : Vector3.one;
				localScale = new Vector3(ps.x == 0f ? 0f : worldScale.x / ps.x, ps.y == 0f ? 0f : worldScale.y / ps.y, ps.z == 0f ? 0f : worldScale.z / ps.z);
			}
			if (wasActive != gameObject.activeInHierarchy)
			{
				NotifyActiveChanged(gameObject.activeInHierarchy);
			}
		}

		// Finds a child by name, or a descendant by a slash path. Under a placeholder view a
		// missing one is made empty.
		public Transform Find(string path)
		{
			if (path == null)
			{
				return null;
			}
			Transform cur = this;
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0)
				{
					continue;
				}
				Transform next = null;
				foreach (Transform c in cur.children)
				{
					if (c.name == part)
					{
						next = c;
						break;
					}
				}
				if (next == null && cur.gameObject.placeholder)
				{
					GameObject made = cur.gameObject.isAsset ? GameObject.CreateAssetPlaceholder(part) : GameObject.CreatePlaceholder(part);
					made.levelObject = cur.gameObject.levelObject;
					made.transform.SetParent(cur, false);
					next = made.transform;
				}
				if (next == null)
				{
					return null;
				}
				cur = next;
			}
			return cur;
		}

		public Transform FindChild(string name) { return Find(name); }

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }

		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }

		public Vector3 localScale { get { return localScl; } set { localScl = value; } }

		public Vector3 localEulerAngles
		{
			get { return localRot.eulerAngles; }
			set { localRot = Quaternion.Euler(value); }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return parentTrans == null ? localPos : parentTrans.TransformPoint(localPos); }
			set { localPos = parentTrans == null ? value : parentTrans.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTrans == null ? localRot : parentTrans.rotation * localRot; }
			set { localRot = parentTrans == null ? value : Quaternion.Inverse(parentTrans.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			// This multiplies the local scales up the tree and leaves rotations out, so under a
			// rotated parent with uneven scale it differs from Unity's lossyScale.
			get { return parentTrans == null ? localScl : Vector3.Scale(parentTrans.lossyScale, localScl); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		/// <summary>
		/// This is read-only here, while Unity also lets right be set.
		/// </summary>
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
			set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = rotation * Vector3.Scale(lossyScale, point);
			return p + position;
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = Quaternion.Inverse(rotation) * (point - position);
			Vector3 s = lossyScale;
			return new Vector3(s.x == 0f ? 0f : p.x / s.x, s.y == 0f ? 0f : p.y / s.y, s.z == 0f ? 0f : p.z / s.z);
		}

		public void LookAt(Transform target) { LookAt(target.position); }

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude > 0f)
			{
				rotation = Quaternion.LookRotation(dir);
			}
		}

		public void Rotate(Vector3 eulerAngles) { localRot = localRot * Quaternion.Euler(eulerAngles); }

		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in gameObject.components)
			{
				if (!c.destroyed && c is T)
				{
					found.Add((T)(object)c);
				}
			}
			return found.ToArray();
		}

		public new T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>(false);
			if (all.Length > 0)
			{
				return all[0];
			}
			// Unity gives null when no active match is found, but here a placeholder object falls
			// back to its own GetComponent.
			return gameObject.placeholder ? gameObject.GetComponent<T>() : default(T);
		}

		public new T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			Collect(found, includeInactive);
			return found.ToArray();
		}

		void Collect<T>(List<T> found, bool includeInactive)
		{
			if (!includeInactive && !gameObject.activeInHierarchy)
			{
				return;
			}
			found.AddRange(GetComponents<T>());
			foreach (Transform c in children.ToArray())
			{
				c.Collect(found, includeInactive);
			}
		}

		internal void NotifyActiveChanged(bool active)
		{
			foreach (Component c in gameObject.components.ToArray())
			{
				if (!c.destroyed)
				{
					c.OnObjectActiveChanged(active);
				}
			}
			foreach (Transform c in children.ToArray())
			{
				if (c.gameObject.activeSelf)
				{
					c.NotifyActiveChanged(active);
				}
			}
		}

		internal void CopyFrom(Transform other)
		{
			localPos = other.localPos;
			localRot = other.localRot;
			localScl = other.localScl;
		}

		internal override Component CloneFor(GameObject owner) { throw new InvalidOperationException(); }
	}
}
