using UnityEngine;

/// <summary>
/// Closes a pop-up tip when the player presses anywhere outside it: while areaBack is shown, a
/// press outside its rectangle calls closeHandler with this component.
/// </summary>
public class UIClickArea : MonoBehaviour
{
	public UIWidgetContainer.MessageListener closeHandler;

	/// <summary>
	/// The tip's background, whose rectangle counts as inside.
	/// </summary>
	public UISprite areaBack;

	void Update()
	{
		if (!Input.GetMouseButtonDown(0) || closeHandler == null || areaBack == null)
		{
			return;
		}
		if (!areaBack.gameObject.activeInHierarchy)
		{
			return;
		}
		Vector2 pos = UIUtils.InverseToLocal(areaBack.transform.parent, Input.mousePosition);
		if (!UIUtils.IsInArea(pos, areaBack))
		{
			closeHandler(this);
		}
	}
}
