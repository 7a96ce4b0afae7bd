// Stand-in for NGUI (the interface kit): a widget showing one texture.
using UnityEngine;

public class UITexture : UIBasicSprite
{
	Texture mTexture;
	Material mMaterial;

	public Texture mainTexture
	{
		get { return mTexture != null ? mTexture : (mMaterial != null ? mMaterial.mainTexture : null); }
		set { mTexture = value; }
	}

	public Material material
	{
		get { return mMaterial; }
		set { mMaterial = value; }
	}

	// Sizes the widget to its texture, then snaps it to whole units.
	public override void MakePixelPerfect()
	{
		Texture tex = mainTexture;
		if (tex != null)
		{
			width = tex.width;
			height = tex.height;
		}
		base.MakePixelPerfect();
	}
}
