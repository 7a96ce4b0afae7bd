// Stand-in for NGUI (the interface kit): the base of sprites and textures, with their fill.
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
	public enum Type
	{
		Simple,
		Sliced,
		Tiled,
		Filled,
		Advanced
	}

	Type mType = Type.Simple;
	float mFillAmount = 1f;

	public Type type
	{
		get { return mType; }
		set { mType = value; }
	}

	// How much of a filled sprite shows, from 0 to 1.
	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}
}
