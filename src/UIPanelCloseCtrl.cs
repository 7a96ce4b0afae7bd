using UnityEngine;

/// <summary>
/// Sits on a panel's full-screen back collider and closes the panel when the player clicks
/// outside it: a click on the collider whose point lies outside the size (centred on the bounds
/// transform) calls the handler with this component. It does nothing while switched off.
/// </summary>
public class UIPanelCloseCtrl : MonoBehaviour
{
	Vector2 boundsSize;
	Transform boundsTran;
	UIWidgetContainer.MessageListener closeHandler;

	public void SetBoundsTran(Vector2 size, Transform tran, UIWidgetContainer.MessageListener handler)
	{
		boundsSize = size;
		boundsTran = tran;
		closeHandler = handler;
	}

	/// <summary>
	/// Measures the bounds from another transform, with a new size.
	/// </summary>
	public void UpDateBoudsSize(Vector2 size, Transform tran)
	{
		boundsSize = size;
		if (tran != null)
		{
			boundsTran = tran;
		}
	}

	void OnClick()
	{
		if (!enabled || closeHandler == null)
		{
			return;
		}
		if (boundsTran != null)
		{
			Vector2 pos = UIUtils.GetMouseLocalPosition(Input.mousePosition, boundsTran);
			if (Mathf.Abs(pos.x) <= boundsSize.x / 2f && Mathf.Abs(pos.y) <= boundsSize.y / 2f)
			{
				return;
			}
		}
		closeHandler(this);
	}
}
