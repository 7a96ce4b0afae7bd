using UnityEngine;

/// <summary>
/// Marks a control with the id of the sound it plays when used; the control's wrapper caches and
/// plays it.
/// </summary>
public class UISound : MonoBehaviour
{
	public int SoundId;
}
