using UnityEngine;

/// <summary>
/// The interface's design screen size: 960 by 640 (the iPhone 4 screen the UI root scales to).
/// Screens of another shape are fitted against it.
/// </summary>
public class UICameraAdjustor : MonoBehaviour
{
	public const float StanderWidth = 960f;

	public const float StanderHeith = 640f;
}
