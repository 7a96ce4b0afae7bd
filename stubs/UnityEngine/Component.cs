// Stand-in for the Unity engine (not rebuilt here): a part of a scene object.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject gameObjectRef;

		public GameObject gameObject { get { return gameObjectRef; } }

		public Transform transform { get { return gameObjectRef.transform; } }

		/// <summary>
		/// Here a component with no object keeps a name of its own. In Unity every component
		/// belongs to an object, and its name is always that object's name.
		/// </summary>
		public override string name
		{
			get { return gameObjectRef != null ? gameObjectRef.name : base.name; }
			set { if (gameObjectRef != null) gameObjectRef.name = value; else base.name = value; }
		}

		public string tag
		{
			get { return gameObjectRef.tag; }
			set { gameObjectRef.tag = value; }
		}

		public T GetComponent<T>() { return gameObjectRef.GetComponent<T>(); }

		public Component GetComponent(Type type) { return gameObjectRef.GetComponent(type); }

		public Component GetComponent(string type) { return gameObjectRef.GetComponent(type); }

		public T[] GetComponents<T>() { return transform.GetComponents<T>(); }

		public T GetComponentInChildren<T>() { return transform.GetComponentInChildren<T>(); }

		public T[] GetComponentsInChildren<T>() { return transform.GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) { return transform.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName) { gameObjectRef.SendMessage(methodName); }

		public void SendMessage(string methodName, object value) { gameObjectRef.SendMessage(methodName, value); }

		public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObjectRef.SendMessage(methodName, value, options); }

		// The engine's component shortcuts.
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		// Called when the component joins an active object, or its object becomes active.
		internal virtual void OnAttachedActive() { }

		internal virtual void OnObjectActiveChanged(bool active) { }

		internal virtual Component CloneFor(GameObject owner)
		{
			Component copy = (Component)MemberwiseClone();
			copy.gameObjectRef = owner;
			copy.destroyed = false;
			return copy;
		}

		internal override void DestroyNow()
		{
			if (destroyed)
			{
				return;
			}
			base.DestroyNow();
			if (gameObjectRef != null)
			{
				gameObjectRef.components.Remove(this);
			}
		}
	}
}
