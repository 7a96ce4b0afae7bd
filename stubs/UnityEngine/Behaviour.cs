// Stand-in for the Unity engine (not rebuilt here): a component that can be switched on and off.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		bool enabledFlag = true;

		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value)
				{
					return;
				}
				enabledFlag = value;
				OnEnabledChanged();
			}
		}

		public bool isActiveAndEnabled { get { return enabledFlag && gameObject != null && gameObject.activeInHierarchy; } }

		internal virtual void OnEnabledChanged() { }
	}
}
