using UnityEngine;

/// <summary>
/// A row of choices that the player drags sideways: the row's children are the choices, and the
/// "begin position" is the choice standing where the first one stands at rest. On release the
/// row slides to the nearest choice; when it gets there the listeners get this component.
/// </summary>
public class UIChoseLinear : UIWidgetContainer
{
	/// <summary>
	/// How fast the row slides to its choice, as the share of the way covered in a second.
	/// </summary>
	const float SlideRate = 10f;

	Vector3 restPosition;
	bool restKnown;
	int beginIndex;
	bool dragging;
	bool sliding;
	float lastX;

	void Awake()
	{
		KeepRestPosition();
	}

	void KeepRestPosition()
	{
		if (!restKnown)
		{
			restKnown = true;
			restPosition = transform.localPosition;
		}
	}

	public int GetCurBeginPosIndex()
	{
		return beginIndex;
	}

	/// <summary>
	/// Puts the row at a choice at once; an index out of range is brought into it.
	/// </summary>
	public void SetBeginPosIndex(int index)
	{
		KeepRestPosition();
		beginIndex = Mathf.Clamp(index, 0, Mathf.Max(0, transform.childCount - 1));
		sliding = false;
		transform.localPosition = PositionOf(beginIndex);
	}

	/// <summary>
	/// Ends a slide on its way at once, telling the listeners; does nothing when none is.
	/// </summary>
	public void DoneTarget()
	{
		if (!sliding)
		{
			return;
		}
		sliding = false;
		transform.localPosition = PositionOf(beginIndex);
		SendMessage();
	}

	// Where the row stands when the choice is at the first one's place.
	Vector3 PositionOf(int index)
	{
		if (transform.childCount == 0)
		{
			return restPosition;
		}
		Vector3 first = transform.GetChild(0).localPosition;
		Vector3 chosen = transform.GetChild(Mathf.Clamp(index, 0, transform.childCount - 1)).localPosition;
		return restPosition - new Vector3(chosen.x - first.x, 0f, 0f);
	}

	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			dragging = true;
			sliding = false;
			lastX = Input.mousePosition.x;
		}
		else if (dragging && Input.GetMouseButton(0))
		{
			float x = Input.mousePosition.x;
			Vector3 pos = transform.localPosition;
			pos.x += x - lastX;
			transform.localPosition = pos;
			lastX = x;
		}
		if (dragging && Input.GetMouseButtonUp(0))
		{
			dragging = false;
			beginIndex = NearestIndex();
			sliding = true;
		}
		if (sliding)
		{
			Vector3 target = PositionOf(beginIndex);
			Vector3 pos = Vector3.Lerp(transform.localPosition, target, Mathf.Clamp01(SlideRate * Time.deltaTime));
			if ((pos - target).sqrMagnitude < 0.25f)
			{
				DoneTarget();
			}
			else
			{
				transform.localPosition = pos;
			}
		}
	}

	int NearestIndex()
	{
		int best = beginIndex;
		float bestDistance = float.MaxValue;
		for (int i = 0; i < transform.childCount; i++)
		{
			float d = Mathf.Abs(PositionOf(i).x - transform.localPosition.x);
			if (d < bestDistance)
			{
				bestDistance = d;
				best = i;
			}
		}
		return best;
	}
}
