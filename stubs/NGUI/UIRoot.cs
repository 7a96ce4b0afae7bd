// Stand-in for NGUI (the interface kit): the root of an interface. It scales itself so that the
// screen's height spans manualHeight units (the kit's fixed-size scaling).
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	internal static readonly List<UIRoot> list = new List<UIRoot>();

	int mManualHeight = 720;

	public int manualHeight
	{
		get { return mManualHeight; }
		set
		{
			mManualHeight = value;
			UpdateScale();
		}
	}

	void OnEnable()
	{
		list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}

	void Update()
	{
		UpdateScale();
	}

	void UpdateScale()
	{
		if (mManualHeight > 0)
		{
			float size = 2f / mManualHeight;
			transform.localScale = new Vector3(size, size, size);
		}
	}
}
