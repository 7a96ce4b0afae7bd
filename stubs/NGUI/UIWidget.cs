// Stand-in for NGUI (the interface kit): a drawn part of the interface (sprite, texture,
// label). It keeps what callers set: colour and alpha, depth, width and height. It draws nothing.
using UnityEngine;

public class UIWidget : UIRect
{
	Color mColor = Color.white;
	int mDepth;
	int mWidth = 100;
	int mHeight = 100;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public int width
	{
		get { return mWidth; }
		set { mWidth = Mathf.Max(2, value); }
	}

	public int height
	{
		get { return mHeight; }
		set { mHeight = Mathf.Max(2, value); }
	}

	// The widget's rectangle in its own space, centred on its position (NGUI's default pivot).
	internal Vector3[] localCorners
	{
		get
		{
			float x = width * 0.5f;
			float y = height * 0.5f;
			return new Vector3[]
			{
				new Vector3(-x, -y, 0f),
				new Vector3(-x, y, 0f),
				new Vector3(x, y, 0f),
				new Vector3(x, -y, 0f)
			};
		}
	}

	// Snaps the widget to whole units, as the kit does to keep it crisp.
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		pos.z = Mathf.Round(pos.z);
		transform.localPosition = pos;
		Vector3 scale = transform.localScale;
		transform.localScale = new Vector3(Mathf.Round(scale.x), Mathf.Round(scale.y), 1f);
	}
}
