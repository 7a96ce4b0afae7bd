// Stand-in for NGUI (the interface kit): the base of widgets and panels, with their alpha.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public Transform cachedTransform { get { return transform; } }

	public abstract float alpha { get; set; }
}
