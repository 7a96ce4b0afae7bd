// Stand-in for NGUI (the interface kit, as this project extended it): a panel holds widgets and
// may clip them to a region. It keeps its alpha, depth, render queue and clip; moving the clip
// (clipOffset) calls onClipMove, as the kit does when a scroll view moves. It draws nothing.
using UnityEngine;

public class UIPanel : UIRect
{
	public delegate void OnClippingMoved(UIPanel panel);

	public enum RenderQueue
	{
		Automatic,
		StartAt,
		Explicit
	}

	float mAlpha = 1f;
	Vector2 mClipOffset = Vector2.zero;

	public OnClippingMoved onClipMove;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public int depth { get; set; }

	public RenderQueue renderQueue { get; set; }

	public int startingRenderQueue { get; set; } = 3000;

	// The clip region: centre x, y and size z (width), w (height).
	public Vector4 baseClipRegion { get; set; }

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set
		{
			if (mClipOffset == value)
			{
				return;
			}
			mClipOffset = value;
			if (onClipMove != null)
			{
				onClipMove(this);
			}
		}
	}

	// The project's extension: where the panel started, and where its scrolling ends.
	public Vector3 InitLocalPosition { get; set; }

	public Vector3 EndLocalPosition { get; set; }

	// The kit rebuilds its draw calls here; nothing is drawn, so there is nothing to rebuild.
	public void Refresh()
	{
	}
}
