// Stand-in for the Unity engine (not rebuilt here): a scene object with its components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keepOnLoad;
		// A view that the project's art would give: a lookup of a child or a component that it
		// lacks gives a new empty one (a collider as the box collider of the kit's widgets).
		internal bool placeholder;
		// A placeholder of a level's art (its outline): it makes the engine's and the kit's
		// components it is asked for, not the game's own behaviours, which the outline names.
		internal bool levelObject;
		// A loaded asset (a prefab), not part of the scene: Find does not see it, a scene load
		// leaves it, and its scripts' life cycle waits for a copy made by Instantiate.
		internal bool isAsset;
		bool activeSelfFlag = true;
		Transform trans;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			trans = new Transform();
			trans.gameObjectRef = this;
			components.Add(trans);
			EngineLoop.Register(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components)
			{
				AddComponent(t);
			}
		}

		public Transform transform { get { return trans; } }

		public GameObject gameObject { get { return this; } }

		public string tag { get; set; } = "Untagged";

		public int layer { get; set; }

		public bool activeSelf { get { return activeSelfFlag; } }

		public bool activeInHierarchy
		{
			get { return activeSelfFlag && (trans.parent == null || trans.parent.gameObject.activeInHierarchy); }
		}

		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (activeSelfFlag == value)
			{
				return;
			}
			bool was = activeInHierarchy;
			activeSelfFlag = value;
			if (was != activeInHierarchy)
			{
				trans.NotifyActiveChanged(activeInHierarchy);
			}
		}

		public static GameObject CreatePlaceholder(string name)
		{
			GameObject go = new GameObject(name);
			go.placeholder = true;
			return go;
		}

		internal static GameObject CreateAssetPlaceholder(string name)
		{
			GameObject go = CreatePlaceholder(name);
			go.isAsset = true;
			EngineLoop.Unregister(go);
			return go;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (object attr in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				Type need = ((RequireComponent)attr).m_Type0;
				if (need != null && GetComponent(need) == null)
				{
					AddComponent(need);
				}
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObjectRef = this;
			components.Add(c);
			if (activeInHierarchy && !isAsset)
			{
				c.OnAttachedActive();
			}
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			if (placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract &&
				(!levelObject || type.Assembly == typeof(GameObject).Assembly))
			{
				return AddComponent(type == typeof(Collider) ? typeof(BoxCollider) : type);
			}
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && c.GetType().Name == type)
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>() { return trans.GetComponents<T>(); }

		public T GetComponentInChildren<T>() { return trans.GetComponentInChildren<T>(); }

		public T[] GetComponentsInChildren<T>() { return trans.GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) { return trans.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			foreach (Component c in components.ToArray())
			{
				if (c is MonoBehaviour)
				{
					((MonoBehaviour)c).Call(methodName, value);
				}
			}
		}

		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			SendMessage(methodName, value, options);
			for (int i = 0; i < trans.childCount; i++)
			{
				trans.GetChild(i).gameObject.BroadcastMessage(methodName, value, options);
			}
		}

		// Finds an active object by name, or by a slash path: from a root object when the path
		// starts with a slash, else from an object of the path's first name anywhere.
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			bool fromRoot = name.StartsWith("/");
			string path = name.TrimStart('/');
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			foreach (GameObject go in EngineLoop.AllObjects())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				if (slash < 0)
				{
					if (go.name == first)
					{
						return go;
					}
				}
				else if (go.trans.parent == null && go.name == first)
				{
					Transform t = go.trans.Find(path.Substring(slash + 1));
					if (t != null && t.gameObject.activeInHierarchy)
					{
						return t.gameObject;
					}
				}
				else if (!fromRoot && go.name == first)
				{
					// under a child object, only the children it has
					Transform t = go.trans;
					foreach (string part in path.Substring(slash + 1).Split('/'))
					{
						Transform child = null;
						for (int i = 0; t != null && i < t.childCount && child == null; i++)
						{
							child = t.GetChild(i).name == part ? t.GetChild(i) : null;
						}
						t = child;
					}
					if (t != null && t.gameObject.activeInHierarchy)
					{
						return t.gameObject;
					}
				}
			}
			return null;
		}

		// A deep copy: the object, its components' fields and its children. The copy at the top is
		// named as in the engine, "(Clone)" after the original's name.
		internal GameObject Clone(Transform parent)
		{
			GameObject copy = new GameObject(parent == null ? name + "(Clone)" : name);
			copy.tag = tag;
			copy.layer = layer;
			copy.placeholder = placeholder;
			copy.levelObject = levelObject;
			copy.activeSelfFlag = activeSelfFlag;
			copy.trans.CopyFrom(trans);
			if (parent != null)
			{
				copy.trans.SetParent(parent, false);
			}
			foreach (Component c in components)
			{
				if (c is Transform || c.destroyed)
				{
					continue;
				}
				Component cc = c.CloneFor(copy);
				copy.components.Add(cc);
			}
			for (int i = 0; i < trans.childCount; i++)
			{
				trans.GetChild(i).gameObject.Clone(copy.trans);
			}
			if (parent == null)
			{
				Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
				Pair(this, copy, copies);
				foreach (Object made in copies.Values)
				{
					if (made is MonoBehaviour)
					{
						Retarget((MonoBehaviour)made, copies);
					}
				}
				if (copy.activeInHierarchy)
				{
					copy.trans.NotifyActiveChanged(true);
				}
			}
			return copy;
		}

		// Each object and component of an original with its copy, as Clone made them.
		static void Pair(GameObject original, GameObject copy, Dictionary<Object, Object> copies)
		{
			copies[original] = copy;
			List<Component> from = original.components.FindAll(c => !c.destroyed);
			for (int i = 0; i < from.Count && i < copy.components.Count; i++)
			{
				copies[from[i]] = copy.components[i];
			}
			for (int i = 0; i < original.trans.childCount && i < copy.trans.childCount; i++)
			{
				Pair(original.trans.GetChild(i).gameObject, copy.trans.GetChild(i).gameObject, copies);
			}
		}

		// As in the engine, a copied script's fields that named objects inside the original name
		// their copies.
		static void Retarget(MonoBehaviour script, Dictionary<Object, Object> copies)
		{
			for (Type t = script.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (System.Reflection.FieldInfo field in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
					| System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
				{
					Object value = typeof(Object).IsAssignableFrom(field.FieldType) ? field.GetValue(script) as Object : null;
					Object made;
					if (value != null && copies.TryGetValue(value, out made))
					{
						field.SetValue(script, made);
					}
				}
			}
		}

		internal override void DestroyNow()
		{
			if (destroyed)
			{
				return;
			}
			for (int i = trans.childCount - 1; i >= 0; i--)
			{
				trans.GetChild(i).gameObject.DestroyNow();
			}
			foreach (Component c in components.ToArray())
			{
				c.DestroyNow();
			}
			trans.SetParent(null);
			base.DestroyNow();
			EngineLoop.Unregister(this);
		}

		// The engine's component shortcuts.
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}
}
